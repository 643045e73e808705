using UnityEngine;
using DDBattle;

namespace DD
{
	/// <summary>
	/// A stage of battle cards: finds the view, the object and the effect anchor of a card.
	/// </summary>
	public interface IBattleUI
	{
		IBattleActorVisual FindVisual(BattleCharacterParam bcp);
		GameObject FindCharObject(BattleCharacterParam bcp);
		Transform FindEffectSpawnTransform(BattleCharacterParam bcp);
	}
}

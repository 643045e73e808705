using UnityEngine;

namespace DD
{
	/// <summary>
	/// The arena's wheel: only the front five cards fight, the back row is masked, and each turn
	/// the wheel spins half a turn on its own so the other row comes to the front.
	/// </summary>
	public class PlayerAutoRoll : PlayerRoll
	{
		private const int FRONT_LENGTH = 5;

		public void SetNotAttackMenmberMask()
		{
			int start = GetDeck().GetStartSlotIndex();
			foreach (PlayerSlotChar slot in deckScript)
			{
				int pos = slot.GetSlotIndex() - start;
				if (pos < 0)
				{
					pos += deckScript.Length;
				}
				if (pos >= FRONT_LENGTH)
				{
					slot.ShadowOnArena(ArenaScreen._EffectSpeed);
				}
			}
		}

		public void SetReadyForBattleArena()
		{
			foreach (PlayerSlotChar slot in deckScript)
			{
				if (slot.isShadowed)
				{
					slot.ShadowOffArena(ArenaScreen._EffectSpeed);
				}
			}
		}

		public void StartTurnHarf()
		{
			isArena = true;
			SetReadyToSwipe(ArenaScreen._EffectSpeed);
		}
	}
}

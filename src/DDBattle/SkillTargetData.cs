using System.Collections.Generic;

namespace DDBattle
{
	/// <summary>
	/// What one skill did to one target; both point types that hit the same target are merged
	/// into one entry.
	/// </summary>
	public class SkillTargetData
	{
		public BattleCharacterParam _bcp;
		public int _damage;
		public _DAMGAE_TYPE _damageType;
		public int _heal;
		public int _attribute;
		public int _registBadStatus;
		public bool _lastTarget;
		public int _slotIndex;
		public List<int> _skillCount;
		public int _skillTurn;

		public SkillTargetData()
		{
		}
	}
}

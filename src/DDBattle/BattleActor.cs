namespace DDBattle
{
	/// <summary>
	/// One entry of a turn's action queue. It is a class because the view marks a queued actor
	/// as a combo after it has been queued.
	/// </summary>
	public class BattleActor
	{
		public enum BONUS_TYPE
		{
			NONE,
			NORMAL,
			ATK_UP,
			HP_RECOVER,
			SKILL_TURN_DOWN,
			BERSERK_GAUGE_UP,
		}

		public BattleCharacterParam card;
		public bool isEnemy;
		public bool combo;

		public BattleActor(BattleCharacterParam card, bool isEnemy)
		{
			this.card = card;
			this.isEnemy = isEnemy;
			this.combo = false;
		}
	}
}

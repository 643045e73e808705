namespace DDBattle
{
	/// <summary>
	/// The turn before the first player turn: every enemy with a preemptive skill uses it.
	/// </summary>
	public class BattleEnemyPreemptiveSkill : ABattleTurn
	{
		public BattleEnemyPreemptiveSkill(BattleDeckParam playerSide, BattleDeckParam enemySide, IBattlePhaseVisualize phaseVisualize) : base(playerSide, enemySide, phaseVisualize)
		{
			foreach (BattleCharacterParam bcp in enemySide.decks)
			{
				if (bcp._skillPreemptive != null)
				{
					AddOrderChar(bcp, false, bcp._bonusType);
				}
			}
		}

		/// <summary>
		/// The preemptive skill is not the active skill, so its turn does not count down.
		/// </summary>
		public override void UpdateSkillOnTurnEnd()
		{
		}
	}
}

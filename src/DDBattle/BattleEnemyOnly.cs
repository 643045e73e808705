namespace DDBattle
{
	/// <summary>
	/// The enemies' turn: every live enemy whose attack timer is due acts, in slot order.
	/// </summary>
	public class BattleEnemyOnly : ABattleTurn
	{
		public BattleEnemyOnly(BattleDeckParam playerSide, BattleDeckParam enemySide, IBattlePhaseVisualize phaseVisualize) : base(playerSide, enemySide, phaseVisualize)
		{
			foreach (BattleCharacterParam bcp in enemySide.decks)
			{
				if (enemySide.IsAlive(bcp) && bcp.canAttack)
				{
					AddOrderChar(bcp, false, bcp._bonusType);
				}
			}
		}
	}
}

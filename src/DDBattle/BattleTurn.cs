namespace DDBattle
{
	/// <summary>
	/// One arena turn: the five cards of each side's front window act, the two sides taking turns;
	/// front picks the side that leads (player when true), and the arena view flips it every turn.
	/// </summary>
	public class BattleTurn : ABattleTurn
	{
		public BattleTurn(BattleDeckParam playerSide, BattleDeckParam enemySide, IBattlePhaseVisualize phaseVisualize, bool front) : base(playerSide, enemySide, phaseVisualize)
		{
			System.Collections.Generic.List<BattleCharacterParam> players = playerSide.GetSelectedMemberTargetSkill();
			System.Collections.Generic.List<BattleCharacterParam> enemies = enemySide.GetSelectedMemberTargetSkill();
			int count = players.Count > enemies.Count ? players.Count : enemies.Count;
			for (int i = 0; i < count; i++)
			{
				if (front && i < players.Count)
				{
					AddOrderChar(players[i], true, players[i]._bonusType);
				}
				if (i < enemies.Count)
				{
					AddOrderChar(enemies[i], false, enemies[i]._bonusType);
				}
				if (!front && i < players.Count)
				{
					AddOrderChar(players[i], true, players[i]._bonusType);
				}
			}
		}

		/// <summary>
		/// After the last arena turn the side with the larger share of its HP left wins; on a tie
		/// the rival keeps the win.
		/// </summary>
		public bool IsArenaTimeoutPlayerWon()
		{
			float player = (float)playerSide.GetHP(0) / (float)playerSide.GetMaxHP(0);
			float enemy = (float)enemySide.GetHP(0) / (float)enemySide.GetMaxHP(0);
			return player > enemy;
		}
	}
}

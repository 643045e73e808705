namespace DDBattle
{
	/// <summary>
	/// The player's turn: the player's input queues each card once (AddOrderChar) or marks it as
	/// done without attacking (AddSleeper); the turn is over when every card of the party has been
	/// registered and has finished acting.
	/// </summary>
	public class BattleSingle : ABattleTurn
	{
		public BattleSingle(BattleDeckParam playerSide, BattleDeckParam enemySide, IBattlePhaseVisualize phaseVisualize) : base(playerSide, enemySide, phaseVisualize)
		{
		}

		public override bool IsContinuousInputMode()
		{
			return true;
		}

		public override bool IsOver()
		{
			return actionQueue.Count == 0 && endPlayCharaCount >= playerSide.decks.Length;
		}
	}
}

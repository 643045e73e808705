/*
 * A battle-turn variant whose only change is that turn-end skill updates do nothing.
 */
namespace DDBattle
{
	public class BattleBerserk : ABattleTurn
	{
		public BattleBerserk(BattleDeckParam playerSide, BattleDeckParam enemySide, IBattlePhaseVisualize phaseVisualize) : base(playerSide, enemySide, phaseVisualize)
		{
		}
		public override void UpdateSkillOnTurnEnd()
		{
		}
	}
}

/*
 * ArenaScreen's OnBattleDone has this shape and ignores all three of its flags.
 */
namespace DD
{
	public delegate void BattleDoneCallback(bool requestEnemyRemove, bool usePortal, bool isWon);
}

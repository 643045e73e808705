/*
 * Sink that BattleLogger writes battle lines to and dumps them from.
 */
namespace DDBattle
{
	public interface ILogger
	{
		void Clear();
		void Log(string s);
		string DumpAndFlush();
	}
}

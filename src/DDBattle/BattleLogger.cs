namespace DDBattle
{
	/// <summary>
	/// The battle's log sink. log_ is set by each battle's SetUp; before that (dungeon passives,
	/// map items) it is null and the lines are dropped.
	/// </summary>
	public static class BattleLogger
	{
		public static ILogger log_;

		public static void Log(string s)
		{
			if (log_ != null)
			{
				log_.Log(s);
			}
		}

		public static string Dump()
		{
			if (log_ == null)
			{
				return string.Empty;
			}
			return log_.DumpAndFlush();
		}
	}
}

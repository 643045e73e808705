namespace DDBattle
{
	/// <summary>
	/// Master-data lookups for SkillHolder; null when the id is not in the tables.
	/// </summary>
	public static class BattleSkill
	{
		public static staticdata.skillfix FindSkillFix(int id)
		{
			return EVVELIA.dd_DataPool.root.GetSDSkillFixData(id);
		}

		public static staticdata.skill FindSkill(int id)
		{
			return EVVELIA.dd_DataPool.root.GetSDSkillData(id);
		}
	}
}

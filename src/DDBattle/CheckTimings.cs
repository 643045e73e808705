namespace DDBattle
{
	/// <summary>
	/// When a skill check runs; SkillHolder passes it to Say as the indent level, so both stay
	/// above 0 (level 0 would print the owner's deck prefix instead).
	/// </summary>
	public enum CheckTimings
	{
		SE = 1,
		EFFECT = 2,
	}
}

namespace DDBattle
{
	/// <summary>
	/// How a hit is shown: it travels as an int through the skill effect's data list, and
	/// DamageNumber picks its colour from it.
	/// </summary>
	public enum _DAMGAE_TYPE
	{
		NORMAL,
		DAMAGE,
		RESIST,
		WEAK,
		HEAL,
		ADD,
		COMBO,
	}
}

namespace EVVELIA
{
	/// <summary>
	/// SE ids of the battle sounds.
	/// </summary>
	public class SOUND_POOL
	{
		public const int SDDD041_atk_wp_sword_4 = 41;
	}
}

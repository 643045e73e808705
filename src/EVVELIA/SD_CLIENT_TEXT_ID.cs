namespace EVVELIA
{
	/// <summary>
	/// Ids of sd_clientText rows.
	/// </summary>
	public class SD_CLIENT_TEXT_ID
	{
		public const int ARENA_PARTY_TICKAR_TEXT	= 194;
		public const int DUNGEON_PARTY_TICKAR_TEXT	= 193;
	}
}

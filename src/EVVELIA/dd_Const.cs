namespace EVVELIA
{
	public class dd_Const
	{
		/// <summary>
		/// Building ids, valued as CONSTPARAM.DEF_building_type.
		/// </summary>
		public enum BUILDING_ID
		{
			DUNGEON		= 1,
			ARENA		= 2,
			STATUE		= 3,
			TOWN		= 4,
			WAREHOUSE	= 5,
			APOTHECARY	= 6,
			BARRACKS	= 7,
			PUB			= 8,
			CHURCH		= 9,
			TOOLS		= 10,
			ACCESORY	= 11,
			STONE_SHOP	= 12,
			RESERVE_2	= 13,
			BLACKSMITH	= 14,
			HARBOR		= 15,
			ALCHEMIST	= 16,
			ARMORY		= 17,
			RESERVE_3	= 18,
		}
	}
}

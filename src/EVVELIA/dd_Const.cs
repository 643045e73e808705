/*
 * Maps the client's building names onto CONSTPARAM building type values, so each member equals the
 * constant it is set from.
 */
using CONSTPARAM;

namespace EVVELIA
{
	public class dd_Const
	{
		/// <summary>
		/// Building ids.
		/// </summary>
		public enum BUILDING_ID
		{
			DUNGEON		= DEF_building_type.dungeon,
			/// <summary>
			/// ARENA holds DEF_building_type.inifinity and STATUE holds DEF_building_type.arena, so
			/// member names and constant names do not pair one to one.
			/// </summary>
			ARENA		= DEF_building_type.inifinity,
			STATUE		= DEF_building_type.arena,
			TOWN		= DEF_building_type.gate,
			WAREHOUSE	= DEF_building_type.warehouse,
			APOTHECARY	= DEF_building_type.herbalist,
			BARRACKS	= DEF_building_type.barracks,
			PUB			= DEF_building_type.canteen,
			CHURCH		= DEF_building_type.chapel,
			TOOLS		= DEF_building_type.itemshop,
			ACCESORY	= DEF_building_type.goldsmith,
			STONE_SHOP	= DEF_building_type.stonecutter,
			RESERVE_2	= DEF_building_type.other2,
			BLACKSMITH	= DEF_building_type.blacksmith,
			HARBOR		= DEF_building_type.port,
			ALCHEMIST	= DEF_building_type.alchemist,
			ARMORY		= DEF_building_type.Armory,
			RESERVE_3	= DEF_building_type.other3,
		}
	}
}

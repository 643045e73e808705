using CONSTPARAM;

namespace EVVELIA
{
	/// <summary>
	/// Town top screen kinds (TownTopScreen's list index): the buildings and the sub menu (OPTION).
	/// </summary>
	public class TownType
	{
		public const int TOWN_TYPE_GOLDSMITH	= DEF_building_type.goldsmith;
		public const int TOWN_TYPE_BLACKSMITH	= DEF_building_type.blacksmith;
		public const int TOWN_TYPE_ALCHEMIST	= DEF_building_type.alchemist;
		public const int TOWN_TYPE_OPTION		= DEF_building_type.submenu;
	}
}

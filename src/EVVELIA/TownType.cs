namespace EVVELIA
{
	/// <summary>
	/// Town top screen kinds (TownTopScreen's list index): the buildings, valued as
	/// CONSTPARAM.DEF_building_type, and the sub menu (OPTION).
	/// </summary>
	public class TownType
	{
		public const int TOWN_TYPE_GOLDSMITH	= 11;
		public const int TOWN_TYPE_BLACKSMITH	= 14;
		public const int TOWN_TYPE_ALCHEMIST	= 16;
		public const int TOWN_TYPE_OPTION		= 21;
	}
}

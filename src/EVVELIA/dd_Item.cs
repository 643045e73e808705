namespace EVVELIA
{
	public class dd_Item
	{
		/// <summary>
		/// The rune items, valued as CONSTPARAM.DEF_item_type.maseki_hp to maseki_spd.
		/// </summary>
		public enum ItemType
		{
			HP	= 5,
			ATK	= 6,
			DEF	= 7,
			SPD	= 8,
		}
	}
}

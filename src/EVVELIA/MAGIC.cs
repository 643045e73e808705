namespace EVVELIA
{
	public class MAGIC
	{
		/// <summary>
		/// Elements; the values are the CONSTPARAM.DEF_attribution codes, and 0 is no element.
		/// </summary>
		public enum Element
		{
			NONE = 0,
			FIRE = 1,
			WATER = 2,
			EARTH = 3,
			THUNDER = 4,
			WIND = 5,
			LIGHT = 6,
			DARK = 7,
		}
	}
}

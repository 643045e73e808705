using CONSTPARAM;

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
			FIRE = DEF_attribution.fire,
			WATER = DEF_attribution.water,
			EARTH = DEF_attribution.earth,
			THUNDER = DEF_attribution.thunder,
			WIND = DEF_attribution.wind,
			LIGHT = DEF_attribution.light,
			DARK = DEF_attribution.dark,
		}
	}
}

/*
 * Sets up the town-top menu for one building with three entries: weapon list, weapon sale and
 * building upgrade. CreateInvokeScreenMap gives each entry its button name, sprite, numeric id,
 * description and false, and ButtonClicked sends the same names to their screens. Before opening
 * the list or sale screen it writes the weapon list type into dd_DataCommon. The title sprite and
 * ticker id are fixed values.
 */
using UnityEngine;

namespace EVVELIA
{
    public class TownTopScreenArmory : TownTopScreen.TownTopScreenInterface
    {
        private const string LIST = "Button_LIST";
        private const string SALE = "Button_Sale";
        private const string BUILDING_UPGRADE = "Button_Upgrade";

        #region TownTopScreenInterface Members

        /// <summary>
        /// A new array is built on each call; each button name here must match a case in
        /// ButtonClicked.
        /// </summary>
        public TownTopScreen.InvokeScreenMap[] CreateInvokeScreenMap()
        {
            return new TownTopScreen.InvokeScreenMap[]
            {
                new TownTopScreen.InvokeScreenMap(LIST, "button_moji_05_weapon_list", 96, "武装を確認できます", false),
                new TownTopScreen.InvokeScreenMap(SALE, "button_moji_05_weapon_sell", 97, "不要な武装を売却します", false),
                new TownTopScreen.InvokeScreenMap(BUILDING_UPGRADE, "button_moji_05_upgrade", 83, "建物をアップグレードします", false)
            };
        }

        public void ButtonClicked(string buttonname)
        {
            switch (buttonname)
            {
                case LIST:
                    // The list type goes into shared dd_DataCommon state before the screen change,
                    // so it is set by the time the new screen starts.
                    dd_DataCommon.root._listType = dd_ListScreen.LIST_TYPE.WEAPON;
                    RootController.root.screenController.SetScreen(SCREEN_ID.WEAPON_LIST_SCREEN);
                    break;

                case SALE:
                    // Same list type as the list button; only the target screen differs.
                    dd_DataCommon.root._listType = dd_ListScreen.LIST_TYPE.WEAPON;
                    RootController.root.screenController.SetScreen(SCREEN_ID.WEAPON_SELL_SCREEN);
                    break;

                case BUILDING_UPGRADE:
                    RootController.root.screenController.SetScreen(SCREEN_ID.BUILDING_UPGRADE_SCREEN);
                    break;
				default:
					break;
            }
        }

		/// <summary>
		/// Fixed title sprite name for this building's top screen.
		/// </summary>
		public string titleSprite {
			get {
				return "title_townmap_top_10";
			}
		}

		/// <summary>
		/// Returns a constant id.
		/// </summary>
		public int tickerId {
			get {
				return 153;
			}
		}
        #endregion
    }
}

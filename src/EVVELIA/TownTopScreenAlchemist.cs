/*
 * Sets up the town-top menu for one building with three entries: item shop, item crafting and
 * building upgrade. CreateInvokeScreenMap gives each entry its button name, title sprite, a
 * numeric id, a description and false. ButtonClicked sends the same names to their screens, and
 * crafting opens the item mixing screen. The title sprite and ticker id are fixed values.
 */
using UnityEngine;

namespace EVVELIA
{
    public class TownTopScreenAlchemist : TownTopScreen.TownTopScreenInterface
    {
        private const string ITEM_SHOP = "Button_ItemShop";
        private const string CREATE_ITEM = "Button_CreateItem";
        private const string BUILDING_UPGRADE = "Button_Upgrade";



        #region TownTopScreenInterface Members

        /// <summary>
        /// A new array is built on each call; the button names here must equal the constants
        /// matched in ButtonClicked.
        /// </summary>
        public TownTopScreen.InvokeScreenMap[] CreateInvokeScreenMap()
        {
            return new TownTopScreen.InvokeScreenMap[]
            {
                new TownTopScreen.InvokeScreenMap(ITEM_SHOP, "button_moji_05_item_buy", 101, "アイテムの購入ができます", false),
                new TownTopScreen.InvokeScreenMap(CREATE_ITEM, "button_moji_05_item_make", 103, "アイテムの調合ができます", false),
                new TownTopScreen.InvokeScreenMap(BUILDING_UPGRADE, "button_moji_05_upgrade", 83, "建物をアップグレードします", false)
            };
        }

        /// <summary>
        /// Names not listed here are ignored.
        /// </summary>
        public void ButtonClicked(string buttonname)
        {
            switch (buttonname)
            {
                case ITEM_SHOP:
                    RootController.root.screenController.SetScreen(SCREEN_ID.ITEM_SHOP_SCREEN);
                    break;

                case CREATE_ITEM:
                    {
                        // Opens the item mixing screen; which recipes and caps it shows depend on
                        // the town index already selected in dd_DataCommon.
                        RootController.root.screenController.SetScreen(SCREEN_ID.ITEM_MIXING_SCREEN);
                    }
                    break;

                case BUILDING_UPGRADE:
                    {
                        RootController.root.screenController.SetScreen(SCREEN_ID.BUILDING_UPGRADE_SCREEN);
                    }
                    break;
            }
        }

		public string titleSprite {
			get {
				return "title_townmap_top_05";
			}
		}

		/// <summary>
		/// Returns a constant id.
		/// </summary>
		public int tickerId {
			get {
				return 152;
			}
		}
        #endregion
    }
}

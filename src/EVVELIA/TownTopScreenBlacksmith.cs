/*
 * Sets up the town-top menu for one building with three entries: weapon evolution, refining and
 * building upgrade. CreateInvokeScreenMap gives each entry its button name, sprite, numeric id,
 * description and false. ButtonClicked also routes ITEM_SHOP and REPAIR names to their screens.
 * Refining opens the same item mixing screen that the alchemist's crafting button opens, and the
 * town index in dd_DataCommon decides its content. The title sprite and ticker id are fixed
 * values.
 */
using UnityEngine;

namespace EVVELIA
{
    public class TownTopScreenBlacksmith : TownTopScreen.TownTopScreenInterface
    {
        private const string EVOLUTION = "Button_Evolution";
        private const string REPAIR = "Button_Repair";
        private const string REFINING = "Button_Refining";
        private const string BUILDING_UPGRADE = "Button_Upgrade";
        private const string ITEM_SHOP = "Button_ItemShop";

        #region TownTopScreenInterface Members

        /// <summary>
        /// A new array is built on each call; only these three button names come from the map.
        /// </summary>
        public TownTopScreen.InvokeScreenMap[] CreateInvokeScreenMap()
        {
            return new TownTopScreen.InvokeScreenMap[]
            {
                new TownTopScreen.InvokeScreenMap(EVOLUTION, "button_moji_05_weapon_evolution", 98, "武装を進化させることができます", false),
                new TownTopScreen.InvokeScreenMap(REFINING, "button_moji_05_refin", 100, "鉱石から延べ棒を作成します", false),
                new TownTopScreen.InvokeScreenMap(BUILDING_UPGRADE, "button_moji_05_upgrade", 83, "建物をアップグレードします", false)
            };
        }

        public void ButtonClicked(string buttonname)
        {
            // Matches the tapped button name exactly; names not listed are ignored.
            switch (buttonname)
            {
                case ITEM_SHOP:
                    RootController.root.screenController.SetScreen(SCREEN_ID.ITEM_SHOP_SCREEN);
                    break;

                case EVOLUTION:
                    RootController.root.screenController.SetScreen(SCREEN_ID.WEAPON_EVOLUTION_SELECT_SCREEN);
                    break;

                case REPAIR:
                    RootController.root.screenController.SetScreen(SCREEN_ID.WEAPON_REPAIR_SCREEN);
                    break;

                case REFINING:
                    {
                        // This is the same screen id as alchemist crafting; ItemMixingScreen uses
                        // the selected town index to pick recipes and the storage cap.
                        RootController.root.screenController.SetScreen(SCREEN_ID.ITEM_MIXING_SCREEN);
                    }
                    break;
                case BUILDING_UPGRADE:
                    {
                        RootController.root.screenController.SetScreen(SCREEN_ID.BUILDING_UPGRADE_SCREEN);
                    }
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
				return "title_townmap_top_07";
			}
		}

		/// <summary>
		/// Returns a constant id.
		/// </summary>
		public int tickerId {
			get {
				return 151;
			}
		}
        #endregion
    }
}

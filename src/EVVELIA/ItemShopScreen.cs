/*
 * Lists the item shop building's stock, infinite lineup first and then store lineup, as buttons in
 * one scroll view. Each button's price comes from its ButtonShopItem. Buttons are disabled when
 * the player's items are at the limit, or when the price is above their coins. Clicking a button
 * stores the item's lineup type, index within that lineup, id, count and price in dd_DataCommon,
 * then opens ItemShopConfirmDialog.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using EVVELIA;

namespace EVVELIA
{
	public class ItemShopScreen : ScreenBase {
		const string _BUTTON_LABEL = "SHOP_ITEM_";
		public const int _ITEM_SHOP_BUILDING_TYPE = 10;
		public GameObject _itemprefab;
		public GameObject _parent;
        public dd_ScrollBar _scrollbar;
        public UIScrollView _scrollview;
        public dd_Number    _numnow;
        public dd_Number    _nummax;
        GameObject[]        _goitemlist;
        List<item_t>        _itemlist;
        int[]               _price;
        /// <summary>
        /// Number of leading _itemlist entries that come from the infinite lineup; indices below it
        /// belong to that lineup.
        /// </summary>
        int                 _infinitynum;

		public override void CreateScreen ()
		{
            _scrollbar.SetScrollBar(560);

            town_building_t building = dd_DataPool.root.GetBuildingData(_ITEM_SHOP_BUILDING_TYPE);
            _itemlist = new List<item_t>();
            // Order matters: the infinite lineup is added first, so its entries occupy indices 0
            // to _infinitynum - 1.
            _infinitynum = AddItemList(building.infinity_lineup);
            AddItemList(building.store_lineup);

            int cointotal = DATAPOOL.root.pc.coin;
            int itemtotal = dd_DataPool.root.GetTotalItemNum();
            int itemmax = DATAPOOL.root.pc.material_num_max;
            // At or above the limit, the current count turns red and every item button is
            // disabled.
            bool overinum = (itemtotal >= itemmax);

            _numnow.UpdateNumber(itemtotal.ToString(), (overinum)?dd_Number.NumberColor.RED:dd_Number.NumberColor.BASECOLOR, false);
            _numnow.UpdateDepth(15);
            _nummax.UpdateNumber("/" + itemmax.ToString(), dd_Number.NumberColor.BASECOLOR, false);
            _nummax.UpdateDepth(15);

            int num = _itemlist.Count;
            _goitemlist = new GameObject[num];
            _price = new int[num];
		    for (int i = 0; i < num; i++) {
                Debug.Log("ITEM ID:" + _itemlist[i].item_id + " ITEMNUM:" + _itemlist[i].num);
                // Entries with a count of zero get no button, so their slots in _goitemlist and
                // _price stay unset. Names still use the combined index i, so the click mapping is
                // unaffected.
                if (_itemlist[i].num == 0)
                    continue;

                _goitemlist[i] = NGUITools.AddChild(_parent, _itemprefab);
                NGUITools.SetLayer(_goitemlist[i], _parent.layer);
                _goitemlist[i].name = _BUTTON_LABEL + i.ToString();
                _price[i] = _goitemlist[i].GetComponent<ButtonShopItem>().SetShopItem(_itemlist[i], (i < _infinitynum));
                _goitemlist[i].GetComponent<ButtonShopItem>().SetEnabled(!overinum);
                if (_price[i] > cointotal)
                    _goitemlist[i].GetComponent<ButtonShopItem>().SetEnabled(false);
            }

            dd_DataCommon.root.selectshoprefreshtime = building.store_refresh_time;

            // Started by method name, which must match ResetPosition exactly.
            StartCoroutine("ResetPosition");
		}
		
        /// <summary>
        /// Waits one frame before resetting the scroll view, so the newly added buttons are in
        /// place. base.CreateScreen therefore runs one frame after CreateScreen returns.
        /// </summary>
        private IEnumerator ResetPosition()
        {
            yield return null;
            _scrollview.ResetPosition();
            
			base.CreateScreen ();
        }

        /// <summary>
        /// Appends a lineup to _itemlist and returns how many entries were added; null or empty
        /// input adds nothing and returns 0.
        /// </summary>
        private int AddItemList(item_t[] templist)
        {
            if (templist == null)
                return 0;
            if (templist.Length == 0)
                return 0;
            for (int i = 0; i < templist.Length; i++)
                _itemlist.Add(templist[i]);
            return templist.Length;
        }

		public void ButtonClicked( string btnname )
		{
			switch ( btnname )
			{
			case "Button_Back" :
                RootController.root.screenController.SetScreen(SCREEN_ID.TOWN_TOP_SCREEN);
				break;
			default :
				if (btnname.Contains(_BUTTON_LABEL))
				{
					int num = int.Parse(btnname.Substring(_BUTTON_LABEL.Length));
                    int index = num;

                    // Converts the combined index into a lineup index. Example: with _infinitynum
                    // 3, "SHOP_ITEM_4" gives list type 1 and index 1, and "SHOP_ITEM_2" gives type
                    // 0 and index 2.
                    if (index >= _infinitynum) {
                        index -= _infinitynum;
                        dd_DataCommon.root.selectshoplisttype = 1;
                    } else {
                        dd_DataCommon.root.selectshoplisttype = 0;
                    }
                    dd_DataCommon.root.selectshoplistindex = index;
                    // Id, count and price use the combined index num, not the lineup index.
                    dd_DataCommon.root.selectshoplistitemid = _itemlist[num].item_id;
                    dd_DataCommon.root.selectshoplistitemnum = _itemlist[num].num;
                    dd_DataCommon.root.selectshoplistitemprice = _price[num];

					RootController.root.dialogController.SetDialog( DIALOG_ID.ITEM_SHOP_CONFIRM_DIALG, null);	
				}
				break;
			}
		}
	}
}

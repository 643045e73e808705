/*
 * Confirms a shop purchase using the selection ItemShopScreen.ButtonClicked stored in
 * dd_DataCommon. It shows the item name, quantity and price, plus title and message text from
 * client text 81. On Yes it sends the purchase, then releases itself and resets the shop screen if
 * the result is successful.
 */
using UnityEngine;
using EVVELIA;

namespace EVVELIA
{
	public class ItemShopConfirmDialog : DialogBase {
        public UILabel      _labeltitle;
        public UILabel      _labelname;
        public UILabel      _labelmessage;
        public dd_Number    _numitemnum;
        public dd_Number    _numcoin;

		public override void CreateScreen (int id, DialogAction listener, object option)
		{
            staticdata.item item = dd_DataPool.root.GetSDItemData(dd_DataCommon.root.selectshoplistitemid);
            // If the item id has no static record, the base dialog is still created, but every
            // label keeps its prefab contents.
            if (item == null) {
                base.CreateScreen(id, listener, option);
                return;
            }

            _labelname.text = item.name;

            _numitemnum.UpdateNumber(dd_DataCommon.root.selectshoplistitemnum.ToString(), dd_Number.NumberColor.BASECOLOR, false);
            _numitemnum.UpdateDepth(15);

            _numcoin.UpdateNumber(dd_DataCommon.root.selectshoplistitemprice.ToString(), dd_Number.NumberColor.BASECOLOR, false);
            _numcoin.UpdateDepth(15);

            // Cleared first, so the labels end up empty if client text 81 is not found.
            _labeltitle.text = string.Empty;
            _labelmessage.text = string.Empty;

            staticdata.clientText ctext = dd_DataPool.root.GetSDClientTextData(81);
            if (ctext != null) {
                _labeltitle.text = ctext.title;
                _labelmessage.text = ctext.message;
            }

            base.CreateScreen(id, listener, option);
		}

		protected override void ButtonClicked ( string buttonname )
		{
			switch ( buttonname )
			{
			case "Button_Yes" :
                // The literal 10 matches ItemShopScreen._ITEM_SHOP_BUILDING_TYPE; the refresh
                // time, list type and index come from the selection stored by the shop screen.
                RootController.root.networkController.BuyShopItem(10, dd_DataCommon.root.selectshoprefreshtime, dd_DataCommon.root.selectshoplisttype, dd_DataCommon.root.selectshoplistindex, OnBuyItem);
				break;
			case "Button_No" :
			case "Button_Back" :
                RootController.root.dialogController.ReleaseDialog(gameObject);
                break;
			}
		}

        private void OnBuyItem(string result)
        {
            // The dialog is released before the result check, so it closes on failure as well as
            // on success.
            RootController.root.dialogController.ReleaseDialog(gameObject);

            if (result != "rc_normal") {
                Debug.Log("OnBuyItem error = " + result);
                return;
            }

            RootController.root.screenController.SetScreen(SCREEN_ID.ITEM_SHOP_SCREEN);
        }
	}
}

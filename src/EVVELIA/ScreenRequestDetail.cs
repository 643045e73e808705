/*
 * Shows one request in full, taken from dd_DataCommon.townrequest, which the list screen sets, and
 * lets the player deliver it. CreateScreen lays out the title, message, rewards, clickable
 * required-item icons and difficulty. It enables the delivery button only when every required item
 * is held in enough quantity. Delivery copies the rewards and the current exp and coin into
 * dd_DataCommon for ScreenRequestComplete, masks the network and sends the order; on success a
 * flash fade leads to the completion screen. Once delivery is sent, _doorder blocks every button.
 */
using UnityEngine;
using System;

using staticdata;
using LitJson;

namespace EVVELIA{
    // ① クラス宣言
	public class ScreenRequestDetail : ScreenBase {

        // ② メンバ宣言
        public GameObject _iconprefab;
        public GameObject _parenticon;
        public UIButton _uibutton;

        public UISprite _spicon;
        public UISprite _spbg;
        public UISprite _sprewardicon1;
        public UISprite _sprewardicon2;
        public UITextureWithAlpha _image;

        public UILabel _labeltitle;
        public UILabel _labelmessage;
        public dd_Number _numgold;
        public dd_Number _numexp;
        public dd_Number _numdifficulty;

        private town_order_t _townparam;

        private bool _doorder;

        public override void CreateScreen()
        {
            _townparam = dd_DataCommon.root.townrequest;

            // Type 1 selects the item sprites. Any other value selects the weapon ones.
            bool flag = (_townparam.type == 1) ? true : false;
            _spbg.spriteName = flag ? "mypage_item_index_sitaji" : "mypage_weapon_index_sitaji";
            _spicon.spriteName = flag ? "mypage_icon_item" : "mypage_icon_weapon";

            _labeltitle.text = _townparam.message_title;
            _labelmessage.text = _townparam.message;

            int gold = _townparam.reward_money;
            _numgold.UpdateNumber(gold.ToString(), dd_Number.NumberColor.BASECOLOR, false);
            _numgold.UpdateDepth(20);

            int exp = _townparam.reward_exp;
            int fp = _townparam.reward_fp;
            // The second reward slot shows exp if positive, else fp if positive, else it is
            // hidden.
            if (exp > 0)
            {
                _sprewardicon2.spriteName = "icon_exp_pl";
                _numexp.UpdateNumber(exp.ToString(), dd_Number.NumberColor.BASECOLOR, false);
                _numexp.UpdateDepth(21);
            }
            else if (fp > 0)
            {
                _sprewardicon2.spriteName = "icon_friendpoint";
                _numexp.UpdateNumber(fp.ToString(), dd_Number.NumberColor.BASECOLOR, false);
                _numexp.UpdateDepth(21);
            }
            else
            {
                _sprewardicon2.gameObject.SetActive(false);
                _numexp.UpdateNumber(string.Empty, dd_Number.NumberColor.BASECOLOR, false);
            }

            int itemlength = 0;
            if (_townparam.need_items != null && _townparam.need_items.Length > 0)
            {
                itemlength = _townparam.need_items.Length;
            }

            // Centres the icons 128 units apart. For example, three items give ix = -128, which
            // places them at -128, 0 and 128.
            int ix = -(itemlength - 1)*64;

            // Stays true unless some required item is short, and it becomes the delivery button's
            // enabled state.
            bool haveitem = true;

            int dl = 1;
            for (int i = 0; i < itemlength; ++i)
            {
                GameObject go = NGUITools.AddChild(_parenticon, _iconprefab);
                NGUITools.SetLayer(go, _parenticon.layer);
                go.transform.localPosition = new Vector3( ix + i * 128f, 0f, 0f);
                ItemMixingItem item = go.GetComponent<ItemMixingItem>();

                string itemid = _townparam.need_items[i].item_id;
                dd_DataPool.ItemData data = dd_DataPool.root.GetItemData(itemid);
                int targetnum = _townparam.need_items[i].num;
                item._texture.mainTexture = VGDownloader.DownloadManager.GetTextureLoader()(data.sd.gra_id, "icon");
                item.SetNumber(data.num, targetnum);
                // The button name carries the static item ID, which ButtonClicked parses to open
                // the item detail dialog.
                item.SetButton(true, "Item_" + data.sd.ID.ToString());

                if (data.num < targetnum)
                {
                    haveitem = false;
                }

                // The difficulty is the highest order_lv among the required items, and at least 1.
                if (dl < data.sd.order_lv)
                {
                    dl = data.sd.order_lv;
                }
            }

            _numdifficulty.UpdateNumber(dl.ToString(), dd_Number.NumberColor.BASECOLOR, false);
            _numdifficulty.UpdateDepth(21);

            int charaid = _townparam.chara_id;
            staticdata.chara chara = dd_DataPool.root.GetSDCharaData(charaid);
            if (chara != null)
            {
                ScreenController.SetCharaTexture(_image, chara.gra_id);
            }

            _uibutton.isEnabled = haveitem;

            base.CreateScreen();
        }

        private void ButtonClicked(string buttonname)
        {
            // After delivery is sent, every button is ignored, Back included, so the order cannot
            // be sent twice.
            if (_doorder == true)
            {
                return;
            }

            switch (buttonname)
            {
                case "Button_Back":
                    RootController.root.screenController.PopScreen();
                    break;
                case "Button_Delivery":
                    dd_DataCommon.root.requestrewardexp = _townparam.reward_exp;
                    dd_DataCommon.root.requestrewardgold = _townparam.reward_money;
                    dd_DataCommon.root.requestrewardfp = _townparam.reward_fp;
                    dd_DataCommon.root.requesttype = _townparam.type;
                    dd_DataCommon.root.requesttitle = _townparam.message_title;
                    dd_DataCommon.root.requestresultmessage = _townparam.message_result;
                    dd_DataCommon.root.requestcharaid = _townparam.chara_id;
                    // Pre-delivery exp and coin are stored so the completion screen can animate
                    // from them to the new values.
                    dd_DataCommon.root.beforerequestexp = DATAPOOL.root.pc.exp;
                    dd_DataCommon.root.beforerequestgold = DATAPOOL.root.pc.coin;
                    _doorder = true;
                    RootController.root.networkController.SetNetworkMask(true);
                    RootController.root.networkController.DoOrderAccept(_townparam.id, OnOrderAccept);
                    break;
                default:
                    if (buttonname.Contains("Item_") == true)
                    {
                        // Parses the number after the prefix, so "Item_1203" gives 1203. Dialog
                        // type 2 and the item data are set before the dialog opens.
                        int len = "Item_".Length;
                        int id = int.Parse(buttonname.Substring(len));
                        dd_DataCommon.root._dialogType = 2;
                        dd_DataCommon.root._sdItemData = dd_DataPool.root.GetSDItemData(id);
                        RootController.root.dialogController.SetDialog(DIALOG_ID.WEAPON_DETAIL);
                    }
                    break;

            }
        }

        public void ButtonLongPressed(string buttonname)
        {
            // A long press on an item icon behaves like a click. Other long presses are ignored.
            if (buttonname.Contains("Item_") == true)
            {
                ButtonClicked(buttonname);
            }
        }

        private void OnOrderAccept(string result)
        {
            // Any result other than rc_normal is only logged, and _doorder stays set.
            if (result != "rc_normal")
            {
                Debug.Log("OnOrderAccept:" + result);
                return;
            }

            RootController.root.effectController.SetFlashScreen();
            RootController.root.effectController.FadeInFlashScreen(() => OnFadeInFlashScreen());
        }

        public void OnFadeInFlashScreen(string result = "")
        {
            // The stack is cleared before the completion screen is shown, so that screen does not
            // lead back here.
            RootController.root.screenController.PopScreenAll();
            RootController.root.screenController.SetScreen(SCREEN_ID.REQUESTCOMPLETE_SCREEN);
        }
    }
}

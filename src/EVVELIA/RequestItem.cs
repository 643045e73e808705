/*
 * Builds one row of the request list from a town_order_t and keeps it current while the order
 * waits out its reload time. Initialize compares the order's reload value with the client clock:
 * if reload is still ahead it shows the countdown view through InitializeForDelete, otherwise it
 * fills the active view with title, rewards, required-item icons and a difficulty figure. While
 * the countdown runs, the owning list calls UpdateTime every frame, and once the clock is far
 * enough past reload the row calls Initialize again with the stored index and order. CheckTime
 * reports whether reload has passed, and SetCharacter requests the portrait at most once per
 * instance.
 */
using UnityEngine;
using staticdata;
using EVVELIA;
using System;

namespace EVVELIA{
    // ① クラス宣言
	public class RequestItem : MonoBehaviour {

        // ② メンバ宣言
        public GameObject _iconprefab;
        public GameObject _charaprefab;
        public GameObject _button;
        public GameObject _buttonclose;
        public GameObject _parenticon;
        public GameObject _parentface;
        public GameObject _delete;
        public GameObject _buttonget;
        public UIButton _uibutton;

        public UISprite _spicon;
        public UISprite _spbg;
        public UISprite _sprewardicon1;
        public UISprite _sprewardicon2;
        public UITexture _texicon;

        public UILabel _labeltitle;
        public UILabel _labeldelete;
        public UILabel _labeldeletetime;
        public dd_Number _numgold;
        public dd_Number _numexp;
        public dd_Number _numcrystal;
        public dd_Number _numdifficulty;

        /// <summary>
        /// Together with _townparam, this keeps the arguments of the first Initialize call so that
        /// UpdateTime can rebuild the active view with the same values once the countdown ends.
        /// </summary>
        private int _index;

        /// <summary>
        /// Gates UpdateTime. _reloadtime holds the order's reload value and is compared with
        /// GetClientTime on every call.
        /// </summary>
        private bool _updatetime;
        private int _reloadtime;

        private town_order_t _townparam;

        /// <summary>
        /// Set once the portrait request has been issued. Both views call SetCharacter, so without
        /// this flag the portrait would be requested twice.
        /// </summary>
        private bool _setcharacter;

        // Use this for initialization
        public void Initialize(int index,town_order_t townparam)
        {
            Debug.Log("--------- RequestItem");
            Debug.Log("index:" + index);
            Debug.Log("id:" + townparam.id);
            Debug.Log("reward_exp:" + townparam.reward_exp);
            Debug.Log("reward_fp:" + townparam.reward_fp);
            Debug.Log("reward_money:" + townparam.reward_money);
            Debug.Log("message:" + townparam.message);
            Debug.Log("message_title:" + townparam.message_title);
            Debug.Log("reload:" + townparam.reload);
            Debug.Log("type:" + townparam.type);
            Debug.Log("charaid:" + townparam.chara_id);

            _index = index;

            _townparam = townparam;

            // A positive difference means the order is still reloading. For example, reload 1000
            // and client time 940 give 60, so the countdown view is shown and the rest of this
            // method is skipped.
            int nowtime = RootController.root.mainStatus.GetClientTime();
            int endtime = townparam.reload - nowtime;

            if (endtime > 0) {
                InitializeForDelete(index, townparam);
                return;
            }

            // Active view: the close button is shown, the main button is usable and the countdown
            // overlay is hidden. This undoes what InitializeForDelete set when the row is rebuilt
            // after a countdown.
            _buttonclose.SetActive(true);
            _uibutton.isEnabled = true;
            _delete.SetActive(false);

            // Type 1 selects the item sprites. Any other type value selects the weapon sprites.
            bool flag = (townparam.type == 1) ? true : false;
            _uibutton.normalSprite = flag ? "mypage_button_item_sitaji" : "mypage_button_weapon_sitaji";
            _spbg.spriteName = flag ? "mypage_button_item_sitaji" : "mypage_button_weapon_sitaji";
            _spicon.spriteName = flag ? "mypage_icon_item" : "mypage_icon_weapon";

            // The index is appended to the button names so that ScreenRequestList can parse it
            // back out of the clicked name.
            _button.name = "Button_Request_" + index.ToString();
            _buttonclose.name = "Button_Close_Request_" + index.ToString();
            _labeltitle.text = townparam.message_title;

            int gold = townparam.reward_money;
            _numgold.UpdateNumber(gold.ToString(), dd_Number.NumberColor.BASECOLOR, false);
            _numgold.UpdateDepth(20);

            int exp = townparam.reward_exp;
            int fp = townparam.reward_fp;
            // The second reward slot shows experience if it is positive, otherwise friendship
            // points if those are positive. With neither, its icon is hidden and its number
            // cleared.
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

            // A null or empty need_items leaves the count at zero, so no icons are created.
            int itemlength = 0;
            if (townparam.need_items != null && townparam.need_items.Length > 0)
            {
                itemlength = townparam.need_items.Length;
            }

            // The difficulty starts at 1 and rises to the highest order_lv among the required
            // items, so an order with no items shows 1.
            int dl = 1;
            int ix = -140;
            for (int i = 0; i < itemlength; ++i)
            {
                GameObject go = NGUITools.AddChild(_parenticon, _iconprefab);
                NGUITools.SetLayer(go, _parenticon.layer);
                // Icons start at x = -140 and step 90 units to the right, so the third icon (i =
                // 2) sits at 40. The scale 140/200 = 0.7 shrinks each one.
                go.transform.localPosition = new Vector3(ix + i * 90f, 0f, 0f);
                go.transform.localScale = new Vector3( (140f / 200f), (140f / 200f), 1f);

                ItemMixingItem item = go.GetComponent<ItemMixingItem>();
                string itemid = townparam.need_items[i].item_id;
                dd_DataPool.ItemData data = dd_DataPool.root.GetItemData(itemid);
                int targetnum = townparam.need_items[i].num;
                item._texture.mainTexture = VGDownloader.DownloadManager.GetTextureLoader()(data.sd.gra_id, "icon");
                // Shows the owned count against the required count. The background and the button
                // are switched off, so icons in this row cannot be clicked.
                item.SetNumber(data.num, targetnum);
                item.SetBackgroundVisible(false);
                item.SetButton(false, string.Empty);

                if(dl < data.sd.order_lv)
                {
                    dl = data.sd.order_lv;
                }
            }

            _numdifficulty.UpdateNumber(dl.ToString(), dd_Number.NumberColor.BASECOLOR, false);
            _numdifficulty.UpdateDepth(21);

            SetCharacter(townparam.chara_id);

        }

        public void InitializeForDelete(int index, town_order_t townparam)
        {
            // Countdown view: the close and main buttons are disabled, and the get button is named
            // with the index for the list to parse.
            _buttonclose.SetActive(false);
            _uibutton.isEnabled = false;

            _buttonget.name = "Button_Get_Request_" + index.ToString();

            SetCharacter(townparam.chara_id);
            // Storing reload and raising _updatetime starts the per-frame countdown driven from
            // ScreenRequestList.Update.
            _reloadtime = townparam.reload;
            _updatetime = true;

            // The crystal cost shown is fixed at 3, the same value ScreenRequestList puts into its
            // confirmation dialog.
            _numcrystal.UpdateNumber(3.ToString(), dd_Number.NumberColor.BASECOLOR, false);            
            _numcrystal.UpdateDepth(30);

            // Client text 191 supplies the overlay label. If it is missing, the label keeps
            // whatever text it already had.
            staticdata.clientText ct = dd_DataPool.root.GetSDClientTextData(191);
            if (ct != null)
            {
                _labeldelete.text = ct.title;
            }

            // Draws the remaining time at once, so the label does not wait for the list's next
            // Update.
            UpdateTime();
        }

        public void SetCharacter(int characterid)
        {
            // Once set, every further call returns here, even one with a different character id.
            if (_setcharacter == true)
            {
                return;
            }
            staticdata.chara chara = dd_DataPool.root.GetSDCharaData(characterid);
            // An unknown id only logs and leaves _setcharacter false, so a later call can try
            // again.
            if (chara == null)
            {
                Debug.Log("SetCharacter( characterid:" + characterid + " )");
                return;
            }
            VGAssetBundleOnDemandLoader.GetTextureLoader(
                "battle_chara_S" + chara.gra_id,
                delegate (Func<Texture2D> texture)
                {
                    // The texture arrives through this callback. A null loader or a null texture
                    // leaves the current image unchanged.
                    if (texture == null)
                    {
                        return;
                    }
                    Texture tex = texture();
                    if (tex == null)
                    {
                        return;
                    }
                    _texicon.mainTexture = tex;
                    return;
                }
            );
            // Set as soon as the request is issued, not when the texture arrives.
            _setcharacter = true;
        }

        public void UpdateTime()
        {
            if(_updatetime == false)
            {
                return;
            }

            int nowtime = RootController.root.mainStatus.GetClientTime();
            int endtime = _reloadtime - nowtime;
            // Clamped so the label never shows a negative time.
            if(endtime < 0)
            {
                endtime = 0;
            }

            // For example, 125 left gives 2 minutes and 5 seconds, shown as 02:05 because of the
            // D2 padding.
            int minutes = (int)(endtime / 60);
            int seconds = (int)(endtime % 60);
            _labeldeletetime.text = minutes.ToString("D2") + ":" + seconds.ToString("D2");

            // Uses the unclamped difference, so the rebuild happens only once the clock is at
            // least 2 past reload. _updatetime is cleared first so this branch runs once.
            if ((_reloadtime - nowtime) < -1) {
                _updatetime = false;
                Initialize(_index, _townparam);
            }
        }

        /// <summary>
        /// Reads reload straight from _townparam and returns true only when the client time is
        /// strictly past it. Equal times count as not yet expired.
        /// </summary>
        public bool CheckTime() {
            int nowtime = RootController.root.mainStatus.GetClientTime();
            int endtime = _townparam.reload - nowtime;

            if (endtime < 0) {
                return true;
            }
            return false;
        }
    }
}

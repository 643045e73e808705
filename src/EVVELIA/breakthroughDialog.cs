/*
 * Shows one reward taken from dd_DataCommon.root.rewardData, with the title taken from client text
 * 175. SetItem reads the reward id's prefix to choose the name label and the knapsack entry, then
 * AddRewardItem places the icon. The OK button releases the dialog.
 */
using UnityEngine;

namespace EVVELIA
{
    public class breakthroughDialog : CreateRewardIcon
    {
        public const int _TYPE_WEAPON = 0;
        public const int _TYPE_ITEM = 1;

        public UILabel _title;
        public GameObject[] _resIconObject;
        public UILabel _rewardText;
        public UILabel _rewardName;
        public GameObject _rewardPos;

        /// <summary>
        /// base.CreateScreen runs after the reward is set, and also when rewardData is null.
        /// </summary>
        public override void CreateScreen(int id, DialogAction listener, object option)
        {
            string _itemname = "アイテム名";
            string _iconname = "wp265004";
            int cdata = 175;

            staticdata.clientText _cid = dd_DataPool.root.GetSDClientTextData(cdata);
            if (_cid != null)
            {
                _title.text = _cid.title;
            }
            if (dd_DataCommon.root.rewardData != null)
            {
                SetItem(dd_DataCommon.root.rewardData);
            }
            else
            {
                Debug.LogError("LOLOLOLOLOLOL");
            }

            base.CreateScreen(id, listener, option);
        }
        private void SetItem(map_obj mapObj)
        {
            string _rewardid = mapObj.item_id;
            if (_rewardid == null)
            {
                Debug.LogError("rewardid = null");
                return;
            }
            // Parses everything after the two-letter prefix as a number, so "wp265004" gives
            // 265004. A non-numeric suffix makes int.Parse throw before any prefix is checked.
            int guildD = int.Parse(_rewardid.Substring(2));

            // Prefixes are checked one by one; an id with none of wp, it or ch still has its icon
            // added but gets no name and no knapsack entry.
            if (_rewardid.StartsWith("wp"))
            {
                staticdata.weapon _WP = dd_DataPool.root.GetSDWeaponData(_rewardid);
                _rewardName.text = _WP.name;

                //武器の場合には所持情報を登録
                weapon_t rewardWeaponData = new weapon_t();
                rewardWeaponData.weapon_id = guildD;
                rewardWeaponData.id = mapObj.item_seq;
                rewardWeaponData.fav = 0;
                rewardWeaponData.broken = 0;
                //所持品情報に作成
                dd_DataPool.KnapsackData _kd = new dd_DataPool.KnapsackData();
                _kd.num = 1;
                _kd.weapon = rewardWeaponData;
                _kd.type = dd_DataPool.KnapsackData.TYPE.WEAPON;
                _kd.sdItem = null;
                DataKnapsack.root.SetKnapsackDungeon(_kd);
            }

            if (_rewardid.StartsWith("it"))
            {
                staticdata.item _IT = dd_DataPool.root.GetSDItemData(_rewardid);
                _rewardName.text = _IT.name;

                //所持品情報に作成
                dd_DataPool.KnapsackData _kd = new dd_DataPool.KnapsackData();
                _kd.num = mapObj.item_num;
                _kd.weapon = null;
                _kd.type = dd_DataPool.KnapsackData.TYPE.ITEM;
                _kd.sdItem = _IT;
                DataKnapsack.root.SetKnapsackDungeon(_kd);
            }

            if (_rewardid.StartsWith("ch"))
            {
                // Character data is looked up through convertCharIdToInt, while the knapsack gets
                // the parsed suffix as a string.
                staticdata.chara CH = dd_DataPool.root.GetSDCharaData(convertCharIdToInt(_rewardid));
                _rewardName.text = CH.name[0];
                _rewardText.text = CH.title[0];
                _rewardText.gameObject.SetActive(true);

                DataKnapsack.root.SetKnapsackChara(guildD.ToString());
            }

            AddRewardItem(_rewardPos, _rewardid, 10, _resIconObject);
        }
        protected override void ButtonClicked(string buttonname)
        {
            // Stored for every clicked name before the switch runs; only Button_Ok releases the
            // dialog.
            _listenerResultMessage = buttonname;

            switch (buttonname)
            {
                case "Button_Back":
                    break;
                case "Button_Ok":
                    RootController.root.dialogController.ReleaseDialog(gameObject);
                    break;

                default:
                    break;
            }
        }
    }
}

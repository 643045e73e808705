/*
 * Fills a mission dialog with the current floor mission's text and its first reward, then sets the
 * title and message from client text 189. When no floor mission is set, placeholder strings stay
 * and the reward ID stays "ch101". The reward ID's prefix picks which static table supplies the
 * reward name. Back does nothing; only Close releases the dialog.
 */
using UnityEngine;

namespace EVVELIA
{
    //! ミッション ダイアログ生成
    public class Dialog_mugen_mission : CreateRewardIcon
    {
        public UILabel _MissionTitle;//! ミッション説明文
        public GameObject[] _resIconObject;    //! アイテムアイコンオブジェクト達
        public UILabel _RewardText;//! 報酬内索
        public UILabel _RewardNum;//! 報酬個数
        public GameObject _RewardPos;//! 報酬表示位置

        public UILabel _labelTitle;
        public UILabel _labelMessage;



        public override void CreateScreen(int id, DialogAction listener, object option)
        {
            string Mission = "ミッション内容";
            string Reward = "ch101";
            string RewardText = "アイテム名";
            string RewardNum = "×1";

            if (dd_DataCommon.root.floorMission != null)
            {
                mission_t mdata = dd_DataCommon.root.floorMission;
                // Only the first entry of item_id and item_num is shown.
                Reward = mdata.data.item_id[0];
                RewardNum = mdata.data.item_num[0].ToString();
                Mission = mdata.data.text;
                RewardText = DATAPOOL.root.sd_item[convertCharIdToInt(Reward)].name;
            }
            _MissionTitle.text = Mission;
            _RewardNum.text = RewardNum;
                        
            // Prefix "it" reads item data, "wp" weapon data, and "ch" character data, where the
            // first name is used. Any other prefix leaves the reward label as it was.
            if (Reward.StartsWith("it")){
                staticdata.item itemadata = dd_DataPool.root.GetSDItemData(Reward);
                _RewardText.text = itemadata.name;
            }
            else if(Reward.StartsWith("wp")){
                staticdata.weapon wpdata = dd_DataPool.root.GetSDWeaponData(Reward);
                _RewardText.text = wpdata.name;
            }
            else if (Reward.StartsWith("ch")){
                staticdata.chara chadata =dd_DataPool.root.GetSDCharaData(convertCharIdToInt(Reward));
                _RewardText.text = chadata.name[0];
            }
            // The reward icon is built by the base class at _RewardPos, using the same reward ID.
            AddRewardItem(_RewardPos, Reward, 10, _resIconObject);

            staticdata.clientText cdata = dd_DataPool.root.GetSDClientTextData(189);
            _labelTitle.text = cdata.title;
            _labelMessage.text = cdata.message;

            base.CreateScreen(id, listener, option);

        }

        //! ボタンが押された時に呼ばれる
        override protected void ButtonClicked(string buttonname)
        {
            switch (buttonname)
            {
                case ("Button_Back"):
                    {
                    }
                    break;
                case ("Button_Close"):
                    RootController.root.dialogController.ReleaseDialog(gameObject);
                    break;
            }
        }
    }
}

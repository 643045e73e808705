/*
 * Shows one step of a player level-up, from beforeLevel to beforeLevel+1. The text id comes from
 * the screen_transition of sd_expplayer[beforeLevel], or is 178 when that value is 0. Three text
 * ids get a placeholder filled from the static tables. Pressing OK releases the dialog, lowers
 * levelupNum and raises beforeLevel, so the next dialog shows the following step.
 */
using UnityEngine;
using System.Linq;

namespace EVVELIA
{
    public class DialogPlayerLevelUp : DialogBase
    {
		public dd_Number	_beforeLevel;
		public dd_Number	_afterLevel;
		public GameObject	_TransitionButton;
		public UIGrid		_grid;
		public UILabel		_labelTitle;
		public UILabel		_labelMessage;

		/// <summary>
		/// The values match client text ids, so a text id can be cast to this enum and switched on
		/// directly.
		/// </summary>
		private enum REPLACE_TYPE{
           	FRIEND_SLOT		=167,   //フレンド枠 "フレンド枠が" ＋ $COUNT$ ＋"増えました！今でより多くの冒険者と出会うことが可能になりました。"
           	BUILDING_UPGRADE=176,   //建物アップグレード "建物がアップグレードしました" ＋ [$BUILDING_NAME$]? + “options”以降の処理
           	ORB_ITEM		=177,   //交換エン所アイテム追加 "交換エン所に新アイテムが入荷！" ＋ [$ITEM_NAME$]? ＋ “をご購入できる”以降の処理
        }

	    public override void CreateScreen(int id, DialogAction listener ,object option)
	    {
		    // スコア設定
		    string	newscore = dd_DataCommon.root.beforeLevel.ToString();
		    string	oldscore = (dd_DataCommon.root.beforeLevel+1).ToString();
		    int	num = 0;
		    
		    // Only a step up from level 4 calls AFLevelUp.
		    if((dd_DataCommon.root.beforeLevel == 4))
		    {
			    RootController.root.adcontroller.AFLevelUp();
		    }
			
			// sd_expplayer is indexed by beforeLevel, so beforeLevel must lie within that table.
			if(DATAPOOL.root.sd_expplayer[dd_DataCommon.root.beforeLevel].screen_transition == 0){
				// アップグレード演出IDが0の場合
				num = 178;
				
			}else{
				// アップグレード演出IDが0じゃない場合
				num = DATAPOOL.root.sd_expplayer[dd_DataCommon.root.beforeLevel].screen_transition;
			}

    		// スコア設定
		    _beforeLevel.UpdateNumber( newscore, dd_Number.NumberColor.BASECOLOR, false);
		    _beforeLevel.UpdateDepth(10);
		    _afterLevel.UpdateNumber( oldscore, dd_Number.NumberColor.BASECOLOR, false);
		    _afterLevel.UpdateDepth(10);
		
		    // テキスト設定
		    IfNeededMessageReplace(num);
		    
		    _TransitionButton.SetActive(false);
    		
		    _grid.Reposition();

            base.CreateScreen(id, listener, option);
	    }
	    
	    /// <summary>
	    /// アップグレードメッセージに置き換えが必要な場合、置き換え処理を行います。
	    /// </summary>
	    private void IfNeededMessageReplace(int text_id)
	    {
		    // テキストを取ってきて置き換えなどを行う。
		    staticdata.clientText noticetext = dd_DataPool.root.GetSDClientTextData(text_id);

			ReplaceTable[] replacer = null;
			switch((REPLACE_TYPE)text_id)
			{
				case REPLACE_TYPE.BUILDING_UPGRADE:
					// Picks the first building unlocked at the new level; for beforeLevel 9, that
					// is the first entry with player_lv 10.
					staticdata.building sdBuild = DATAPOOL.root.sd_building.Where(x => x.player_lv == dd_DataCommon.root.beforeLevel+1).FirstOrDefault();
					if(sdBuild == null){
						Debug.LogError("sdBuild is Null");
						break;
					}
					replacer = new ReplaceTable[] { new ReplaceTable("$BUILDING_NAME$", sdBuild.name) };
					break;
				case REPLACE_TYPE.FRIEND_SLOT:
					// The gain is the difference between consecutive friend_max entries, so
					// beforeLevel must be at least 1; going from 20 to 25 gives 5.
					int prevFriendMax = DATAPOOL.root.sd_expplayer[dd_DataCommon.root.beforeLevel-1].friend_max;
					int nowFriendMax  = DATAPOOL.root.sd_expplayer[dd_DataCommon.root.beforeLevel  ].friend_max;
					int replaceValue  = nowFriendMax - prevFriendMax;
					replacer = new ReplaceTable[] { new ReplaceTable("$COUNT$", replaceValue.ToString()) };
					break;
				case REPLACE_TYPE.ORB_ITEM:
					// Missing exchange data leaves replacer null, so the message is shown with its
					// placeholder untouched.
					if(DATAPOOL.root.sd_exchange == null){ break; }
					staticdata.exchange exchange = DATAPOOL.root.sd_exchange.Where(x => x.player_lv == dd_DataCommon.root.beforeLevel+1).FirstOrDefault();
					if(exchange == null){
						Debug.LogError("sdExchange is Null");
						break;
					}
					// Only the item name gets square brackets added around it.
					replacer = new ReplaceTable[] { new ReplaceTable("$ITEM_NAME$", "["+exchange.name+"]") };
					break;
		    }
		    
		    if(noticetext != null)
		    {
				string msg;
				// A null replacer happens for other text ids and for failed lookups; the raw
				// message is then shown.
				if(replacer == null){
					msg = noticetext.message;
				}else{
					msg = ReplaceTable.Apply(noticetext.message, replacer);
				}
				
				_labelTitle.text = noticetext.title;
		        _labelMessage.text = msg;
		    }
		}
	
	    /// <summary>ボタン押下</summary>
	    protected override void ButtonClicked (string buttonname)
	    {
		    switch( buttonname)
		    {
		    case "Button_Back":
			    // 処理無し
			    break;
		    case "Button_Ok":
			    RootController.root.dialogController.ReleaseDialog( this.gameObject);
			    // The counters change only on OK; Back and Button_Transition leave the level state
			    // as it is.
			    dd_DataCommon.root.levelupNum--;
			    dd_DataCommon.root.beforeLevel++;
			    break;
			case "Button_Transition":
					break;
		    }
	    }
    }
}

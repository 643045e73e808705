/*
 * Offers to unlock the selected building. CreateScreen closes at once if the building is already
 * built or has no next static data. Otherwise it shows the required player level and coins,
 * marking each one that is short, and disables Yes when either is short. A short level also swaps
 * Yes/No for a single Close button and changes the release text, but a coin shortage does not. The
 * construction time is shown as hours:minutes:seconds. Yes sends BuildStart, and the reply closes
 * the dialog; only "rc_normal" is recorded as the result.
 */
using UnityEngine;
using System.Collections.Generic;


namespace EVVELIA
{
	public class DialogOpenBuilding : DialogBase
	{
		/// <summary>
		/// 建物名
		/// </summary>
		private readonly Dictionary<int,string[]> DIC_TEXT = new Dictionary<int, string[]>()
		{
			{(int)dd_Const.BUILDING_ID.DUNGEON,			new string[]{"ダンジョン", string.Empty}},
			{(int)dd_Const.BUILDING_ID.ARENA,			new string[]{"無限ダンジョン", string.Empty}},
			{(int)dd_Const.BUILDING_ID.STATUE,			new string[]{"アリーナ", string.Empty}},
			{(int)dd_Const.BUILDING_ID.TOWN,			new string[]{"街の門", string.Empty}},
			{(int)dd_Const.BUILDING_ID.WAREHOUSE,		new string[]{"倉庫", string.Empty}},
			{(int)dd_Const.BUILDING_ID.APOTHECARY,		new string[]{"薬屋", "建物を解放すると回復系アイテムを\n調合できるようになります。"}},
			{(int)dd_Const.BUILDING_ID.BARRACKS,		new string[]{"宿舎", string.Empty}},
			{(int)dd_Const.BUILDING_ID.PUB,				new string[]{"酒場", "建物を解放すると依頼を\n受けられるようになります。"}},
			{(int)dd_Const.BUILDING_ID.CHURCH,			new string[]{"教会", "建物を解放すると状態異常回復系のアイテムを\n調合できるようになります。"}},
			{(int)dd_Const.BUILDING_ID.TOOLS,			new string[]{"道具屋", "建物を解放するとダンジョンに便利なアイテムを\n調合できるようになります。"}},
			{(int)dd_Const.BUILDING_ID.ACCESORY,		new string[]{"装飾品工房", "建物を解放すると装飾品を\n作れるようになります。"}},
			{(int)dd_Const.BUILDING_ID.STONE_SHOP,		new string[]{"石材屋", "建物を解放すると鉱石を\n作れるようになります。"}},
			{(int)dd_Const.BUILDING_ID.RESERVE_2,		new string[]{"予備2", string.Empty}},
			{(int)dd_Const.BUILDING_ID.BLACKSMITH,		new string[]{"鍛冶屋", "建物を解放すると武装を\n進化できるようになります。"}},
			{(int)dd_Const.BUILDING_ID.HARBOR,			new string[]{"港", "建物を解放すると探索を\n行えるようになります。"}},
			{(int)dd_Const.BUILDING_ID.ALCHEMIST,		new string[]{"錬金工房", "建物を解放すると強力な回復系アイテムを\n調合できるようになります。"}},
			{(int)dd_Const.BUILDING_ID.ARMORY,			new string[]{"武器庫", string.Empty}},
			{(int)dd_Const.BUILDING_ID.RESERVE_3,		new string[]{"予備3", string.Empty}},
		};

		public UILabel			_labelTitle;
		public UILabel			_labelMessage;
		public UILabel			_labelRelease;
	
		public dd_Number		_numberPlayerLevel;
		public dd_Number		_numberGold;
		public dd_Number		_numberTime;
		
		public TownmapButton	_buttonYes;
		
		public GameObject	_gobuttonclose;
		public GameObject	_gobuttonyes;
		public GameObject	_gobuttonno;

		private int _selectTownIndex;

		public override void CreateScreen(int id, DialogAction listener ,object option)
		{
		    _selectTownIndex = dd_DataCommon.root._selectTownIndex;
			
			// 建築できるかどうか
			town_building_t	bd = dd_DataPool.root.GetBuildingData( _selectTownIndex);
			staticdata.building	sb = dd_DataPool.root.GetSDBuildingData( bd.next_id);
			if( ( bd.level > 0)||( sb == null)) {
				Debug.LogError("DialogOpenBuilding opened build");
                base.CreateScreen(id, listener, option);
				CloseScreen();
				return;
			}
			
			// テキスト適用
			staticdata.clientText	s1 = dd_DataPool.root.GetSDClientTextData(15);
			// The type of the next building data selects the name text at 15+type; text 15
			// provides the title template and release text.
			staticdata.clientText	s2 = dd_DataPool.root.GetSDClientTextData(15 + sb.type);
			staticdata.clientText	s3 = dd_DataPool.root.GetSDClientTextData(82);
			string	buf;
			buf = "" + s1.title;
			buf = buf.Replace( "$building$", s2.title );
			_labelTitle.text = buf;
			_labelMessage.text = s2.message;
			_labelRelease.text = s1.message;
			
			// プレイヤーレベル判定（Textに値をセットする前に計算だけしておく）
			bool isLevelShort = DATAPOOL.root.pc.level < sb.player_lv;
			
            // The colour value 14 marks a shortage and 0 is used otherwise. It is set before
            // UpdateNumber, which still receives BASECOLOR.
            _numberPlayerLevel.color = (dd_Number.NumberColor)(isLevelShort ? 14 : 0);
			_numberPlayerLevel.UpdateNumber( sb.player_lv.ToString(), dd_Number.NumberColor.BASECOLOR, false);
			_numberPlayerLevel.UpdateDepth( 10);

			// 例外として装飾品工房には、コイン判定を行わない。
			bool isCoinShort = DATAPOOL.root.pc.coin < sb.release_money;
			// For index 8, only the player level decides whether Yes is enabled.
			if(this._selectTownIndex == 8){ isCoinShort = false; }
			
            _numberGold.color = (dd_Number.NumberColor)(isCoinShort ? 14 : 0);
			_numberGold.UpdateNumber( sb.release_money.ToString(), dd_Number.NumberColor.BASECOLOR, false);
			_numberGold.UpdateDepth( 10);
			
			// ボタンの有効化判定
			_buttonYes.SetDisable(isLevelShort || isCoinShort);
			
			// 工事時間
			System.TimeSpan time = new System.TimeSpan(0, 0, sb.finish_time);
			// TotalHours is truncated, so hours can exceed 24 and are padded to three digits;
			// 90061 seconds gives "025:01:01".
			int hour = (int)time.TotalHours;
			int minutes = time.Minutes;
			int seconds = time.Seconds;
			string text = hour.ToString("D3") + ":" + minutes.ToString("D2") + ":" + seconds.ToString("D2");
			_numberTime.UpdateNumber(text, dd_Number.NumberColor.WHITE, false);
			_numberTime.UpdateDepth( 10);
			
			// ボタン調整
			if(isLevelShort)
			{
				// 始められなかったら
				_gobuttonclose.SetActive(true);
				_gobuttonyes.SetActive(false);
				_gobuttonno.SetActive(false);
				
				// Text 82 replaces the release text set from s1 earlier.
				_labelRelease.text = s3.message;
			}
			else
			{
				// 始められたら
				_gobuttonclose.SetActive(false);
				_gobuttonyes.SetActive(true);
				_gobuttonno.SetActive(true);
			}
			
            base.CreateScreen(id, listener, option);
        }
        
		/// <summary>ボタン押下</summary>
		protected override void ButtonClicked (string buttonname)
		{
			Debug.Log("DialogOpenBuilding ButtonClicked : " + buttonname);
			switch( buttonname)
			{
			case "Button_Yes":
				// The dialog stays open until OnBuildStart receives the server reply.
				RootController.root.networkController.BuildStart(_selectTownIndex, OnBuildStart);
				break;
				
			case "Button_No":
			case "Button_Close":
			case "Button_Back":
				// Dialog削除
				RootController.root.dialogController.ReleaseDialog( this.gameObject);
				break;
				
			default:
				break;
			}
		}
		
		private void OnBuildStart(string message)
		{
			// Any other reply still closes the dialog, but leaves the result message unset.
			if (message.Equals("rc_normal")){
				this._listenerResultMessage = message;
			}
			
			// Dialog削除
			RootController.root.dialogController.ReleaseDialog(this.gameObject);
		}
	}
}

/*
 * Builds the common message dialog from a CDIALOG_ID or an IdWithReplacer option. The matching
 * CDialogData entry supplies button sprites, backgrounds, message and title, and placeholders are
 * substituted. The window then grows with the message's line count before the base class registers
 * the dialog. Buttons are renamed from their sprite names, and ButtonClicked passes a name to the
 * listener or releases the dialog when there is none. OnRecoveryAPCheck and OnRecoveryAP form a
 * static callback pair for the AP recovery purchase, matching the names GetButtonName produces.
 */
using UnityEngine;
using System;
using System.Linq;

namespace EVVELIA
{
	public class DialogCommon : DialogBase
	{
		public GameObject[] button;
		public UISprite[] buttonSprite;
		public UISprite[] buttonSpriteBG;
		public UILabel messageLabel;
		public UILabel titleLabel;
		public UIButton[] uibutton;		//!< 変動させる場合には必要なので
		public GameObject gotitle;
		
		// 数字に応じてボタンの位置変更
		private const int BUTTON_R = 0;
		/// <summary>
		/// These index button, buttonSprite, buttonSpriteBG and uibutton alike; the layouts place
		/// index 0 at x 102, 1 at 0 and 2 at -102.
		/// </summary>
		private const int BUTTON_C = 1;
		private const int BUTTON_L = 2;
		

		private const int FONT_SIZE = 30;
		private const int FONT_HEIGHT = 35;		// 基本値
		private const float TITLE_POSY = 180.0f;	// Yのタイトルの場所
		private const float MESSAGE_POSY = 22.0f;	// Yのメッセージの場所
		private const int MESSAGE_WIDTH = 540;		// メッセージの横幅

		/// <summary>
		/// Equals MIN_LINE rows of FONT_HEIGHT (5 × 35 = 175), the message space already inside
		/// BG_HEIGHT.
		/// </summary>
		private const int MESSAGE_HEIGHT = 175;		// !<メッセージだけの高さ

		private const float BUTTON_POY = -132.0f;	// ボタンの縦
		private const float BG_POSY = 250.0f;		// ダイアログ本体の縦
		private const int BG_WIDTH = 620;			// ダイアログ基本スタイルのときの横サイズ
		private const int BG_HEIGHT = 446;			// ！<ダイアログ基本スタイルのときの高さサイズ
		private const int MIN_LINE = 5;				// ダイアログの最小行数
		private const int MAX_LINE = 15;			// ダイアログの行数上限

		public override void CreateScreen( int id, DialogAction listener, object option )
		{
			// 特殊コンバートを行うために、ここで標準Optionを解析してMessage摘出
			CDIALOG_ID msgid = CDIALOG_ID.NETWORK_ERROR;
			// These stay empty when the option matches neither type; the final switch then counts
			// one line and leaves the layout alone.
			string typeMessage = string.Empty;
			string typeTitle = string.Empty;
			
			// GetType equality needs the exact type; a null option or any other type falls through
			// to the last branch.
			if( option != null && option.GetType() == typeof( CDIALOG_ID ) ){
				
				CDIALOG_ID enumid = (CDIALOG_ID)option;
				CDialogData sd = CDialogData.IDMAP[enumid];
				
				SetButtonBG( BUTTON_L, sd.button_L_color );
				SetButtonBG( BUTTON_C, sd.button_C_color );
				SetButtonBG( BUTTON_R, sd.button_R_color );
				
				SetButton( BUTTON_L, sd.button_L );
				SetButton( BUTTON_C, sd.button_C );
				SetButton( BUTTON_R, sd.button_R );
				typeMessage = sd.message_eng;
				typeTitle = sd.title_eng;
				
				// スプシに定義できない小細工系で置換え
				if( enumid == CDIALOG_ID.AP_CHARGE_CHECK ) 
				{
					staticdata.shop crystalShop;			// 実データ
					crystalShop = dd_DataPool.root.GetSDShopData( 1 );
					// "$CRYSTAL$" in the message and title becomes the price of shop entry 1; the
					// BP check below uses entry 2.
					ReplaceTable[] replacer = new ReplaceTable[]{
						new ReplaceTable( "$CRYSTAL$", crystalShop.price.ToString() ),//ゲーム内通貨の部分を差し替える
					};
					typeMessage = ReplaceTable.Apply( typeMessage, replacer );
					typeTitle = ReplaceTable.Apply( typeTitle, replacer );
				}
					
				if( enumid == CDIALOG_ID.BP_CHARGE_CHECK ) 
				{
					staticdata.shop crystalShop;			// 実データ
					crystalShop = dd_DataPool.root.GetSDShopData( 2 );
					ReplaceTable[] replacer = new ReplaceTable[]{
						new ReplaceTable( "$CRYSTAL$", crystalShop.price.ToString() ),//ゲーム内通貨の部分を差し替える
					};
					typeMessage = ReplaceTable.Apply( typeMessage, replacer );
					typeTitle = ReplaceTable.Apply( typeTitle, replacer );
				}
				
				SetMessage(  typeMessage );
				SetTitle(  typeTitle );

				msgid = enumid;
			
			}
			else if( option != null && option.GetType() == typeof( DialogCommon.IdWithReplacer ) ){
				
				IdWithReplacer data = (IdWithReplacer)option;
				
				CDialogData sd = CDialogData.IDMAP[data.id];
				CDIALOG_ID enumid = sd.enum_id;
				// CHECK_SNS gets the large layout here, and the final switch applies it again.
				switch( enumid ){
				case CDIALOG_ID.CHECK_SNS:
					// フレンド申請時にはメッセージを大きめに
					SetLargeDialog();
					break;
				default:
					break;
				}
				typeMessage = sd.message_eng;
				typeTitle = sd.title_eng;

				// A null replacer leaves the stored text as it is.
				if( data.replacer != null ){
					typeMessage = ReplaceTable.Apply( typeMessage, data.replacer );
					typeTitle = ReplaceTable.Apply( typeTitle, data.replacer );
				}
				
				SetButtonBG( BUTTON_L, sd.button_L_color );
				SetButtonBG( BUTTON_C, sd.button_C_color );
				SetButtonBG( BUTTON_R, sd.button_R_color );
				
				SetButton( BUTTON_L, sd.button_L );
				SetButton( BUTTON_C, sd.button_C );
				SetButton( BUTTON_R, sd.button_R );
				
				SetMessage(  typeMessage );
				SetTitle(  typeTitle );

				switch( enumid ){
				case CDIALOG_ID.CHARACTER_SELECT_CONFIRM:
					// This runs after SetButton, so it overrides the name GetButtonName gave the
					// left button.
					button[BUTTON_L].name = "Button_CharacterSelect";
					break;

				default:
					break;
				}
				msgid = sd.enum_id;
			}
			else{
				// With a listener, the dialog reports "PreOpen" and returns before
				// base.CreateScreen, so it is never registered and has no cached anchor. Without a
				// listener, it carries on with empty text.
				if( listener != null ){
					// バグ検出用に空エラーダイアログが出たい時はここ
					listener( gameObject, "PreOpen" );
					return;
				}
			}

			switch( msgid ){
			case CDIALOG_ID.CHECK_SNS:
				// フレンド申請時にはメッセージを大きめに
				SetLargeDialog();
				break;
			default:
				// Lines are the newline count plus one: "A\nB\nC" gives 3 and keeps the base
				// layout.
				int linenumber = typeMessage.ToString().ToList().Where(c => c.Equals('\n')).Count()+1;
				SetWindowSize(linenumber);
				break;
			}
			
			base.CreateScreen( id, listener, option );
		}
		
		// ダイアログを大型化（通常5行のところを15行に）
		public void SetWindowSize(int linenumber){
			// Growth is FONT_HEIGHT per line beyond MIN_LINE, capped at MAX_LINE. Title and
			// background move up and the buttons move down by half the growth, using integer
			// division. For 6 lines the growth is 35 and the half is 17. The title goes to y 197
			// and the message is 210 high. The background is 446 − 175 + 210 = 481 high at y 267,
			// and the buttons sit at y −149.
			Debug.Log("linenumber:"+linenumber);
			
			if (linenumber <= MIN_LINE){
				// 何もしない
				return;
			}
			if (linenumber > MAX_LINE){
				linenumber = MAX_LINE;
			}
			
			// タイトルの縦
			float newy= TITLE_POSY + ((FONT_HEIGHT * (linenumber - MIN_LINE)) / 2);
			// Paths are relative to this object; a missing Title or Bg child makes these lines
			// throw.
			this.transform.Find("Anchor/Panel_Window/Title").gameObject.transform.localPosition = new Vector3(0,newy,0);
			
			// 文字部分のダイアログ
			int h = FONT_HEIGHT * linenumber;
			messageLabel.SetDimensions(MESSAGE_WIDTH, h);	
			
			// ダイアログ本体
			GameObject bgRoot = this.transform.Find("Anchor/Panel_Window/Bg").gameObject;
			newy = BG_POSY + ((FONT_HEIGHT * (linenumber - MIN_LINE)) / 2);
			h = BG_HEIGHT - MESSAGE_HEIGHT + FONT_HEIGHT * linenumber;	// 行数変更後の縦サイズ
			bgRoot.GetComponent<UISprite>().SetDimensions(BG_WIDTH, h);
			bgRoot.transform.localPosition = new Vector3(0, newy, 0);
			
			// ボタンの縦
			newy = BUTTON_POY - (FONT_HEIGHT * (linenumber - MIN_LINE)) / 2;
			// The x positions stay fixed; only y follows the line count.
			button[0].transform.localPosition = new Vector3(102, newy, 0);
			button[1].transform.localPosition = new Vector3(0, newy, 0);
			button[2].transform.localPosition = new Vector3(-102, newy, 0);
		}

		
		// フレンド申請時にメッセージを大きめに
		public void SetLargeDialog(){
			// 本文そのものを大きめに
			this.transform.Find("Anchor/Panel_Window/Title").gameObject.transform.localPosition = new Vector3(0, 330, -5);
			
			// Uses fixed values instead of line counting: title at y 330, background 600 by 800 at
			// y 400, buttons at y −340.
			messageLabel.SetDimensions(510, MESSAGE_WIDTH);	
			
			GameObject bgRoot = this.transform.Find("Anchor/Panel_Window/Bg").gameObject;
			bgRoot.GetComponent<UISprite>().SetDimensions(600, 800);
			bgRoot.transform.localPosition = new Vector3(0, 400, 0);
			
			button[0].transform.localPosition = new Vector3(102, -340, 0);
			button[1].transform.localPosition = new Vector3(0, -340, 0);
			button[2].transform.localPosition = new Vector3(-102, -340, 0);
		}

		
		public void SetMessage(string msg)
		{
			// The text is set as given; resizing happens only through SetWindowSize or
			// SetLargeDialog.
			messageLabel.text = msg;
		}
		
		public void SetTitle(string msg)
		{
			titleLabel.text = msg;
			// Hides the title block and moves the message up to y 48; a later non-empty title does
			// not undo this.
			if(string.IsNullOrEmpty(msg)) {
				gotitle.SetActive(false);
				// メッセージの位置を調整
				messageLabel.gameObject.transform.localPosition = new Vector3(0,48,0);
			}
		}
		
		public void SetButton(int idx, string buttonSpriteName)
		{
			// spritename の設定されていないときは、非表示にする
			bool enabled = buttonSpriteName != string.Empty;
			button[idx].SetActive( enabled );
			
			// Sprite names that GetButtonName does not map become the object name unchanged.
			button[idx].name = GetButtonName(buttonSpriteName);

			// ボタン表示
			buttonSprite[idx].spriteName = buttonSpriteName;
			ResizeUISprite( buttonSprite[idx] );
			// hover pressした状態も管理
			uibutton[idx].normalSprite = buttonSpriteName;
			uibutton[idx].hoverSprite = buttonSpriteName;
			uibutton[idx].pressedSprite = buttonSpriteName;
			uibutton[idx].disabledSprite = buttonSpriteName;
		}
		public void SetButtonBG(int idx, string bgSpriteName)
		{
			// 下敷き
			buttonSpriteBG[idx].spriteName = bgSpriteName;
			ResizeUISprite( buttonSpriteBG[idx] );
		}

		/// <summary>
		/// Sizes the widget to the atlas sprite's pixel width and height. SetRect also places the
		/// widget, so the position saved beforehand is restored afterwards.
		/// </summary>
		private void ResizeUISprite( UISprite sprite )
		{
			// アトラス参照取得
			UISpriteData atlasSprite = sprite.GetAtlasSprite();

			// 幅取得
			UIRect rect = sprite.GetComponent<UIRect>();

			// ポジションを別途退避
			Vector3 vecPos = rect.transform.localPosition;

			// 幅と高さを合わせる
			rect.SetRect( 0, 0, atlasSprite.width, atlasSprite.height );

			// ポジション復旧
 			rect.transform.localPosition = vecPos;
		}
		
		/**
		 * ボタン名はスプライト名から判断する
		 */
		private string GetButtonName(string imagename){
			// Several sprite variants map to one name, so listeners check only "Button_Yes",
			// "Button_No" or "Button_Close".
			switch( imagename ){
			case "button_moji_03_close":
				return "Button_Close";
			case "button_moji_01_yes":
			case "button_moji_01_yes2":
			case "button_moji_01_recovery":
				return "Button_Yes";
			case "button_moji_01_no":
			case "button_moji_01_no2":
				return "Button_No";
			default:
				return imagename;
			}
		}
		
		/// <summary>
		/// Only the dialog controller is told. Unlike the base version, the listener is never given
		/// _listenerResultMessage and hears only button names.
		/// </summary>
		protected override void OnCloseScreen()
		{
			RootController.root.dialogController.OnCloseScreen( gameObject );
		}
		
		protected override void ButtonClicked(string buttonname){
			// Without a listener, a click releases the dialog at once.
			if ( _listener != null ){
				_listener( gameObject, buttonname );
			}else{
				RootController.root.dialogController.ReleaseDialog(gameObject);
			}
		}

		public static void OnRecoveryAPCheck( GameObject go, string param ) {
			
			// The dialog is released for any parameter, and only "Button_Yes" goes further. AP
			// already at ap_max shows AP_FULL_ERROR, and crystals below shop entry 1's price open
			// the short-charge dialog. Otherwise the network recovery runs with OnRecoveryAP as
			// its callback.
			RootController.root.dialogController.ReleaseDialog( go );
			switch( param ) {
				case "Button_Yes":
					staticdata.shop crystalShop;			// 実データ
					crystalShop = dd_DataPool.root.GetSDShopData( 1 );
					if( DATAPOOL.root.pc.ap_max <= RootController.root.mainStatus.GetApNow() ) {
						RootController.root.dialogController.SetDialog( DIALOG_ID.DIALOG_COMMON, null, CDIALOG_ID.AP_FULL_ERROR );
					} else if( DATAPOOL.root.pc.real_money_point < crystalShop.price ) {
						RootController.root.dialogController.SetDialog( DIALOG_ID.SHORT_CHARGE_DIALOG, null );
					} else {
						RootController.root.networkController.RecoveryAP( OnRecoveryAP );
					}
					break;

				case "Button_No":
					break;
			}
		}

		// AP回復の結果
		private static void OnRecoveryAP( string result ) {
			// Any result other than "rc_normal" is only logged. On success the AP notification is
			// cleared, the main status is refreshed and AP_FULL is shown.
			if( result != "rc_normal" ) {
				Debug.Log( "OnRecoveryAP error = " + result );
				return;
			}

			// 通知を一旦解除
			DDLocalNotification.root.ClearAPRecovery();
			// pcデータを再取得
			RootController.root.mainStatus.MainStatusUpdate();
			RootController.root.dialogController.SetDialog( DIALOG_ID.DIALOG_COMMON, null, CDIALOG_ID.AP_FULL );
		}
		
		/// <summary>
		/// Option payload for CreateScreen that pairs a dialog id with placeholder replacements;
		/// the default null replacer skips substitution.
		/// </summary>
		public class IdWithReplacer
		{
			public CDIALOG_ID id;
			public ReplaceTable[] replacer;

			public IdWithReplacer( CDIALOG_ID msgid, ReplaceTable[] replaceTableArray = null )
			{
				id = msgid;
				replacer = replaceTableArray;
			}
		}
	}
}

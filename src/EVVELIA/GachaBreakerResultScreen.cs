/*
 * Lists the characters from the latest breaker gacha result and lets the player open a character's
 * detail screen or go back to the gacha screen. CreateScreen loads the result characters into
 * _getCharaLsit before the base list screen builds its items, and SetDataOne then fills each list
 * slot from that array by index.
 */
using UnityEngine;

namespace EVVELIA
{
	public class GachaBreakerResultScreen :dd_ListScreen
	{
		private chara_t[] _getCharaLsit;							//パックで排出されたキャラの配列
		private UIButton _buttonDecide;

		private gacha_group_t[] _gachaList;

		/**
		 * Getデータを反映して初期化（super.CreateScreenの前に処理する）
		 **/
		public override void CreateScreen () 
		{
			//リストはキャラ、ソートなし
			_listType = LIST_TYPE.CHARA;
			// Results are shown in server order and without owned-count display.
			_needsort = false;
			_useHaveCount = false;

			//キャラ数に合わせてスクロールバー調整
			dd_ScrollBar scbar = contentsRoot.Find("Anchor_Top/Panel_Image/ScrollBar").GetComponent<dd_ScrollBar>();
			scbar.SetScrollBar(350);	

			//決定ボタン取得
			_buttonDecide = contentsRoot.Find("Anchor_Bottom/Panel_Button/Button_Decide").GetComponent<UIButton>();
			
			//サーバーから返ってきた報酬一覧を取得
			int[] ids = DATAPOOL.root.gacha_result.chara_id;	//キャラIDとSDキャラデータ取得
			// One list slot per result character; _charaList is sized to match so SetDataOne can
			// fill it by index.
			_dataLength = ids.Length;
			_getCharaLsit = new chara_t[ _dataLength ];
			for( int i = 0; i < _dataLength; ++i ){
				_getCharaLsit[ i ] = dd_DataPool.root.GetCharaData( ids[ i ] );
				Debug.Log("getItems[ " + i + " ] = " + ids[i]);
				Debug.Log("getItems[ " + i + " ] = " + ids[i] + " chara.chara_id:" + _getCharaLsit[i].chara_id);
			}

			// The player's character capacity is handed to the base list as its maximum.
			_dataMax = DATAPOOL.root.pc.chara_num_max;
			_charaList = new dd_Character[ _dataLength ];

			base.CreateScreen();
		}

		public override void OnOpenScreen()
		{
			// In tutorial phase 1800, opening this screen advances the tutorial.
			if(RootController.root.tutorialController.GetPhase() == 1800){
				RootController.root.tutorialController.NextTutorial(string.Empty);
			}

			base.OnOpenScreen();

		}

		/// <summary>
		/// Sets the data one.
		/// </summary>
		/// <param name="index">Index.</param>
		protected override void SetDataOne( int index ){

			_charaList[ index ] = _goItemList[ index ].GetComponent<dd_Character>();		//キャラ取得し初期化
			_charaList[ index ].Initialize();
			
			_goItemList[ index ].transform.localScale = new Vector3( _CHARA_SIZE, _CHARA_SIZE, _CHARA_SIZE );
			
			// Combines the player's character record with its static data for display.
			staticdata.chara sdTempCharaData = dd_DataPool.root.GetSDCharaData( _getCharaLsit[ index ].chara_id );
			_charaList[ index ].SetCharaData( _getCharaLsit[ index ], sdTempCharaData );
			
		}

		/**
		 * ボタン押下時の処理
		 **/
		public void ButtonClicked( string btnname ){

			switch( btnname ){

				
			case "Button_Decide":
				RootController.root.screenController.SetScreen( SCREEN_ID.GACHA_SCREEN );
				break;
			default:
				// List item buttons are named _ITEM_NAME followed by their index; for example,
				// _ITEM_NAME + "3" opens the detail screen for slot 3.
				if(btnname.Contains(_ITEM_NAME)) {

					int buttonIndex = int.Parse(btnname.Substring(_ITEM_NAME.Length));

					DataCharacter.root._charaData = _charaList[buttonIndex].GetCharaData();
					DataCharacter.root._detailType = 0;
					// The detail screen is pushed over this one, with a back button that
					// OnPopScreen removes on return.
					RootController.root.screenController.PushScreen(SCREEN_ID.CHARACTER_DETAIL_SCREEN);
					RootController.root.screenController.SetBackButton();
				}
				break;
			}
		}
		//詳細画面から戻ってきたときはバックボタンを外す
		public override void OnPopScreen(){
			RootController.root.screenController.RemoveBackButton();
		}

	}
}

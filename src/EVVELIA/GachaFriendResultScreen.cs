/*
 * Lists the characters from the latest friend gacha result, after loading them before the base
 * list screen builds its items, and returns to the friend gacha screen on "Button_Decide".
 * SetDataOne fills each slot from the loaded array and then also runs the base per-item setup.
 */
using UnityEngine;

namespace EVVELIA
{
	public class GachaFriendResultScreen :dd_ListScreen
	{
		private chara_t[] _getCharaLsit;							//パックで排出されたキャラの配列
		private UIButton _buttonDecide;

		/**
		 * Getデータを反映して初期化（super.CreateScreenの前に処理する）
		 **/
		public override void CreateScreen () 
		{
			//リストはキャラ
			_listType = LIST_TYPE.CHARA;

			//キャラ数に合わせてスクロールバー調整
			dd_ScrollBar scbar = contentsRoot.Find("Anchor_Top/Panel_Image/ScrollBar").GetComponent<dd_ScrollBar>();
			scbar.SetScrollBar(350);
			
			//決定ボタン取得
			_buttonDecide = contentsRoot.Find("Anchor_Bottom/Panel_Button/Button_Decide").GetComponent<UIButton>();
			
			//サーバーから返ってきた報酬一覧を取得
			int[] ids = DATAPOOL.root.gacha_result.chara_id;	//キャラIDとSDキャラデータ取得
			// One list slot per result character; _charaList is sized to match for index-based
			// filling.
			_dataLength = ids.Length;
			_getCharaLsit = new chara_t[ _dataLength ];
			for( int i = 0; i < _dataLength; ++i ){
				_getCharaLsit[ i ] = dd_DataPool.root.GetCharaData( ids[ i ] );
			}
			
			_dataMax = DATAPOOL.root.pc.chara_num_max;
			_charaList = new dd_Character[ _dataLength ];
			
			base.CreateScreen();
			// After the base list is built, the count display shows how many characters the player
			// now owns.
			_itemNum.UpdateNumber(dd_DataPool.root.GetCharacterListLength(false).ToString(), dd_Number.NumberColor.WHITE, false);
			

		}
		
		public override void OnOpenScreen()
		{
			// In tutorial phase 1700, opening this screen advances the tutorial.
			if(RootController.root.tutorialController.GetPhase() == 1700){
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
			
			chara_t tchara = _getCharaLsit[index];
			staticdata.chara sdTempCharaData = dd_DataPool.root.GetSDCharaData( _getCharaLsit[ index ].chara_id );
			_charaList[index].SetCharaData( tchara, sdTempCharaData );
			
			// Unlike the breaker result screen, the base per-item setup also runs after the
			// character data is set.
			base.SetDataOne(index);
		}
		
		/**
		 * ボタン押下時の処理
		 **/
		public void ButtonClicked( string btnname ){

			Debug.Log( btnname );
			switch( btnname ){
			case "Button_Decide":
				RootController.root.screenController.SetScreen( SCREEN_ID.GACHA_FRIEND_SCREEN );
				break;
			default:
				break;
			}
		}
	}
	
}

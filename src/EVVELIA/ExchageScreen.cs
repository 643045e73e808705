/*
 * Builds the exchange list screen from the DATAPOOL exchange table, with one button per entry.
 * Buttons whose limit is used up, or whose orb cost is above the player's shop points, are
 * disabled and masked. Clicking an entry stores its index, asks for confirmation, and then
 * requests the exchange. On success it counts the limit down, updates the money display, and sets
 * the screen again after the result notice. Button names also carry prefixes for opening
 * character, weapon and item details.
 */
using UnityEngine;
using System.Collections.Generic;

namespace EVVELIA
{
	public class ExchageScreen : ScreenBase 
	{
		public GameObject _prefab_menu;

		private const string _MENU_PASS = "Anchor_Top/Panel_Menu";
		private const string _BUTTON_MENU = "BUTTON_MENU_";
		private const float _HEIGHT = 130f;
		/// <summary>
		/// Y position of the first row; each later row sits _HEIGHT lower.
		/// </summary>
		private float _START_POS_Y;

		private GameObject _parent;
		private GameObject[] _btns_menu;
        staticdata.exchange[] _exchangeList;
		/// <summary>
		/// Index of the entry being exchanged, shared by ButtonClicked, OnConfirmExchange and
		/// OnGetExchageItem; it is valid only between a click and its callbacks.
		/// </summary>
		int _index;

		public override void CreateScreen ()
		{
			RootController.root.mainStatus.SetMainMenuSelected(ULTIMATE_INDEX.EXCHANGE);

			// スクロールバー設定
			dd_ScrollBar scrollbar = contentsRoot.Find( "Anchor_Top/Panel_Image/ScrollBar" ).GetComponent<dd_ScrollBar>();
			scrollbar.SetScrollBar(560);

			// メニューボタン作成
            _exchangeList = DATAPOOL.root.exchange;

			_parent = contentsRoot.Find( _MENU_PASS ).gameObject;
			
            int menu_num = _exchangeList.Length;
			
			_btns_menu = new GameObject[menu_num];
			_slideInObjectAll.Clear();
			// Visible height in scaled units plus the panel's anchor insets; rows that start
			// within this height get a slide-in entry.
			float height = Screen.height * RootController.root.screenController._screenRatio;
			UIPanel panel = _parent.GetComponent<UIPanel>();
			float offset = height + panel.topAnchor.absolute - panel.bottomAnchor.absolute;
			for( int i = 0; i < menu_num; ++i)
			{
				// ボタンを作成
				_btns_menu[i] = NGUITools.AddChild( _parent, _prefab_menu);
				NGUITools.SetLayer( _btns_menu[i], _parent.layer);
				// The name uses two digits, so entry 5 becomes "BUTTON_MENU_05", which
				// ButtonClicked parses back to 5.
				_btns_menu[i].name = _BUTTON_MENU + i.ToString("D2");

				// ボタンのセット
				_btns_menu[i].GetComponent<ButtonExchange>().SetExchange(_exchangeList[i]);

				// 位置の調整
				_btns_menu[i].gameObject.transform.localPosition = new Vector3(_btns_menu[i].gameObject.transform.localPosition.x,
					                                                              _START_POS_Y - _HEIGHT * i, 0f);
                // Both checks disable and mask independently, so an entry that fails either one
                // cannot be clicked.
                if (_exchangeList[i].limit_num == 0) {
                    _btns_menu[i].GetComponent<UIButton>().isEnabled = false;
		            _btns_menu[i].GetComponent<ButtonExchange>().SetMask(true);
                }
                if (_exchangeList[i].orb_num > DATAPOOL.root.pc.shop_point) {
                    _btns_menu[i].GetComponent<UIButton>().isEnabled = false;
		            _btns_menu[i].GetComponent<ButtonExchange>().SetMask(true);
                }

                // Example: with offset 700, rows 0 to 5 slide in (130 × 5 = 650 < 700), while row
                // 6 (780) does not.
                if (offset > _HEIGHT * i) {
                    SlideInObject slideIn = new SlideInObject(_btns_menu[i], 640.0f);
                    List<SlideInObject> parameterList = new List<SlideInObject>();
                    parameterList.Add(slideIn);
                    _slideInObjectAll.Add(parameterList);
                }
			}	

			// The scroll view is reset after all buttons are added, so its bounds cover every row
			// and it starts at the top.
			UIScrollView scrollview = contentsRoot.Find( _MENU_PASS ).GetComponent<UIScrollView>();
			scrollview.ResetPosition();
			scrollview.SetDragAmount(0f, 0f, true);

			RootController.root.screenController.SetDisabledOrbPanel(true);
			base.CreateScreen ();
		}

		public override void OnOpenScreen ()
		{
			base.OnOpenScreen ();
		}

		public override void OnFinishScreen ()
		{
			base.OnFinishScreen ();
		}

		public override void OnCloseScreen ()
		{
			base.OnCloseScreen ();
		}

		public void ButtonClicked( string btnname )
		{
			Debug.Log( btnname );
			
			switch ( btnname )
			{
			case "Button_Back" :
				// Town indices 8 and 21 are kept as they are; any other index is replaced with 21
				// before the town screen opens.
				switch (dd_DataCommon.root._selectTownIndex) {
				case 8 :
				case 21 :
					// ポータルディメンションの場合の処理
					break;
				default:
					dd_DataCommon.root._selectTownIndex = 21;
					break;
				}
				RootController.root.screenController.SetScreen(SCREEN_ID.TOWN_TOP_SCREEN);
				break;
			default :
				// キャラクター
				if (btnname.StartsWith("ch")) {
					int charno = int.Parse(btnname.Substring(2));
					DataCharacter.root._sdChara = dd_DataPool.root.GetSDCharaData(charno);

                    DataCharacter.root._detailType = 3;
					RootController.root.screenController.PushScreen(SCREEN_ID.CHARACTER_DETAIL_SCREEN);
					return;
				}
				// 所持武器
				if (btnname.StartsWith("wp")) {
					dd_DataCommon.root._sdWeaponData = dd_DataPool.root.GetSDWeaponData(btnname);

					dd_DataCommon.root._dialogType = 1;
					RootController.root.dialogController.SetDialog(DIALOG_ID.WEAPON_DETAIL, null);
					return;
				}	
				// 消費アイテム
				if (btnname.StartsWith("it")) {
					dd_DataCommon.root._sdItemData = dd_DataPool.root.GetSDItemData(btnname);

					dd_DataCommon.root._dialogType = 2;
					RootController.root.dialogController.SetDialog(DIALOG_ID.WEAPON_DETAIL, null);
					return;
				}		
			
				// Strips the "BUTTON_MENU_" prefix and parses the remaining digits as the index
				// into _exchangeList and _btns_menu.
				_index = int.Parse(btnname.Substring(_BUTTON_MENU.Length));
                ReplaceTable[] replacelist = {
                    new ReplaceTable("$ORB_NUM$", _exchangeList[_index].orb_num.ToString() ),
				    new ReplaceTable("$ITEM_NAME$", _exchangeList[_index].name )};
		        RootController.root.dialogController.SetDialog( DIALOG_ID.DIALOG_COMMON, OnConfirmExchange, new DialogCommon.IdWithReplacer( CDIALOG_ID.EXCHANGE_CONFIRM, replacelist ) );	
				break;
			}
		}

		public void ButtonLongPressed( string btnname )
		{
			ButtonClicked(btnname);
		}

		/// <summary>
		/// Releases the confirmation first; only "Button_Yes" sends the exchange, for the entry at
		/// _index.
		/// </summary>
		void OnConfirmExchange( GameObject go, string param )
		{
			RootController.root.dialogController.ReleaseDialog( go );
			
			switch ( param )
			{
			case "Button_Yes" :
				RootController.root.networkController.GetExchageItem(_exchangeList[_index].ID, OnGetExchageItem);

				break;
			case "Button_No" :
				break;
			}
		}

		/// <summary>
		/// On failure the error is only logged, and the limit and money are left untouched.
		/// </summary>
		void OnGetExchageItem(string result)
		{
			if (result != "rc_normal") {
				Debug.Log("OnGetExchageItem error = " + result);
				return;
			}

			// 数量を減らしてボタンを作り直し
            if (_exchangeList[_index].limit_num > 0) {
			    _exchangeList[_index].limit_num--;
			    _btns_menu[_index].GetComponent<ButtonExchange>().SetExchange(_exchangeList[_index]);
            }

			RootController.root.mainStatus.UpdateMoney();

			RootController.root.dialogController.SetDialog( DIALOG_ID.DIALOG_COMMON, OnCloseItemGet, CDIALOG_ID.EXCHANGE_ITEM_GET );	
		}

		/// <summary>
		/// Setting the exchange screen again, whatever button closed the notice, recomputes which
		/// buttons are disabled and masked.
		/// </summary>
		void OnCloseItemGet( GameObject go, string param )
		{
			RootController.root.screenController.SetScreen(SCREEN_ID.EXCHANGE_SCREEN);
		}
	}
}

/*
 * Crystal purchase screen that lays out one ButtonCharge per available charge entry at a fixed
 * 120-unit spacing, gives the rows that fit the visible panel a slide-in, and creates a
 * StoreManager. Product button names are product ids. ButtonClicked starts a purchase for names
 * found in _productNameTable, and Back pops the screen only when _PUSH_SCREEN_FLAG was set by the
 * not-enough-crystals dialog.
 */
namespace EVVELIA
{
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	
	// チャージ/クリスタル購入画面スクリプト
	public class ShopChargeListScreen : ScreenBase
	{	
		const string _MENU_PASS = "Anchor_Top/Panel_Menu";
		const int _VIEW_NUM = 4;
		
		float _HEIGHT = 120.0f;
		/// <summary>
		/// Left at its default of 0; rows are placed below it.
		/// </summary>
		float _START_POS_Y;

		public GameObject _prefab_menu;
		
		GameObject _parent;
		
		GameObject[] _btns_menu;
		
		private charge_t[] _chargeList;
		
		private StoreManager _storeManager;
		
		Hashtable _productNameTable = new Hashtable();
        /// <summary>
        /// Static and not reset here, so once set it stays set for later visits.
        /// </summary>
        public static bool _PUSH_SCREEN_FLAG = false;

		/*-----------------------------------------------------------------------------------------------------------*/
		public void Awake()
		{
		}	

		private void OnLoadStore(bool isSuccess)
		{
			if(_storeManager != null)
			{
				_storeManager.InitializeOnShopChargeList();
			}
		}

		//　生成時処理
		public override void CreateScreen()
		{		
			dd_ScrollBar _scrollBar = contentsRoot.Find( "Anchor_Top/Panel_Image/ScrollBar" ).GetComponent<dd_ScrollBar>();
			_scrollBar.SetScrollBar(560);

			_chargeList = DATAPOOL.root.charge;
					
			_parent = contentsRoot.Find( _MENU_PASS ).gameObject;
			
			int chargeCount = _chargeList.Length;
			
			_btns_menu = new GameObject[chargeCount];
			
			_slideInObjectAll.Clear();
			
			//画面の高さ
			float panelheight = Screen.height * RootController.root.screenController._screenRatio;
			
			//メニューパネルの余白を足し
			UIPanel menuPanel = _parent.GetComponent<UIPanel>();
			// Adds the menu panel's anchor offsets to the scaled screen height, giving the depth
			// in which rows count as visible.
			panelheight += menuPanel.topAnchor.absolute - menuPanel.bottomAnchor.absolute;
			
			_productNameTable.Clear();
			
			for (int lp = 0; lp < chargeCount; lp++)
			{
				charge_t charge = _chargeList[lp];
				if(charge == null || charge.available == 0)
				{
					continue;
				}	
				
				_btns_menu[lp] = NGUITools.AddChild(_parent,_prefab_menu);
				NGUITools.SetLayer (_btns_menu[lp], _parent.layer);
				
				//ここでクリスタルのプロダクトボタンの名前を取得し、名前にする。
				string name = charge.data.product_id;
				
				_btns_menu[lp].name = name;
				
				_productNameTable.Add(name, name);
				
				//クリスタルの情報取得
				_btns_menu[lp].GetComponent<ButtonCharge>().SetChargeData(_chargeList[lp]);
				
				// Uses the raw index, so a skipped entry leaves a gap; for example, index 3 sits
				// at _START_POS_Y − 360.
				_btns_menu[lp].gameObject.transform.localPosition = new Vector3(_btns_menu[lp].gameObject.transform.localPosition.x,  _START_POS_Y - _HEIGHT * (lp), 0.0f );
				
				// Rows whose offset is below panelheight slide in from 640 units away, each in its
				// own group; with panelheight 1136, indexes 0 to 9 slide in (index 9 at offset
				// 1080) and index 10 (1200) does not.
				if( panelheight > _HEIGHT * lp )
				{
					ScreenBase.SlideInObject obj = new SlideInObject( _btns_menu[lp] , 640.0f );
					List<SlideInObject> lodObj = new List<SlideInObject>();
					lodObj.Add( obj );	
			    	_slideInObjectAll.Add( lodObj );	
				}
			}
			
			//スクロールビューのリセット
			UIScrollView scrollView = contentsRoot.Find( _MENU_PASS ).GetComponent<UIScrollView>();
			scrollView.ResetPosition();
			scrollView.SetDragAmount(0.0f, 0.0f, true);
		
			base.CreateScreen();
			
			// No restore or cancel callback is passed, and this call replaces the static money
			// callback with this screen's OnUpdateMoney.
			_storeManager = StoreManager.Create(OnLoadStore, null, OnUpdateMoney);
		}
		
		private void OnUpdateMoney()
		{
			RootController.root.mainStatus.UpdateMoney();
		}

		//　画面冒頭の処理
		public override void OnOpenScreen()
		{
            base.OnOpenScreen();
		}

		//　画面終了前の処理
		public override void OnFinishScreen()
		{	
			base.OnFinishScreen();
		}

		//　画面終了時処理
		public override void OnCloseScreen()
		{	
			base.OnCloseScreen();
		}
		//ボタンイベント
		public void ButtonClicked( string btnname)
		{
			Debug.Log( btnname );
			switch( btnname )
			{
			case "Button_Back":
				if(_PUSH_SCREEN_FLAG){
					RootController.root.screenController.PopScreen();
				}
				break;

			default:
				if(_storeManager != null && _productNameTable.Contains(btnname))
				{
					_storeManager.Purchase(btnname);
				}
				
				break;
			}
		}
	}
}

/*
 * Crystal purchase dialog that fetches the charge list for the stored age-based charge type,
 * builds one ButtonCharge per available entry, and opens itself only after the store has loaded.
 * CreateScreen keeps its arguments and raises the network mask. OnGetChargeList builds the buttons
 * and creates the StoreManager. OnLoadStore fills in the prices, lowers the mask and then calls
 * base.CreateScreen with the kept arguments. A product button click records the current crystal
 * count and starts a purchase, and OnUpdateMoney uses that count to detect a completed buy before
 * it closes the dialog.
 */
namespace EVVELIA
{
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;
	
	public class DialogChargeSelect : DialogBase 
	{
		private const string _BANNER_NAME = "00_BANNER";
		
		public GameObject _prefab_menu;
		public GameObject _goMenuPanel; 
	    public UIGrid _grid;
		public UIScrollView _scrollview; 
		public GameObject _gobuttonage;
		public GameObject _gobuttonlaw;
		public  dd_Number _numcrystals;

		private GameObject[] _btns_menu;
		private charge_t[] _chargeList;
		
		private StoreManager _storeManager;
		
		public UILabel[] chargeSelectTextLabelList;

		private bool _loadEnd;
		private bool _networkOn;
		/// <summary>
		/// _tempid, _templistener and _tempoption hold CreateScreen's arguments until OnLoadStore
		/// passes them to base.CreateScreen.
		/// </summary>
		private int _tempid;
		private DialogAction _templistener;
		private object _tempoption;
		/// <summary>
		/// Crystal balance at the moment a product button was pressed; OnUpdateMoney compares the
		/// current balance against it.
		/// </summary>
		private int _temprealmoney;
		/// <summary>
		/// Maps each shown product id to itself, so ButtonClicked can tell product buttons apart
		/// from other button names.
		/// </summary>
		private Hashtable _productNameTable = new Hashtable();

		/*-----------------------------------------------------------------------------------------------------------*/
		
		//　画面生成
		public override void CreateScreen( int id , DialogAction listener , object option )
		{
			FRAME_OPEN = 0.25f;
			_tempid = id;
			_templistener = listener;
			_tempoption = option;
			_loadEnd = false;
			_networkOn = false;
			int ChargeType = LocalStore.ChargeType;
			
			_gobuttonage.SetActive(false);
			_gobuttonlaw.SetActive(false);
			_gobuttonlaw.SetActive(false);
			// The mask stays up until OnLoadStore, OnUpdateMoney or OnPurchaseCancelEnd stops it,
			// and base.CreateScreen is deferred so the dialog opens only once prices can be shown.
			StartNetworkMask();
			RootController.root.networkController.GetChargeList( ChargeType , OnGetChargeList );
		}
		
		private void OnGetChargeList( string result )
		{
			// Any result other than rc_normal is only logged, so no buttons are built and no store
			// is created.
			if( result != "rc_normal" )
			{		
				Debug.Log( "DialogChargeSelect.OnGetChargeList:" + result );
				return;
			}

			staticdata.clientText wStaticClientText = dd_DataPool.root.GetSDClientTextData(9);
			
			if (wStaticClientText != null){
				
				chargeSelectTextLabelList[0].text = wStaticClientText.title;
				
			}
			
			_chargeList = DATAPOOL.root.charge;
			
			//y軸下方に広告バナーの生成
			if (!dd_DataCommon.root.iosjudge) {
			GameObject banner = NGUITools.AddChild(_goMenuPanel,_prefab_menu);
			banner.name = _BANNER_NAME;
			NGUITools.SetLayer (banner, _goMenuPanel.layer);
			banner.GetComponent<ButtonCharge>().SetBanner();
			}
			
			int chargeLen = _chargeList.Length;
			// The array is indexed like _chargeList, so slots for null or unavailable entries stay
			// null; UpdateMoney skips the same slots.
			_btns_menu = new GameObject[chargeLen];
			
			_productNameTable.Clear();
			
			for (int lp = 0; lp < chargeLen; lp++)
			{
				charge_t charge = _chargeList[lp];
				if(charge == null || charge.available == 0)
				{
					continue;
				}
				_btns_menu[lp] = NGUITools.AddChild(_goMenuPanel,_prefab_menu);
				NGUITools.SetLayer (_btns_menu[lp], _goMenuPanel.layer);
				
				string name = charge.data.product_id;
				
				_btns_menu[lp].name = name;
				
				// Hashtable.Add throws if two available entries share a product id.
				_productNameTable.Add(name, name);
				
				_btns_menu[lp].GetComponent<ButtonCharge>().SetChargeData(_chargeList[lp]);
			}
			
			// Reposition lays out the new children, and ResetPosition scrolls back to the start.
			_grid.Reposition();
			_scrollview.ResetPosition();
			
			_numcrystals.UpdateNumber( DATAPOOL.root.pc.real_money_point.ToString() , dd_Number.NumberColor.PARAM_YELLOW , false );
			_numcrystals.UpdateDepth(10);
			
			// Makes the panel transparent at once; FinishOpenScreen later fades it in.
			TweenAlpha.Begin( _goMenuPanel, 0.0f, 0.0f );
			
			// OnLoadStore continues the opening sequence; no restore callback is passed.
			_storeManager = StoreManager.Create(OnLoadStore, null, OnUpdateMoney, OnPurchaseCancelEnd);
		}
		
		private void OnLoadStore(bool isSuccess)
		{
			// isSuccess is not checked, so prices are requested whenever a manager exists.
			if (_storeManager != null)
			{
				_storeManager.InitializeOnShopChargeList();
				
				int maxNum = _chargeList.Length;

				UpdateMoney(maxNum);
				
				StopNetworkMask();
			
				base.CreateScreen (_tempid, _templistener, _tempoption);
			}
		}
		
		private void UpdateMoney(int maxNum)
		{
			for (int lp = 0; lp < maxNum; lp++)
			{
				charge_t charge = _chargeList[lp];
				if(charge == null || charge.available == 0)
				{
					continue;
				}
				// Each button looks up its own price through the manager, using its name, which is
				// its product id.
				_btns_menu[lp].GetComponent<ButtonCharge>().UpdateMoney(_btns_menu[lp].name, _storeManager);
			}
		}
		
		//購入ボタンが押され、通貨が追加された後の処理
		private void OnUpdateMoney()
		{
			//ポイント広告のために、クリスタルを購入してるか確認。
			if (_temprealmoney < DATAPOOL.root.pc.real_money_point)
			{
				// A balance higher than the one saved at button press, for example 100 saved and
				// 160 now, counts as a completed purchase and triggers AF1stPurchase.
				RootController.root.adcontroller.AF1stPurchase();
			}
			
			StopNetworkMask();
			
			
			RootController.root.mainStatus.UpdateMoney();
			
			
			_numcrystals.UpdateNumber(DATAPOOL.root.pc.real_money_point.ToString(), dd_Number.NumberColor.PARAM_YELLOW , false );
			
			
			// TAPJOY終了
			RootController.root.adcontroller.TapjoyRelease();
			
			// The dialog closes after every money update callback, whether or not the balance
			// rose.
			RootController.root.dialogController.ReleaseDialog(gameObject);
		}
		
		//プロダクトボタンが押され課金確認時にキャンセルされたかを確認する
		private void OnPurchaseCancelEnd()
		{
			// Runs when a purchase ends without a new receipt, such as a cancel or an
			// already-owned product; it only lowers the mask.
			StopNetworkMask();
		}

		
		//　画面開始後処理
		protected override void FinishOpenScreen()
		{
			// Fades the panel from the transparent state set in OnGetChargeList to full opacity
			// over 0.4 seconds.
			TweenAlpha.Begin( _goMenuPanel, 0.4f, 1.0f );
		}
		
		//　画面終了時処理
		protected override void OnCloseScreen()
		{	
			RootController.root.dialogController.OnCloseScreen( gameObject );
		}

		
		
		/**
		 * ボタンイベント
		 */
		public void ButtonClicked( string btnname )
		{
			switch( btnname )
			{
			case "Button_Back":
				return;
				
			case "Button_Close":
		        RootController.root.adcontroller.TapjoyRelease();
				RootController.root.dialogController.ReleaseDialog( gameObject );
		        break;
				
				// Closes this dialog and reopens the age check, so a different charge type can be
				// chosen.
				case "Button_Age" :
					RootController.root.adcontroller.TapjoyRelease();
					RootController.root.dialogController.ReleaseDialog( gameObject );
					RootController.root.dialogController.SetDialog( DIALOG_ID.SHOP_CHECK_AGE , null );
					break;
		        
				case "Button_Law" :
		            WebViewDialog._webviewURL = DefConst.LAW_URL;
		            RootController.root.dialogController.SetDialog( DIALOG_ID.DIALOG_WEBVIEW , null );
					break;
				
				// Initializes Tapjoy and opens its more-apps view; OnCloseShowMoreApps runs when
				// that view closes.
				case _BANNER_NAME:
					RootController.root.adcontroller.TapjoyInitialize();
					RootController.root.adcontroller.TapjoyShowMoreApps(OnCloseShowMoreApps);
		            break;
				
				default:
					// Names missing from the product table, and clicks made before the manager
					// exists, do nothing.
					if(_storeManager != null && _productNameTable.Contains(btnname))
					{
					//クリスタル追加後取得するので、＋ボタン押した時点でのクリスタル数を保存する
					_temprealmoney = DATAPOOL.root.pc.real_money_point;
					// 課金関連
					StartNetworkMask();
				
					// The mask raised above is lowered by OnUpdateMoney on success or by
					// OnPurchaseCancelEnd otherwise.
					_storeManager.Purchase(btnname);
					}
					break;
			}
			
		}
		
		private void OnCloseShowMoreApps(string result) {
			// ポイント広告
			if(RootController.root.adcontroller.GetTapjoyViewOfferMovie()) {
				// A watched offer movie opens the reward-get common dialog.
				RootController.root.dialogController.SetDialog( DIALOG_ID.DIALOG_COMMON , null , CDIALOG_ID.REWARD_GET );
			}
		}
		
		/// <summary>
		/// Started by StartNetworkMask to show the large activity indicator; StopNetworkMask stops
		/// that indicator.
		/// </summary>
		IEnumerator Load(){
			Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
			Handheld.StartActivityIndicator();
			yield return new WaitForSeconds(0);
			Application.LoadLevel(1);
		}
		
		
		private void StartNetworkMask()
		{
			
			//ローディング表示
			StartCoroutine(Load());
			
			RootController.root.screenController.SetScreenMask2nd( true , true );
			
			_networkOn = true;
		}
		
		private void StopNetworkMask()
		{
			//ローディング非表示
			Handheld.StopActivityIndicator();
			
			RootController.root.screenController.SetScreenMask2nd( false , false );
			
			_networkOn = false;
		}
	}
}

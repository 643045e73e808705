/*
 * Runs a reward-ad dialog that takes one of two paths when it opens. One reports an
 * already-watched ad to the server and shows the gift; the other fetches the ad list, picks the
 * first unused entry and checks whether the configured ad network has a video ready. Network
 * callbacks funnel into SetOdeum, which fixes the dialog's mode once through _selecttype and lays
 * out labels, buttons and the reward icon. The View button plays the chosen network's video, and
 * OnPlayMovie closes the dialog with the result CompleteView once that network reports the viewing
 * finished.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using EVVELIA;

namespace EVVELIA
{
	/// <summary>
	/// おでんダイアログ
	/// </summary>
	public class DialogOdeum : DialogBase {

		/// <summary>
		/// Mode codes stored in _selecttype; the three ad codes are also the values read from
		/// useadtype into _checkorder.
		/// </summary>
		private const int _PRESENT = 0;		// プレゼント配布
		private const int _CHARTBOOST = 1;	// チャートブースト
		private const int _VUNGLE = 2;		// ヴァングル
		private const int _TAPJOY = 3;		// タップジョイ
		private const int _CLOSED = 99;		// 配布終了

		public GameObject _prefabicon;
		public UILabel _labeltitle;
		public UILabel _labelitem;
		public UILabel _labelmessage;
		public GameObject _gonextimage;
		public GameObject _goiconposition;
		public GameObject _gobuttonok;
		public GameObject _gobuttonback;
		public GameObject _gobuttonview;

		public UILabel _debuglabel;

		/// <summary>
		/// -1 means no mode has been chosen yet; once it is set, SetOdeum and OnCheckPlayMovie
		/// ignore later calls, so the first network to report ready wins.
		/// </summary>
		private int _selecttype = -1;			//現在、配布している種類
		private int _odeumid;
		private DialogAction _odeumlistener;
		private System.Object _odeumoption;
		private List<int> _checkorder;
		private string _itemid = string.Empty;			//現在、配布しているアイテム
		private bool _playedmovie = false;
		private town_object_t _townobject;
		/// <summary>
		/// Cleared by GetAd when any ad before the chosen one is already used, which switches the
		/// prompt text from 182 to 183.
		/// </summary>
		private bool _1stview = true;

		public override void CreateScreen(int id, DialogAction listener, System.Object option)
		{
			_odeumid = id;
			_odeumlistener = listener;
			_odeumoption = option;

			_labeltitle.text = string.Empty;
			_labelitem.text = string.Empty;
			_labelmessage.text = string.Empty;

			// ネットワークマスクON
			RootController.root.networkController.SetNetworkMask(true);

			// 広告を見たかどうかのフラグがON
			if( dd_DataCommon.root._iskirakira ){
					// This path skips the ad list and takes the first town object as the reward;
					// OnAcceptAds then shows the present layout.
					_townobject = DATAPOOL.root.town_object[0];
					RootController.root.networkController.acceptAds(new Action<string>(OnAcceptAds));
			}else{
				// 広告情報を取得
				RootController.root.networkController.getAds(new Action<string>(OnGetAds));
			}
		}

		/// <summary>
		/// アイテムを配布している情報
		/// </summary>
		/// <param name="result">通信結果</param> 
		private void OnGetAds(string result)
		{
			// A failed reply only logs and returns without calling SetOdeum, so no layout is
			// built.
			if(result != "rc_normal")
			{
				Debug.Log("OnGetAds error = " + result);
				return;
			}

			_townobject = GetAd();
			if(_townobject == null)
			{
				SetOdeum(_CLOSED);
				return;
			}

			// A configured ad type of 99 closes the offer even when an unused ad exists.
			if(dd_DataCommon.root.useadtype == _CLOSED)
			{
				SetOdeum(_CLOSED);
				return;
			}

			dd_DataCommon.root._selectodeumid = _townobject.id;

			// Only the configured network is queued; CheckPlayMovie consumes this list from the
			// front.
			_checkorder = new List<int>();
			_checkorder.Add(dd_DataCommon.root.useadtype);

			CheckPlayMovie();
		}

		/// <summary>
		/// 未使用の広告を取得
		/// </summary>
		/// <returns>The ad.</returns>
		private town_object_t GetAd()
		{
			// Returns the first entry whose used_flag is 0, or null for a missing, empty or fully
			// used list; for example flags 1, 1, 0 return the third entry and clear _1stview.
			if(DATAPOOL.root.town_ad_list == null)
			{
				return null;
			}

			if(DATAPOOL.root.town_ad_list.Length == 0)
			{
				return null;
			}
			
			for(int i = 0, count = DATAPOOL.root.town_ad_list.Length ; i < count ; i++)
			{
				if(DATAPOOL.root.town_ad_list[i].used_flag != 0){
					_1stview = false;
					continue;
				}else{
					return DATAPOOL.root.town_ad_list[i];
				}
			}
			return null;
		}

		private void OnAcceptAds(string result)
		{
			if(result != "rc_normal")
	        {
	            Debug.Log("OnAcceptAds error = " + result);
	            return;
	        }
			
			// 広告を見たという情報を送信したらここに来る
			SetOdeum(_PRESENT);
		}

		/// <summary>
		/// 広告を再生チェック
		/// </summary>
		private void CheckPlayMovie()
		{
			Debug.Log("CheckPlayMovie( Length: " + _checkorder.Count + " )");

			//	広告配信終了
			RootController.root.adcontroller.ChartboostRelease();
			RootController.root.adcontroller.VungleRelease();
			RootController.root.adcontroller.TapjoyRelease();
			
			// An exhausted queue means no network had a video ready, so the closed layout is
			// shown.
			if(_checkorder.Count == 0)
			{
				SetOdeum(_CLOSED);
				return;
			}

			int checktype = _checkorder[0];
			_checkorder.RemoveAt(0);

			Debug.Log("CheckPlayMovie( CheckType: " + checktype + " )");
			bool cached = false;

			switch(checktype)
			{
			case _CHARTBOOST:
				RootController.root.adcontroller.ChartboostInitialize();
				cached = RootController.root.adcontroller.ChartboostAvailable();
				if(cached == true)
				{
					SetOdeum(_CHARTBOOST);
					return;
				}
				RootController.root.adcontroller.ChartboostCacheMovie(new Action<string>(OnCheckPlayMovie));
				break;
			case _VUNGLE:
				RootController.root.adcontroller.VungleInitialize();
				cached = RootController.root.adcontroller.VungleAvailable();
				if(cached == true)
				{
					SetOdeum(_VUNGLE);
					return;
				}
				RootController.root.adcontroller.VungleCacheMovie(new Action<string>(OnCheckPlayMovie));
				break;
			case _TAPJOY:
				RootController.root.adcontroller.TapjoyInitialize();
				cached = RootController.root.adcontroller.TapjoyAvailable();
				if(cached == true)
				{
					SetOdeum(_TAPJOY);
					return;
				}
				RootController.root.adcontroller.TapjoyCacheMovie(new Action<string>(OnCheckPlayMovie));
				break;
			}
		}

		private void OnCheckPlayMovie(string result)
		{
			//	他の広告配信会社がダウンロード完了していたらできないように
			RootController.root.adcontroller.ReleaseCacheListener();
			
			if(_selecttype != -1)
				return;
			
			// Each network's ready event maps to its mode; any other reply moves on to the next
			// queued type, and with a one-item queue that ends in the closed layout.
			switch(result)
			{
				case "didCacheRewardedVideo":
					SetOdeum(_CHARTBOOST);
					break;
				case "HandlePlacementContentReady":
					SetOdeum(_TAPJOY);
					break;
				case "onCachedAdAvailableEvent":
					SetOdeum(_VUNGLE);
					break;
				default:
					CheckPlayMovie();
					break;
			}
		}

		/// <summary>
		/// おでんをセットする
		/// </summary>
		/// <param name="type">Type.</param>
		private void SetOdeum(int type)
		{
			// ネットワークマスクOFF
			RootController.root.networkController.SetNetworkMask(false);
			
			// The mask is lowered before this guard, so repeated calls still clear it.
			if(_selecttype != -1)
				return;
			
			staticdata.clientText sdclientdata = null;
			_selecttype = type;
			
			// Ad modes show Back and View; the present and closed cases below switch to OK only.
			_gobuttonok.SetActive(false);
			_gobuttonback.SetActive(true);
			_gobuttonview.SetActive(true);
			
			switch(_selecttype)
			{
				case _PRESENT:
					sdclientdata = dd_DataPool.root.GetSDClientTextData(181);
				if(sdclientdata != null)
				{
					_labeltitle.text = sdclientdata.title;
					_labelmessage.text = sdclientdata.message;
				}
				_gobuttonok.SetActive(true);
				_gobuttonback.SetActive(false);
				_gobuttonview.SetActive(false);
				break;
				case _CHARTBOOST:
				RootController.root.adcontroller.VungleRelease();
				RootController.root.adcontroller.TapjoyRelease();
				break;
				case _VUNGLE:
				RootController.root.adcontroller.ChartboostRelease();
				RootController.root.adcontroller.TapjoyRelease();
				break;
				case _TAPJOY:
				RootController.root.adcontroller.VungleRelease();
				RootController.root.adcontroller.ChartboostRelease();
				break;
				case _CLOSED:
				sdclientdata = dd_DataPool.root.GetSDClientTextData(184);
				if(sdclientdata != null)
				{
					_labeltitle.text = sdclientdata.title;
					_labelmessage.text = sdclientdata.message;
				}
				_gonextimage.SetActive(true);
				_goiconposition.SetActive(false);
				_gobuttonok.SetActive(true);
				_gobuttonback.SetActive(false);
				_gobuttonview.SetActive(false);
					// The closed layout returns here before the reward icon is built, which
					// matters because _townobject is null when no unused ad was found.
					base.CreateScreen(_odeumid, _odeumlistener, _odeumoption);
					return;
			}

			//アイテムのID
        	dd_DataPool.ItemData itemdata = new dd_DataPool.ItemData();
	        itemdata.sd = dd_DataPool.root.GetSDItemData( _townobject.item_id ); 
	        itemdata.num = _townobject.item_num;

		    GameObject iconobj = NGUITools.AddChild(_goiconposition, _prefabicon);
		    NGUITools.SetLayer(iconobj, _goiconposition.layer);
		    dd_WeaponIcon icon = iconobj.GetComponent<dd_WeaponIcon>();
		    icon.Initialize();
    	    icon.SetItemData(itemdata);
	        _labelitem.text = itemdata.sd.name;

			// Ad modes replace the text with 182 on the first view and 183 after an earlier ad was
			// used; the present mode keeps text 181.
			if(_selecttype != _PRESENT)
			{
				if(_1stview)
				{
					sdclientdata = dd_DataPool.root.GetSDClientTextData(182);	
				}else{
					sdclientdata = dd_DataPool.root.GetSDClientTextData(183);					
				}
				if(sdclientdata != null)
				{
					_labeltitle.text = sdclientdata.title;
					_labelmessage.text = sdclientdata.message;
				}
			}
			_gonextimage.SetActive(false);
			_goiconposition.SetActive(true);
			
			base.CreateScreen(_odeumid, _odeumlistener, _odeumoption);
		}
		
		//==========================================================================
		// DialogBase
		//==========================================================================
		/// <summary>
		/// ボタンが押された時のコールバック
		/// </summary>
		/// <param name="buttonname">Buttonname.</param>
		protected override void ButtonClicked(string buttonname)
		{
			// Back returns before any result message is set and does not release the dialog here.
			if(buttonname == "Button_Back")
				return;

			_listenerResultMessage = buttonname;

			//広告プレイ
			switch(buttonname)
			{
				case "Button_Close":
				case "Button_Ok":
					//	広告配信終了
					RootController.root.adcontroller.ChartboostRelease();
					RootController.root.adcontroller.VungleRelease();
					RootController.root.adcontroller.TapjoyRelease();
					
					RootController.root.dialogController.ReleaseDialog(gameObject);
					break;
				case "Button_View":
					
					// BGM is muted for playback and set back to full only in CompleteView.
					RootController.root.soundController.ChangeBgmVolumeToMute();
					
					//　広告を再生する処理を呼び出す
					switch(_selecttype)
					{
						case _CHARTBOOST:
							RootController.root.adcontroller.ChartboostPlayMovie(new Action<string>(OnPlayMovie));
							break;
						case _VUNGLE:
							RootController.root.adcontroller.VunglePlayMovie(new Action<string>(OnPlayMovie));
							break;
						case _TAPJOY:
							RootController.root.adcontroller.TapjoyPlayMovie(new Action<string>(OnPlayMovie));
							break;
					}
					break;
			}
		}

		/// <summary>
		/// 広告を再生後、呼ばれるコールバック
		/// </summary>
		/// <param name="result">Result.</param>
		private void OnPlayMovie(string result)
		{
			// 広告の動画描画が終わったかどうかに応じて処理を分ける
			Debug.Log("OnPlayMovie:" + result);
			// One network sends didCompleteRewardedVideo and then didCloseRewardedVideo, and the
			// close counts only if completion came first. onAdViewedEvent and HandleVideoComplete
			// complete at once; finish and unknown events are ignored.
			switch(result)
			{
				case "finish":
					break;
				case "didCompleteRewardedVideo":
					_playedmovie = true;
					break;
				case "didCloseRewardedVideo":
					if(_playedmovie == true){
						CompleteView();
					}
					break;
				case "onAdViewedEvent":
					CompleteView();
					break;
				case "HandleVideoComplete":
					CompleteView();
					break;
				default:
					break;
			}
		}

		private void CompleteView()
		{
			RootController.root.soundController.ChangeBgmVolumeToMax();

			// Overwrites the button name stored in ButtonClicked, marking this close as a finished
			// view rather than a button press.
			_listenerResultMessage = "CompleteView";
			RootController.root.dialogController.ReleaseDialog(gameObject);
		}
	}
}

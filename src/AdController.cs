/*
 * Wraps the Chartboost, Vungle and Tapjoy rewarded-video SDKs and AppsFlyer event tracking behind
 * one MonoBehaviour. Each ad network follows the same cycle: Initialize subscribes to SDK events,
 * CacheMovie registers a cache listener and starts loading or polling, PlayMovie registers a play
 * listener and shows the ad, and Release unsubscribes and drops listeners. SDK callbacks are
 * turned into string labels and passed to the caller's Action<string> through CallListener, so
 * callers branch on the label text. Chartboost and Vungle cache readiness is also polled in Update
 * with a shared frame counter and a timeout, while Tapjoy reports only through placement
 * callbacks.
 */
using UnityEngine;
using System.Collections.Generic;
using EVVELIA;
using TapjoyUnity;

public class AdController : MonoBehaviour {

    /// <summary>
    /// 60 * 15 = 900 Update frames before a pending cache check gives up, which is about 15 seconds
    /// at 60 frames per second.
    /// </summary>
    private const int _TIMEOUT_FRAMES = 60 * 15 ; 


    /* AppsFlyer */
    private const string _AF_LEVEL_UP       = "player_level_5" ;
    /// <summary>
    /// Each constant is passed as the event name to AppsFlyer.trackRichEvent by one AF method
    /// below.
    /// </summary>
    private const string _AF_MUGENDUNGEON   = "First-Time_Endless" ;
    private const string _AF_1ST_PURCHASE   = "First_Deposit" ;
    private const string _AF_TUTORIAL_MID   = "Tutorial_Mid" ;
    private const string _AF_TUTORIAL       = "clear_tutorial" ;
    private const string _AF_1ST_DUNGEON    = "First_Dungeon" ;


    /* Chartboost */
    public  GameObject  _gochartboost ;

    /// <summary>
    /// Shared by the Chartboost and Vungle checks in Update, and each CacheMovie call resets it to
    /// 0, which also restarts the other provider's timeout if that check is still pending.
    /// </summary>
    private int         _framecount ;

    /// <summary>
    /// Receives cache outcome labels: ready, load failure or timeout.
    /// </summary>
    private System.Action<string> _chartboostcachelistener ;
    /// <summary>
    /// Receives playback labels such as display, complete, dismiss and close.
    /// </summary>
    private System.Action<string> _chartboostplaylistener ;
    /// <summary>
    /// True while this controller's handlers are subscribed to Chartboost events; Release clears it
    /// so the next Initialize subscribes again.
    /// </summary>
    private bool        _ischartboostinitialize ;
    /// <summary>
    /// True while Update is polling for a cached Chartboost video; cleared on success, on the
    /// failure callback or on timeout.
    /// </summary>
    private bool        _checkchartboost ;

    /// <summary>
    /// Set once and never cleared, so the one-time SDK configuration in ChartboostInitialize runs
    /// only on the first call.
    /// </summary>
    private bool        _ischartboostsdkinitialize ;


    /* Vungle */
    private System.Action<string> _vunglecachelistener ;
    private System.Action<string> _vungleplaylistener ;
    /// <summary>
    /// True while Vungle events are subscribed; cleared by VungleRelease.
    /// </summary>
    private bool _isvungleinitialize ;
    /// <summary>
    /// True while Update polls Vungle availability for VungleCacheMovie.
    /// </summary>
    private bool _checkvungle ;

    /// <summary>
    /// Guards Vungle.init so it runs once even after Release and re-Initialize.
    /// </summary>
    private bool _isvunglesdkinitialize ;


    /* Tapjoy */
    public  GameObject  _gotapjoy ;

    private System.Action<string>       _tapjoycachelistener ;
    private System.Action<string>       _tapjoyplaylistener ;
    private System.Action<string>       _tapjoyofferlistener ;
    /// <summary>
    /// True while Tapjoy handlers are subscribed; cleared by TapjoyRelease.
    /// </summary>
    private bool                        _istapjoyinitialize ;
    private bool                        _checktapjoy ; 

    /// <summary>
    /// Holds the result of the most recent Tapjoy connect callback.
    /// </summary>
    private bool                        _tapjoyconnection ;

    /// <summary>
    /// Created anew by every TapjoyShowMoreApps call and compared by reference in the placement
    /// handlers.
    /// </summary>
    private TJPlacement                 _placementofferwall ;
    /// <summary>
    /// Created once by TapjoyCacheMovie and reused; TapjoyRelease does not clear it.
    /// </summary>
    private TJPlacement                 _placementreward ;
    /// <summary>
    /// Set by any Tapjoy video completion and reset when the offerwall is opened, on Initialize and
    /// on Release.
    /// </summary>
    private bool                        _tapjoyviewoffermovie ;

    /// <summary>
    /// Set once so the plain uid is applied with SetUserID only on the first TapjoyInitialize.
    /// </summary>
    private bool                        _istapjoysdkinitialize ;



    public AdController ()
    {    
        
    }


    #region-- common --


    /// <summary>
    /// Worked example with only Chartboost pending: availability is queried on frames 10, 20, ...,
    /// 900, and if still unavailable, frame 901 exceeds 900 and the failure label is sent.
    /// </summary>
    void Update ()
    {
        if (_checkchartboost == true) {
            _framecount ++ ;
            // The % 10 limits SDK queries to every tenth frame; the return skips the Vungle check
            // for this frame.
            if ((_framecount % 10) == 0 && ChartboostAvailable() == true) {
                _checkchartboost = false ;
                CallListener( _chartboostcachelistener, "didCacheRewardedVideo" ) ;
                return ;
            } else if (_framecount > _TIMEOUT_FRAMES) {
                _checkchartboost = false ;
                CallListener( _chartboostcachelistener, "didFailToLoadRewardedVideo" ) ;
            }
        }

        if (_checkvungle == true) {
            // When both checks are pending, this increments the shared counter a second time per
            // frame, so both reach the 900 limit in 450 frames.
            _framecount ++ ;
            if ((_framecount % 10) == 0 && VungleAvailable() == true) {
                _checkvungle = false ;
                CallListener( _vunglecachelistener, "onCachedAdAvailableEvent" ) ;
                return ;
            } else if (_framecount > _TIMEOUT_FRAMES) {
                _checkvungle = false ;
                CallListener( _vunglecachelistener, "vungle_timeout" ) ;
            }
        }
    }


    /// <summary>
    /// A null listener is skipped without error, so SDK events that arrive after a release are
    /// dropped.
    /// </summary>
    private void CallListener( System.Action<string> listener, string eventlabel )
    {
        if (listener != null) {
            listener( eventlabel ) ;
        }
    }


    /// <summary>
    /// Only cache listeners are cleared; play listeners and the Update polling flags stay, so a
    /// pending poll still ends but reports to nobody.
    /// </summary>
    public void ReleaseCacheListener ()
    {
        _chartboostcachelistener    = null ;
        _tapjoycachelistener        = null ;
        _vunglecachelistener        = null ;
    }


    // 動画のキャッシュのON / OFF
    public void CacheEnable (bool isenabled)
    {
        // Chartboost auto-caching is changed only after the SDK was configured in
        // ChartboostInitialize.
        if (_ischartboostsdkinitialize == true) {
            ChartboostSDK.Chartboost.setAutoCacheAds (isenabled) ;
        }

        // 動画は気をつけないと、プレイ後、15MB位差分できる。
        // ストレージ不足エラーになるため、手動でClearする。
        if (_isvunglesdkinitialize == true) {
            // Vungle is touched only when disabling; enabling leaves its cache as is.
            if (isenabled == false) {
                Vungle.clearCache () ;
            }
        }

        if (_istapjoysdkinitialize == true) {
        }
    }


    #endregion


    #region-- for Chartboost --


    /// <summary>
    /// The GameObject is activated before the subscription guard, but only until the SDK has been
    /// configured once.
    /// </summary>
    public void ChartboostInitialize ()
    {
        Debug.Log ("ChartboostInitialize( " + _ischartboostinitialize + " )") ;
        
        if (_ischartboostsdkinitialize == false) {
            _gochartboost.SetActive (true) ;
        }

        if (_ischartboostinitialize == true) {
            return ;
        }

        // Clears listeners left from an earlier session before subscribing again.
        _chartboostcachelistener    = null ;
        _chartboostplaylistener     = null ;

        ChartboostSDK.Chartboost.didFailToLoadRewardedVideo     += didFailToLoadRewardedVideo ;
        ChartboostSDK.Chartboost.didDismissRewardedVideo        += didDismissRewardedVideo ;
        ChartboostSDK.Chartboost.didCloseRewardedVideo          += didCloseRewardedVideo ;
        ChartboostSDK.Chartboost.didClickRewardedVideo          += didClickRewardedVideo ;
        ChartboostSDK.Chartboost.didCacheRewardedVideo          += didCacheRewardedVideo ;
        ChartboostSDK.Chartboost.shouldDisplayRewardedVideo     += shouldDisplayRewardedVideo ;
        ChartboostSDK.Chartboost.didCompleteRewardedVideo       += didCompleteRewardedVideo ;
        ChartboostSDK.Chartboost.didDisplayRewardedVideo        += didDisplayRewardedVideo ;
        ChartboostSDK.Chartboost.willDisplayVideo               += willDisplayVideo ;

        // Runs once per controller; a later Initialize after Release only re-subscribes the
        // handlers.
        if (_ischartboostsdkinitialize == false) {
            ChartboostSDK.Chartboost.setShouldPauseClickForConfirmation (false) ;    // クリック時の確認画面表示はOFFに。
            ChartboostSDK.Chartboost.setAutoCacheAds (true) ;                        // 自動キャッシュはとりあえずON。

            _ischartboostsdkinitialize = true ;
        }

        _ischartboostinitialize = true ;
    }


    /// <summary>
    /// The SDK flag and GameObject are left as they are, so the next Initialize skips SDK
    /// configuration; _checkchartboost is not cleared, so a pending poll runs on to its timeout
    /// with no listener.
    /// </summary>
    public void ChartboostRelease ()
    {
        ChartboostSDK.Chartboost.didFailToLoadRewardedVideo     -= didFailToLoadRewardedVideo ;
        ChartboostSDK.Chartboost.didDismissRewardedVideo        -= didDismissRewardedVideo ;
        ChartboostSDK.Chartboost.didCloseRewardedVideo          -= didCloseRewardedVideo ;
        ChartboostSDK.Chartboost.didClickRewardedVideo          -= didClickRewardedVideo ;
        ChartboostSDK.Chartboost.didCacheRewardedVideo          -= didCacheRewardedVideo ;
        ChartboostSDK.Chartboost.shouldDisplayRewardedVideo     -= shouldDisplayRewardedVideo ;
        ChartboostSDK.Chartboost.didCompleteRewardedVideo       -= didCompleteRewardedVideo ;
        ChartboostSDK.Chartboost.didDisplayRewardedVideo        -= didDisplayRewardedVideo ;
        ChartboostSDK.Chartboost.willDisplayVideo               -= willDisplayVideo ;

        _chartboostcachelistener    = null ;
        _chartboostplaylistener     = null ;

        _ischartboostinitialize     = false ;
    }


    /// <summary>
    /// Queries the default location twice, once for the log and once for the result.
    /// </summary>
    public bool ChartboostAvailable ()
    {
        Debug.Log (" Chartboost.hasRewardedVideo:" + ChartboostSDK.Chartboost.hasRewardedVideo( ChartboostSDK.CBLocation.Default)) ;
        return ChartboostSDK.Chartboost.hasRewardedVideo( ChartboostSDK.CBLocation.Default ) ;
    }


    /// <summary>
    /// The outcome arrives from whichever comes first: the SDK cache or failure callbacks, or the
    /// Update poll; each path clears _checkchartboost.
    /// </summary>
    public void ChartboostCacheMovie ( System.Action<string> listener )
    {
        // Reset before setting the flag so the 900-frame timeout counts from this call.
        _framecount = 0 ;
        _checkchartboost = true ;
        _chartboostcachelistener = listener ;
        ChartboostSDK.Chartboost.cacheRewardedVideo (ChartboostSDK.CBLocation.Default) ;
    }


    public void ChartboostPlayMovie ( System.Action<string> listener )
    {
        ChartboostSDK.Chartboost.setCustomId( DATAPOOL.root.uid + "_" + dd_DataCommon.root._selectodeumid.ToString() ) ;    // customIdは、広告報酬対象が何なのかの問題点検出用として使用。
        _chartboostplaylistener = listener ;
        // Playback progress reaches the listener through the display, click, complete, dismiss and
        // close handlers below.
        ChartboostSDK.Chartboost.showRewardedVideo( ChartboostSDK.CBLocation.Default ) ;
    }


    private void didFailToLoadRewardedVideo( ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error ) 
    {
        // Also stops the Update poll so it cannot report a second failure by timeout.
        _checkchartboost = false ;
        CallListener( _chartboostcachelistener, "didFailToLoadRewardedVideo" ) ;
    }


    private void didDismissRewardedVideo( ChartboostSDK.CBLocation location ) 
    {
        CallListener( _chartboostplaylistener, "didDismissRewardedVideo" ) ;
    }


    private void didCloseRewardedVideo( ChartboostSDK.CBLocation location ) 
    {
        CallListener( _chartboostplaylistener, "didCloseRewardedVideo" ) ;
    }


    private void didClickRewardedVideo( ChartboostSDK.CBLocation location ) 
    {
        CallListener( _chartboostplaylistener, "didClickRewardedVideo" ) ;
    }


    private void didCacheRewardedVideo( ChartboostSDK.CBLocation location ) 
    {
        // Stops the Update poll, which would otherwise report readiness again.
        _checkchartboost = false ;
        CallListener( _chartboostcachelistener, "didCacheRewardedVideo" ) ;
    }


    private bool shouldDisplayRewardedVideo( ChartboostSDK.CBLocation location ) 
    {
        // Returning true lets every rewarded video be shown.
        return true ;
    }


    private void didCompleteRewardedVideo( ChartboostSDK.CBLocation location, int reward ) 
    {
        // The reward amount from the SDK is not passed on; only the label is.
        CallListener( _chartboostplaylistener, "didCompleteRewardedVideo" ) ;
    }


    private void didDisplayRewardedVideo( ChartboostSDK.CBLocation location ) 
    {
        CallListener( _chartboostplaylistener, "didDisplayRewardedVideo" ) ;
    }


    private void willDisplayVideo( ChartboostSDK.CBLocation location ) 
    {
        CallListener( _chartboostplaylistener, "willDisplayVideo" ) ;
    }


    #endregion


    #region-- for Vungle --


    /// <summary>
    /// Uses the same two-flag pattern as Chartboost: handlers are subscribed per session,
    /// Vungle.init runs only on the first call.
    /// </summary>
    public void VungleInitialize ()
    {
        if (_isvungleinitialize == true)
        {
            return;
        }

        _vunglecachelistener    = null ;
        _vungleplaylistener     = null ;
        // Stops any poll left from an earlier session.
        _checkvungle            = false ;

        Vungle.onAdStartedEvent         += onAdStartedEvent ;
        Vungle.onAdEndedEvent           += onAdEndedEvent ;
        Vungle.onAdViewedEvent          += onAdViewedEvent ;
        Vungle.onCachedAdAvailableEvent += onCachedAdAvailableEvent ;
        Vungle.onLogEvent               += onLogEvent ;

        if (_isvunglesdkinitialize == false) {
            _isvunglesdkinitialize = true ;
            Vungle.init("VUNGLE_APP_ID_ANDROID", "VUNGLE_APP_ID_IOS") ;
        }

        _isvungleinitialize     = true ;
    }


    public void VungleRelease ()
    {
        Vungle.onAdStartedEvent         -= onAdStartedEvent ;
        Vungle.onAdEndedEvent           -= onAdEndedEvent ;
        Vungle.onAdViewedEvent          -= onAdViewedEvent ;
        Vungle.onCachedAdAvailableEvent -= onCachedAdAvailableEvent ;
        Vungle.onLogEvent               -= onLogEvent ;

        _vunglecachelistener    = null ;
        _vungleplaylistener     = null ;
        // Stops polling so Update sends no timeout label after release.
        _checkvungle            = false ;

        _isvungleinitialize     = false ;
    }


    public bool VungleAvailable ()
    {
        return Vungle.isAdvertAvailable () ;
    }


    /// <summary>
    /// Nothing is requested from the SDK here; this only starts the Update poll of
    /// isAdvertAvailable and waits for onCachedAdAvailableEvent, with "vungle_timeout" after 900
    /// frames.
    /// </summary>
    public void VungleCacheMovie ( System.Action<string> listener )
    {
        _framecount = 0 ;
        _checkvungle = true ;
        _vunglecachelistener    = listener ;
    }


    public void VunglePlayMovie ( System.Action<string> listener )
    {
        // Collect, wait for finalizers, then collect again to reclaim objects released by those
        // finalizers before the ad starts.
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
        System.GC.Collect();

        Vungle.setSoundEnabled( false ) ;
	_vungleplaylistener     = listener ;
	// The string argument joins the uid and the selected id with "_", in the same form as the
	// Chartboost custom id.
	Vungle.playAd( true, DATAPOOL.root.uid + "_" + dd_DataCommon.root._selectodeumid.ToString(), 1 );
    }


    private void onAdStartedEvent()
    {
        CallListener( _vungleplaylistener, "onAdStartedEvent" ) ;
    }
	
    private void onAdEndedEvent()
    {
        CallListener( _vungleplaylistener, "onAdEndedEvent" ) ;
    }

    private void onAdViewedEvent( double watched, double length )
    {
        // The watched and length values are not passed on.
        CallListener( _vungleplaylistener, "onAdViewedEvent" ) ;
    }
	
    private void onCachedAdAvailableEvent()
    {
        // Stops the Update poll so readiness is not reported twice.
        _checkvungle = false ;
        CallListener( _vunglecachelistener, "onCachedAdAvailableEvent" ) ;
    }
	
    private void onLogEvent( string logmessage )
    {

    }

    #endregion


    #region-- for Tapjoy --


    // Tapjoy初期化
    public void TapjoyInitialize ()
    {
        // Same two-flag pattern; the plain uid is set as Tapjoy user ID only on the first call,
        // and later offerwall and cache calls overwrite it with suffixed IDs.
        Debug.Log ("TapjoyInitialize( " + _istapjoyinitialize + " )") ;

        if (_istapjoyinitialize == true) {
            return ;
        }
        
        _tapjoycachelistener    = null ;
        _tapjoyplaylistener     = null ;
        _tapjoyviewoffermovie   = false ;

        // Add Tapjoy Delegate Event Listeners
        Tapjoy.OnConnectSuccess         += HandleConnectSuccess;
        Tapjoy.OnConnectFailure         += HandleConnectFailure;
        Tapjoy.OnViewWillOpen           += HandleViewWillOpen;
        Tapjoy.OnViewDidOpen            += HandleViewDidOpen;
        Tapjoy.OnViewWillClose          += HandleViewWillClose;
        Tapjoy.OnViewDidClose           += HandleViewDidClose;
        Tapjoy.OnOffersResponse         += HandleShowOffers;
        Tapjoy.OnOffersResponseFailure  += HandleShowOffersFailure;

        // Add Tapjoy Placement Event Listeners
        TJPlacement.OnRequestSuccess    += HandlePlacementRequestSuccess;
        TJPlacement.OnRequestFailure    += HandlePlacementRequestFailure;
        TJPlacement.OnContentReady      += HandlePlacementContentReady;
        TJPlacement.OnContentShow       += HandlePlacementContentShow;
        TJPlacement.OnContentDismiss    += HandlePlacementContentDismiss;
        TJPlacement.OnPurchaseRequest   += HandleOnPurchaseRequest;
        TJPlacement.OnRewardRequest     += HandleOnRewardRequest;

        // Add Tapjoy Video Event Listeners
        Tapjoy.OnVideoStart             += HandleVideoStart;
        Tapjoy.OnVideoError             += HandleVideoError;
        Tapjoy.OnVideoComplete          += HandleVideoComplete;

        if (_istapjoysdkinitialize == false) {
            _istapjoysdkinitialize = true ;
            Tapjoy.SetUserID( DATAPOOL.root.uid ) ;
        }

        _istapjoyinitialize = true ;
    }


    // Tapjoy終了処理
    public void TapjoyRelease ()
    {
        // Remove Tapjoy Delegate Event Listeners
        Tapjoy.OnConnectSuccess         -= HandleConnectSuccess;
        Tapjoy.OnConnectFailure         -= HandleConnectFailure;
        Tapjoy.OnViewWillOpen           -= HandleViewWillOpen;
        Tapjoy.OnViewDidOpen            -= HandleViewDidOpen;
        Tapjoy.OnViewWillClose          -= HandleViewWillClose;
        Tapjoy.OnViewDidClose           -= HandleViewDidClose;
        Tapjoy.OnOffersResponse         -= HandleShowOffers;
        Tapjoy.OnOffersResponseFailure  -= HandleShowOffersFailure;

        // Remove Tapjoy Placement Event Listeners
        TJPlacement.OnRequestSuccess    -= HandlePlacementRequestSuccess;
        TJPlacement.OnRequestFailure    -= HandlePlacementRequestFailure;
        TJPlacement.OnContentReady      -= HandlePlacementContentReady;
        TJPlacement.OnContentShow       -= HandlePlacementContentShow;
        TJPlacement.OnContentDismiss    -= HandlePlacementContentDismiss;
        TJPlacement.OnPurchaseRequest   -= HandleOnPurchaseRequest;
        TJPlacement.OnRewardRequest     -= HandleOnRewardRequest;

        // Remove Tapjoy Video Event Listeners
        Tapjoy.OnVideoStart             -= HandleVideoStart;
        Tapjoy.OnVideoError             -= HandleVideoError;
        Tapjoy.OnVideoComplete          -= HandleVideoComplete;

        _tapjoycachelistener    = null ;
        _tapjoyplaylistener     = null ;
        _tapjoyofferlistener    = null ;

        _placementofferwall     = null ;
        _tapjoyviewoffermovie   = false ;

        _istapjoyinitialize     = false ;
    }


    /// <summary>
    /// The network mask turned on here is turned off by the request-success handler when there is
    /// no content, the request-failure handler, the content-ready handler before showing, or the
    /// dismiss handler; HandleViewDidClose then notifies the listener.
    /// </summary>
    public void TapjoyShowMoreApps ( System.Action<string> listener )
    {
        _tapjoyofferlistener = listener ;

        // Offerwallは開く前と閉じた時に呼び出す必要があります。
        RootController.root.networkController.SetNetworkMask(true) ;
        Tapjoy.SetUserID( DATAPOOL.root.uid + "_offer" ) ;
        // Reset so GetTapjoyViewOfferMovie reports only videos completed after the offerwall was
        // opened.
        _tapjoyviewoffermovie = false;

        _placementofferwall = TJPlacement.CreatePlacement( "offerwall" ) ;
        if (_placementofferwall != null) {
            _placementofferwall.RequestContent() ;
        }
    }


    // オファーウォール動画がみられたかを返す。
    public bool GetTapjoyViewOfferMovie ()
    {
	return _tapjoyviewoffermovie ;
    }


    /// <summary>
    /// Returns false until TapjoyCacheMovie has created the reward placement.
    /// </summary>
    public bool TapjoyAvailable ()
    {
        if (_placementreward != null) {
            return _placementreward.IsContentAvailable() ;
        }
        return false ;
    }


    // リワードネーム：<ユーザーコード>_movie_<Dungeonマスタ番号>
    public void TapjoyCacheMovie ( System.Action<string> listener )
    {
        Tapjoy.SetUserID( DATAPOOL.root.uid + "_movie_" + dd_DataCommon.root._selectodeumid.ToString() ) ;

        // If content is already ready, the listener hears the ready label at once with no new
        // request; otherwise the placement is created on first use and requested, and the answer
        // arrives through the placement handlers.
        _tapjoycachelistener = listener ;
        if (_placementreward != null) {
            if (_placementreward.IsContentReady () == true) {
                CallListener( _tapjoycachelistener, "HandlePlacementContentReady" ) ;
                return ;
            }
        } else {
            _placementreward = TJPlacement.CreatePlacement( "directplay" ) ;
        }
        _placementreward.RequestContent() ;
    }


    public void TapjoyPlayMovie ( System.Action<string> listener )
    {
        _tapjoyplaylistener = listener ;
        // _placementreward is used without a null check, so TapjoyCacheMovie must have run first.
        if (_placementreward.IsContentReady () == true) {
            _placementreward.ShowContent () ;
        } else {
            CallListener( _tapjoyplaylistener, "PlayTapjoyMovieError" ) ;
        }
    }


    void HandleConnectSuccess()
    {
        _tapjoyconnection = true ;
    }


    void HandleConnectFailure()
    {
        _tapjoyconnection = false ;
    }
	

    private void HandleViewWillOpen( int viewType )
    {
        Debug.Log("C#: HandleViewWillOpen, viewType: " + viewType);
    }

	
    private void HandleViewDidOpen( int viewType )
    {
        Debug.Log("C#: HandleViewDidOpen, viewType: " + viewType);
    }
	

    private void HandleViewWillClose( int viewType )
    {
        Debug.Log("C#: HandleViewWillClose, viewType: " + viewType);
    }
	

    private void HandleViewDidClose( int viewType )
    {
        CallListener( _tapjoyofferlistener, "HandleViewDidClose" ) ;

        Debug.Log("C#: HandleViewDidClose, viewType: " + viewType);
    }
	

    private void HandleShowOffers()
    {
        Debug.Log("C#: HandleShowOffers");
    }
	

    public void HandleShowOffersFailure( string error )
    {
        Debug.Log("C#: HandleShowOffersFailure: " + error);
    }

    // Tapjoy Placementからのリクエストに対する戻り
    private void HandlePlacementRequestSuccess( TJPlacement placement )
    {
        // Placements are told apart by reference; any other placement is ignored by these
        // handlers.
        if (placement == _placementofferwall ) {
            // With content, the offerwall keeps the mask on until HandlePlacementContentReady.
            if (placement.IsContentAvailable()) {
            } else {
                RootController.root.networkController.SetNetworkMask(false) ;
            }
        } else if (placement == _placementreward ) {
            // With content, the reward flow waits for HandlePlacementContentReady to report
            // readiness.
            if (placement.IsContentAvailable()) {
            } else {
                CallListener( _tapjoycachelistener, "HandlePlacementRequestFailure" ) ;
            }
        }
    }

    // Tapjoy Placementからのリクエストに対する戻り（エラー）
    private void HandlePlacementRequestFailure( TJPlacement placement, string error )
    {
        if (placement == _placementofferwall ) {
            RootController.root.networkController.SetNetworkMask(false) ;
        } else if (placement == _placementreward ) {
            CallListener( _tapjoycachelistener, "HandlePlacementRequestFailure" ) ;
        }
    }
    

    // Tapjoy Placementの配信準備完了
    private void HandlePlacementContentReady( TJPlacement placement )
    {
        if (placement == _placementofferwall) {
            // The mask is dropped before showing so the offerwall is not covered.
            RootController.root.networkController.SetNetworkMask(false) ;
            if (placement.IsContentReady())
            {
                placement.ShowContent();
            }
        } else if (placement == _placementreward) {
            if (placement.IsContentReady()) {
                CallListener( _tapjoycachelistener, "HandlePlacementContentReady" ) ;
            } else {
                // Content that is not ready is reported with the same label as a failed request.
                CallListener( _tapjoycachelistener, "HandlePlacementRequestFailure" ) ;
            }
        }
    }
	

    // Tapjoy Placementの配信開始時
    private void HandlePlacementContentShow( TJPlacement placement )
    {

    }

    // Tapjoy Placementの配信終了時
    private void HandlePlacementContentDismiss( TJPlacement placement )
    {
        if (placement == _placementofferwall ) {
            RootController.root.networkController.SetNetworkMask(false) ;
        } else if (placement == _placementreward) {
        }
    }

	
    private void HandleOnPurchaseRequest(TJPlacement placement, TJActionRequest request, string productId)
    {
        // The action request is completed at once with no in-game effect in this handler.
        request.Completed();
    }
	

    private void HandleOnRewardRequest(TJPlacement placement, TJActionRequest request, string itemId, int quantity)
    {
        request.Completed();
    }

	
    // Tapjoy Video Event Listeners
    public void HandleVideoStart ()
    {
        CallListener( _tapjoyplaylistener, "HandleVideoStart" ) ;
    }

	
    public void HandleVideoError (string status)
    {
        // The status text is not passed on.
        CallListener( _tapjoyplaylistener, "HandleVideoError" ) ;
    }

	
    public void HandleVideoComplete ()
    {
        // Any Tapjoy video completion sets this, including the reward placement's.
        _tapjoyviewoffermovie = true ;
        CallListener( _tapjoyplaylistener, "HandleVideoComplete" ) ;
    }
    #endregion


    #region -- AF --

    public void AFLevelUp ()
    {
        // No LocalStore guard, so every call sends the event with a fixed level value of "5".
        Dictionary<string, string> eventValue = new Dictionary<string, string> ();
		
        eventValue.Add ("levelup", "5");
        AppsFlyer.trackRichEvent ( _AF_LEVEL_UP, eventValue); 
    }


    public void AFMugenDungeon ()
    {
        // The flag is stored before tracking, so every later call returns here whatever the
        // tracking outcome.
        if (LocalStore.af_mugen == 1) {
            return ;
        }

        LocalStore.af_mugen = 1 ;

        Dictionary<string, string> eventValue = new Dictionary<string, string> ();
        eventValue.Add ("endlessdungeon", "1");
        AppsFlyer.trackRichEvent ( _AF_MUGENDUNGEON, eventValue );
    }


    public void AF1stPurchase ()
    {
        // Same one-shot pattern keyed on af_deposit.
        if (LocalStore.af_deposit == 1) {
            return ;
        }

        LocalStore.af_deposit = 1 ;

        Dictionary<string, string> eventValue = new Dictionary<string, string> ();
        eventValue.Add ("purchase", "1");
        AppsFlyer.trackRichEvent ( _AF_1ST_PURCHASE, eventValue );
    }


    public void AFTutorialMid ()
    {
        // Same one-shot pattern keyed on af_tutorialdungeon.
        if (LocalStore.af_tutorialdungeon == 1) {
            return ;
        }

        LocalStore.af_tutorialdungeon    = 1 ;

        Dictionary<string, string> eventValue = new Dictionary<string, string> ();
        eventValue.Add ("tutorial", "1");
        AppsFlyer.trackRichEvent ( _AF_TUTORIAL_MID, eventValue );
    }


    public void AFTutorial ()
    {
        // No guard, so this event is sent on every call.
        Dictionary<string, string> eventValue = new Dictionary<string, string> ();
        eventValue.Add ("tutorialclear", "1");
        AppsFlyer.trackRichEvent ( _AF_TUTORIAL, eventValue );
    }


    public void AF1stDungeon ()
    {
        // Same one-shot pattern keyed on af_dungeon.
        if (LocalStore.af_dungeon == 1) {
            return ;
        }

        LocalStore.af_dungeon = 1 ;

        Dictionary<string, string> eventValue = new Dictionary<string, string> ();
        eventValue.Add ("firstdungeon", "1");
        AppsFlyer.trackRichEvent ( _AF_1ST_DUNGEON, eventValue );
    }


    public void AFPurchase ()
    {
    }


    #endregion

}

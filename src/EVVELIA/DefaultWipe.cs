/*
 * Runs the screen-transition wipe by fading a full-screen mask in and out with tweens, and reports
 * each finished phase to the screen controller. FadeOut makes the mask opaque over one second.
 * When a loading tip and its character data both exist, it also spawns a now-loading object, and
 * OnFadeOut is then reported through OnViewNowLoading. FadeIn and OnWait fade the mask back to
 * transparent and report OnFadeIn. _nowloadinggo is shared between these calls: FadeOut sets it,
 * and FadeIn or ForceNowLiadingDestroy destroys it.
 */
using UnityEngine;
using System.Collections;

namespace EVVELIA
{
	public class DefaultWipe : WipeBase
	{
		public GameObject _wipeRoot;			//!< ワイプの表示物

		public GameObject _wipeFullScreenMask;	//!< ワイプの画面マスク
		public GameObject _nowloadingpanel;		//!< ワイプのnowloadingのpanel(bgのチェック
		public GameObject _nowloadingprefab;	//!< ワイプのnowloadingのprefab
		private GameObject _nowloadinggo;		//!< ワイプのnowloadingのgo

		public override void FadeOut()
		{
			base.gameObject.SetActive( true );
			_wipeRoot.SetActive( true );
			_nowloadingpanel.SetActive( true );
			// Cleared so the finish callback below takes the direct OnFadeOut path unless this
			// call creates a loading object.
			_nowloadinggo = null;
			
			// カットインのデータ取得とのセット
			staticdata.tips tips;
			tips = dd_DataPool.root.GetLoadingTips();
			if ( tips != null ){
				staticdata.chara data;
				data = dd_DataPool.root.GetSDCharaData( tips.chara_id );
				if ( data != null ){
					// AddChild instantiates the prefab under the panel, and SetLayer moves it and
					// its children onto the panel's layer.
					_nowloadinggo = NGUITools.AddChild(_nowloadingpanel,_nowloadingprefab);
					NGUITools.SetLayer(_nowloadinggo,_nowloadingpanel.layer);
					
					string icon_path;
					string no_title;
					string no_text;
					icon_path = data.gra_id;
					no_title = tips.title;
					no_text = tips.text;
					
					_nowloadinggo.GetComponent<nowloading>().Initialize(icon_path,no_title,no_text,OnViewNowLoading);
				}
			}

			// Zero-duration tweens snap the mask to full scale and then to transparent, so the
			// one-second fade to opaque always starts from alpha 0.
			TweenScale.Begin( _wipeFullScreenMask, 0.0f, Vector3.one );	// 拡大率ｑ

			TweenAlpha.Begin( _wipeFullScreenMask, 0.0f, 0.0f );
			TweenAlpha tw = TweenAlpha.Begin( _wipeFullScreenMask, 1.0f, 1.0f );	// fadeout-1

			VGEventDelegate.Set( tw.onFinished, delegate() {
				// assetbundlerが画面集先場合を考慮
				VGAssetBundleOnDemandLoader.PurgeAssetBundle("chara");

				// With a loading object present, OnFadeOut is deferred to OnViewNowLoading, the
				// callback Initialize received.
				if ( _nowloadinggo != null){
					// NowLoadingのアニメーション
					_nowloadinggo.GetComponent<nowloading>().FinishWipe();
				}else{
					RootController.root.screenController.OnFadeOut();
				}
			} );
		}

		/// <summary>
		/// The result string is ignored; any result reports the fade-out as done.
		/// </summary>
		private void OnViewNowLoading(string result){
			RootController.root.screenController.OnFadeOut();
		}

		public override void FadeIn(){

			_nowloadingpanel.SetActive( false );
			if ( _nowloadinggo != null){
				Destroy(_nowloadinggo);
			}
			_wipeRoot.SetActive( true );

			TweenAlpha.Begin( _wipeFullScreenMask, 0.0f, 1.0f );
			TweenAlpha tw = TweenAlpha.Begin( _wipeFullScreenMask, 1.0f, 0.0f );	// fadeout-1

			VGEventDelegate.Set( tw.onFinished, delegate() {
				// The root is hidden only once the mask is fully transparent; OnWait leaves it
				// shown.
				_wipeRoot.SetActive( false );
				RootController.root.screenController.OnFadeIn();
			} );
		}

		// 待機中
		public override void OnWait(){
			_wipeRoot.SetActive( true );

			TweenAlpha.Begin( _wipeFullScreenMask, 0.0f, 1.0f );	// fadein-1
			TweenScale.Begin( _wipeFullScreenMask, 0.0f, new Vector3( 1.0f, 1.0f, 1.0f ) );

			StartCoroutine( "DelayOnWait" );	// fadeout-開始フレーム遅延
		}
		private IEnumerator DelayOnWait(){
			// Waits one frame, so the fade to transparent starts on the frame after the mask was
			// snapped opaque.
			yield return null;

			TweenAlpha tw = TweenAlpha.Begin( _wipeFullScreenMask, 1.0f, 0.0f );	// fadeout-1

			VGEventDelegate.Set( tw.onFinished, delegate() {
				RootController.root.screenController.OnFadeIn();
			} );
		}
		// enable = false のときの対応
		public override void ForceNowLiadingDestroy()
		{
			// The base cleanup runs first, then the loading object FadeOut may have created is
			// destroyed.
			base.ForceNowLiadingDestroy();
			
			if ( _nowloadinggo != null){
				Destroy(_nowloadinggo);
			}
		}
	}
}

/*
 * Plays the summon animation for the characters in the latest gacha result, then moves on to a
 * result screen. Opening the screen fetches each character's static data, starts downloading their
 * images one character at a time, and starts the intro event player. State then moves OPEN →
 * SWIPE, where arrows blink and the player drags the magic circle, → DOWNLOAD → SWIPE_FINISH,
 * where the circle spins in FixedUpdate until the main event player is ready, → MAIN, where each
 * character's rarity clip plays in turn. The _isFinish flag lets the result screen be set only
 * once and stops later playback callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace EVVELIA
{

	public class GachaBreakerEffectScreen : ScreenBase
	{
		/// <summary>
		/// Stages of the effect; the press, swipe, skip and FixedUpdate handlers check the current
		/// stage and ignore input or work that belongs to another stage.
		/// </summary>
		public enum Sequence
		{
			OPEN,
			SWIPE,
			DOWNLOAD,
			SWIPE_FINISH,
			MAIN
		}

		public Sequence state = Sequence.SWIPE;

		/// <summary>
		/// Rarity at or above which the "gacha_2" and "gacha_4" main clips are picked instead of
		/// "gacha_1" and "gacha_3".
		/// </summary>
		private int _HIGH_RARITY = 4;
		/// <summary>
		/// Highest rarity among the results; it starts at 1 and OnOpenScreen only ever raises it.
		/// </summary>
		private int _highrarity = 1;

		/// <summary>
		/// True until BlinkArrows first runs, so the circle rotation is enabled and the half-second
		/// lead-in wait happen only on the first pass of the loop.
		/// </summary>
		private bool _initarrow = true;
		private float _BLINKWAIT = 0.2f;
		private float _TWEENTIME = 0.4f;


		public GameObject _panellwfbefore;
		public GameObject _panellwfmain;
		public GameObject _panelmask;
		public GameObject _panelmain;
		public GameObject _panelbg;
		
		public GameObject _magicsquare;
		public GameObject _panelarrow;
		public GameObject[] _yarrowT;
		public GameObject[] _yarrowB;

		public Camera _maincamera;

		public TweenRotation _rotation;
		private float _rotateoffset = 50f;
		
		private dd_EventPlayer _playerbefore;
		private dd_EventPlayer _playermain;

		private staticdata.chara[] _sdCharaList;
		private int _itemMax;

		private int _viewCount;

		/// <summary>
		/// Two callbacks arrive per character (image and mask), so all downloads are done when this
		/// reaches twice the character count.
		/// </summary>
		private int _ondemandDownloadImageNum;	//demand_imageのダウンロード数

		private bool _introSkipFlag = false;	//before導入演出スキップフラグ

		/// <summary>
		/// Set by OnPlayerMainReady; FixedUpdate waits for it before fading to the main sequence.
		/// </summary>
		private bool _isMainReady = false;	//メイン演出準備完了フラグ

		private string _playraritylabel = string.Empty;

		/// <summary>
		/// Swipe angle in degrees: kept between 0 and below 90 while swiping, then set to 270 and
		/// raised by FixedUpdate to keep the circle spinning.
		/// </summary>
		private float _magicsquareangle;

		private dd_SpringRotation _springrotation;

		//GACHA_FLASH
		private string[] GACHA_FLASH = {"gacha_flash_low" ,"gacha_flash_low" ,"gacha_flash_low", "gacha_flash", "gacha_flash", "gacha_flash_high", "gacha_flash_high"};

		//AFTER_FLASH
		private string[] AFTER_FLASH = {"gacha_after_flash", "gacha_after_flash", "gacha_after_flash",
									"gacha_after_flash_mid", "gacha_after_flash_mid",
									"gacha_after_flash_high", "gacha_after_flash_high"};


		/// <summary>
		/// Set once by SetResultScreen; the rarity playback methods check it so that no clip starts
		/// after the screen has begun to leave.
		/// </summary>
		private bool _isFinish;

		public override void CreateScreen ()
		{
			_introSkipFlag = false;
			_viewCount = 0;
			_initarrow = true;

			// Start in OPEN so that the skip button can jump straight to the swipe stage.
			state = Sequence.OPEN;
			_springrotation = _magicsquare.GetComponent<dd_SpringRotation>();
			_springrotation.enabled = false;

			_magicsquare.SetActive(false);

			// Make every arrow fully transparent at once; the loop reads _yarrowB with the same
			// index, so both arrays must be at least as long as _yarrowT.
			for(int i=0;i<_yarrowT.Length;i++){
				TweenAlpha.Begin(_yarrowT[i],0f,0f);
				TweenAlpha.Begin(_yarrowB[i],0f,0f);
			}
			TweenAlpha.Begin(_panelarrow,0f,0f);

			VGAssetBundleOnDemandLoader.PurgeAssetBundle(null);
			base.CreateScreen();
			// The main camera stays off until OnPlayMain turns it on.
			_maincamera.enabled = false;
		}

		//画面が作られた時に呼ばれます
		public override void OnOpenScreen()
		{
			_maincamera.enabled = false;
			

			//IDをもとに、使用する演出を取得、初期化
			int[] ids = DATAPOOL.root.gacha_result.chara_id;	//キャラIDとSDキャラデータ取得
			_itemMax = ids.Length;
			_sdCharaList = new staticdata.chara[_itemMax];
			// Fetch static data in result order; the same index is later used for downloads,
			// textures and rarity clips.
			for( int i = 0; i < _itemMax; ++i ){
				chara_t charactor = dd_DataPool.root.GetCharaData( ids[ i ] );
				_sdCharaList[ i ] = dd_DataPool.root.GetSDCharaData( charactor.chara_id );

				//スワイプ演出の判断用rarityを取得する
				if(_sdCharaList[i].rarity > _highrarity){
					_highrarity = _sdCharaList[i].rarity;
				}
			}
			// Starts the download chain; each completed pair of callbacks requests the next
			// character's images.
			DownloadImage(0);
			
			_playerbefore = new dd_EventPlayer();
			// base.OnOpenScreen is not called here but in OnFinishOffMask, after this player is
			// ready and the mask has faded out.
			_playerbefore.Initialize(_panellwfbefore, "gacha_before", OnPlayerBeforeReady);
			
		}

		
		/// <summary>
		/// Downloads the image.
		/// </summary>
		/// <param name="index">Index.</param>
		private void DownloadImage(int index){

			// Both textures are keyed by the character's gra_id; each callback only counts a
			// completion, and the texture is not used here.
			VGAssetBundleOnDemandLoader.GetTextureLoader("chara" + _sdCharaList[index].gra_id, (System.Func<Texture2D> texture) => {
				CountOnDemandCharaImageDL();
			});
			
			VGAssetBundleOnDemandLoader.GetTextureLoader("chara" + _sdCharaList[index].gra_id + "_mask", (System.Func<Texture2D> texture) => {
				CountOnDemandCharaImageDL();
			});
		}
		
		//ダウンロードされた数のカウント
		/// <summary>
		/// Counts the on demand chara image download.
		/// </summary>
		private void CountOnDemandCharaImageDL(){

			_ondemandDownloadImageNum++;
			
			// All images are loaded: build the main player. Example: with 3 characters, this
			// happens on the 6th callback.
			if(_ondemandDownloadImageNum >= _itemMax * 2){
				
				// Guards against creating or initializing the main player twice.
				if(_playermain != null)
					return;
				
				_playermain =new dd_EventPlayer();

				// Default clip if the gacha type matches no case below.
				string mainPlayerState = "gacha_5";//★5
				switch( dd_DataCommon.root._selectedgachatype ){
				case dd_DataCommon.GACHA_TYPE._SW5:
					mainPlayerState = "gacha_5";//★5
					break;
				case dd_DataCommon.GACHA_TYPE._SW4:
				case dd_DataCommon.GACHA_TYPE._FRIEND:
				case dd_DataCommon.GACHA_TYPE._MAGIC:
					// Single pulls and multi pulls use different clips, and each is split again by
					// whether any result reached _HIGH_RARITY; for example, 10 pulls whose best
					// rarity is 3 give "gacha_3".
					switch (_itemMax){
					case 1:
						if(_highrarity >= _HIGH_RARITY){
							mainPlayerState = "gacha_2";//★4出現
						}else{
							mainPlayerState = "gacha_1";//★4以下出現
						}
						break;
					default:
						if(_highrarity >= _HIGH_RARITY){
							mainPlayerState = "gacha_4";//★4出現時のハイ
						}else{
							mainPlayerState = "gacha_3";//★4以下出現時のハイ
						}
						break;
					}
					break;
				case dd_DataCommon.GACHA_TYPE._SW3:
					if(_itemMax == 1){
						mainPlayerState = "gacha_7";
					}else{
						mainPlayerState = "gacha_8";
					}
					break;
				case dd_DataCommon.GACHA_TYPE._SW2:
					mainPlayerState = "gacha_6";
					break;
				default:
					break;
				}

				_playermain.Initialize(_panellwfmain, mainPlayerState, OnPlayerMainReady);		//メインシーケンスの生成
				
			}else{
				// The next character is requested only after both callbacks of the current one;
				// for example, the 2nd callback requests index 1 and the 4th requests index 2.
				if(_ondemandDownloadImageNum%2 == 0){
					int i = _ondemandDownloadImageNum/2;
					DownloadImage(i);
				}
			}
		}



		/// <summary>
		/// Called when player before? ready .
		/// </summary>
		/// <param name="result">Result.</param>
		private void OnPlayerBeforeReady(string result)
		{
			// Fade the mask to transparent over 0.5 s; only then does OnFinishOffMask open the
			// base screen and play the intro.
			TweenAlpha alpha = TweenAlpha.Begin(_panelmask, 0.5f, 0f);
			VGEventDelegate.Set(alpha.onFinished, OnFinishOffMask, true);
		}


		//マスク解除演出後にベース画面の生成
		private void OnFinishOffMask(){

			base.OnOpenScreen();

			// Plays the "_play" clip and forwards its "stop", "gacha_mcon" and "finish" events to
			// OnPlayBeforeEvent.
			_playerbefore.Play(
				OnPlayBeforeEvent, 
				"_play", 
				new string[] { "stop", "gacha_mcon", "finish" },
				new bool[] { false, false, false }
			);
		}

		/// <summary>
		/// Called when play before? event .
		/// </summary>
		/// <param name="fscommand">Fscommand.</param>
		private void OnPlayBeforeEvent(string fscommand)
		{
			switch ( fscommand ){
				
			case "gacha_mcon":
				//魔法陣演出開始
				_magicsquare.SetActive(true);
				RootController.root.soundController.PlaySE(18,false,1f);
				break;
			case "finish":
				//「終了」イベントで呼ばれるものとする
					_panellwfbefore.SetActive(false);
					// Show the arrow panel and enter SWIPE before starting the blink loop, because
					// swipe input is ignored outside SWIPE.
					TweenAlpha.Begin(_panelarrow,0.5f,1f);
					state = Sequence.SWIPE;
					StartCoroutine("BlinkArrows");
					break;
			}
		}

		/// <summary>
		/// Blinks the arrows.
		/// 5つの矢印を順番に光らせる処理を無限ループ
		/// </summary>
		/// <returns>The arrows.</returns>
		private IEnumerator BlinkArrows()
		{
			// The first pass turns on the circle's rotation tween and waits 0.5 s before the first
			// blink.
			if(_initarrow){
				_rotation.enabled = true;
				_initarrow = false;
				yield return new WaitForSeconds(0.5f);
			}

			// Arrows 0 to 4 start _BLINKWAIT apart, so their fades overlap into a running wave of
			// light.
			StartCoroutine(BlinkArrow(0));
			yield return new WaitForSeconds(_BLINKWAIT);
			
			StartCoroutine(BlinkArrow(1));
			yield return new WaitForSeconds(_BLINKWAIT);
			
			StartCoroutine(BlinkArrow(2));
			yield return new WaitForSeconds(_BLINKWAIT);
			
			StartCoroutine(BlinkArrow(3));
			yield return new WaitForSeconds(_BLINKWAIT);
			
			StartCoroutine(BlinkArrow(4));
			yield return new WaitForSeconds(_BLINKWAIT);
			
			// Restarts itself by name so that StopCoroutine("BlinkArrows") in ButtonClicked can
			// stop the loop; the loop never ends on its own.
			StartCoroutine("BlinkArrows");
			yield break;
			
		}

		//矢印を光らせる処理
		private IEnumerator BlinkArrow(int index){
			// Fades the top and bottom arrows of one index in over _TWEENTIME, then back out over
			// the same time.
			TweenAlpha.Begin(_yarrowT[index],_TWEENTIME,1f);
			TweenAlpha.Begin(_yarrowB[index],_TWEENTIME,1f);
			yield return new WaitForSeconds(_TWEENTIME);
			TweenAlpha.Begin(_yarrowT[index],_TWEENTIME,0f);
			TweenAlpha.Begin(_yarrowB[index],_TWEENTIME,0f);
		}

		/// <summary>
		/// 魔法陣がタップされた処理
		/// </summary>
		/// <param name="isDown">If set to <c>true</c> is down.</param>
		private void OnPressMagicSquare(bool isDown)
		{
			// Pressing stops the spring rotation; releasing after any forward swipe resets the
			// angle to 0 and turns the spring back on.
			if(state != Sequence.SWIPE){return;}

			
			if(isDown){
				_springrotation.enabled = false;
			}else{
				if(_magicsquareangle > 0){
					_magicsquareangle = 0;
					_springrotation.enabled = true;
				}
			}
			
		}

		private void OnSwipeMagicSquare(float changedangle)
		{
			if(state != Sequence.SWIPE){return;}

			// changedangle is added as given, so a negative value turns the circle back.
			_magicsquareangle += changedangle;

			if(changedangle > 0){
				// Forward swipes play a sound whose pitch follows the angle: (angle+90)/90 clamped
				// to 1..2; for example, 45° gives 1.5 and 90° or more gives 2.
				float temp = (_magicsquareangle+90f) / 90f;
				if(temp > 2){
					temp = 2;
				}
				if(temp < 1){
					temp = 1;
				}
				RootController.root.soundController.PlaySE(25,false,temp);
			}
			

			// The angle can't go below 0; below 90 the circle is drawn at 360 minus the angle.
			if(_magicsquareangle < 0){
				_magicsquareangle = 0;
			}
			if(_magicsquareangle < 90){
				_magicsquare.transform.localEulerAngles = new Vector3(0,0,360-_magicsquareangle);
			}else{
				_springrotation.enabled = false;
				RootController.root.soundController.PlaySE(10,false,1f);	//アイテムの確定
				_panelarrow.SetActive(false);
				_magicsquareangle = 270;
				state = Sequence.DOWNLOAD;
			}
		}
		
		/// <summary>
		/// Called when player main? ready .
		/// ダウンロード終了後、メイン演出（光→キャラ段→光）のためのeventplayer生成後にデータのReplaceを行う
		/// </summary>
		/// <param name="result">Result.</param>
		private void OnPlayerMainReady(string result)
		{
			// フレンドガチャ以外はreplace
			if(!dd_DataCommon.root._isFriendGacha){
				//リプレイス画像指定面倒　メインプレイヤー生成後に、可変テクスチャ画像を全て登録する
				if(_itemMax == 1){
					// GACHA_FLASH is indexed by rarity directly, so rarity must be 0 to 6; 0 to 2
					// map to low, 3 and 4 to normal, 5 and 6 to high.
					_playermain.ReplaceTexture("gacha_flash",GACHA_FLASH[_sdCharaList[0].rarity],"gacha_rarity");
				}else{
					for(int i=0;i<_itemMax;i++){
						Debug.Log("GACHA_FLASH[ _sdCharaList[i].rarity ]:" + GACHA_FLASH[ _sdCharaList[i].rarity ]);
						// Slot 0 is named "gacha_flash"; later slots add their index, for example
						// "gacha_flash2" for the third character.
						if(i == 0){
							_playermain.ReplaceTexture("gacha_flash",GACHA_FLASH[_sdCharaList[i].rarity],"gacha_rarity");
						}else{
							_playermain.ReplaceTexture("gacha_flash" + i.ToString(),GACHA_FLASH[_sdCharaList[i].rarity],"gacha_rarity");
						}
					}
				}
			}

			//キャラの画像切り替え
			ReplaceTexture(0);
			//キャラも変わっているはずなのでリプレイス
			_panellwfmain.SetActive(false);
			_isMainReady = true;		//メイン演出準備完了フラグを完了に
		}

		/// <summary>
		/// Replaces the texture.
		/// </summary>
		/// <param name="count">Count.</param>
		private void ReplaceTexture(int count, System.Action<string> listener = null){

			Debug.Log("IMAGE:chara" + _sdCharaList[count].gra_id);
			// AFTER_FLASH is indexed by rarity in the same way as GACHA_FLASH: 0 to 2 normal, 3
			// and 4 mid, 5 and 6 high.
			Debug.Log("LIGHT:" + AFTER_FLASH[_sdCharaList[count].rarity]);

			// With a listener, the listener runs after the character texture has been replaced,
			// and only then is the after-flash texture replaced; without one, both replacements
			// are requested at once.
			if(listener != null ){
				_playermain.ReplaceTexture("gacha_chara_dummy","chara"+_sdCharaList[count].gra_id ,"chara", true, (string result) => {
					listener( string.Empty );
					_playermain.ReplaceTexture("gacha_after_flash", AFTER_FLASH[_sdCharaList[count].rarity] ,"gacha_rarity");
				});
			}else{
				_playermain.ReplaceTexture("gacha_chara_dummy","chara"+_sdCharaList[count].gra_id ,"chara", true);
				_playermain.ReplaceTexture("gacha_after_flash", AFTER_FLASH[_sdCharaList[count].rarity] ,"gacha_rarity");
			}

		}


		/// <summary>
		/// Raises the play main event.
		/// </summary>
		private void OnPlayMain()
		{
			// Reached from the mask fade that FixedUpdate starts; it swaps the swipe scene for the
			// main one before the intro plays.
			state = Sequence.MAIN;
			_maincamera.enabled = true;
			_panellwfmain.SetActive(true);
			_panelmask.SetActive(false);
			_magicsquare.SetActive(false);
			_panelbg.SetActive(false);

			// Plays "_intro"; the "skip_available" event starts the per-character clips through
			// OnPlayEnd.
			_playermain.Play(
				OnPlayEnd, 
				"_intro", 
				new string[] { "skip_available", "stop" },
				new bool[] { true, true }
			);
		}



		/// <summary>
		/// Raises the play end event.
		/// before導入演出で呼ばれる
		/// mainで上画像差し替え演出が呼ばれる
		/// </summary>
		/// <param name="result">Result.</param>
		private void OnPlayEnd(string result)
		{
			switch ( result ){
				
			case "skip_available" :
				// Marks the intro as over so that the next skip press advances characters instead.
				_introSkipFlag = true;
				PlayRarity();
				break;
			}
		}

		/// <summary>
		/// Plays the rarity.
		/// </summary>
		private void PlayRarity()
		{
			//リザルトに移動
			if(_viewCount >= _itemMax){

				SetResultScreen();
				return;
			}

			//キャラ数だけ演出再生
			if(_isFinish)
				return;
			int rarity = _sdCharaList[ _viewCount ].rarity;
			// The clip label comes from the rarity, for example rarity 4 gives "_rare4"; it is
			// also kept for the matching "_end" clip.
			_playraritylabel = "_rare" + rarity;

			_playermain.Play(
				OnPlayRarity, 
				_playraritylabel, 
				new string[] { "stop" },
				new bool[] { true }
			);

		}

		/// <summary>
		/// Raises the play rarity event.
		/// </summary>
		/// <param name="result">Result.</param>
		private void OnPlayRarity(string result)
		{
			if(_isFinish)
				return;

			//次のページに移動するか演出の終了
			_viewCount++;

			if(_viewCount >= _itemMax){


				//終了はイベントにそって終了
				_playermain.Play(
					OnFinish, 
					"_end" + _playraritylabel, 
					new string[] { "finish" }, 
					new bool[] { true }
				);
			
		}else{
			//続きを連続で再生のときは画像板付け替えてPlayRarityに戻る
			ReplaceTexture(_viewCount,OnLoadCharaTexture);
		}
		}

		/// <summary>
		/// Raises the load chara texture event.
		/// </summary>
		/// <param name="result">Result.</param>
		private void OnLoadCharaTexture(string result)
		{
			PlayRarity();
		}


		private void OnFinish(string result)
		{
			SetResultScreen();
		}

		/// <summary>
		/// In DOWNLOAD and SWIPE_FINISH, the circle spins 30° per fixed step until the main
		/// sequence starts.
		/// </summary>
		private void FixedUpdate(){
			switch(state){
				
				
			case Sequence.DOWNLOAD:
			case Sequence.SWIPE_FINISH:
				_magicsquareangle += 30;
				_magicsquare.transform.localEulerAngles = new Vector3(0,0,360-_magicsquareangle);
				
				// Moving to SWIPE_FINISH makes the mask fade start only once, while the spinning
				// goes on during the fade.
				if(_isMainReady && state == Sequence.DOWNLOAD){
					state = Sequence.SWIPE_FINISH;
					TweenAlpha alpha = TweenAlpha.Begin(_panelmask, 0.5f, 1f);
					VGEventDelegate.Set(alpha.onFinished, OnPlayMain, true);
				}
				break;
			}
		}

		/// <summary>
		/// Sets the result screen.
		/// </summary>
		private void SetResultScreen(){
			// Repeated calls from the skip buttons, OnFinish or PlayRarity do nothing after the
			// first.
			if(_isFinish)
				return;

			_isFinish = true;

			// Release both event players before changing screens; either may still be null if the
			// screen leaves early.
			if(_playerbefore != null){
				_playerbefore.ReleaseEventPlayer();
			}

			if(_playermain != null){
				_playermain.ReleaseEventPlayer();
			}

			// The friend flag set by the calling gacha screen picks which result screen follows
			// this shared effect.
			if(dd_DataCommon.root._isFriendGacha){
				RootController.root.screenController.SetScreen(SCREEN_ID.GACHA_FRIEND_RESULT_SCREEN);
			}else{
				RootController.root.screenController.SetScreen(SCREEN_ID.GACHA_BREAKER_RESULT_SCREEN);
			}
			


		}


		/// <summary>
		/// Raises the button clicked event.
		/// スキップボタン、キャラ画像差し替えのボタンが呼ばれる
		/// </summary>
		/// <param name="btnname">Btnname.</param>
		public void ButtonClicked(string btnname)
		{
			switch ( btnname ){
			// "LWF_Button_Skip" acts only in OPEN and MAIN; it is ignored during the swipe and
			// download stages.
			case "LWF_Button_Skip":
				switch(state){
				case Sequence.OPEN:
					// Stop any running blink loop before starting one, so that only one loop runs.
					StopCoroutine("BlinkArrows");
					_magicsquare.SetActive(true);
					_panellwfbefore.SetActive(false);
					TweenAlpha.Begin(_panelarrow,0f,1f);
					state = Sequence.SWIPE;
					StartCoroutine("BlinkArrows");
					break;
				case Sequence.MAIN:
					// The first press in MAIN ends the intro; later presses skip the current
					// character's clip and load the next one, or go to the result screen after the
					// last.
					if(!_introSkipFlag){
						_introSkipFlag = true;
						PlayRarity();
					}else{
						_viewCount++;
						if(_viewCount >= _itemMax){
							SetResultScreen();
						}else{
							ReplaceTexture(_viewCount,OnLoadCharaTexture);
						}
					}
					break;
				}
				break;

			// "Button_Skip" leaves for the result screen at once, but only in MAIN.
			case "Button_Skip":
				//シーケンス中のリザルト画面行き
				if(state == Sequence.MAIN){
					RootController.root.soundController.PlaySE(2,false,1f);
					SetResultScreen();
				}
				break;
			}
		}
	}
}

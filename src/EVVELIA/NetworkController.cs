/*
 * Sends every request the game makes to its server and shows the loading mask and the error
 * screens around those requests. Each public request method stores the caller's callback in the
 * single _listener field, usually raises the counted mask, and passes this controller (which
 * implements the three response interfaces) to a protocol call. OnServerResponse reads the result
 * code from DATAPOOL, lets SetError lower the mask or open a dialog, retry screen or screen
 * change, and then hands the raw code string to the listener. Master data is loaded either from a
 * compressed "<dataver>.sdcache" file or by downloading JSON and caching it, with
 * _loadedstaticdata and the cache file name tracking which has happened. Start must run before any
 * request, because it sets the JSON-RPC address the requests use.
 */
using UnityEngine;
using System.Collections;

using CielaSpike;

using EVVELIA;
using protocol;
using System.Collections.Generic;

namespace EVVELIA
{
	/// <summary> 
	/// ネットワーク通信を行う為のクラス. 
	/// </summary>
	public class NetworkController : MonoBehaviour ,
		IServerResponseCallback,
		IServerResponseErrorCallback,
		IServerErrorRetryingCallback{

		/// <summary> 
		/// ネットワークマスクスクリーンのゲームオブジェクト. 
		/// </summary>
		public GameObject _maskScreen;
	
		/// <summary> 
		/// ネットワークエラースクリーンのゲームオブジェクト. 
		/// </summary>
		public GameObject _errorScreen;
		/// <summary>
		/// Background and window of the retry screen; SetNetworkRetryScreen fades both from alpha 0
		/// to 1 over 0.2 seconds each time it opens.
		/// </summary>
		public GameObject _errorBg;
		public GameObject _errorWindow;




		/// <summary> 
		/// エラースクリーンのタイトルRPSIDラベル. 
		/// </summary>
		public UILabel _errorTitle;

		/// <summary>
		/// エラースクリーンのメッセージフォントダイナミックテキスト.
		/// </summary>
		public UILabel _errorMessage;

		/// <summary>
		/// エラースクリーンのYESボタン部分のゲームオブジェクト. 
		/// </summary>
		public GameObject _goErrorButtonYes;

		/// <summary>
		/// エラースクリーンのNOボタン部分のゲームオブジェクト. 
		/// </summary>
		public GameObject _goErrorButtonNo;

		/// <summary>
		/// エラースクリーンのCLOSEボタン部分のゲームオブジェクト. 
		/// </summary>
		public GameObject _goErrorButtonClose;

		/// <summary>
		/// ネットワークマスクされているカウント. 
		/// </summary>
		private int _maskCount = 0;

		/// <summary>
		/// ユーザーのリクエストをしたシーンにリクエストした結果を渡すときのリスナー. 
		/// </summary>
		private System.Action<string>_listener = null;

		/// <summary>
		/// 静的データのリクエストを送っているかどうか. 
		/// </summary>
		private bool isGetStaticDataRequest = false;

		/// <summary>
		/// ユーザーのリクエスト中か、どうか. 
		/// true = リクエスト中.
		/// false = リクエスト中では無い.
		/// </summary>
		private bool _isNetworking = false;

		/// <summary>
		/// エラー画面のRetryボタンの２度押し制御用フラグ.
		/// </summary>
		private bool _isretry = false;

		/// <summary>
		/// 静的データのロードが完了しているかどうか.
		/// </summary>
		private bool _loadedstaticdata = false;

		/// <summary>
		/// エラー時に強制的に移動する画面番号.
		/// </summary>
		private SCREEN_ID _errormovescreenid = SCREEN_ID.TOP_SCREEN;

		/// <summary>
		/// 静的データのキャッシュファイルの拡張子.
		/// </summary>
		public static string StaticDataChacheExtensionName = ".sdcache";

		void Awake()
		{
		}

		/// <summary>
		/// Use this for initialization.
		/// </summary>
		void Start()
		{
			// Copies the stored endpoint into the client before anything else reads
			// jsonrpc_client.jsonrpc_url, including GetURL and the base-address line below.
			jsonrpc_client.jsonrpc_url = LocalStore.JsonRpcURL;
			// The master data and download addresses follow the server the setting points at.
			DefConst.URL_BASE = jsonrpc_client.jsonrpc_url.Substring( 0, jsonrpc_client.jsonrpc_url.LastIndexOf( '/' ) + 1 );
			// The line above keeps the endpoint up to and including its last '/', so an address
			// ending in ".../app/rpc" gives a base ending in ".../app/"; with no '/' at all
			// LastIndexOf returns -1 and the base becomes empty. ResetUrlBase is called only after
			// URL_BASE holds the new value.
			DefConst.ResetUrlBase();

			// Only when the pool has no uid are fixed uid, sid and name values written; an
			// existing uid leaves all three fields as they were.
			if( DATAPOOL.root.uid == null ){
				DATAPOOL.root.uid = "123456789012345678901234567890123456";
				DATAPOOL.root.sid = "debug_autosession";
				DATAPOOL.root.name = "breakers";
			}
		

			// The data version is taken from the cache file's name: a cache named "12.sdcache"
			// gives "12", and no cache gives null, which falls back to "1".
			// GetStaticDataCoroutineAsync later compares the cache name against this value, and
			// CreateStaticDataCacheFile uses it to name a new cache.
			string ver = GetStaticDataChacheFileVersion();
			DATAPOOL.root.dataver = (ver == null) ? "1" : ver;
			DATAPOOL.root.appver = "0.0.1";

			// The mask starts hidden with _maskCount at 0, so the first SetNetworkMask(true) shows
			// it.
			_maskScreen.SetActive( false );
		}

		/// <summary>
		/// httpまたはjsonrpcのURLを取得する.
		/// </summary>
		/// <returns>The U.</returns>
		public string GetURL()
		{
			// Returns the address copied from LocalStore in Start, not one rebuilt from
			// DefConst.URL_BASE.
			return jsonrpc_client.jsonrpc_url;
		}

		/// <summary>
		/// ネットワークマスク・ローディング画面を設定する。 
		/// </summary>
		/// <param name="isView">
		/// 表示する場合はtrueを代入する。非表示にする場合はfalseを代入する。 
		/// </param>
		public void SetNetworkMask( bool isView ){
			// The mask is reference counted: each true adds one and each false takes one away.
			// With two requests in flight the count is 2, the first response brings it to 1 with
			// the mask still shown, and the second brings it to 0 and hides it. Callers that must
			// hide the mask at once set _maskCount to 0 first; the false call then drops it to -1,
			// which passes the "<= 0" test and is clamped back to 0.
			if( isView ){
				_maskCount ++;
				if( !_maskScreen.activeInHierarchy ){
					if( !_maskScreen.activeInHierarchy ){
						// _isNetworking becomes true only when this call is the one that turns a
						// hidden mask on.
						_isNetworking = true;
					}
					_maskScreen.SetActive( true );
				}
			}else{
				// Reaching zero or below hides the mask, clamps the count to 0 and clears
				// _isNetworking, so extra false calls never leave a negative count behind.
				_maskCount --;
				if( _maskCount <= 0 ){
					_maskScreen.SetActive( false );
					_maskCount = 0;
					_isNetworking = false;
				}
			}

			Debug.Log( "SetNetworkMask:" + isView + " Count:" + _maskCount );
		}

		/// <summary> 
		/// ネットワークマスクカウントをリセットする 
		/// </summary>
		public void ResetMaskCount(){
			// Clears only the counter; the mask stays visible and _isNetworking keeps its value
			// until the next SetNetworkMask(false), which then goes to -1, is clamped and hides
			// the mask.
			_maskCount = 0;
		}

		/// <summary> 
		/// ネットワーク通信中か             どうか見てくれます。 
		/// </summary>
		/// <returns>
		/// 返り値が、trueの場合、ネトワーク通信中。
		/// 返り値が、falseの場合、ネットワーク通信中では無い 
		/// </returns>
		public bool CheckNetworking(){
			// Reflects only what SetNetworkMask last did to the flag; ResetMaskCount does not
			// change it.
			return _isNetworking;
		}


		/// <summary> 
		/// メンテナンスをしているかどうかを確認する。
		/// </summary>
		public void CheckMaintenance( System.Action<string> listener ){
			// Pattern shared by the request methods below: store the listener, raise the mask,
			// send. _listener is one field, so a second request started before the first answers
			// replaces it, and whichever response arrives next goes to the newer callback.
			_listener = listener;
			SetNetworkMask( true );
			// The maintenance check is sent with the locally stored unique user id rather than the
			// pool's uid.
			user.CheckMaintenance(LocalStore.uniqueUserId, this);
		}

		
		/// <summary> 
		/// キャラ選択画面で使う、データを引っ張ってくる 
		/// </summary>
		public void GetChacterSelectData( int[] characterlist , System.Action<string> listener ){
			_listener = listener;
			SetNetworkMask( true );
			// The character id list is passed through unchanged; the mask raised above is lowered
			// by SetError when the response arrives.
			user.GetChacterSelectData( characterlist , this );
		}

		
		/// <summary> 
		/// ユーザーのセッションを作成
		/// </summary>
		public void CreateSession( System.Action<string> listener ){
			_listener = listener;
			SetNetworkMask( true );
			// Uses the login overload that takes the locally stored unique id; Login further down
			// calls the one-argument overload.
			user.login(LocalStore.uniqueUserId, this);
		}
		
		/// <summary>
		/// ユーザーデータの取得. 
		/// </summary>
		public void GetUserData( System.Action<string> listener ){
			_listener = listener;
			SetNetworkMask( true );
			// Only the controller is passed; the request carries no arguments from this method.
			user.getUserData( this );
		}
		
		
		/// <summary>
		/// Create empty user data. 
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="code">Code.</param>
		/// <param name="player_id">Player identifier.</param>
		public void CreateUserData( string uuid, string name , string code, int chara_id , System.Action<string> listener ) {
			_listener = listener;
			// Here the request is sent before the mask is raised, the reverse of most methods; the
			// count still rises by one and is matched by the decrement SetError makes on a normal
			// result.
			user.createEmptyUser( uuid ,name , code , chara_id, this );
			SetNetworkMask( true );
		}

		/// <summary>
		/// リーダー変更.
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void SetLeader( int chara_id , System.Action<string> listener ){
			_listener = listener;
			// No mask is raised here. On an "rc_normal" reply SetError still calls
			// SetNetworkMask(false); with no other request pending the count goes from 0 to -1 and
			// is clamped back to 0.
			user.SetLeader(chara_id , this );
		}

		/// <summary>
		/// ユーザーとのログインをする.
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void Login(  System.Action<string> listener ){
			_listener = listener;
			// Also sends first and raises the mask afterwards, like CreateUserData.
			user.login( this );
			SetNetworkMask( true );
		}

		/// <summary>
		/// マスターデータを取得.
		/// </summary>
		public void GetStaticData( System.Action<string> listener ){
			_listener = listener;
			// Forces a full collection, waits for pending finalizers, and collects again so
			// objects released by those finalizers are reclaimed too, all before the master data
			// is loaded.
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
			System.GC.Collect();

			// Runs the loader through the CielaSpike async coroutine, so parts of it run on a
			// background thread and it switches back with Ninja.JumpToUnity for Unity calls. No
			// mask is raised on this path.
			this.StartCoroutineAsync(GetStaticDataCoroutineAsync());
		}

		private IEnumerator GetStaticDataCoroutineAsync(){
			Debug.Log("GetStaticDataCoroutineAsync()");
			// Null means no ".sdcache" file exists; a non-null name is the first file found by the
			// search.
			string cacheFileName = GetStaticDataChaceFileName();
			
			// staticdataの更新をするならば、キャッシュを削除する。
			if( !string.IsNullOrEmpty(cacheFileName) && GetStaticDataChacheFileVersion() != DATAPOOL.root.dataver ){
				Debug.Log("GetStaticDataCoroutineAsync( remove cache )");
				VgFileIO.RemoveFile( cacheFileName );
				cacheFileName = null;
			}
			
			yield return null;

			Debug.Log("GetStaticDataCoroutineAsync( CacheFile:" + cacheFileName +")");
			if( string.IsNullOrEmpty(cacheFileName)){
				// Marks that master data is being downloaded; GetStaticDataWWW reads this flag,
				// and this coroutine leaves it set.
				isGetStaticDataRequest = true;
				
				Debug.Log("GetStaticDataCoroutineAsync( WWW )");
				// WWW is a Unity API and must be created and awaited on the main thread, so
				// execution moves there before the request.
				yield return Ninja.JumpToUnity;
				WWW www = new WWW(DefConst.MASTER_JSON_URL);
				yield return www;

				string errormsg = www.error;
				if( string.IsNullOrEmpty( errormsg ) ){
					string jsontext = www.text;
					// The text is read on the main thread; JumpBack then returns to the background
					// thread so that parsing the JSON and writing the cache happen there.
					yield return Ninja.JumpBack;
					
					jsonrpc_client.loadStaticData( jsontext );
					// The cache is written only if no ".sdcache" exists at this point, and it is
					// named after the current dataver.
					string cacheFileNameTemp = GetStaticDataChaceFileName();
					if( string.IsNullOrEmpty(cacheFileNameTemp) ){
						CreateStaticDataCacheFile( jsontext );
					}
					// Set before returning to the main thread, so a later GetStaticData call takes
					// the "already loaded" branch.
					_loadedstaticdata = true;
					
					yield return Ninja.JumpToUnity;
					// The listener is always called on the main thread, and only "rc_normal" is
					// ever sent from this coroutine; the mask is not touched on success.
					_listener("rc_normal");
				}else{
					yield return Ninja.JumpToUnity;
					// On a download error the count is zeroed so the next call hides the mask in
					// one step, then a common network-error dialog opens whose close action,
					// OnErrorCloseButton, moves to _errormovescreenid. The listener is not called
					// on this path.
					_maskCount = 0;
					this.SetNetworkMask(false);
				RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, new DialogAction(OnErrorCloseButton), new DialogCommon.IdWithReplacer( CDIALOG_ID.COMMON_NETWORK_ERROR ) );
				}
				// The WWW is disposed after both the success and the error branch.
				www.Dispose();
			}else{
				Debug.Log("GetStaticDataCoroutineAsync( skip )");
				// Cache present but not loaded yet. The flag is set to true before loading because
				// a failing LoadStaticDataCache calls RemoveStaticDataCacheFile, which sets it
				// back to false; a false flag afterwards therefore means the load failed and the
				// cache is gone.
				if( !_loadedstaticdata ){
					// キャッシュファイルがある場合、staticdataをロードしてない場合、キャッシュをロードする

					Debug.Log("GetStaticDataCoroutineAsync( Loading cache )");
					_loadedstaticdata = true;
					LoadStaticDataCache(DATAPOOL.root);
					if( !_loadedstaticdata ){
						yield return Ninja.JumpToUnity;
						// Starts the whole sequence again with the same listener; with the cache
						// removed, the next run takes the download path.
						GetStaticData(_listener);
					}else{
						yield return Ninja.JumpToUnity;
						_listener("rc_normal");
					}
				}else{
					// Master data was already loaded during this run, so the listener is told at
					// once without any file or network access.
					yield return Ninja.JumpToUnity;
					_listener("rc_normal");
				}
			}
			
		}
		/// <summary>
		/// Main-thread variant of the same loader built on StartCoroutine and GetStaticDataWWW.
		/// Unlike the async version it raises the mask itself, clears isGetStaticDataRequest when
		/// it finishes, and hands the cache write to EvvaVo.VGThread.CreateThread.
		/// </summary>
		public void GetStaticDataOLD( System.Action<string> listener ){
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
			System.GC.Collect();
			_listener = listener;
			
			// キャッシュファイルの取得
			string cacheFileName = GetStaticDataChaceFileName();
			
			// staticdataの更新をするならば、キャッシュを削除する。
			if( GetStaticDataChacheFileVersion() != DATAPOOL.root.dataver && cacheFileName != null){
				Debug.Log("GetStaticData( remove cache )");
				VgFileIO.RemoveFile( cacheFileName );
				cacheFileName = null;
			}
			
			// キャッシュファイルがない場合、WWWを使って静的Datasetを取得
			if( string.IsNullOrEmpty(cacheFileName) ) {
				SetNetworkMask( true );
				isGetStaticDataRequest = true;
				
				Debug.Log("GetStaticData( GetStaticDataWWW )");
				// The lambda receives the downloaded JSON once GetStaticDataWWW has loaded it into
				// the client and lowered the mask.
				StartCoroutine( GetStaticDataWWW((string json) => {
					// キャッシュがない場合、取得したデータをテキストファイルでキャッシュする。
					string cacheFileNameTemp = GetStaticDataChaceFileName();
					if( string.IsNullOrEmpty(cacheFileNameTemp) ){
						// The cache is written through VGThread with the captured JSON, and only
						// when no cache file exists at this moment.
						EvvaVo.VGThread.CreateThread((()=>{CreateStaticDataCacheFile( json );}));
					}
					// Clears the flag before notifying, so a later GetStaticDataWWW run without a
					// new request goes straight to _listener.
					isGetStaticDataRequest = false;
					_listener("rc_normal");
				}));
			}else{
				Debug.Log("GetStaticData( skip )");
				if( !_loadedstaticdata ){
					// キャッシュファイルがある場合、staticdataをロードしてない場合、キャッシュをロードする
					Debug.Log("GetStaticData.LoadStaticDataCache()");
					_loadedstaticdata = true;
					LoadStaticDataCache(DATAPOOL.root);
					if( !_loadedstaticdata ){
						// A failed cache load falls back to GetStaticData, the coroutine version,
						// rather than to this method.
						GetStaticData( _listener );
					}else{
						_listener("rc_normal");
					}
				}else{
					_listener("rc_normal");
				}
			}

		}

		/// <summary> 
		/// 静的データをセットする。 
		/// </summary>
		/// <param name="done">
		/// Done.
		/// </param>
		private IEnumerator GetStaticDataWWW(System.Action<string> done) {
			// Downloads the master JSON on the main thread as a plain coroutine, with no thread
			// switches.
			WWW www = new WWW(DefConst.MASTER_JSON_URL);
			yield return www;

			string errormsg =  www.error;
			// The mask is lowered as soon as the response arrives, whether or not it failed, which
			// balances the SetNetworkMask(true) in GetStaticDataOLD.
			SetNetworkMask( false );
			if( string.IsNullOrEmpty( errormsg ) ){
				jsonrpc_client.loadStaticData( www.text );

				// When a request started through GetStaticDataOLD set the flag, the text goes to
				// done, which caches it and calls the listener; otherwise the listener is called
				// directly.
				if( isGetStaticDataRequest ){
					done( www.text );
				}else{
					_listener("rc_normal");
				}
				www.Dispose();
			}else{
				// On failure a network-error dialog opens and closing it only releases the dialog
				// (OnServerError); the listener is not called.
				RootController.root.dialogController.SetDialog( DIALOG_ID.DIALOG_COMMON,  new DialogAction( OnServerError ) , new DialogCommon.IdWithReplacer(CDIALOG_ID.NETWORK_ERROR));

				StopCoroutine("GetStaticDataWWW");
			}
		}

		/// <summary>
		/// Close action for the download error dialog: it releases only the dialog object and
		/// leaves the screen and mask as they are.
		/// </summary>
		private void OnServerError( GameObject go, string buttonname )
		{
			RootController.root.dialogController.ReleaseDialog( go );
		}

		/// <summary>
		/// チュートリアル用のマスターデータを取得.
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void GetStaticDataForTutorial( System.Action<string> listener ){
			_listener = listener;
			SetNetworkMask( true );

			// Requests tutorial master data from the staticdata package instead of the cached JSON
			// loaded by GetStaticData.
			protocol.staticdata.tutorial( this );
		}


		public void GetTutorialScenarioData( int id, System.Action<string> listener ){
			_listener = listener;
			SetNetworkMask( true );
			// The scenario id is passed unchanged; the result reaches the listener through
			// OnServerResponse like the other requests.
			protocol.staticdata.tutorialScenario( id , this );
		}

		/// <summary>
		/// ログインボーナスを受け取る.
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void GetLoginBonus( System.Action<string> listener ){
			_listener = listener;
			SetNetworkMask( true );
			// Login bonus request; it follows the same store, mask and send order as the other
			// requests.
			protocol.user.bonus( this );
		}


		/// <summary> 
		/// PUSH通知デバイスID登録Android 
		/// </summary>
		/// <param name="registerId">
		/// Register identifier.
		/// </param>
		/// <param name="listener">
		/// Listener.
		/// </param>
		public void RegisterPushAndroid( string registerId, System.Action<string>listener ){
			_listener = listener;
			// Sends before raising the mask, like the iOS registration below.
			user.registerPushAndroid( registerId , this );
			SetNetworkMask( true );
		}

		/// <summary> 
		/// PUSH通知デバイスID登録IOS 
		/// </summary>
		/// <param name="deviceToken">
		/// Device token.
		/// </param>
		/// <param name="listener">
		/// Listener.
		/// </param>
		public void RegisterPushIOS( string deviceToken , System.Action<string>listener ){
			_listener = listener;
			user.registerPushIOS( deviceToken , this );
			SetNetworkMask( true );
		}

		/// <summary>
		/// SNSを送る.
		/// </summary>
		/// <param name="snslabel">Snslabel.</param>
		/// <param name="listener">Listener.</param>
		public void SendSNS( string snslabel , System.Action<string>listener){
			_listener = listener;
			// No mask is raised, so on a normal reply the decrement in SetError is clamped at 0
			// unless other requests are still pending.
			user.SendSNS( snslabel , this );
		}

		/// <summary>
		/// プレイヤー名を変更します.
		/// </summary>
		/// <param name="newname">Newname.</param>
		/// <param name="listener">Listener.</param>
		public void ChangeName( string newname , System.Action<string> listener ){
			_listener = listener;
			SetNetworkMask( true );
			// The new name is passed as given; result codes such as a rejected name are shown by
			// SetError and also reach the listener.
			user.ChangeName( newname , this );
		}

		/// <summary>
		/// 最初のダウンロード.
		/// </summary>
		public void InitializeDownload( System.Action<string> listener ){
			Debug.Log( "DD; InitializeDownload" );
		}

		#region package char

		/// <summary>
		/// 編成リストを保存する.
		/// </summary>
		/// <param name="deckList">Deck list.</param>
		/// <param name="listener">Listener.</param>
		public void SetDeck( int deckID, int[] deckList, int kind, int leader, int friend, System.Action<string>listener){
			// The formation-updated flag is set before the request is sent, so it is true even if
			// the request later fails.
			DataCharacter.root.isUpdateFormation = true;
			SetNetworkMask( true );
			_listener = listener;
			// Kind 0 sends a normal deck together with its friend id; any other kind sends an
			// arena deck and the friend argument is not used.
			if( kind == 0 ){
				chara.setDeck( deckID, deckList, leader, friend, this );
			}else{
				chara.setArenaDeck( deckID, deckList, leader, this );
			}
		}

		/// <summary> 
		/// キャラを売却する。 
		/// </summary>
		/// <param name="charaList">
		/// Chara list.
		/// </param>
		/// <param name="listener">
		/// リスナー 
		/// </param>
		public void  SellChara( int[] charaList , System.Action<string>listener ){
			SetNetworkMask( true );
			_listener = listener;
			// Sale request for the listed character ids, sent in the usual store, mask and send
			// order.
			chara.sellChara( charaList ,  this );
		}

		/// <summary>
		/// お気に入りキャラを設定する.
		/// </summary>
		/// <param name="charaID">Chara I.</param>
		/// <param name="favorite">Favorite.</param>
		/// <param name="listener">Listener.</param>
		public void SetCharaFavorite( int charaID , int favorite ,System.Action<string> listener ){
			SetNetworkMask( true );
			_listener = listener;
			// The favorite value is passed as an int, unchanged.
			chara.setFavoite( charaID , favorite ,this );
		}

		/// <summary> 
		/// 進化させる。 
		/// </summary>
		/// <param name="charaID">
		/// 進化させたいキャラID 
		/// </param>
		/// <param name="listener">
		/// リスナー 
		/// </param>
		public void SetEvolution( int charaID , System.Action<string>listener ){
			SetNetworkMask( true );
			_listener = listener;
			// Evolution request for one character id.
			chara.setEvolution( charaID , this );
		}
		#endregion

		#region package quest
		/// <summary>
		/// リストデータを取得
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void GetQuestList( System.Action<string> listener ){
			SetNetworkMask( true );
			_listener = listener;
			// Quest list request; it takes no arguments besides the controller.
			quest.GetQuestList( this );
		}

		/// <summary> 
		/// クエスト結果を追加する 
		/// </summary>
		/// <param name="questResultID">
		/// Quest result I.
		/// </param>
		/// <param name="hp">
		/// Hp.
		/// </param>
		/// <param name="listener">
		/// Listener.
		/// </param>
		public void SendQuestResult( int quest_result_id, bool isGoalIn, string[] gotItems ,System.Action<string> listener ){
			SetNetworkMask( true );
			_listener = listener;
			// Appends the battle attack log as it is at the moment of sending.
			quest.SendQuestResult( quest_result_id, isGoalIn, gotItems , DDBattle.AttackLog.GetLog(), this );
		}
		/// <summary>
		/// Longer overload with an int goal flag and the lists of gained and removed items and
		/// weapons, equipped weapons, score, comment, score list and mission progress; it also
		/// attaches the attack log.
		/// </summary>
		public void SendQuestResult(  int quest_result_id, int isGoalIn,
		                             	string[] gotItems,  string[] deleteItems, 
		                             	int[] gotWeapos, int[] deleteWeapons, 
		                             	string[][] equipedWeapons,
		                             	int score ,string comment,
		                             	int[] scoreList,
		                             	int[] missionProgress,
		                             	System.Action<string>listener ){
			SetNetworkMask( true );
			_listener = listener;
			quest.SendQuestResult( quest_result_id, isGoalIn, gotItems , deleteItems ,
			                      	gotWeapos , deleteWeapons , equipedWeapons , 
			                      	score , 
			                      	comment, scoreList, missionProgress, 
			                      	DDBattle.AttackLog.GetLog(),
			                      	this );	
		}



		/// <summary> 
		/// クエストスタート 
		/// </summary>
		/// <param name="questID">
		/// クエストID 
		/// </param>
		/// <param name="listener">
		/// リスナー 
		/// </param>
		public void StartQuest( int questID , string helperID, int deckID, int helperLeaderID , dd_DataPool.KnapsackData[] knapsackList , System.Action<string>listener ){
			SetNetworkMask( true );
			_listener = listener;
			// The helper, deck, helper leader and knapsack selections are passed through
			// unchanged.
			quest.StartQuest( questID , helperID , deckID , helperLeaderID , knapsackList ,
			                 	this );
		}

		/// <summary>
		/// Open Object
		/// </summary>
		/// <param name="questResultID">Quest result I.</param>
		/// <param name="objectID">Object I.</param>
		/// <param name="useItem">Item  I.</param>
		/// <param name="listener">Listener.</param>
		public void OpenObject( int questResultID, int objectID, int useKey, int useCrystal, System.Action<string>listener ){
			SetNetworkMask( true );
			_listener = listener;
			// Key and crystal counts are forwarded as given to the quest package.
			quest.OpenObject( questResultID , objectID , useKey , useCrystal, this );
		}

		

		/// <summary>
		/// 無限回廊ロビーデータの取得.
		/// </summary>
		/// <param name="dungeonID">Dungeon I.</param>
		/// <param name="listener">Listener.</param>
		public void GetMugenLobbyData( int dungeonID , System.Action<string>listener ){
			SetNetworkMask( true );
			_listener = listener;
			// Requests lobby data for one dungeon id.
			quest.GetMugenLobbyData( dungeonID , this );
		}



		/// <summary>
		/// 包括クエストの開始.
		/// </summary>
		/// <param name="questID">Quest I.</param>
		/// <param name="helperID">Helper I.</param>
		/// <param name="deckID">Deck I.</param>
		/// <param name="helperLeaderID">Helper leader I.</param>
		/// <param name="knapsackList">Knapsack list.</param>
		/// <param name="floor">Floor.</param>
		/// <param name="listener">Listener.</param>
		public void StartMugenQuest( int questID, string helperID, int deckID, int helperLeaderID, dd_DataPool.KnapsackData[] knapsackList, int floor, System.Action<string>listener ){

			SetNetworkMask( true );
			_listener = listener;
			// Same as StartQuest with a floor number added.
			quest.StartMugenQuest( questID , helperID , deckID , helperLeaderID , knapsackList, floor,
			                      	this );
		}


		/// <summary>
		/// 予定：次のフロアへ進む.
		/// SendQuestResult + StartMugenQuest
		/// </summary>
		public void NextFloor( int quest_result_id, int isGoalIn,
		                      	string[] gotItems,  string[] deleteItems, 
		                       	int[] gotWeapos, int[] deleteWeapons, 
		                       	string[][] equipedWeapons,
		                       	int score,
		                      	int[] scoreList,
		                      	int[] missionProgress,
		                      	System.Action<string>listener ){
			SetNetworkMask( true );
			_listener = listener;
			// Carries the same result data as the long SendQuestResult without the comment, plus
			// the attack log, in one request.
			quest.NextFloor( quest_result_id, isGoalIn, gotItems , deleteItems ,
			                	gotWeapos , deleteWeapons , equipedWeapons , 
			                	score, 
			                	scoreList,
			                	missionProgress,
			                	DDBattle.AttackLog.GetLog(),
			                	this );	
		}


		/// <summary>
		/// 無限回廊コンティニュー.
		/// </summary>
		/// <param name="quest_result_id">Quest result_id.</param>
		/// <param name="continueCount">Continue count.</param>
		/// <param name="listener">Listener.</param>
		public void ContinueDungeon( int quest_result_id, int continueCount, System.Action<string>listener ){
			
			SetNetworkMask( true );
			_listener = listener;
			// Sends the continue count for the given quest result.
			quest.ContinueDungeon( quest_result_id, continueCount, this );	
		}

		#endregion

		#region package: chara

		/// <summary> 
		/// ミックスを行う 
		/// </summary>
		/// <param name="baseChara">
		/// ベースキャラID 
		/// </param>
		/// <param name="matChara">
		/// 素材キャラ 
		/// </param>
		/// <param name="listener">
		/// リスナー 
		/// </param>
		public void MixChara( System.Action<string>listener, int baseChara , int[] matChara ){
			// The listener is the first parameter here and in UseItem, unlike most of the other
			// request methods.
			SetNetworkMask( true );
			_listener = listener;
			chara.mixChara( baseChara , matChara , this );
		}

		/// <summary> 
		/// アイテムを使用します 
		/// </summary>
		public void UseItem( System.Action<string>listener, int charaID , string item_id, int num  ){
			SetNetworkMask( true );
			_listener = listener;
			// Item usage takes the target character, the item id string and a count.
			chara.useItem( charaID , item_id , num , this );
		}
		#endregion

		#region package gacha
		/// <summary>
		/// ガチャの一覧データを取得.
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void GetGachaList( System.Action<string> listener ){
			SetNetworkMask( true );
			_listener = listener;
			// Gacha list request; it takes no arguments besides the controller.
			gacha.getGachaList( this );
		}

		/// <summary>
		/// ガチャを引く.
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void ExecGacha( int gachaID , int num , System.Action<string> listener ){
			SetNetworkMask( true );
			_listener = listener;
			// The gacha id and draw count are sent unchanged.
			gacha.execGacha( gachaID , num , this );
		}

		/// <summary>
		/// 排出されるキャラクターの一覧.
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void GetGachaLineUp( int gachaID , System.Action<string> listener ){
			SetNetworkMask( true );
			_listener = listener;
			// Line-up request for one gacha id.
			gacha.getGachatLineUp( gachaID , this );
		}

		/// <summary>
		/// BOXガチャをリセット.
		/// </summary>
		/// <param name="gachaID">Gacha I.</param>
		/// <param name="listener">Listener.</param>
		public void ResetBoxGacha( int gachaID, System.Action<string>listener ){			
			SetNetworkMask( true );
			_listener = listener;
			// Box gacha reset for one gacha id.
			gacha.resetBoxGacha( gachaID , this );
		}
		#endregion

		#region package arena

		/// <summary>
		/// The arena requests below all follow the same order: raise the mask, store the listener,
		/// then send through protocol.arena.
		/// </summary>
		public void GetArenaInfo( System.Action<string>listener ){
			SetNetworkMask(true);
			_listener = listener;
			protocol.arena.getInfo( this );
		}

		public void JoinArena( int arenaID, System.Action<string>listener ){
			SetNetworkMask(true);
			_listener = listener;
			protocol.arena.joinArena( arenaID, this );
		}

		public void ReJoinArena( System.Action<string>listener ){
			SetNetworkMask(true);
			_listener = listener;
			protocol.arena.rejoinArena( this );
		}

		public void GetBattleList(System.Action<string>listener){
			SetNetworkMask(true);
			_listener = listener;
			protocol.arena.getBattleList( this );
		}

		public void ArenaBattle( string pcID, System.Action<string>listener){
			SetNetworkMask(true);
			_listener = listener;
			// The opponent is identified by its player id string.
			protocol.arena.battle( pcID, this );
		}

		public void ShuffleBattleList(System.Action<string>listener){
			SetNetworkMask(true);
			_listener = listener;
			protocol.arena.shuffleBattleList( this );
		}

		public void GetArenaRanking(System.Action<string>listener){
			SetNetworkMask(true);
			_listener = listener;
			protocol.arena.ranking( this );
		}

		public void GetMugenRanking(System.Action<string>listener){
			SetNetworkMask(true);
			_listener = listener;
			// The mugen ranking is also fetched through the arena package.
			protocol.arena.mugenRanking( this );
		}

		#endregion

		#region package friends

		/// <summary>
		/// The friend requests below identify the other player by an id string, except FindFriend,
		/// which searches by name.
		/// </summary>
		public void SendRequest( string pcID, System.Action<string>listener ){
			SetNetworkMask(true);
			_listener = listener;
			friend.sendRequest( pcID, this );
		}

		public void GetRequestList( System.Action<string>listener ){
			SetNetworkMask(true);
			_listener = listener;
			friend.getRequestList( this );
		}

		public void RemoveRequest( string pcID, System.Action<string>listener ){
			SetNetworkMask(true);
			_listener = listener;
			friend.removeRequest( pcID, this );
		}

		public void AcceptRequest( string pcID, System.Action<string>listener ){
			SetNetworkMask(true);
			_listener = listener;
			friend.acceptRequest( pcID, this );
		}

		public void GetFriendList(System.Action<string>listener){
			SetNetworkMask(true);
			_listener = listener;
			friend.getListFriend( this );
		}

		public void RemoveFriend( string pcID, System.Action<string>listener ){
			SetNetworkMask(true);
			_listener = listener;
			friend.removeFriend( pcID, this );
		}

		public void EntryInvteCode( string pcID, System.Action<string>listener ){
			SetNetworkMask(true);
			_listener = listener;
			// The value passed to the invite-code request is the pcID parameter.
			friend.entryInviteCode( pcID, this );
		}

		public void FindFriend( string name, System.Action<string>listener ){
			SetNetworkMask(true);
			_listener = listener;
			friend.find( name, this );
		}
		
		#endregion

		#region package shop

		/// <summary>
		/// 商品情報とアプリ内課金情報を取得する.
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void GetChargeList( int ageType, System.Action<string>listener){
			SetNetworkMask(true);
			_listener = listener;

			// The age type is forwarded with the product list request.
			shop.getProductList( ageType, this );
		}

		/// <summary>
		/// スタミナを回復させます.
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void RecoveryAP( System.Action<string>listener){
			SetNetworkMask(true);
			_listener = listener;
			// Stamina recovery request; it takes no arguments besides the controller.
			shop.recoveryAP( this );
		}

		/// <summary>
		/// ブレイクパワーを回復させます.
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void RecoveryBP( System.Action<string>listener){
			SetNetworkMask(true);
			_listener = listener;
			
			// Break power recovery request; same pattern as RecoveryAP.
			shop.recoveryBP( this );
		}

		/// <summary> 
		/// アプリ内課金情報を受け取った物を返す(iOS) 
		/// </summary>
		public void SaveReceiptIOS2( string receipt, System.Action<string>listener ){

		}

		/// <summary> 
		/// アプリ内課金情報を受け取った物を返す(Android) 
		/// </summary>
		/// <param name="purchaseJson">
		/// 購入情報JSON.
		/// </param>
		/// <param name="signature">
		/// 署名.
		/// </param>
		/// <param name="listener">
		/// リスナー.
		public void SaveReceiptAndroid( string purchaseJson, string signature, System.Action<string>listener ){
			SetNetworkMask( true );
			_listener = listener;
			// Sends the purchase JSON and its signature as received, without checking them here.
			charge.saveReceiptAndroid( purchaseJson, signature, this );
		}

		/// <summary> 
		/// 最終convert時間から、この時間までの間で溜められた購入月額をconvertで反映させ 
		/// 返り値で最新の状態を返すAPI 
		/// </summary>
		public void ReflectReceipt( System.Action<string>listener ){
			SetNetworkMask( true );
			_listener = listener;
			// Asks the server to apply purchases collected since the last conversion; the updated
			// state comes back through the normal response path.
			charge.reflectReceipt( this );
		}
	
		#endregion

		#region package weapon

		public void EquipWeapon( int charaID, int[] weaponIDList, System.Action<string>listener ){
			SetNetworkMask( true );
			_listener = listener;
			// Sends the weapon id list to equip on one character.
			weapon.equip( charaID , weaponIDList , this );
		}

		/// <summary>
		/// 武器を売却する.
		/// </summary>
		/// <param name="weaponList">Weapon list.</param>
		/// <param name="listener">Listener.</param>
		public void SellWeapon( int[] weaponList, System.Action<string>listener){
			SetNetworkMask( true );
			_listener = listener;
			// Weapon sale request for the listed weapon ids.
			weapon.sell( weaponList , this );
		}


		/// <summary>
		/// 進化させる.
		/// </summary>
		/// <param name="weaponID">Weapon I.</param>
		/// <param name="evolNum">Evol number.</param>
		/// <param name="listener">Listener.</param>
		public void EvolWeapon( int weaponID, int evolNum, System.Action<string>listener){
			SetNetworkMask( true );
			_listener = listener;
			// Sends the weapon id together with the evolution count.
			weapon.evolution( weaponID , evolNum , this );
		}

		/// <summary>
		/// 武器にお気に入り設定します.
		/// </summary>
		/// <param name="weaponID">Weapon I.</param>
		/// <param name="listener">Listener.</param>
		public void SetWeaponFavorite( int weaponID, int favorite, System.Action<string>listener){
			SetNetworkMask( true );
			_listener = listener;
			// The favorite value is passed as an int, unchanged.
			weapon.setFavorite( weaponID ,favorite,  this );
		}

		/// <summary>
		/// 武器を修理する.
		/// </summary>
		/// <param name="weaponList">Weapon list.</param>
		/// <param name="listener">Listener.</param>
		public void RepairWeapon( int[] weaponList, System.Action<string>listener){
			SetNetworkMask( true );
			_listener = listener;
			// Repair request for the listed weapon ids.
			weapon.repair( weaponList, this );
		}

		/// <summary>
		/// 全武器の装着を解除する.
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void UnequipAllWeapon( System.Action<string>listener ){
			SetNetworkMask( true );
			_listener = listener;
			// Removes every equipped weapon in one request with no arguments.
			weapon.unequipAll( this );
		}

		#endregion



		#region package item

		/// <summary>
		/// アイテムの売却.
		/// </summary>
		/// <param name="itemId">Item identifier.</param>
		/// <param name="num">Number.</param>
		/// <param name="listener">Listener.</param>
		public void SellItem(int itemId, int num, System.Action<string>listener ){
			SetNetworkMask( true );
			_listener = listener;
			// Item sale request with an item id and a count.
			item.sell( itemId, num, this );
		}
		#endregion

		#region package exchange

		/// <summary>
		/// 引換所の一覧を取得.
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void GetExchageIndex(System.Action<string>listener){
			SetNetworkMask( true );
			_listener = listener;
			// Exchange index request.
			exchange.getIndex( this );
		}

		/// <summary>
		/// 引換所のアイテム取得（インベントリ or プレゼント）.
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void GetExchageItem(int id, System.Action<string>listener){
			SetNetworkMask( true );
			_listener = listener;
			// Exchange item request for one id.
			exchange.getItem( id, this );
		}

		#endregion

		#region package present

		/// <summary>
		/// プレゼントの一覧を取得.
		/// </summary>
		/// <param name="itemId">Item identifier.</param>
		/// <param name="num">Number.</param>
		/// <param name="listener">Listener.</param>
		public void GetPresentList(System.Action<string>listener ){
			SetNetworkMask( true );
			_listener = listener;
			// Present list request.
			present.getList( this );
		}

		/// <summary>
		/// プレゼントを受け取る.
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void GetPresent( long id, System.Action<string>listener){
			SetNetworkMask( true );
			_listener = listener;
			// Present ids are longs here, unlike the int ids used elsewhere.
			present.getPresent( id ,this );
		}

		/// <summary>
		/// プレゼントを全て受け取る.
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void GetPresentAll( System.Action<string>listener){
			SetNetworkMask( true );
			_listener = listener;
			// Receives every present in one request.
			present.getPresentAll( this );
		}
		#endregion

		#region package serial
		/// <summary>
		/// シリアルコード認証画面で使うデータを取得.
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void GetSerialList(System.Action<string>listener){
			SetNetworkMask( true );
			_listener = listener;
			// Serial list request.
			serial.getSerialList( this );
		}

		/// <summary>
		/// シリアルコードの認証処理を実行.
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void ExecSerial(int serialID,string serialCode,System.Action<string> listener){
			SetNetworkMask( true );
			_listener = listener;
			// The controller is the first argument of this protocol call, before the serial id and
			// code.
			serial.execSerial( this, serialID, serialCode );
		}

		#endregion

		#region package town
		/// <summary>
		/// 街画面トップデータ取得
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void GetTownIndex(System.Action<string>listener){
			SetNetworkMask( true );
			_listener = listener;
			// Town top data request.
			town.Index( this );
		}

		#region package material

		/// <summary>
		/// 素材を購入する.
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void BuyMaterial( int[] itemIDList, int[] itemCountList, System.Action<string>listener){
			SetNetworkMask( true );
			_listener = listener;
			// The two arrays are sent as given, presumably paired by index.
			town.BuyMaterial( itemIDList, itemCountList, this);
		}
		#endregion
		#region package town.craetor
		/// <summary>
		/// 建築スタート.
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void BuildStart(  int buildingType, System.Action<string>listener){
			SetNetworkMask( true );
			_listener = listener;
			// Build request for one building type.
			town.BuildStart( buildingType, this );
		}

		/// <summary>
		/// 建築中→建築完了 or 錬成中→錬成完了へ切り替える.
		/// </summary>
		/// <param name="buildingType">Building type.</param>
		/// <param name="crystal">Crystal.</param>
		/// <param name="listener">Listener.</param>
		public void BuildInstant(  int buildingType, int crystal, System.Action<string>listener){
			SetNetworkMask( true );
			_listener = listener;
			// Finishes a build and passes the crystal amount given.
			town.BuildInstant( buildingType, crystal, this );
		}
		#endregion
		#region package town.craetor
		/// <summary>
		/// 錬金開始.
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void MixStart( int itemMixID, System.Action<string>listener){
			SetNetworkMask( true );
			_listener = listener;
			// Mix request for one mix id.
			town.MixStart( itemMixID, this );
		}

		/// <summary>
		/// 錬金開始個数指定
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void MixStartNum( int itemMixID ,int num, System.Action<string>listener){
			SetNetworkMask( true );
			_listener = listener;
			// Same as MixStart with a count.
			town.MixStartNum( itemMixID, num, this );
		}

		/// <summary>
		/// 素材購入＋錬成開始.
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void BuyAndMixStart( int itemMixID ,int[] itemIdList, int[] itemCountList , System.Action<string>listener){
			SetNetworkMask( true );
			_listener = listener;
			// Buys materials and starts the mix in one request.
			town.BuyAndMixStart( itemMixID, itemIdList, itemCountList, this );
		}

		/// <summary>
		/// 錬成完了へ.
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void MixInstant( int buildingType, System.Action<string>listener ){
			SetNetworkMask( true );
			_listener = listener;
			// Instant mix finish for one building type.
			town.MixInstant( buildingType, this );
		}

		/// <summary>
		/// 錬成完了への切り替え.
		/// </summary>
		/// <param name="buildingType">Building type.</param>
		/// <param name="listener">Listener.</param>
		public void MixAccept( int buildingType, System.Action<string>listener ){
			SetNetworkMask( true );
			_listener = listener;
			// Marks the mix as finished for one building type.
			town.MixAccept( buildingType, this );
		}
		#endregion
		#region package town.shop
		/// <summary>
		/// ショップで購入した時に使う.
		/// </summary>
		/// <param name="buildingType">Building type.</param>
		/// <param name="refreshtime">Refreshtime.</param>
		/// <param name="shoplisttype">Shoplisttype.</param>
		/// <param name="shoplistindex">Shoplistindex.</param>
		/// <param name="listener">Listener.</param>
		public void BuyShopItem( int buildingType, int refreshtime, int shoplisttype, int shoplistindex, System.Action<string>listener ){
			SetNetworkMask( true );
			_listener = listener;
			// List type 0 is sent as an unlimited item purchase without refreshtime; any other
			// type sends the refresh time with the regular purchase.
			if( shoplisttype == 0 ){
				town.BuyShopInfinityItem( buildingType, shoplistindex, this );
			}else{
				town.BuyShopItem( buildingType, refreshtime, shoplistindex, this );
			}
		}
		#endregion

		#region package town.mission
		/// <summary>
		/// ミッション一覧情報を取得.
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void MissionIndex( System.Action<string>listener ){
			SetNetworkMask( true );
			_listener = listener;
			// Mission index request.
			mission.MissionIndex( this );
		}

		public void MissionAccept( int missionType, System.Action<string>listener ){
			SetNetworkMask( true );
			_listener = listener;
			// Accepts missions of the given type.
			mission.MissionAccept( missionType, this );
		}
		#endregion

		#region package transer
		/// <summary>
		/// 引き継ぎ一覧を取得する.
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void GetTransferIndex( System.Action<string>listener ){
			SetNetworkMask( true );
			_listener = listener;
			// Transfer index request.
			transfer.index( this );
		}

		/// <summary>
		/// 変更コードを作成する.
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void GetModelChangeCode( System.Action<string>listener ){
			SetNetworkMask( true );
			_listener = listener;
			transfer.index( this );
		}

		/// <summary>
		/// 引き継ぎパスワードを変更する.
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void GetModelChangePassword( System.Action<string>listener ){
			SetNetworkMask( true );
			_listener = listener;
			// Password change request; it takes no arguments besides the controller.
			transfer.update( this );
		}


		/// <summary>
		/// 機種変更を実行する.
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void DoModelChange( string code, string pass, System.Action<string>listener ){
			SetNetworkMask( true );
			_listener = listener;
			// The device change itself goes through the user package with the transfer code and
			// password.
			user.modelchange( code, pass, this );
		}

		/// <summary>
		/// GooglePlayゲームサービスのIDをバックアップ.
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void BackUpServiceID( string serviceid, System.Action<string>listener ){
			SetNetworkMask( true );
			_listener = listener;
			// Backs up the Google Play games service id.
			transfer.BackupGooglePlayID( serviceid, this );
		}

		/// <summary>
		/// GooglePlayゲームサービスのIDから、UUIDを取得.
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void GetServiceID( string serviceid, System.Action<string>listener ){
			SetNetworkMask( true );
			_listener = listener;
			// Looks up the UUID linked to a Google Play games service id.
			transfer.GetUUIDfromGooglePlayID( serviceid, this );
		}
		#endregion

		#region package dungeon
			/// <summary>
			/// Quest retry request for one battle result id.
			/// </summary>
			public void RetryQuest( int battleresultid , System.Action<string>listener ){
				SetNetworkMask( true );
				_listener = listener;
				quest.RetryQuest( battleresultid , this );
			}
			
			public void ReleaseQuest( System.Action<string>listener ){
				SetNetworkMask( true );
				_listener = listener;
				// Quest release request; it takes no arguments besides the controller.
				quest.ReleaseQuest( this );
			}
		#endregion

		#region package order
		/// <summary>
		/// 医者依頼番号を受け付け.
		/// </summary>
		/// <param name="id">Identifier.</param>
		/// <param name="listener">Listener.</param>
		public void DoOrderAccept( int id, System.Action<string> listener ){
			SetNetworkMask( true );
			_listener = listener;
			// Order requests go through the town package with the order id.
			town.OrderAccept( id, this );
		}
		/// <summary>
		///医者依頼番号を破棄.
		/// </summary>
		/// <param name="id">Identifier.</param>
		/// <param name="listener">Listener.</param>
		public void DoOrderDelete( int id, System.Action<string> listener ){
			SetNetworkMask( true );
			_listener = listener;
			town.OrderDelete( id, this );
		}
		/// <summary>
		/// 医者依頼番号を再依頼.
		/// </summary>
		/// <param name="id">Identifier.</param>
		/// <param name="listener">Listener.</param>
		public void DoOrderReload( int id, System.Action<string> listener ){
			SetNetworkMask( true );
			_listener = listener;
			town.OrderReload( id, this );
		}
		#endregion
		#region package ads
		/// <summary>
		/// reward広告で、広告見ずにスキップする.
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void skipAds( System.Action<string>listener ){
			// The ad requests below all use the town package and follow the usual mask and
			// listener order.
			SetNetworkMask( true );
			_listener = listener;
			town.skipAds( this );
		}
		/// <summary>
		/// reward広告表示を受けた通知.
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void acceptAds( System.Action<string>listener ){
			SetNetworkMask( true );
			_listener = listener;
			town.acceptAds( this );
		}
		/// <summary>
		/// reward広告表示完了の通知.
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void getAds( System.Action<string>listener ){
			SetNetworkMask( true );
			_listener = listener;
			town.getAds( this );
		}
		/// <summary>
		/// 受け取ったリワードを受けたことを通知.
		/// </summary>
		/// <param name="id">Identifier.</param>
		/// <param name="listener">Listener.</param>
		public void acceptAdsReward( int id, System.Action<string>listener ){
			SetNetworkMask( true );
			_listener = listener;
			// Reports which reward id was received.
			town.acceptAdsReward( id, this );
		}
		#endregion
		#endregion

		#region package tutorial
		/// <summary>
		/// チュートリアルのステップを保存する.
		/// </summary>
		/// <param name="step">Step.</param>
		/// <param name="listener">Listener.</param>
		/// <param name="usemask">ネットワークマスクを表示するかどうか.</param>
		public void SaveTutorialStep( int step, System.Action<string>listener, bool usemask = true ){
			// With usemask false no mask is raised, but a normal reply still makes SetError
			// decrement the shared count: if another request holds the count at 1, this reply
			// brings it to 0 and hides that request's mask.
			if( usemask ){
				SetNetworkMask( true );
			}
			_listener = listener;
			user.seveTutorial( step ,this );
		}
		public void SaveTutorialStep( int step ){
			// Skips steps already reached: with a stored tutorial of 5, steps 5 and 3 return here
			// and step 6 is sent. When pc is null the step is always sent.
			if( DATAPOOL.root.pc != null && DATAPOOL.root.pc.tutorial >= step ){
				Debug.Log( "DATAPOOL.root.pc.tutorial:" + DATAPOOL.root.pc.tutorial + " > Step:" + step );
				return;
			}
			// A null callback is passed and no mask or listener is set, so nothing in this
			// controller reacts to the reply.
			user.seveTutorial( step ,null );
		}
		/// <summary>
		/// チュートリアルの進捗状況を取得.
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void LoadTutorialStep( System.Action<string>listener ){
			SetNetworkMask( true );
			_listener = listener;
			user.loadTutorial( this );
		}

		#endregion

		/// <summary> 
		/// jsonの解析
		/// </summary>
		/// <param name="json_response_str">json文字列.</param>
		public void OnServerResponse( string json_response_str )
		{

			// The result comes from DATAPOOL.root.result_code, not from json_response_str. A
			// missing code becomes "SERVER_ERROR" with no result data, which SetError turns into
			// the retry screen. SetError runs before the listener, so the mask, dialog or screen
			// change is already in place when the caller sees the code.
			Debug.Log( "DD; OnServerResponse" );
			string result = GetResultCode();
			staticdata.result_code resultCode = GetResultCodeData();
			if( resultCode != null ){
				SetError( result, resultCode.message , resultCode  );
			}else{
				SetError( result, string.Empty , null );
			}

			// キャラが削除された場合は、編成からも削除する
			if( DATAPOOL.root.chara_deleted != null && DATAPOOL.root.chara_deleted.Length > 0 ){
				// Removes deleted characters from the formation data, then clears the list so the
				// same deletion is not applied on a later response.
				dd_DataPool.root.CharaDelete( DATAPOOL.root.chara_deleted );
				DATAPOOL.root.chara_deleted = null;
			}
			// The listener gets the raw code, including error codes, so callers must check for
			// "rc_normal" themselves.
			if( null != _listener ){_listener( result );}

			// Timer
			RootController.root.mainStatus.ResetTimer();
		}

		/// <summary> 
		/// Http response error.
		/// </summary>
		public void OnServerResponseError(){
			Debug.Log( "DD; OnServerResponseError" );
			// "SERVER_ERROR" matches no case in SetError and has no result data, so this always
			// opens the retry screen while the mask stays up.
			SetError( "SERVER_ERROR", string.Empty , null);
			if( null != _listener ){_listener( "SERVER_ERROR" );}

		}

		/// <summary> 
		/// Ons the server error retrying.
		/// </summary>
		public void OnServerErrorRetrying(){
			Debug.Log( "DD; OnServerErrorRetrying" );
			// Only the listener is told; the mask and error screens are left as they are.
			if( null != _listener ){_listener( "SERVER_RETRY_ERROR" );}

		}

		/// <summary>
		/// リザルトコードを取得する関数
		/// </summary>
		/// <returns>
		/// リザルトコード
		/// rc_input_invalid = 日本語NGワードを使ってました
		///  ＞ RPS_ID=30
  		///  rc_already_player = すでにユーザー作成済み ＞ RPS_ID=31
		///  rc_not_exists = 存在しないセッションIDでリクエストが来た ＞ RPS_ID=29
		///	  rc_normal = 正常                                  RPS_ID=24
		///   rc_player_exists = プレイヤーに同じ名前のキャラが存在しています。
		///   rc_player_nomatch = 該当するプレイヤーが居ません。
		/// </returns>
		public string GetResultCode(  ){
			
			// "SERVER_ERROR" is returned whenever the pool holds no code.
			string resultCode = "SERVER_ERROR";
			if( DATAPOOL.root.result_code != null ){
				resultCode = DATAPOOL.root.result_code;
				Debug.Log( "GetResultCode( " + resultCode + " )" );
			}
			return resultCode;
		}


		/// <summary>
		/// 静的データ「結果リザルトコード」を取得する関数
		/// </summary>
		/// <returns>
		/// 静的データ「結果リザルトコード」
		/// </returns>
		public staticdata.result_code GetResultCodeData( ){
			// Null when the pool holds no code, and also when the code is not found by the lookup
			// below.
			staticdata.result_code resultCode = null;
			
			if( DATAPOOL.root.result_code != null ){
				resultCode = GetResultCodeData( DATAPOOL.root.result_code );
			}
			return resultCode;
		}
		

		/// <summary>
		/// 静的データ「結果リザルトコード」を取得する関数
		/// </summary>
		/// <returns>
		/// 静的データ「結果リザルトコード」
		/// </returns>
		/// <param name="code">リザルトコード.</param>
		private staticdata.result_code GetResultCodeData( string code ){
			// These two codes are built here instead of read from master data, so they can be
			// shown even before sd_result_code is loaded; both use the "SERVER_ERROR_CLOSE"
			// button.
			if( code == "rc_maintenance" ){
				staticdata.result_code returnResultCode = new staticdata.result_code ();
				returnResultCode.ID = "rc_maintenance";
				returnResultCode.name = string.Empty;
				returnResultCode.title = string.Empty;
				returnResultCode.message = "メンテナンス中です。";
				returnResultCode.button = "SERVER_ERROR_CLOSE";
				Debug.Log( "rc_maintenance.message = " + returnResultCode.message );
				return returnResultCode;
			}else if( code == "rc_app_ver_up" ){
				staticdata.result_code returnResultCode = new staticdata.result_code ();
				returnResultCode.ID = "rc_app_ver_up";
				returnResultCode.name = string.Empty;
				returnResultCode.title = string.Empty;
				returnResultCode.message = "アプリが更新されています。\nGoogleStoreから\nバージョンアップしてください。";
				returnResultCode.button = "SERVER_ERROR_CLOSE";
				return returnResultCode;
			}
		
			// Linear search returning the first entry whose ID equals the code; a null list or no
			// match gives null.
			staticdata.result_code[] resultList = DATAPOOL.root.sd_result_code;
			if( resultList != null ){
				for(  int i = 0; i< resultList.Length; i++ ){
					if( code == resultList[i].ID ){
						return resultList[i];
					}
				}
			}
			
			
			return null;
		}
		
	
		
		/// <summary>
		/// セットエラー
		/// </summary>
		/// <param name="result">結果コード.</param>
		/// <param name="message">セットメッセージ.</param>
		/// <param name="resultCode">静的データのリザルトコード.</param>
		public void SetError( string result , string message , staticdata.result_code resultCode=null ){
			// Re-enables the retry button for the next error, since OnNetworkRetry ignores presses
			// while _isretry is true.
			_isretry=false;
			switch( result ){
			case "rc_normal":
			// Both codes count as success: the mask goes down by one and nothing is shown.
			case "rc_not_playername": // 正常時にはネットワークマスクをオフにするだけ
				SetNetworkMask( false );
				break;
			case "rc_transfer_ng": // 引き継ぎコード違い
				// A wrong transfer code hides the mask immediately and shows a dialog with no
				// close action, so the screen does not change.
				_maskCount = 0;
				this.SetNetworkMask(false);
				RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, null,CDIALOG_ID.TRANSFER_CODE_NG);
				break;
			default: // 正常時以外は、エラーコードに当てはめて動作
				// Without result data the retry screen opens and the mask stays up until a later
				// call lowers it.
				if( resultCode == null ){
					SetNetworkRetryScreen();
					return;
				}
				
				{
					// Substitutes the "$TITLE$" and "$MESSAGE$" placeholders in the common dialog
					// text with this code's title and message.
					ReplaceTable[] replaceTable = new ReplaceTable[] {
						new ReplaceTable( "$TITLE$", resultCode.title ),
						new ReplaceTable( "$MESSAGE$", resultCode.message ),
					};
					DialogAction action = null; 
				switch( resultCode.ID ){
				// A newer master data version deletes every cache file (which also clears
				// _loadedstaticdata) and sends the player to the top screen when the dialog
				// closes, so the next GetStaticData downloads again.
				case "rc_data_ver_up":
					_maskCount = 0;
					this.SetNetworkMask(false);
					RemoveStaticDataCacheFile();
					_errormovescreenid = SCREEN_ID.TOP_SCREEN;
					action = new DialogAction(OnErrorCloseButton);
					RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, action, new DialogCommon.IdWithReplacer( CDIALOG_ID.SERVER_ERROR_CLOSE , replaceTable)  );
					break;
				// Maintenance changes straight to the maintenance screen without a dialog.
				case "rc_maintenance":
					_maskCount = 0;
					this.SetNetworkMask(false);
					RootController.root.screenController.SetScreen( SCREEN_ID.MAINTENANCE_SCREEN );
					break;
				case "rc_app_ver_up":
					_maskCount = 0;
					this.SetNetworkMask(false);
					// Closing this dialog opens the store URL through OnAppVerUpCloseButton.
					action = new DialogAction(OnAppVerUpCloseButton);
					RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, action, CDIALOG_ID.APP_VERSION_UP );
					break;
				default:
					// Looks the ID up again in master data; when no entry is found, the retry
					// screen opens instead of a dialog.
					staticdata.result_code tempResultCode = GetResultCodeData( resultCode.ID );
					if( tempResultCode != null ){
						_maskCount = 0;
						this.SetNetworkMask(false);
						replaceTable = new ReplaceTable[] {
							new ReplaceTable( "$TITLE$", tempResultCode.title ),
							new ReplaceTable( "$MESSAGE$", tempResultCode.message ),
						};
						// The entry's moveScreen decides what closing does: a real screen id is
						// stored for OnErrorCloseButton, while SCREEN_NULL gives a dialog with no
						// close action. Either way _errormovescreenid keeps the last value set.
						_errormovescreenid = dd_DataMoveScreen.GetScreenID( tempResultCode.moveScreen );
						if( _errormovescreenid != SCREEN_ID.SCREEN_NULL ){
							RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, new DialogAction(OnErrorCloseButton), new DialogCommon.IdWithReplacer( CDIALOG_ID.SERVER_ERROR_CLOSE , replaceTable ) );
						}else{
							RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, null, new DialogCommon.IdWithReplacer( CDIALOG_ID.SERVER_ERROR_CLOSE , replaceTable ) );
						}
					}else{
						SetNetworkRetryScreen();
						return;
					}
					break;
				} // switch
				}

			break;
			}
		}
		
		/// <summary>
		/// ネットワークのエラー画面を出す
		/// </summary>
		private void SetNetworkRetryScreen(){
			// The retry screen offers yes and no and hides close; the texts are fixed values from
			// TextDataTopScreen.
			_goErrorButtonYes.SetActive( true );
			_goErrorButtonNo.SetActive( true );
			_goErrorButtonClose.SetActive( false );
			_errorScreen.SetActive( true );
			
			
			_errorTitle.text = TextDataTopScreen.NETWORK_ERROR_TITLE;
			_errorMessage.text = TextDataTopScreen.NETWORK_ERROR_MESSAGE;

			TweenAlpha.Begin(_errorBg, 0.2f, 1f).from = 0f;
			TweenAlpha.Begin(_errorWindow, 0.2f, 1f).from = 0f;
			
		}
		
		public void OnNetworkRetry(){
			// Ignores repeated presses until SetError clears _isretry again, which happens when
			// the next response is handled.
			if( _isretry ){return;}
			_isretry=true;
			Debug.Log( "OnNetworkRetry" );
			_errorScreen.SetActive( false );
			// Hides the error screen and re-sends the last request through request.retryInvoke;
			// the mask raised by the original request is still up.
			request.retryInvoke();
		}
		public void OnNetworkErrorClose(){
			Debug.Log( "OnNetworkErrorClose" );
			_errorScreen.SetActive( false );
			// Closing the error screen zeroes the count so the mask hides at once, resets the
			// tutorial phase and returns to the top screen.
			_maskCount = 0;
			this.SetNetworkMask(false);
			RootController.root.tutorialController.ResetPhase();
			RootController.root.screenController.SetScreen( SCREEN_ID.TOP_SCREEN );
		}
		
		// エラーメッセージを表示
		public void SetNetworkErrorMessage( string title , string message ){
			// Shows a caller-supplied title and message with only the close button, after removing
			// the current wipe.
			_errorTitle.text = title;
			_errorMessage.text = message;
			
			RootController.root.screenController.RemoveWipeCurrent();
			
			_errorScreen.SetActive( true );
			_goErrorButtonYes.SetActive( false );
			_goErrorButtonNo.SetActive( false );
			_goErrorButtonClose.SetActive( true );
			
		}

		public void OnNetworkErrorMessageClose() {
			// Closing this message does exactly what closing the network error screen does.
			OnNetworkErrorClose();
		}

		/// <summary> 静的データのキャッシュ読み込み処理 </summary>
		public void LoadStaticDataCache(IDataPool dataPool)
		{
			Debug.Log ("LoadStaticDataCache()");
			// A null pool stops the load before any file is read.
			if(dataPool == null) { 
				Debug.Log ("LoadStaticDataCache( dataPool == null )");
				return; 
			}

			try {
				string sdCacheFileName = GetStaticDataChaceFileName();
				Debug.Log ("LoadStaticDataCache( "+sdCacheFileName+" )");
				if( sdCacheFileName != null ){
					// The file is decompressed to JSON and loaded through the same client call the
					// download path uses.
					string json = VgFileIO.DecompressFile(sdCacheFileName);
					Debug.Log ("LoadStaticDataCache( jsonlength:"+json.Length+" )");
					jsonrpc_client.loadStaticData ( json );
					Debug.Log("loadSdCache:"+sdCacheFileName);
				}
			} catch(System.Exception e) {
				Debug.Log ("LoadStaticDataCache.Exception( "+e.ToString()+" )");
				// Any failure, unreadable file or bad JSON, deletes all cache files, which also
				// sets _loadedstaticdata to false; the loaders check that flag to fall back to a
				// download.
				RemoveStaticDataCacheFile();
			}
		}



		/// <summary> 
		/// 静的データのキャッシュ削除処理 
		/// </summary>
		public void RemoveStaticDataCacheFile()
		{
			// Deletes the first ".sdcache" found on each pass and searches again, so duplicate
			// cache files are all removed; a failed removal is only logged.
			while( !string.IsNullOrEmpty( GetStaticDataChaceFileName() ) ){
				string targetFileName =  GetStaticDataChaceFileName();
				if( targetFileName != null ){
					try {
						VgFileIO.RemoveFile( targetFileName );
					} catch(System.Exception e) {
						Debug.Log ("RemoveStaticDataCacheFile.Exception( "+e.ToString()+" )");
					}
					Debug.Log("removeSdCache:"+targetFileName);
				}
			}
			// Cleared after the files are gone, so the next GetStaticData has to download or load
			// again.
			_loadedstaticdata = false;
		}

		/// <summary>
		/// サーバーからのレスポンス情報を静的データのキャッシュ
		/// </summary>
		private void CreateStaticDataCacheFile(string json_response_str)
		{
			// The file is named after the current data version, e.g. dataver "7" gives
			// "7.sdcache", and is written compressed to match DecompressFile in
			// LoadStaticDataCache.
			string cacheFileName = DATAPOOL.root.dataver.ToString() + StaticDataChacheExtensionName;
			VgFileIO.WriteCompressFile(json_response_str, cacheFileName);
		}

		/// <summary>
		/// 静的データキャッシュのファイル名を取得する関数
		/// </summary>
		/// <returns>
		/// 取得した静的データキャッシュのファイル名
		/// </returns>
	    private string GetStaticDataChaceFileName()
        {
			// Searches by extension and returns the first match, or null when none exists; more
			// than one match only logs a warning.
			ArrayList fileslist = new ArrayList();
            VgFileIO.SearchFiles(StaticDataChacheExtensionName, ref fileslist);
            string filename = string.Empty;
            if(fileslist.Count == 0) {
                return null;
            }
            filename = fileslist[0] as string;
            if(fileslist.Count > 1) { Debug.LogWarning("SdCacheIsDuplicated.");	}
			return filename;
        }
		
		/// <summary>
		/// 取得した静的データキャッシュのファイル名からバージョン情報を返してくる
		/// ファイル名を見て、＊.sdcacheから　＊　を返してくるだけ
		/// </summary>
		/// <returns>
		/// 静的データキャッシュのバージョン情報
		/// </returns>
		private string GetStaticDataChacheFileVersion(){
			// Strips the extension, and any directory part, from the cache name: "12.sdcache"
			// gives "12". No cache gives null.
			string chacheFileVer = null;
			string cacheFileName =  GetStaticDataChaceFileName();
			if( !string.IsNullOrEmpty(cacheFileName) ){
				chacheFileVer = System.IO.Path.GetFileNameWithoutExtension( cacheFileName );	
			}
			
			return chacheFileVer;
		}

		/// <summary> 
		/// Ons the error close button.
		/// </summary>
		/// <param name="go">Go.</param>
		/// <param name="param">Parameter.</param>
		void OnErrorCloseButton( GameObject go ,string param ){
			// The tutorial phase is reset only when the target is the top screen; the screen then
			// changes to the stored id.
			if(_errormovescreenid==SCREEN_ID.TOP_SCREEN){
				RootController.root.tutorialController.ResetPhase();
			}
			RootController.root.screenController.SetScreen( _errormovescreenid );
		}

		/// <summary>
		/// メンテナンス画面の閉じるボタン.
		/// </summary>
		/// <param name="go">Go.</param>
		/// <param name="param">Parameter.</param>
		void OnMaintenanceCloseButton( GameObject go ,string param ){
			// Moves to the maintenance screen whatever button was pressed.
			RootController.root.screenController.SetScreen( SCREEN_ID.MAINTENANCE_SCREEN );
		}

		/// <summary>
		/// アプリバージョンアップ閉じるボタン.
		/// </summary>
		/// <param name="go">Go.</param>
		/// <param name="param">Parameter.</param>
		void OnAppVerUpCloseButton( GameObject go ,string param ){
			// Opens the store address held in the data pool; the button parameters are not used.
			string storeurl = GetApplicationPath();
			Debug.Log( "storeurl:" + storeurl );
			Application.OpenURL( storeurl );
		}
		/// <summary>
		/// Returns the Google Play store URL from the data pool, whatever the device platform.
		/// </summary>
		public string GetApplicationPath(){
			return DATAPOOL.root.google_play_store_url;
		}
		}
}

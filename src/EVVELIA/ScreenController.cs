/*
 * Drives the game's full-screen UI: it loads screen prefabs, instantiates them, and moves them
 * through a fixed chain of callbacks. SetScreen replaces everything, including stacked screens,
 * through ChangeScreen, the wipe's fade-out, OnFadeOut, UpdateScreenCoroutine, the ScreenBase
 * creation callbacks, OnCreateScreen, OnFadeIn, ToOnOpenScreen and finally FinishOpenScreen, which
 * removes the mask and the lock. PushScreen instead places a new screen above the current one and
 * records the covered screen's camera depth, culling mask and input mask in screenStack. PopScreen
 * restores those values. _goScreen, _screenCurrent, _screenLast, screenStack, transitionMode and
 * _lockscreen are shared by every step, so calls must follow this order. The file also toggles the
 * header widgets and provides static helpers that load character textures.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace EVVELIA {

public class ScreenController : MonoBehaviour
{
	/// <summary>
	/// Assigned in the Inspector. Start dereferences _mainStatus and _wipe with no null check, so
	/// both must be set before the scene starts.
	/// </summary>
	public GameObject	_mainStatus;
	public GameObject	_maskScreen;
	public GameObject	_maskScreen2;
	public GameObject	_wipe;

	/// <summary>
	/// Start copies these into _preloadedPrefabDic, keyed by prefab name. Two prefabs with the same
	/// name make Dictionary.Add throw during Start.
	/// </summary>
	public GameObject[]		_preLoadedPrefabs;
	public GameObject		_prefabBackGround;
	/// <summary>
	/// Set when the screen being built has a non-empty background name and a background parent was
	/// found. While it is non-null, OnCreateScreen waits for the background to finish loading
	/// before it continues.
	/// </summary>
	private ScreenBackGround	_backGround;

	/// <summary>
	/// Root of the screen currently on top. PopScreen swaps it back to the root stored in the
	/// popped entry.
	/// </summary>
	private GameObject	_goScreen;
	private GameObject	_backButton;
	private GameObject	_screenTitle;
	private GameObject	_buttonSort;
	private GameObject	_buttonRanking;
	private GameObject	_bottomButtonBar;
	private GameObject	_mainPanel;
	private GameObject	_arenaTicketPanel;
	private GameObject	_lineUpButton;
	private GameObject	_ruleButton;
	private GameObject	_panelOrb;
	private UISprite	_spriteRule;
	private GameObject	_iconorb;
	private GameObject	_iconfp;

	private SCREEN_ID	_screenCurrent;
	/// <summary>
	/// Updated by ChangeScreen, except when leaving the character detail, equip and formation
	/// screens. The value SCREEN_NULL marks that no screen has been shown yet, and ChangeScreen
	/// then skips the wipe.
	/// </summary>
	private SCREEN_ID	_screenLast;
	private SCREEN_ID	_screenReturn;

	/// <summary>
	/// Reference resolution used by SetScreenRatio to scale pointer coordinates.
	/// </summary>
	public float	_SCREEN_WIDTH = 640;
	public float	_SCREEN_HEIGHT_MIN = 960;
	/// <summary>
	/// Starts true, is set again by SetScreen and PushScreen, and is cleared only in
	/// FinishOpenScreen. Callers poll it through CheckLockScreen.
	/// </summary>
	private bool	_lockscreen = true;

	/// <summary>
	/// ChangeScreen sets SET and PushScreenCoroutine sets PUSH. OnCreateScreenMain only checks
	/// whether the mode equals SET.
	/// </summary>
	private enum	TRANSITION_MODE {
		NONE,
		SET,
		PUSH,
		POP,
	};

	private TRANSITION_MODE	transitionMode;
	/// <summary>
	/// Entries for the screens covered by pushes, in push order, so the last entry sits directly
	/// below _goScreen. Its Count chooses the layer and the camera depth of the next pushed screen.
	/// </summary>
	private List<ScreenEntry>	screenStack =
		new List<ScreenEntry>();
	private Dictionary < string, GameObject >	_preloadedPrefabDic;
	/// <summary>
	/// Read by newLayer with the stack count as index. Counts past the last index reuse the last
	/// name.
	/// </summary>
	private string[]	layerName = {
		"010_SCREEN_LAYER_1",
		"011_SCREEN_LAYER_2",
		"011_SCREEN_LAYER_3",
	};
	/// <summary>
	/// Snapshot of a covered screen taken before a push: its id, root, camera depth, camera culling
	/// mask and UICamera receiver mask. PopScreen writes all of these back.
	/// </summary>
	private struct	ScreenEntry {
		public SCREEN_ID	id;
		public GameObject	goRoot;
		public float		cameraDepth;
		public int			cameraLayer;
		public int			inputLayerMask;
		public ScreenEntry( SCREEN_ID id , GameObject goRoot ,
							float depth , int camlayer ,
							int inputlayer ) {
			this.id = id; this.goRoot = goRoot;
			this.cameraDepth = depth; this.cameraLayer = camlayer;
			this.inputLayerMask = inputlayer;
		}
	}

    /// <summary>
    /// Written by SetScreenRatio and read by GetFingerPos.
    /// </summary>
    public float	_screenRatio;
	/// <summary>
	/// Mirrors the last isEnabled value passed to SetScreenMask2nd.
	/// </summary>
	private bool	_lockscreen2 = false;
	private int		i;

    /// <summary>
    /// The prefab dictionary and the header lookups must be ready before SetScreen(TOP_SCREEN),
    /// because the transition it starts reads them. Both screen ids are SCREEN_NULL at that point,
    /// so ChangeScreen treats the call as the initial screen and goes straight to OnFadeOut without
    /// a wipe.
    /// </summary>
    IEnumerator Start()
    {
		// フレームレートを強制的に30にして処理を軽くする
		Application.targetFrameRate = 30;

		// マルチタッチを無効化する
		Input.multiTouchEnabled = false;

		// BETAテスター向けにキャッシュの最大サイズを1GBに引き上げる
		Caching.maximumAvailableDiskSpace = 1073741824;
		Debug.Log( "Caching.spaceUsed = " + Caching.spaceUsed );

		_goScreen = null;
		_preloadedPrefabDic = new Dictionary < string,GameObject >();
		if( _preLoadedPrefabs != null )
		{
			foreach( GameObject prefab in _preLoadedPrefabs )
			{
				_preloadedPrefabDic.Add( prefab.name , prefab );
			}
		}

		_mainStatus.SetActive( true );
		_wipe.SetActive( true );

		// Transform.Find returns null when no child matches the path, so any missing path under
		// _mainStatus throws here on .gameObject.
		_mainPanel		= _mainStatus.transform.Find( "Camera/Anchor/MainStatus" ).gameObject;
		_bottomButtonBar= _mainStatus.transform.Find( "Camera60/Anchor/Panel_Menu" ).gameObject;
		_backButton		= _mainStatus.transform.Find( "Camera/Anchor/Panel_Place/Button_Back" ).gameObject;
		_screenTitle	= _mainStatus.transform.Find( "Camera/Anchor/Panel_Place/Title" ).gameObject;
		_buttonSort		= _mainStatus.transform.Find( "Camera/Anchor/Panel_Sort/Button_Sort" ).gameObject;
		_buttonRanking	= _mainStatus.transform.Find( "Camera/Anchor/Panel_Mugen/Button_Ranking" ).gameObject;
		_arenaTicketPanel	= _mainStatus.transform.Find( "Camera/Anchor/Panel_Arena/Arena" ).gameObject;
		_lineUpButton	= _mainStatus.transform.Find( "Camera/Anchor/Panel_LineUp/Button_LineUp" ).gameObject;

		_ruleButton		= _mainStatus.transform.Find( "Camera/Anchor/Panel_Arena/Button_Rule" ).gameObject;
		_spriteRule		= _ruleButton.transform.Find( "Sprite" ).GetComponent<UISprite>();

		_panelOrb		= _mainStatus.transform.Find( "Camera/Anchor/Panel_Orb" ).gameObject;
		_iconorb		= _mainStatus.transform.Find( "Camera/Anchor/Panel_Orb/Icon_Orb" ).gameObject;
		_iconfp		= _mainStatus.transform.Find( "Camera/Anchor/Panel_Orb/Icon_Fp" ).gameObject;

		// ChangeScreen reads ScreenInvoke.IDMAP[_screenLast] on the first call, so IDMAP must hold
		// an entry for SCREEN_NULL.
		_screenLast = SCREEN_ID.SCREEN_NULL;
		_screenCurrent = SCREEN_ID.SCREEN_NULL;
		_mainStatus.GetComponent < MainStatus >().Initialize( null );

        if ( DATAPOOL.root.uid == "new")
        {
            Debug.Log( "DD; DATAPOOL.root.uid == new ");
        }
        else
        {
            Debug.Log( "DD; DATAPOOL.root.uid == NOT ");
        }
		SetScreen( SCREEN_ID.TOP_SCREEN );

		SetScreenRatio();

		yield return null;
    }

	void Update() 
    {
  
    }

	static Dictionary < string , int >	aqi = new Dictionary < string , int >()
	{
		{ "front" , 1 } , { "left" , 2 } ,
		{ "box" , 3 } , { "game" , 4 } , { "map" , 5 } , { "maze" , 6 } ,
		{ "favorite" , 1 } , { "mix" , 1 } , { "player" , 1 } ,
		{ "level_up" , 1 } , { "evolution" , 9 } , { "frame" , 1} ,
		{ "sell" , 3 } , { "detail" , 4 } , { "summary" , 2 } ,
		{ "status" , 1 } , { "bag" , 1 } , { "parts" , 1 } , { "gem" , 1 } ,
		{ "fp" , 1 } , { "crystal" , 1 } ,
		{ "arena" , 2 } , { "character" , 1 } ,
		{ "repair" , 1 } , { "combing" , 1 } , { "bonus" , 1 } ,
		{ "hole" , 1 }
	};
	/// <summary>
	/// Returns null when the invocation does not use a wipe. Type 1 uses the DefaultWipe on _wipe.
	/// Type 2 uses AlphaWipe and any other type uses SlideWipe; each is added to this object the
	/// first time and found again by GetComponent on later calls, so one instance is reused.
	/// </summary>
	private WipeBase	GetWipeBase( ScreenInvoke si )
	{
		WipeBase	wbase = null;

		if( si.use_wipe )
		{
			switch( si.wipe_type )
			{
			case 1:
				wbase = _wipe.GetComponent < DefaultWipe >();
				break;
			case 2:
				wbase = GetComponent < AlphaWipe >();
				if( wbase == null )
				{
					wbase = gameObject.AddComponent < AlphaWipe >();
				}
				break;
			default:
				wbase = GetComponent < SlideWipe >();
				if( wbase == null )
				{
					wbase = gameObject.AddComponent < SlideWipe >();
				}
				break;
			}
		}
		return	wbase;
	}
	// 現在の画面のワイプを強制的に停止して削除
	public void	RemoveWipeCurrent()
	{
		ScreenInvoke	si = ScreenInvoke.IDMAP[ _screenCurrent ];
		WipeBase		wbase = this.GetWipeBase( si );
		if( wbase == null )
		{
			return;
		}
		wbase.ForceNowLiadingDestroy();
	}
	private int	ix = 0;
	/// <summary>
	/// Each "PreOpen" call advances ix through 1..9 and then 0, and offsets the object by ix times
	/// its scale times 10. For example, the third call with scale (1,1) places it at (30,30).
	/// Assigning the Vector2 sets local z to 0.
	/// </summary>
	private void	funcall( GameObject go , string param )
	{
		if( param == "PreOpen" )
		{
			Vector3	v = go.transform.localScale;
			ix = ( ix + 1 ) % 10;
			go.transform.localPosition = new Vector2( ix * v.x * 10 , ix * v.y * 10 );
		}
		else if( param == "Button_C" )
		{
			RootController.root.dialogController.SetDialog(
				DIALOG_ID.DIALOG_COMMON , null ,
				CDIALOG_ID.MONEY_SHORTAGE
			);
		}
		else if( param == "Button_L" )
		{
			RootController.root.dialogController.SetDialog(
				DIALOG_ID.DIALOG_WEBVIEW , null );
		}
		else if( param == "Button_R" )
		{
			RootController.root.dialogController.ReleaseDialog( go );
		}
	}
	
	private float	MOST_LOWER_SCREEN_DEPTH = 0;
	/// <summary>
	/// Reads the depth of the current screen's camera and caches it once it is non-zero. It returns
	/// 1.0 without caching when no screen or camera exists. For example, if the first screen's
	/// camera depth is 5, later pushes get 5 plus the stack count.
	/// </summary>
	private float	mostLowerCameraDepth
	{
		get
		{
			if( MOST_LOWER_SCREEN_DEPTH == 0 )
			{
				if( _goScreen == null )
				{
					return	1.0f;
				}
				Camera	topcam = _goScreen.GetComponentInChildren < Camera >();
				if( topcam == null )
				{
					return 1.0f;
				}
				MOST_LOWER_SCREEN_DEPTH = topcam.depth;
			}
			return	MOST_LOWER_SCREEN_DEPTH;
		}
	}

	/// <summary>
	/// Maps the stack count to a layer: 0 gives layerName[0], 1 gives [1], and 2 or more give [2].
	/// PushScreenCoroutine reads this after adding the entry, so the first push uses index 1.
	/// </summary>
	private int	newLayer
	{
		get
		{
			int	id = screenStack.Count;
			if( id >= layerName.Length )
			{
				id = layerName.Length - 1;
			}
			return	LayerMask.NameToLayer( layerName[ id ] );
		}
	}

	/// <summary>
	/// The default overload silences input on the covered screen.
	/// </summary>
	public void	PushScreen( SCREEN_ID screenId )
	{
		PushScreen( screenId , true );
	}
	/// <summary>
	/// SCREEN_NULL is rejected with an error log. Otherwise the method locks, shows the mask, and
	/// leaves the work to the coroutine. Only FinishOpenScreen clears _lockscreen again.
	/// </summary>
	public void	PushScreen( SCREEN_ID screenId , bool disableStackLayerUIControle )
	{
		if( screenId == SCREEN_ID.SCREEN_NULL )
		{
			Debug.LogError( "Why pushing null screen?" );
			return;
		}
		_lockscreen = true;
		_maskScreen.SetActive( true );
		StartCoroutine( PushScreenCoroutine( screenId , disableStackLayerUIControle ) );
	}

	IEnumerator	PushScreenCoroutine( SCREEN_ID screenId ,
								bool disableStackLayerUIControle )
	{
		// Waits 0.1 seconds before the push begins.
		yield return	new WaitForSeconds( 0.1f );

		transitionMode = TRANSITION_MODE.PUSH;

		int		inputLayer = 0;
		int		camLayer = 0;
		// Fallback depth used when no screen exists yet to snapshot.
		float	camDepth = mostLowerCameraDepth;

		if( _goScreen != null )
		{
			UICamera	uic = _goScreen.GetComponentInChildren < UICamera >();
			if( uic != null )
			{
				inputLayer = uic.eventReceiverMask;
				// Setting the receiver mask to 0 stops the covered screen from receiving UI
				// events. The saved inputLayer lets PopScreen restore it.
				if( disableStackLayerUIControle )
				{
					uic.eventReceiverMask = 0;
				}
			}
			Camera	c = _goScreen.GetComponentInChildren < Camera >();
			if( c != null )
			{
				camDepth = c.depth;
				camLayer = c.cullingMask;
			}

			// Waits one frame after the covered screen's input is changed.
			yield return	null;
		}

		// The entry is captured before _screenCurrent changes, so it records the covered screen's
		// id rather than the new one.
		ScreenEntry	se = new ScreenEntry( _screenCurrent , _goScreen ,
											camDepth , camLayer , inputLayer );
		_screenCurrent = screenId;

		// ダイアログを逃がす
		RootController.root.dialogController.PurgeDialogs();

		ScreenInvoke	current = ScreenInvoke.IDMAP[ _screenCurrent ];

		SetTopRight( current.top_right_type );
		GameObject	prefab = null;
		// Load order: Resources "screen/", then "screen_temp/", then a downloaded asset bundle
		// that contains the prefab name. When the invocation is not marked for resource loading,
		// the prefab comes only from the preloaded dictionary.
		if( current.load_from_resource )
		{
			prefab = Resources.Load( "screen/" + current.prefab_name ) as GameObject;
			if( prefab == null )
				prefab = Resources.Load( "screen_temp/" + current.prefab_name ) as GameObject;
			if( prefab == null )
			{
				AssetBundle	assetBundle = VGDownloader.DownloadManager.FindContainsAsset( current.prefab_name );
				if( assetBundle != null )
				{
					AssetBundleRequest	abrequest = assetBundle.LoadAsync( current.prefab_name , typeof( GameObject ) );
					yield return	abrequest;
					prefab = abrequest.asset as GameObject;
				}
			} else {
				Debug.Log( "Load From Resource:" + current.prefab_name );
			}
		}
		else if( _preloadedPrefabDic.TryGetValue( current.prefab_name , out prefab ) )
		{
		}

		yield return	null;
		if( prefab != null )
		{
			SetScreenTitle( current );
			// 画面のロード、生成処理
            _goScreen = Object.Instantiate( prefab ) as GameObject;
			if( _goScreen != null )
			{
				// The entry is pushed only after instantiation succeeds. Adding it before the
				// layer and depth are computed means Count already includes this entry: with a
				// cached depth of 5, the first push gets depth 6 and layerName[1].
				screenStack.Add( se );

				Camera	cam = _goScreen.GetComponentInChildren < Camera >();
				if( cam != null )
				{
					int	oldLayerMask = cam.cullingMask;
					int	newCamLayer = 1 << newLayer;
					float	newCamDepth = mostLowerCameraDepth + screenStack.Count;

					// The new camera now sees only its own layer, so it does not also draw the
					// screens below it.
					cam.cullingMask = newCamLayer;
					cam.depth = newCamDepth;
					UICamera	uicam = _goScreen.GetComponentInChildren < UICamera >();
					if( uicam != null )
					{
						uicam.eventReceiverMask = newCamLayer;
					}
					// Children whose layer was inside the prefab camera's original mask move onto
					// the new layer, so the narrowed camera still renders them. For example, an
					// object on a layer in the old mask ends up on newLayer.
					WipeBase.TraverseInChildlen( _goScreen.transform , x => {
						if( ( ( 1 << x.gameObject.layer ) & oldLayerMask ) != 0 )
						{
							x.gameObject.layer = newLayer;
						}
					} );
				}

				RootController.root.buttonController.SetScreenObject( _goScreen );
				ScreenBase	sbscript = _goScreen.GetComponent < ScreenBase >();
				if( sbscript != null )
				{
					sbscript.InitializeScreen();
					string	bgName = current.bg_name;
					// For the town top screen with _selectTownIndex 7, a fixed background name
					// replaces bg_name.
					if( current.enum_id == SCREEN_ID.TOWN_TOP_SCREEN && dd_DataCommon.root._selectTownIndex == 7 )
					{
						bgName = "breakers_bg_01";
					}
					if( bgName == string.Empty )
					{
						_backGround = null;
					}
					else
					{
						Transform	ts = null;
						// The background parent is the screen's _screenbasePanelBg if set,
						// otherwise Anchor/Panel_Bg under contentsRoot. If neither exists,
						// _backGround stays null and OnCreateScreen does not wait.
						if( sbscript._screenbasePanelBg != null )
						{
							ts = sbscript._screenbasePanelBg.transform;
						}
						else
						{
							ts = sbscript.contentsRoot.Find( "Anchor/Panel_Bg" );
						}

						if( ts != null )
						{
							GameObject	goBackGround = NGUITools.AddChild( ts.gameObject , _prefabBackGround );
							_backGround = goBackGround.GetComponent < ScreenBackGround >();
							_backGround.SetBackGround( bgName );
						}
						else
						{
							_backGround = null;
						}
					}
					sbscript.CreateScreen();
				}
			}
		}
    }

	/// <summary>
	/// Runs synchronously, with no wipe, mask or lock. An empty stack makes it a no-op. Otherwise
	/// it releases and destroys the top screen and restores the entry's root, id, camera depth,
	/// culling mask and input mask. It then refreshes the title, ticker and top-right widgets and
	/// calls OnPopScreen on the revealed screen.
	/// </summary>
	public void	PopScreen()
	{
		Debug.Log( "PopScreen.screenStack.Count:" + screenStack.Count );
		if( screenStack.Count == 0 )
		{
			return;
		}

		ScreenEntry	se = screenStack[ screenStack.Count - 1 ];
		screenStack.RemoveAt( screenStack.Count - 1 );

		if( _goScreen != null )
		{
			_goScreen.GetComponent < ScreenBase >().ReleasePopScreen();
			Object.Destroy( _goScreen );
		}

		_goScreen = se.goRoot;
		SCREEN_ID	oldscreenid = _screenCurrent;
		_screenCurrent = se.id;

		// These three screens are the ones FinishOpenScreen shifts the main status by 100, so
		// leaving them resets the offset to 0.
		switch( oldscreenid )
		{
		case SCREEN_ID.CHARACTER_EQUIP_CHANGE_SCREEN:
		case SCREEN_ID.ARENA_SELECT_RIVAL_SCREEN:
		case SCREEN_ID.MUGEN_MAIN_SCREEN:
			RootController.root.mainStatus.MoveMainStatusY( null , 0 );
			break;
		}

		Camera	c = _goScreen.GetComponentInChildren < Camera >();
		if( c != null )
		{
			c.depth = se.cameraDepth;
			c.cullingMask = se.cameraLayer;
		}
		UICamera	uic = _goScreen.GetComponentInChildren < UICamera >();
		if( uic != null )
		{
			uic.eventReceiverMask = se.inputLayerMask;
		}

		ScreenInvoke	current = ScreenInvoke.IDMAP[ _screenCurrent ];
		SetScreenTitle( current );
		RootController.root.mainStatus.StartTicker();

		SetTopRight( current.top_right_type );
		Debug.Log( "current:" + current );

		RootController.root.buttonController.SetScreenObject( _goScreen );

		_goScreen.GetComponent < ScreenBase >().OnPopScreen();
	}

	/// <summary>
	/// Pops one entry at a time, so each revealed screen receives OnPopScreen in reverse push order
	/// before it is itself destroyed.
	/// </summary>
	public	void	PopScreenAll()
	{
		while( screenStack.Count != 0 )
		{
			PopScreen();
		}
	}

	/// <summary>
	/// Always updates the title first. A message of -2 or -99 then returns early, which keeps the
	/// previous ticker text. A value of -1 sets an empty ticker. A value of 0 gathers the current
	/// ticker entries, and any other value looks up a single client text by that id.
	/// </summary>
	private void	SetScreenTitle( ScreenInvoke current )
	{
		SetScreenTitle( current.board_name );
		Debug.Log( "SetScreenTitle.mainstatus_message:" + current.mainstatus_message );

		List<string> message = new List<string>();
		switch(current.mainstatus_message)
		{
		case -2:
			return;
		case 0:
		{
			ticker_t[]	ticker = DATAPOOL.root.ticker;
			if( ticker != null )
			{
				string[]	display_types = { "mypage" , "dungeon" , "gacha" };
				for( int n = 0 ; n < ticker.Length ; n++ )
				{
					// Keeps only entries whose window covers the client time, with both ends
					// inclusive: begin <= now <= end.
					if( ticker[ n ].begin > RootController.root.mainStatus.GetClientTime() ||
						ticker[ n ].end < RootController.root.mainStatus.GetClientTime() )
					{
						continue;
					}

					// mainstatus_message_event must be 0, 1 or 2 to index display_types.
					if( display_types[ current.mainstatus_message_event ] == ticker[ n ].display )
					{
						message.Add( ticker[ n ].text );
					}
				}
			}
			break;
		}

		case -1:
			break;

		case -99: //なにもしない
		{
				return;
		}

		default:
		{
			staticdata.clientText	ct =
				dd_DataPool.root.GetSDClientTextData( current.mainstatus_message );
			if( ct != null && ct.message != null )
			{
				message.Add( ct.message );
			}
			break;
		}
		}
		RootController.root.mainStatus.SetTickerText( message.ToArray() );
		RootController.root.mainStatus.InitTicker();
	}

	/// <summary>
	/// An empty board name hides the title object. Any other value shows it.
	/// </summary>
	public void	SetScreenTitle( string boardName )
	{
		RootController.root.mainStatus.UpdateTitle( boardName );
		if( boardName != string.Empty )
		{
			_screenTitle.SetActive( true );
		}
		else
		{
			_screenTitle.SetActive( false );
		}
	}

	// PushScreen中　の　バックアップ中で　ない　子画面、dialogを含む の数
	public int	GetScreenCount()
	{
		return	screenStack.Count;
	}

	// 階層化しない画面をセットしたいときはこちらを呼び出し
	public void SetScreen( SCREEN_ID screenId )
	{
		//スクリーン
		//デイリーボーナスを受け取った時とかのボーナススクリーンからトップに戻る時にボーナススクリーンが戻ってこないように修正
		_lockscreen = true;

		// Stored so that the deferred ChangeScreen, which may run frames later from
		// WaitCloseDialogAll, reads the requested target.
		_changeScreenId = screenId;

		//ダイアログとかを消しに行く
		RootController.root.dialogController.PurgeDialogs();
		if( RootController.root.dialogController.isOpen )
		{
			StartCoroutine( "WaitCloseDialogAll" );
		}
		else
		{
			ChangeScreen();
		}
	}

	/// <summary>
	/// Polls each frame until every dialog has closed, then performs the change.
	/// </summary>
	IEnumerator	WaitCloseDialogAll()
	{
		while( RootController.root.dialogController.isOpen )
		{
			yield return null;
		}
		this.ChangeScreen();
	}
	/// <summary>
	/// Consumed by ChangeScreen. The value SCREEN_NULL cancels the change.
	/// </summary>
	private SCREEN_ID	_changeScreenId = SCREEN_ID.SCREEN_NULL;

	/// <summary>
	/// The previous screen's wipe runs ElderScreenFaded first, even when the target is SCREEN_NULL
	/// and the method returns early. The method then updates the header, records analytics, updates
	/// _screenLast and _screenCurrent, toggles the ad cache, and shows the mask. Finally it fades
	/// out with the incoming screen's wipe, or calls OnFadeOut directly.
	/// </summary>
	private void ChangeScreen()
	{
		SCREEN_ID	screenId = _changeScreenId;
		ScreenInvoke	current = ScreenInvoke.IDMAP[ _screenLast ];
		WipeBase	wbase = GetWipeBase( current );
		if( wbase != null )
		{
			wbase.ElderScreenFaded();
		}

		// UpdateScreen の前に行う処理
		switch( screenId )
		{
		case SCREEN_ID.SCREEN_NULL :	// UpdateScreenをキャンセル
			return;
		case SCREEN_ID.DOWNLOAD_SCREEN :
		case SCREEN_ID.NAME_ENTRY_SCREEN :
		case SCREEN_ID.INPUT_INVITE_CODE_SCREEN :
		case SCREEN_ID.PROLOGUE_SCREEN:
		case SCREEN_ID.CHARACTER_SELECT_SCREEN:
		case SCREEN_ID.TOP_SCREEN:
		case SCREEN_ID.MAINTENANCE_SCREEN:
			// ヘッダ更新を行わない画面
			break;
		default :
			// ここでヘッダを更新しているはずだと思う。
			RootController.root.mainStatus.MainStatusUpdate();
			break;
		}

		//遷移モードのセット
		this.transitionMode = TRANSITION_MODE.SET;

		//Track Session
		CGoogleAnalytics analytics = Object.FindObjectOfType<CGoogleAnalytics>();
		analytics.analytics.TrackSession( true );
		analytics.analytics.TrackAppview( ((SCREEN_ID) screenId).ToString() );
		analytics.analytics.TrackSession( false );

		//スクリーンＩＤを更新する前に、前の画面の情報を記憶する。
		if ( _screenCurrent != SCREEN_ID.CHARACTER_DETAIL_SCREEN
			&& _screenCurrent != SCREEN_ID.CHARACTER_EQUIP_CHANGE_SCREEN
			&& _screenCurrent != SCREEN_ID.CHARACTER_FORMATAION_SCREEN
			&& _screenCurrent != SCREEN_ID.CHARACTER_FORMATAION_CHANGE_SCREEN
		)
		{
			_screenLast = _screenCurrent;
		}

		
		//スクリーンＩＤの更新
		_screenCurrent = screenId;
		switch( _screenCurrent )
		{
		case SCREEN_ID.MAP_SCREEN:
			RootController.root.adcontroller.CacheEnable( true );
			break;
		case SCREEN_ID.MAZE_SCREEN:
			RootController.root.adcontroller.CacheEnable( false );
			break;
		}

		// マスク画面を設定
		_maskScreen.SetActive( true );

		//ワイプの処理
		if ( this._screenLast== SCREEN_ID.SCREEN_NULL )
		{
			//初期画面生成の場合
			this.OnFadeOut();
			return;
		}


		//ワイプ設定
		ScreenInvoke	si = ScreenInvoke.IDMAP[ _screenCurrent ];
		WipeBase	wb = GetWipeBase( si );

		//ワイプの実行
		if( si.use_wipe )
		{
			// When screens are stacked, the top root is handed to the wipe first, followed by
			// every stacked root in push order, so they all fade together.
			if( screenStack.Count != 0 )
			{
				List < ScreenBase >	screens = new List< ScreenBase >();
				screens.Add( _goScreen.GetComponent < ScreenBase >() );
				foreach( ScreenEntry s in screenStack )
				{
					screens.Add( s.goRoot.GetComponent < ScreenBase >() );
				}
				wb.SetElderScreen( screens );
			}
			else
			{
				wb.SetElderScreen( _goScreen.GetComponent < ScreenBase >() );
			}
			wb.FadeOut();
		}
		else
		{
			this.OnFadeOut();
		}
	}
	
	// フェードアウトが完了したらこれが呼ばれます
	public void	OnFadeOut()
	{
		this.UpdateScreen();
	}
	
	// 通信が完了したらこれが呼ばれます
	public void	OnNetworkFinish(string result)
	{
		// Every result value ends the same way: the wipe is hidden and the screen is rebuilt. The
		// switch only decides which copy of those two steps runs.
		switch ( result )
		{
		case "rc_normal" :
		case "rc_not_playername" :	// Main Statusに表示するためのデータをとっただけのレスポンス
			break;
		default :
			_wipe.SetActive( false );
			this.UpdateScreen();
			return;
		}
		
		// なにがなんでも画面遷移を実行する部分　テスト用　ここから
		this._wipe.SetActive( false );
		this.UpdateScreen();
		// なにがなんでも画面遷移を実行する部分　テスト用　ここまで
	}

	/// <summary>
	/// Returns true when a wipe other than type 1 is used. UpdateScreenCoroutine then leaves the
	/// old screens alive, because the wipe was given them through SetElderScreen. A null invocation
	/// returns false.
	/// </summary>
	private bool	isDelayDestruction( ScreenInvoke si )
	{
		if( si == null )
		{
			return	false;
		}
		return	si.use_wipe && ( si.wipe_type != 1 );
	}
	
	private void	UpdateScreen()
	{
		StartCoroutine( "UpdateScreenCoroutine" );
	}

	IEnumerator	UpdateScreenCoroutine()
	{
		//ColliderがUpdate中に無効にされてEventSystemが二回呼ばれる不具合を回避する為、1フレーム待つ
		yield return	null;

		//ダイアログの逃がす
		RootController.root.dialogController.PurgeDialogs();

		// 次に表示する画面情報
		ScreenInvoke	current = ScreenInvoke.IDMAP[ _screenCurrent ];
		
		// スクリーンを削除する
		if( _goScreen != null )
		{
			// BackUpScreen runs on the outgoing screen whether or not its destruction is delayed.
			_goScreen.GetComponent < ScreenBase >().BackUpScreen();
		}
		// The top screen and every stacked screen get OnCloseScreen and are destroyed. The stack
		// is then cleared, so a full SetScreen never leaves pushed screens behind.
		if( ( _goScreen != null ) && ! isDelayDestruction( current ) )
		{
			ScreenBase	sb = _goScreen.GetComponent < ScreenBase >();
			Debug.Log( "---------------------------screencontroller.Destroy" );
			sb.OnCloseScreen();
			Object.Destroy( _goScreen );
			foreach( ScreenEntry se in screenStack )
			{
				sb = se.goRoot.GetComponent < ScreenBase >();
				sb.OnCloseScreen();
				Object.Destroy( se.goRoot );
			}
			screenStack.Clear();
			_goScreen = null;
		}

		RootController.root.blinkController.ResetMaxCount();

		// 次の画面が TOP_SCREEN 以外なら AssetBundle のダウンロードをキャンセルする
		if ( _screenCurrent != SCREEN_ID.TOP_SCREEN )
		{
			VGAssetBundleOnDemandLoader.CancelLoadRequest();
		}

		switch ( _screenCurrent )
		{
		case SCREEN_ID.MAZE_SCREEN :
		case SCREEN_ID.TOP_SCREEN :
			// MazeScreenとTopScreenからはすぐに遷移することが多いので使用しないキャッシュを残す
			VGAssetBundleOnDemandLoader.PurgeAssetBundles( false );
			break;
		case SCREEN_ID.QUEST_SELECT_SCREEN:
			// The formation flag is set before the purge, while the used-id check can still see
			// the current state.
			if ( VGAssetBundleOnDemandLoader.CheckNeedUpdateUsedIds() )
			{
				DataCharacter.root.isUpdateFormation = true;
			}
			VGAssetBundleOnDemandLoader.PurgeAssetBundles( true );
			break;
		default :
			// 使用しているキャッシュから新規ダウンロードしたキャッシュを引いた残りを削除
			VGAssetBundleOnDemandLoader.PurgeAssetBundles( true );
			break;
		}
		
		// Waits until the unload finishes. The second GC.Collect reclaims objects whose finalizers
		// ran during WaitForPendingFinalizers.
		yield return	Resources.UnloadUnusedAssets();


        // メモリ領域を清掃して限界レベルを減らす

		System.GC.Collect();

		System.GC.WaitForPendingFinalizers();

		System.GC.Collect();


		// 画面のロード、生成処理
		GameObject	prefab = null;
		ResourceRequest	resrequest = null;
		// Uses the same source order as a push, but with LoadAsync polled every frame. The else
		// branch below logs only when a Resources path succeeded.
		if( current.load_from_resource )
		{
			resrequest = Resources.LoadAsync < GameObject >( "screen/" + current.prefab_name );
			if( ( object )resrequest != null )
			{
				while( resrequest.isDone == false )
				{
					yield return 0;
				}
				prefab = resrequest.asset as GameObject;
			}
			if( prefab == null )
			{
				resrequest = Resources.LoadAsync < GameObject >( "screen_temp/" + current.prefab_name );
				if( ( object )resrequest != null )
				{
					while( resrequest.isDone == false )
					{
						yield return 0;
					}
					prefab = resrequest.asset as GameObject;
				}
			}
			if( prefab == null )
			{
				AssetBundle	assetBundle = VGDownloader.DownloadManager.FindContainsAsset( current.prefab_name );
				if( assetBundle != null )
				{
					AssetBundleRequest	abrequest = assetBundle.LoadAsync( current.prefab_name , typeof( GameObject ) );
					while( abrequest.isDone == false )
					{
						yield return 0;
					}
					prefab = abrequest.asset as GameObject;
				}
			}
			else
			{
				Debug.Log( "Load From Resource:" + current.prefab_name );
			}
		}
		else if( _preloadedPrefabDic.TryGetValue( current.prefab_name , out prefab ) )
		{
		}

		//メインステータスの表示内容を更新する
		SetScreenTitle( current );

		// 戻るボタンの表示処理
		_backButton.SetActive( current.use_back_button );
		// 右上の制御
		SetTopRight( current.top_right_type );
		// mainstatus がない場合は非表示
		_mainPanel.SetActive( current.use_main_status );
		// menu がない場合は非表示
		_bottomButtonBar.SetActive( current.use_main_menu );
		// 右下にオーブ表示する画面があるので制御
		SetDisabledOrbPanel( false );


        // The prefab must have been found by one of the sources, because Instantiate throws when
        // given null.
        _goScreen = Object.Instantiate(prefab) as GameObject;

		// The incoming screen's wipe receives the new screen so it can fade in.
		WipeBase	wb = GetWipeBase( current );
		if( wb != null )
		{
			wb.SetNewScreen( _goScreen.GetComponent < ScreenBase >() );
		}
		
		RootController.root.buttonController.SetScreenObject( _goScreen );
		ScreenBase	sbscript = _goScreen.GetComponent < ScreenBase >();
		if( sbscript == null )
		{
			Debug.Log( "ScreenController.UpdateScreen( sbscript == null )" );
		}
		sbscript.InitializeScreen();
		string	bgName = current.bg_name;
		if( current.enum_id == SCREEN_ID.TOWN_TOP_SCREEN
			&& dd_DataCommon.root._selectTownIndex == 7
		)
		{
			bgName = "breakers_bg_01";
		}
		if( bgName == string.Empty )
		{
			_backGround = null;
		}
		else
		{
			Transform	ts = null;
			if( sbscript._screenbasePanelBg != null )
			{
				ts = sbscript._screenbasePanelBg.transform;
			} else {
				ts = sbscript.contentsRoot.Find( "Anchor/Panel_Bg" );
			}
			if( ts != null )
			{
				GameObject	goBackGround = NGUITools.AddChild( ts.gameObject , _prefabBackGround );
				_backGround = goBackGround.GetComponent < ScreenBackGround >();
				_backGround.SetBackGround( bgName );
			}
			else
			{
				_backGround = null;
			}
		}
		sbscript.CreateScreen();
	}

	/// <summary>
	/// Values 0 and 3 hide all five widgets. Values 1, 4, 5 and 6 show sort and refresh its state
	/// before the list is drawn. Value 2 shows the rule button with the default sprite, and 7 shows
	/// line-up and ranking. Any other value leaves the widgets unchanged. Every listed case hides
	/// the arena ticket panel.
	/// </summary>
	private	void	SetTopRight( int topRight )
	{
		switch(topRight)
		{
		case 0:
			_buttonSort.SetActive( false );
			_arenaTicketPanel.SetActive( false );
			_lineUpButton.SetActive( false );
			_ruleButton.SetActive( false );
			_buttonRanking.SetActive( false );
			break;

		case 1:
		case 4:
		case 5:
		case 6:
			_buttonSort.SetActive( true );
			_arenaTicketPanel.SetActive( false );
			_lineUpButton.SetActive( false );
			_ruleButton.SetActive( false );
			_buttonRanking.SetActive( false );

			//배치 변경 화면과 장착 변경 화면에서 장착 가능한 무기나 캐릭터와 현재 캐릭터의 장비 리스트가 같이 표시된다
			//리스트 그리는 도중에 정렬을 바꾸면 충돌하는 경우가 있으므로 리스트 표시하기 전에 정렬 버튼이 보이도록 한다
			switch (topRight)
			{
				case 1:
					RootController.root.mainStatus.UpdateSortID( LocalStore.SortCharacterValue );
					RootController.root.mainStatus.UpdateCharacterSort();
					break;
				case 4:
					RootController.root.mainStatus.UpdateSortID( LocalStore.SortWeaponValue );
					RootController.root.mainStatus.UpdateWeaponSort();
					break;
				case 5:
					RootController.root.mainStatus.UpdateFormationView();
					break;
				case 6:
					RootController.root.mainStatus.UpdateFriendView();
					break;
			}
			break;

		case 2:
			_buttonSort.SetActive( false );
			_arenaTicketPanel.SetActive( false );
			_lineUpButton.SetActive( false );
			_ruleButton.SetActive( true );
			SetRuleButtonSprite( "button_moji_rule" );
			_buttonRanking.SetActive( false );
			break;

		case 3:
			_buttonSort.SetActive( false );
			_arenaTicketPanel.SetActive( false );
			_lineUpButton.SetActive( false );
			_ruleButton.SetActive( false );
			_buttonRanking.SetActive( false );
			break;

		case 7://魔人戦
			_buttonSort.SetActive( false );
			_arenaTicketPanel.SetActive( false );
			_lineUpButton.SetActive( true );
			_ruleButton.SetActive( false );
			_buttonRanking.SetActive( true );
			break;
		}
	}

	public void	SetRuleButtonSprite( string spriteName = "button_moji_rule" )
	{
		_spriteRule.spriteName = spriteName;
	}

	public void	SetRankigButtonActive( bool isActive )
	{
		_buttonRanking.SetActive( isActive );
	}

	//アニメーション後の処理
	public void	OnCreateScreen()
	{
		if ( this._backGround == null)
		{
			OnCreateScreenMain();
		}
		else
		{
			StartCoroutine( WaitLoadBackGround() );
		}
	}
	
	/// <summary>
	/// In SET mode the incoming screen fades in through its wipe, or goes straight to OnFadeIn when
	/// it has none. A pushed screen skips the wipe and the BGM changes and only receives
	/// OnOpenScreen one frame later.
	/// </summary>
	private void	OnCreateScreenMain()
	{
		if (this.transitionMode == TRANSITION_MODE.SET)
		{
	        ScreenInvoke	current = ScreenInvoke.IDMAP[ _screenCurrent ];
	        if( current.use_wipe )
	        {
				WipeBase	wb = GetWipeBase( current );
				wb.FadeIn();
				_goScreen.GetComponent < ScreenBase >().StartMoveList();
	        }
	        else
	        {
	            OnFadeIn();
	        }

		}
		else
		{
			StartCoroutine( ToOnOpenScreen() );
		}

	}

	/// <summary>
	/// The do-while form always waits at least one frame before the first load check.
	/// </summary>
	IEnumerator	WaitLoadBackGround()
	{
		do
		{
			yield return	null;
		} while( _backGround.CheckLoadEnd() == false );
		_backGround.StartBlackMask();

		OnCreateScreenMain();
	}


	//ダウンロード画面限定
	public void	OnWaitFinish(string result)
	{
		// The result string is ignored.
		this.OnFadeIn();
	}

	// スクリーンが完全に表示されたらこれが呼ばれます
	public void	OnFadeIn()
	{
		_wipe.SetActive( false );

		// Track numbers are passed through unchanged. MAZE and DOWNLOAD leave the current BGM as
		// it is, and any screen not listed plays 9.
		switch ( _screenCurrent )
		{
			case SCREEN_ID.TOP_SCREEN:
                RootController.root.soundController.StopBGM( 0 );
				break;
            case SCREEN_ID.MAZE_SCREEN:
                break;
            case SCREEN_ID.ARENA_SCREEN:
            case SCREEN_ID.ARENA_SELECT_RIVAL_SCREEN:
            case SCREEN_ID.ARENA_BATTLE_SCREEN:
            case SCREEN_ID.ARENA_REWARD_SCREEN:
                RootController.root.soundController.PlayBGM( 5 );
                break;
            case SCREEN_ID.ARENA_RESULT_SCREEN:
                RootController.root.soundController.StopBGM( 0 );
                RootController.root.soundController.PlayJINGLE(1);
                break;
            case SCREEN_ID.QUEST_SELECT_SCREEN:
            case SCREEN_ID.QUEST_FRIEND_SELECT_SCREEN:
            case SCREEN_ID.QUEST_PARTY_SELECT_SCREEN:
            case SCREEN_ID.QUEST_RESULT_SCREEN:
            case SCREEN_ID.QUEST_FRIEND_REQUEST_SCREEN:
            case SCREEN_ID.QUEST_KNAPSACK_ITEM_SET_SCREEN:
			case SCREEN_ID.QUEST_KNAPSACK_ITEM_SELECT_SCREEN:
                RootController.root.soundController.PlayBGM( 2 );
                break;
            
            case SCREEN_ID.PROLOGUE_SCREEN:
                RootController.root.soundController.StopBGM(30);
                break;
            case SCREEN_ID.CHARACTER_SELECT_SCREEN:
            case SCREEN_ID.NAME_ENTRY_SCREEN:
                RootController.root.soundController.PlayBGM(0);
                break;
            case SCREEN_ID.DOWNLOAD_SCREEN:
                break;
            
            default:
                RootController.root.soundController.PlayBGM( 9 );
                break;
		}

		//特定画面に遷移したときのＢＧＭの変更、元に戻す処理
		switch ( _screenCurrent )
		{
		case SCREEN_ID.CHARACTER_MIX_EFFECT_SCREEN:
		case SCREEN_ID.CHARACTER_EVOLUTION_EFFECT_SCREEN:
		case SCREEN_ID.GACHA_BREAKER_EFFECT_SCREEN:
		case SCREEN_ID.WEAPON_EVOLUTION_EFFECT_SCREEN:
			RootController.root.soundController.ChangeBgmVolumeToMin();
			break;

		case SCREEN_ID.CHARACTER_MIX_BASE_SCREEN:
		case SCREEN_ID.CHARACTER_MIX_CONFIRM_SCREEN:
		case SCREEN_ID.CHARACTER_EVOLUTION_CONFIRM_SCREEN:
		case SCREEN_ID.GACHA_BREAKER_RESULT_SCREEN:
		case SCREEN_ID.WEAPON_EVOLUTION_CONFIRM_SCREEN:
			RootController.root.soundController.ChangeBgmVolumeToMax();
			break;
		}

		StartCoroutine( ToOnOpenScreen() );
	}

	IEnumerator	ToOnOpenScreen()
	{
		// Delays OnOpenScreen by one frame.
		yield return	null;
		_goScreen.GetComponent < ScreenBase >().OnOpenScreen();
	}

	/// <summary>
	/// FInish Open Screen
	/// </summary>
	public void FinishOpenScreen()
	{
		RootController.root.mainStatus.StartTicker();
		RootController.root.tutorialController.UpdateScreen( _screenCurrent , string.Empty );
		RootController.root.tutorialController.CheckSpotTutorial( _screenCurrent , string.Empty , string.Empty );
		_goScreen.GetComponent < ScreenBase >().OnFinishScreen();

		// GACHA_BOX_SCREEN gets the 100 offset only when _screenLast is a different screen.
		// Reopening it from itself resets the offset to 0.
		if( _screenCurrent == SCREEN_ID.ARENA_SELECT_RIVAL_SCREEN ||
			_screenCurrent == SCREEN_ID.MUGEN_MAIN_SCREEN ||
			_screenCurrent == SCREEN_ID.CHARACTER_EQUIP_CHANGE_SCREEN ||
			( _screenCurrent == SCREEN_ID.GACHA_BOX_SCREEN && _screenLast != SCREEN_ID.GACHA_BOX_SCREEN )
		)
		{
			RootController.root.mainStatus.MoveMainStatusY( null , 100 );
		}
		else
		{
			RootController.root.mainStatus.MoveMainStatusY( null , 0 );
		}

		_maskScreen.SetActive( false );
		//画面遷移不具合対策
		_lockscreen = false;
	}
	
	public SCREEN_ID	GetCurrentScreen()
	{
		return _screenCurrent;
	}
	public SCREEN_ID	GetLastScreen()
	{
		return	_screenLast;
	}
	
	public void	SetMainStatus( bool isenabled )
	{
		_mainPanel.SetActive( isenabled );
	}

	public void	SetMainMenu( bool isenabled )
	{
		_bottomButtonBar.SetActive( isenabled );
	}

	public	bool	CheckViewMainStatus()
	{
		return _mainPanel.activeSelf;
	}
	public	bool	CheckViewMainMenu()
	{
		return _bottomButtonBar.activeSelf;
	}

	//バトル画面用。現在は、マグレサプリメント➕ボタンのみにしか影響しない。
	public	void	SetLineupButton( bool isenabled )
	{
		_lineUpButton.SetActive( isenabled );
	}

	public	void	SetBackButton()
	{
		_backButton.SetActive( true );
	}
	public	void	RemoveBackButton()
	{
		_backButton.SetActive( false );
	}

	public	void	RemoveMainMenu()
	{
		_bottomButtonBar.SetActive( false );
	}

	/// <summary>
	/// Passing true shows the sort button.
	/// </summary>
	public	void	SetDisabledSortButton( bool disabled )
	{
		_buttonSort.SetActive( disabled );
	}

	/// <summary>
	/// Passing true shows the panel with the orb icon and hides the fp icon. Passing false only
	/// hides the panel and leaves both icons as they were.
	/// </summary>
	public void		SetDisabledOrbPanel( bool isactive )
	{
		_panelOrb.SetActive( isactive );
		if( isactive )
		{
			RootController.root.mainStatus.isUpdateOrb = true;
			_iconorb.SetActive( true );
			_iconfp.SetActive( false );
		}
	}

	/// <summary>
	/// The fp counterpart of SetDisabledOrbPanel(true): the panel is shown with only the fp icon.
	/// </summary>
	public void		SetFpPanel()
	{
		_panelOrb.SetActive( true );
		_iconorb	.SetActive( false );
		_iconfp.SetActive( true );
	}

	/// <summary>
	/// Width decides the scale unless the scaled height would fall below the minimum. With a
	/// 640x960 reference, a 1080x1920 screen keeps 640/1080 ≈ 0.593 because 1920 × 0.593 ≈ 1138 ≥
	/// 960. A 1536x2048 screen first gets 0.4167, but 2048 × 0.4167 ≈ 853 &lt; 960, so it switches
	/// to 960/2048 = 0.46875.
	/// </summary>
	private void	SetScreenRatio()
	{
		_screenRatio =  _SCREEN_WIDTH / Screen.width;
		if( Screen.height * _screenRatio < _SCREEN_HEIGHT_MIN )
		{
			_screenRatio =  _SCREEN_HEIGHT_MIN / Screen.height;
		}
	}

	public bool CheckLockScreen()
	{
		return ( _lockscreen );
	}

	/// <summary>
	/// Converts the pointer from pixels to reference units with the origin at the screen centre. On
	/// 1080x1920 with a ratio of 0.593, the centre pixel (540,960) maps to (0,0) and the
	/// bottom-left pixel maps to about (-320,-569).
	/// </summary>
	public Vector2	GetFingerPos()
	{
		float	xunit = Screen.width * _screenRatio; 
		float	mousex = Input.mousePosition.x * _screenRatio - xunit / 2;
		float	yunit = Screen.height * _screenRatio;
		float	mousey = Input.mousePosition.y * _screenRatio - yunit / 2;

		return new Vector2( mousex , mousey );
	}


	/// <summary>
	/// Hides both targets, then loads the base texture and its "_mask" companion through nested
	/// callbacks. If either loader is null, the method logs and stops, leaving both targets hidden
	/// and the listener uncalled. When both loaders are found, the shadow gets the same textures.
	/// The listener fires once the mask is found, even if a target was null at that point.
	/// </summary>
	public	static void	SetCharaTexture(
		UITextureWithAlpha baseTexture , UITextureWithAlpha shadowTextrue , string graID ,
		System.Action < string > listenr = null
	)
	{
		baseTexture.gameObject.SetActive( false );
		shadowTextrue.gameObject.SetActive( false );

		VGAssetBundleOnDemandLoader.GetTextureLoader( "chara" + graID , new System.Action < System.Func < Texture2D > >( texture => {
			if( texture == null )
			{
				Debug.LogWarning( "chara" + graID + " notFound." );
				return;
			}
			VGAssetBundleOnDemandLoader.GetTextureLoader( "chara" + graID + "_mask" , new System.Action < System.Func < Texture2D > >( textureMask => {
				if( textureMask == null )
				{
					Debug.LogWarning( "chara" + graID + "_mask notFound." );
					return;
				}

				if( baseTexture != null && shadowTextrue != null )
				{
					// The loaders hand back functions, so each texture is fetched only at the
					// moment it is assigned.
					baseTexture.mainTexture = texture();
					baseTexture.maskTexture = textureMask();

					shadowTextrue.mainTexture = baseTexture.mainTexture;
					shadowTextrue.maskTexture = baseTexture.maskTexture;

					baseTexture.gameObject.SetActive( true );
					shadowTextrue.gameObject.SetActive( true );
				}
				if( listenr != null )
				{
					listenr( "Set Chara End" );
				}
			} ) );
		} ) );
	}
	/// <summary>
	/// Purges the same two bundle names that SetCharaTexture loads.
	/// </summary>
	public	static void	PurgeTexture( string graID )
	{
		VGAssetBundleOnDemandLoader.PurgeAssetBundle( "chara" + graID );
		VGAssetBundleOnDemandLoader.PurgeAssetBundle( "chara" + graID + "_mask" );
	}

	/// <summary>
	/// The single-target form of the loader above. The callback has no null check on baseTexture,
	/// so the target must still exist when the mask arrives.
	/// </summary>
	public	static void	SetCharaTexture(
								UITextureWithAlpha baseTexture , string graID ,
								System.Action < string > listenr = null
	)
	{
		baseTexture.gameObject.SetActive( false );

		// chara +graID でダウンロードしたAssetBundleを取得する
		VGAssetBundleOnDemandLoader.GetTextureLoader( "chara" + graID , new System.Action < System.Func< Texture2D > >( texture =>
		{
			if( texture == null )
			{
				Debug.LogWarning( "chara" + graID + " notFound." );
				return;
			}

			VGAssetBundleOnDemandLoader.GetTextureLoader( "chara" + graID + "_mask" , new System.Action < System.Func< Texture2D > >( textureMask =>
			{
				if( textureMask == null )
				{
					Debug.LogWarning( "chara" + graID + "_mask notFound." );
					return;
				}

				// テクスチャをセットし表示する
				baseTexture.mainTexture = texture.Invoke();
				baseTexture.maskTexture = textureMask.Invoke();
				baseTexture.gameObject.SetActive( true );

				if( listenr != null )
				{
					listenr( "Set Chara End" );
				}
			} ) );
		} ) );
	}

	// 出入り用スクリーンマスク２
	public void SetScreenMask2nd( bool isEnabled, bool isBlack = false )
	{
		_lockscreen2 = isEnabled;
		_maskScreen2.SetActive( isEnabled );

		// The isBlack flag also toggles the main mask and its Mask child. Passing false therefore
		// hides _maskScreen even when a screen transition had turned it on.
		if ( isBlack ) {
			_maskScreen.SetActive( true );
			_maskScreen.transform.Find( "Camera/Anchor/Panel/Mask" ).gameObject.SetActive( true );
		} else {
			_maskScreen.SetActive( false );
			_maskScreen.transform.Find( "Camera/Anchor/Panel/Mask" ).gameObject.SetActive( false );
		}
	}
	
	public bool CheckLockScreen2()
	{
		return ( _lockscreen2 );
	}
}

}	// namespace EVVELIA

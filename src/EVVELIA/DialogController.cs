/*
 * Queues requests to open dialogs and opens them one at a time in a coroutine, keeping the opened
 * dialogs on a stack with the depth each one starts from. SetDialog enqueues a request and starts
 * OpenDialog. OpenDialog loads the prefab, instantiates it, pushes it, raises the depth ceiling
 * and calls CreateScreen. OnCreateScreen and OnOpenScreen then show the dialog and either start
 * the next queued request or drop the mask and lock. Closing goes through ReleaseDialog, which
 * calls CloseScreen, then OnCloseScreen, which pops the stack, destroys the object and gives input
 * back to the new top dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace EVVELIA
{
	public class DialogController : MonoBehaviour
	{
		/// <summary>
		/// Pairs a dialog with the depth ceiling that was current before it was pushed, so
		/// ReleaseActive can restore that ceiling when the dialog leaves the top.
		/// </summary>
		private struct DlgStackValue
		{
			public GameObject	goDlg;					//!< ダイアログのゲームオブジェクト
			public int	lastDepth;				//!< ダイアログ維持前のバックグラウンドのデプス

			public DlgStackValue(GameObject g, int d) { goDlg = g; lastDepth = d; }
		}
		private struct Queparam
		{
			public DIALOG_ID  dialogid;  //!< ダイアログ番号
			public object     option;    //!< ダイアログ・オプション
			public DialogAction listener;  //!< Dialog's listener.
			public int		seqid;


			/// <summary>
			/// Takes its sequence id from the static counter, and the mask keeps the counter
			/// non-negative: int.MaxValue + 1 wraps to int.MinValue, and ANDing that with
			/// int.MaxValue gives 0.
			/// </summary>
			public Queparam( DIALOG_ID id, object param, DialogAction listener )
			{
				dialogid = id;
				option = param;
				this.listener = listener;
				seqid = _serialId;
				_serialId = (_serialId + 1) & int.MaxValue;
			}
		}

		/// <summary>
		/// Static, so sequence ids are shared by every DialogController instance.
		/// </summary>
		private static int _serialId = 0;

		/// <summary>
		/// Passed to TweenAlpha.Begin as the fade duration of the dialog backdrop.
		/// </summary>
		private const float OPEN_MASK_FRAME		= 0.2f;
		private const float CLOSE_MASK_FRAME	= 0.2f;

		//ダイアログシステム用のオブジェクト
		public GameObject       _dialogCamera;
		public GameObject		_dialogBg;
		public GameObject       _maskScreen;
		public GameObject[]		_preLoadedPrefabs;
		public UIPanel			_paneldialogbg;
		//ロック中
		private bool            _lockscreen;

		// ダイアログの総数
		private int			_dialogCount;
		//生成するダイアログパラメータ
		private Queue<Queparam>	_dialogQue;
		//ダイアログのスタック情報
		private List<DlgStackValue>		_dialogStack;
		//デプスオフセットの最大値
		private int			_currentMaximumDepth;
		// マスク描画中フラグ
		private bool		_isViewMask;

		private GameObject	_screenController;

		/// <summary>
		/// Filled in Start from _preLoadedPrefabs and keyed by prefab name; two prefabs with the
		/// same name make Add throw.
		/// </summary>
		private Dictionary<string, GameObject> _preloadedPrefabDic;

		/// <summary>
		/// The stack is created here rather than in Start, so isOpen and GetCurrentDialog work
		/// before Start runs.
		/// </summary>
		private void Awake ()
		{
			_dialogCount = 0;
			_dialogStack = new List<DlgStackValue>();
		}

		// Use this for initialization
		void Start ()
		{
			if( _dialogCamera != null )
			{
				_dialogCamera.SetActive( true );
			}
			else
			{
				Debug.LogWarning( "DialogController must need dialog_camera" );
			}

			// Camera, backdrop and mask all start hidden; OpenDialog shows them when the first
			// dialog opens.
			_dialogCamera.SetActive( false );
			_dialogBg.SetActive( false );
			_maskScreen.SetActive( false );

			_dialogQue = new Queue<Queparam>();

			_preloadedPrefabDic = new Dictionary<string, GameObject>();
			if( _preLoadedPrefabs != null )
			{
				foreach( var prefab in _preLoadedPrefabs )
				{
					_preloadedPrefabDic.Add( prefab.name, prefab );
				}
			}

			_isViewMask = false;
		}

		//==============================================
		// インスペクタ

		// ダイアログが開いているか
		public bool isOpen
		{
			// A dialog is pushed before its CreateScreen runs, so this is already true while that
			// dialog is still opening.
			get {
				return _dialogStack.Count != 0;
			}
		}
		

		//==============================================
		// 関数

		// ダイアログ設定(オプションなし)
		public void SetDialog(DIALOG_ID dialogId, DialogAction listener = null)
		{
			// Counts requests, queued ones included; ReleaseDialog lowers it, and OnCloseScreen
			// hides the dialog camera only when it reaches 0.
			_dialogCount++;
			
			Queparam que = new Queparam( dialogId, null, listener );
			
			this._dialogQue.Enqueue( que );
			
			// Each request starts a coroutine, but OpenDialog returns at once while another dialog
			// is opening; the queued request is then opened from OnOpenScreen.
			StartCoroutine("OpenDialog");
		}

		// ダイアログ設定(オプションあり)
		public void SetDialog(DIALOG_ID dialogId, DialogAction listener, object option )
		{
			_dialogCount++;
			
			Queparam que = new Queparam( dialogId, option, listener );
			
			this._dialogQue.Enqueue( que );
			
			StartCoroutine("OpenDialog");
		}
		
		/// <summary>
		/// Only one run gets past the _isOpening gate. OnOpenScreen, OnOpenFailed, or OnCloseScreen
		/// for the dialog being opened clears the flag and starts the next queued request.
		/// </summary>
		private IEnumerator OpenDialog()
		{
			if( _isOpening )
				yield break;
			_isOpening = true;

			// ロック中フラグ
			_lockscreen = true;
			
			// 今開いているダイアログがないなら
			if( !isOpen )
			{
				// With no dialog on the stack, the mask goes up at once and covers the load of the
				// first one.
				_maskScreen.SetActive( true );
			}

			if( this._dialogQue.Count > 0 )
			{
				// 設定用のパラメータを引き抜く
				Queparam	p = this._dialogQue.Dequeue();
				DIALOG_ID id = p.dialogid;
				
				// Waits a frame, then collects, runs pending finalizers and collects again so that
				// objects freed by finalizers are reclaimed, then waits another frame before
				// loading.
				yield return null;
				System.GC.Collect();
				System.GC.WaitForPendingFinalizers();
				System.GC.Collect();
				yield return null;

				// IDからダイアログ情報を得る
				DialogParam	dp = DialogParam.IDMAP[id];

				if ( dp == null ){
					Debug.LogError( "DIALOG_ID ID[ " + id + " ] = NULL " );
					OnOpenFailed();
					yield break;
				}

				GameObject prefab = null;
				// Resource dialogs try Resources "dialog/", then "dialog_temp/", then an asset
				// bundle holding the prefab name; the first non-null prefab wins.
				if( dp.load_from_resource )
				{
					var rq = Resources.LoadAsync<GameObject>( "dialog/" + dp.prefab_name );
					if( rq != null )
					{
						while( rq.isDone == false )
						{
							yield return null;
						}
						prefab = rq.asset as GameObject;
					}
					if( prefab == null )
					{
						rq = Resources.LoadAsync<GameObject>( "dialog_temp/" + dp.prefab_name );
						if( rq != null )
						{
							while( rq.isDone == false )
							{
								yield return null;
							}
							prefab = rq.asset as GameObject;
						}
					}
					if( prefab == null )
					{
						var bundle = VGDownloader.DownloadManager.FindContainsAsset( dp.prefab_name );
						if( bundle != null )
						{
							var rq2 = bundle.LoadAsync( dp.prefab_name, typeof(GameObject) );
							while( rq2.isDone == false )
							{
								yield return null;
							}
					
							prefab = rq2.asset as GameObject;
						}
					}
				}
				else
				{
					// Otherwise the preloaded list is tried first. On a miss, both "dialog_temp/"
					// and the asset bundle are searched, and a bundle that is found replaces
					// whatever Resources returned.
					if( _preloadedPrefabDic.TryGetValue( dp.prefab_name, out prefab ))
					{
					}
					else
					{
						var rq = Resources.LoadAsync<GameObject>( "dialog_temp/" + dp.prefab_name );
						if( rq != null )
						{
							while( rq.isDone == false )
							{
								yield return null;
							}
							prefab = rq.asset as GameObject;
						}

						var bundle = VGDownloader.DownloadManager.FindContainsAsset( dp.prefab_name );
						if( bundle != null )
						{
							var rq2 = bundle.LoadAsync( dp.prefab_name, typeof(GameObject) );
							while( rq2.isDone == false )
							{
								yield return null;
							}
					
							prefab = rq2.asset as GameObject;
						}
					}
				}
				
				if( prefab == null )
				{
					Debug.LogError( "Prefab name '" + dp.prefab_name + "' on " + ( dp.load_from_resource ? "Resource" : "PreLoadList" ) + " does not exists." );
					OnOpenFailed();
					yield break;
				}

				Debug.Log( "OpenDialog:" + isOpen );

				// The camera and mask are switched on only for the first dialog on the stack.
				if( !isOpen )
				{
					_dialogCamera.SetActive( true );
					_maskScreen.SetActive( true );
				}

				yield return null;

				//ダイアログの生成
				GameObject current = (GameObject) Instantiate( prefab );
				current.SetActive( true );
				// The name is the id and the sequence id joined by a colon, for example
				// "PROLOGUE_HELP_WORLD_DIALOG:5"; OnCreateScreen cuts the text after the colon to
				// get the id back.
				current.name = id + ":" + p.seqid;
				// Kept so that OnCloseScreen can tell when a dialog closes before its open
				// finished.
				_openingDialog = current;
				
				DialogBase		dbscript = current.GetComponent<DialogBase>();
				if( dbscript == null )
				{
					Debug.LogError( "DialogController.OpenDialog( dbscript == null )" );
					OnOpenFailed();
					yield break;
				}

				// The dialog that was on top stops taking input while the new one sits above it.
				if( _dialogStack.Count != 0 )
				{
					_dialogStack[_dialogStack.Count - 1].goDlg.GetComponent<DialogBase>().EnableInput( false );
				}

				// The backdrop panel goes one below the current ceiling, between the old top and
				// the new dialog. With a ceiling of 10, the backdrop gets 9, the stack entry
				// records 10, and if RedepthOffset returns 14 the next ceiling becomes 15.
				_paneldialogbg.depth = this._currentMaximumDepth - 1;

				//ダイアログスタックの記録
				DlgStackValue		dsval = new DlgStackValue( current, _currentMaximumDepth );
				_dialogStack.Add( dsval );

				_currentMaximumDepth = dbscript.RedepthOffset( _currentMaximumDepth ) + 1;
				Debug.Log( "Depth:" + _currentMaximumDepth );
				
				// The backdrop moves to the dialog's layer and takes the alpha configured for this
				// dialog.
				NGUITools.SetLayer( _dialogBg, current.layer );
				_dialogBg.GetComponent<UIPanel>().alpha = dp.bg_alpha;

				// ダイアログ初期化処理
				dbscript.SetActivePanel( false );
				dbscript.CreateScreen( p.seqid, p.listener, p.option );
			}
		}

		//動的生成されたダイアログからのコールバック
		public void OnCreateScreen(GameObject go)
		{
			string name = go.name;

			// Cuts the sequence suffix so the switch below compares bare dialog ids; the two
			// listed ids open without the sound.
			int i = name.IndexOf(':');
			if (i != -1) {
				name = name.Substring(0, i);
			}

			switch (name) {
				case "PROLOGUE_HELP_WORLD_DIALOG":
				case "SCENARIO_PLAYER_DIALOG":
					break;
				default:
					RootController.root.soundController.PlaySE( 7, false, 1f ); // ダイアログが開いた音
					break;
			}
			
			DialogBase		dbscript = go.GetComponent<DialogBase>();
			dbscript.SetActivePanel( true );
			// OpenMask starts the backdrop fade-in.
			dbscript.OpenScreen();
			// マスク表示開始
			OpenMask();
		}
		
		public void OnOpenScreen(GameObject go)
		{
			// If more requests are queued, the next open starts with the mask and lock still on;
			// otherwise both are released.
			_isOpening = false;
			_openingDialog = null;
			if( this._dialogQue.Count > 0 )
			{
				StartCoroutine( "OpenDialog" );
			}
			else
			{
				_maskScreen.SetActive( false );
				_lockscreen = false;
			}
		}

		// ダイアログをリリースする
		public void PurgeDialogs()
		{
			// Goes from the top down, so that if a close removes its entry at once through
			// OnCloseScreen, the lower indices that remain are still valid.
			for( int i = _dialogStack.Count - 1; i >= 0; i-- )
			{
				ReleaseDialog( _dialogStack[i].goDlg );
			}
		}
		// ダイアログをリリースする
		public void ReleaseDialog( GameObject current )
		{
			// The earlier lock state comes back only on the early returns for null or non-dialog
			// objects. A real release leaves the lock and mask on until OnCloseScreen, and the
			// stack entry also stays until then.
			bool		olock = _lockscreen;
			
			// ロック中にする
			_lockscreen = true;
			
			if( current == null )
			{
				_lockscreen = olock;
				return ;
			}

			DialogBase		dbscript = current.GetComponent<DialogBase>();
			if( dbscript == null )
			{
				Debug.LogError( "This object is not dialog:" + current.name );
				_lockscreen = olock;
				return ;
			}			

			_dialogCount--;
			
			// ダイアログカウントがマイナスにならないようにする
			if ( _dialogCount < 0 )
			{
				_dialogCount = 0;
			}

			_lockscreen = true;
			_maskScreen.SetActive( true );

			dbscript.CloseScreen();
		}
		
		//動的生成されたダイアログからのコールバック
		public void OnCloseScreen(GameObject go)
		{
			string name = go.name;
			
			// 該当ダイアログのDestroy
			ReleaseActive( go );
			Object.Destroy( go );
			
			_lockscreen = false;
			_maskScreen.SetActive( false );
			_isViewMask = false;

			// ダイアログの数が0なら
			if( _dialogCount == 0 )
			{
				_dialogCamera.SetActive( false );
				_dialogBg.SetActive( false );

				// With no dialogs left, time scale goes back to normal speed.
				Time.timeScale = 1.0f;
			}
			else if( _dialogStack.Count != 0 )
			{
				_dialogStack[_dialogStack.Count - 1].goDlg.GetComponent<DialogBase>().EnableInput( true );
			}


			Debug.Log( "OnCloseScreen:" + name );
			// Receives the full object name, sequence suffix included.
			RootController.root.tutorialController.CheckSpotTutorial( SCREEN_ID.SCREEN_NULL, string.Empty, name );

			// A dialog closed before it finished opening lets the next request open.
			if( go == _openingDialog )
			{
				_openingDialog = null;
				OnOpenFailed();
			}
		}

		/// <summary>
		/// Popping the top entry restores the ceiling it recorded. For entries A (lastDepth 10) and
		/// B (lastDepth 15), popping B sets the ceiling to 15 and the backdrop to 9, just below A.
		/// An entry removed from lower in the stack leaves the depths unchanged.
		/// </summary>
		private void ReleaseActive( GameObject go )
		{
			int		n = _dialogStack.Count;
			if( n == 0 )
			{
				Debug.LogError( "There is no dialog." );
				return;
			}

			int		li = n - 1;
			int		pi = li - 1;
			DialogController.DlgStackValue	top = _dialogStack[li];
			if( top.goDlg == go )
			{
				// remove from dialog stack
				_dialogStack.RemoveAt( li );

				// restore value
				_currentMaximumDepth = top.lastDepth;

				// restore panel depth
				if( pi >= 0 )
				{
					DialogController.DlgStackValue	ptop = _dialogStack[pi];
					_paneldialogbg.depth = ptop.lastDepth - 1;
				}

				Debug.Log( "ReleaseActive.depth " + top.lastDepth );
			}
			else
			{
				int		j = 0;
				foreach( DialogController.DlgStackValue dsval in _dialogStack )
				{
					if( dsval.goDlg == go )
					{
						// Removing inside the foreach is allowed only because break leaves the
						// loop at once.
						_dialogStack.RemoveAt( j );
						break;
					}
					j++;
				}
			}

		}

		/// <summary>
		/// Returns the top dialog object, or null when the stack is empty.
		/// </summary>
		public GameObject GetCurrentDialog()
		{
			if( _dialogStack == null || _dialogStack.Count != 0 )
				return _dialogStack[_dialogStack.Count - 1].goDlg;
			else
				return null;
		}

		// マスクを開始する
		private void	OpenMask()
		{
			// The guard stops a second open from restarting the fade. The alpha snaps to 0, then
			// tweens to 1 over OPEN_MASK_FRAME.
			if( _isViewMask )
				return ;
			_isViewMask = true;
			
			var tw = TweenAlpha.Begin( _dialogBg, 0f, 0f );
			tw = TweenAlpha.Begin( _dialogBg, OPEN_MASK_FRAME, 1f );
			
			// マスクのゲームオブジェクトを表示する
			_dialogBg.SetActive( true );
		}

		// マスクを閉じる
		private void	CloseMask()
		{
			// Snaps the backdrop to full alpha, fades it to 0 over CLOSE_MASK_FRAME, and hides it
			// in OnCloseMask when the tween finishes.
			var tw = TweenAlpha.Begin( _dialogBg, 0f, 1f );
			tw = TweenAlpha.Begin( _dialogBg, CLOSE_MASK_FRAME, 0f );
			VGEventDelegate.Set( tw.onFinished, () => { OnCloseMask(); }, true );
		}

		// マスクを消す
		private void	OnCloseMask()
		{
			// マスクのゲームオブジェクトを非表示にする
			_dialogBg.SetActive( false );
			_isViewMask = false;
		}

		// ダイアログを開いている最中か
		private bool		_isOpening;
		private GameObject	_openingDialog;

		// Lets the next queued request open after an open was abandoned.
		private void OnOpenFailed()
		{
			// Neither the mask nor the lock is changed here; only the open gate is released.
			_isOpening = false;
			if( this._dialogQue.Count > 0 )
				StartCoroutine( "OpenDialog" );
		}

		//==============================================
		// その他

		// ロック状態かどうか
		public bool CheckLockScreen()
		{
			// True from the start of an open or a release until OnOpenScreen or OnCloseScreen
			// clears it.
			return _lockscreen;
		}
	}
}

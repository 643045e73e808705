/*
 * Base behaviour for pop-up dialogs. CreateScreen stores the id, option and listener, shrinks the
 * "Anchor" child to 0.8 scale and registers the dialog with the dialog controller. OpenScreen
 * scales the anchor to 1 and fades the targets in; the first target's tween completion triggers
 * OnOpenScreen and then the tutorial checks. CloseScreen scales the anchor back to 0.8, then
 * reports to the dialog controller and passes _listenerResultMessage to the listener. CreateScreen
 * must run before OpenScreen or CloseScreen, because both tween the anchor it caches.
 */
using UnityEngine;

namespace EVVELIA
{
	public class DialogBase : MonoBehaviour
	{
		public GameObject[]		_targetgo;							//!<	フェードするターゲット
		protected DialogAction	_listener;							//!<	コールバック
		protected bool 			_isInitialize;						//!<	イニシャライズ済のフラグ
		protected int			_dialogUniqueId;					//!<	DialogControllerで一意になるID
		protected object		_optionValue;						//!<	生成時に引数で設定される値
		
		private GameObject		_goAnchor;							//!<	キャッシュ用
		
		protected Transform		_contentsRoot;						//!<	キャッシュ用

		public float			FRAME_OPEN = 0.1f;							//!<	拡大的な汎用じゃね？
		public const float		FRAME_CLOSE = 0.1f;							//!<	縮小開始時間
		private readonly float 	_startSize = 0.8f;
		protected string		_listenerResultMessage = "OnCloseScreen";
		
		public int uniqueId { get { return _dialogUniqueId; } }

		public Transform contentsRoot
		{
			// On first access this caches the object's own transform unless a subclass has already
			// set _contentsRoot.
			get{
				if( _contentsRoot != null ){
					return _contentsRoot;
				}
				else{
					_contentsRoot = this.transform;
					return _contentsRoot;
				}
			}
		}

		// 生成s
		public virtual void CreateScreen( int id, DialogAction listener, object option )
		{
			_optionValue = option;
				
			_dialogUniqueId = id;

			// Close時に結果通知の必要がある場合のみ生成
			if( listener != null ){
				_listener = listener;
			}
				
			// Find returns null when there is no direct child named Anchor, and reading
			// .gameObject then throws.
			_goAnchor = gameObject.transform.Find( "Anchor" ).gameObject;
			_goAnchor.transform.localScale = new Vector3( _startSize, _startSize, _startSize );

			RootController.root.dialogController.OnCreateScreen( gameObject );
		}
		
		// 開く
		public virtual void OpenScreen()
		{
			if(_targetgo == null ){
				Debug.Log("DialogBase.OpenScreen( _targetgo == null )");
				return;
			}
			TweenScale.Begin( _goAnchor, FRAME_OPEN, Vector3.one );

			bool isFirst = false;
			// The loop stops at the first null entry, so later targets never fade. If the array is
			// empty or starts with null, no tween gets the callback and OnOpenScreen never runs.
			for( int i = 0; i < _targetgo.Length; i++ ){
				if( _targetgo[i] == null ){
					break;
				}

				// Snapping alpha to 0 first makes every fade start fully transparent, even if the
				// target was already visible.
				TweenAlpha.Begin( _targetgo[i], 0.0f, 0.0f );
				TweenAlpha tw = TweenAlpha.Begin( _targetgo[i], FRAME_OPEN, 1.0f );
				tw.method = UITweener.Method.EaseOut; 
				
				// コールバックは一回のみ受理
				if( isFirst == false ){
					isFirst = true;
					VGEventDelegate.Set( tw.onFinished, delegate() {
						OnOpenScreen();
					} );
				}
			}
		}
		
		// 開始
		protected virtual void OnOpenScreen()
		{
			RootController.root.dialogController.OnOpenScreen( gameObject );

			FinishOpenScreen();
		}
		
		protected virtual void FinishOpenScreen()
		{
			RootController.root.tutorialController.UpdateScreen( SCREEN_ID.SCREEN_NULL, this.name );
			RootController.root.tutorialController.CheckSpotTutorial(SCREEN_ID.SCREEN_NULL, this.name, string.Empty);
		}
		
		// 更新
		public virtual void UpdateScreen()
		{
		}
		
		// 閉じる
		public virtual void CloseScreen()
		{
			Vector3 size = new Vector3( _startSize, _startSize, _startSize );
			TweenScale tw = TweenScale.Begin( _goAnchor, FRAME_CLOSE, size );
			VGEventDelegate.Set( tw.onFinished, delegate() {
				OnCloseScreen();
			} );
		}

		/// <summary>
		/// Same shrink as CloseScreen, but the screen switch happens only after the close has been
		/// reported.
		/// </summary>
		public virtual void CloseScreen( SCREEN_ID nextScreen )
		{
			Vector3 size = new Vector3( _startSize, _startSize, _startSize );
			TweenScale tw = TweenScale.Begin( _goAnchor, FRAME_CLOSE, size );
			VGEventDelegate.Set( tw.onFinished, delegate() {
				OnCloseScreen();
				RootController.root.screenController.SetScreen( nextScreen );
			} );
		}
		
		// 終了
		protected virtual void OnCloseScreen(){
			RootController.root.dialogController.OnCloseScreen( gameObject );
			
			if( _listener != null ){
				_listener( gameObject, _listenerResultMessage );
			}
		}
		
		// アルファ設定
		public void SetActivePanel( bool active ){
			// Only UIPanel alphas change, and entries after the first null are skipped, as in
			// OpenScreen.
			float alpha = (active) ? 1.0f : 0.0f;
			
			if( _targetgo != null ){
				for( int i = 0; i < _targetgo.Length; i++ ){
					if( _targetgo[i] == null ){
						break;
					}
					
					UIPanel up = _targetgo[i].GetComponent<UIPanel>();
					if( up != null ){
						up.alpha = alpha;
					}
				}
			}
		}

		// クリックの受付可不可
		public virtual void EnableInput( bool enabled ) {
			EnableInputChildren( gameObject, enabled );
		}
		protected virtual void ButtonClicked( string buttonname ) {
		}
		/// <summary>
		/// Recurses depth-first through every descendant, including inactive children, switching
		/// each collider it finds.
		/// </summary>
		protected void EnableInputChildren( GameObject go, bool enabled ) {
			Collider collider = go.GetComponent<Collider>();
			
			if( collider != null ) {
				collider.enabled = enabled;
			}
			
			for( int i = 0; i < go.transform.childCount; ++i ) {
				Transform child = go.transform.GetChild( i );
				GameObject trans = child.gameObject;
				EnableInputChildren( trans, enabled );
			}
		}

		// depthを渡された数値で検索、最大値を返却
		protected int RedepthOffsetChildren( GameObject go, int depthOffset, int currentMax ) {
			int newdepth;
			UIPanel panel = go.GetComponent<UIPanel>();
			if( panel != null ) {
				newdepth = panel.depth = panel.depth + depthOffset;
				if( newdepth > currentMax ) currentMax = newdepth;
			}

			for( int i = 0; i < go.transform.childCount; ++i ) {
				Transform child = go.transform.GetChild( i );
				GameObject trans = child.gameObject;
				currentMax = RedepthOffsetChildren( trans, depthOffset, currentMax );
			}

			return currentMax;
		}
		public virtual int RedepthOffset( int depthOffset ) {
			// Seeding with depthOffset and adding 1 gives the next free depth. With offset 10 and
			// panels at depths 0 and 3, the panels become 10 and 13 and 14 is returned. With no
			// panels, 11 is returned.
			return RedepthOffsetChildren( gameObject, depthOffset, depthOffset ) + 1;
		}
	}
}

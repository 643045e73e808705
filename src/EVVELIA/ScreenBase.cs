/*
 * Base for screens built on an object with child cameras. InitializeScreen disables the cameras
 * and resets slide-in data; CreateScreen enables them, offsets registered slide-in objects by
 * their _moveX and notifies the screen controller. OnOpenScreen fades in _viewobjects, then either
 * reports the open as finished or runs a coroutine that slides each line of objects back into
 * place, one line per frame. Further helpers toggle input colliders, offset UIPanel depths across
 * the hierarchy, and show or hide menu items by their world height.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace EVVELIA
{
	public class ScreenBase : MonoBehaviour
	{
		/// <summary>
		/// World-space y range outside which menu items other than the two extremes are hidden.
		/// </summary>
		const float MENU_VIEW_TOP = -1.2f;
		const float MENU_VIEW_BOTTOM = 1.2f;

		protected class SlideInObject
		{
			public GameObject _go;
			public float _moveX;

			public SlideInObject( GameObject go, float moveX )
			{
				_go = go;
				_moveX = moveX;
			}
		}

		/// <summary>
		/// Outer list orders the lines, one line per frame. InitializeScreen replaces it, so
		/// entries must be added after that call and before CreateScreen offsets them.
		/// </summary>
		protected List< List< SlideInObject> > _slideInObjectAll;

		public GameObject[] _viewobjects;
		public GameObject _screenbasePanelBg;
		protected Transform _contentsRoot;

		/// <summary>
		/// On first use, this moves every child of the first child camera under a new screen-sized
		/// UIWidget attached to that camera, and it returns that cached transform on later calls.
		/// It requires a Camera among the children.
		/// </summary>
		public virtual Transform contentsRoot
		{
			get
			{
				if( _contentsRoot != null )
					return _contentsRoot;

				Camera cam = this.gameObject.GetComponentInChildren<Camera>();
				List<Transform> childTransforms = new List<Transform>();
				foreach( Transform t in cam.transform ){
					childTransforms.Add( t );
				}
	
				GameObject g = new GameObject( "GlueUIWidget" );
				_contentsRoot = g.transform;
				_contentsRoot.parent = cam.transform;
				
				UIWidget w = g.AddComponent<UIWidget>();
				
				_contentsRoot.localPosition = Vector3.zero;
				_contentsRoot.localEulerAngles = Vector3.zero;
				_contentsRoot.localScale = Vector3.one;
				w.SetDimensions( Screen.width, Screen.height );
				
				foreach( Transform t in childTransforms ){
					t.parent = _contentsRoot;
				}

				return _contentsRoot;
			}
		}

		protected bool _createdScreenFlag;
		private bool _isMenuVisible;
		private int _topmenuindex;
		private int _btmmenuindex;

		protected float SLIDE_MOVE_FRAME = 0.25f;

		bool _is1stSlideIn = true;

		protected void SetScrollView(UIScrollView panel)
		{
			if( _screenbasePanelBg != null  ){
				_screenbasePanelBg.GetComponent<UIDragScrollView>().scrollView = panel;
			}
		}
		
		public virtual void InitializeScreen()
		{
			_createdScreenFlag = false;

			SetCameraEnabled( false );

			_slideInObjectAll = new List< List< SlideInObject> >();
		}

		/// <summary>
		/// InitSlideInObject runs after the cameras are enabled and before the screen controller is
		/// notified, so objects are already offset when the open starts.
		/// </summary>
		public virtual void CreateScreen()
		{
			SetCameraEnabled( true );

			_createdScreenFlag = true;

			InitSlideInObject();

			RootController.root.screenController.OnCreateScreen();
		}

		public virtual void StartMoveList()
		{
			return;
		}

		/// <summary>
		/// 画面が開き始めた
		/// </summary>
		public virtual void OnOpenScreen()
		{
			// ビューを表示させる
			if (_viewobjects != null && _viewobjects.Length > 0) {
				// Each view is made transparent immediately, then faded to full over 0.2 seconds.
				for(int i=0; i<_viewobjects.Length; i++) 
				{
					TweenAlpha.Begin(_viewobjects[i], 0f, 0f);
					TweenAlpha.Begin(_viewobjects[i], 0.2f, 1f);
				}
			}

			if( _slideInObjectAll == null || _slideInObjectAll.Count == 0 )
			{
				RootController.root.screenController.FinishOpenScreen();
			}
			else
			{
				// The string form lets a repeat open stop a slide-in that is still running before
				// starting it again.
				StopCoroutine("ScreenBaseSlideIn");
				StartCoroutine("ScreenBaseSlideIn");
			}
		}

		IEnumerator ScreenBaseSlideIn()
		{
			// Every open after the first wraps the slide in SetScreenMask2nd on and off instead of
			// reporting FinishOpenScreen.
			if( _is1stSlideIn == false )
				RootController.root.screenController.SetScreenMask2nd( true, false );

			yield return new WaitForSeconds( 0.1f );
			RootController.root.soundController.PlaySE( 5, false, 1.0f );

			foreach( List<SlideInObject> slideline in _slideInObjectAll )
			{
				foreach( SlideInObject slideone in slideline )
				{
					GameObject targetgo = slideone._go;
					if( targetgo.activeSelf == false )
						targetgo.SetActive(true);
					Vector3 positionFrom = targetgo.transform.localPosition;
					float movex = slideone._moveX;
					// Subtracting _moveX reverses the offset added in InitSlideInObject; e.g. rest
					// x 0 with _moveX 320 moves from 320 back to 0.
					Vector3 positionTo = new Vector3( positionFrom.x - movex, positionFrom.y, positionFrom.z );
					TweenPosition twp = TweenPosition.Begin( targetgo, SLIDE_MOVE_FRAME, positionTo);
					twp.method = UITweener.Method.EaseOut;
				}
				yield return null;
			}

			yield return new WaitForSeconds( SLIDE_MOVE_FRAME );

			foreach( List<SlideInObject> slideline in _slideInObjectAll )
			{
				foreach( SlideInObject slideone in slideline )
				{
					Destroy( slideone._go.GetComponent<TweenPosition>() );
				}
			}

			if( _is1stSlideIn )
			{
				_is1stSlideIn = false;

				RootController.root.screenController.FinishOpenScreen();
			}
			else
			{
				RootController.root.screenController.SetScreenMask2nd( false, false );
			}
		}

		/// <summary>
		/// ビュー表示アニメーションが終わった
		/// </summary>
		public virtual void OnFinishScreen()
		{
			Debug.Log("OnFinishScreen");
		}

		/// <summary>
		/// 戻ってきた
		/// </summary>
		public virtual void OnPopScreen()
		{
		}

		public virtual void ReleasePopScreen()
		{
		}

		/// <summary>
		/// 画面が下がり始めた
		/// </summary>
		public virtual void BackUpScreen()
		{
		}

		/// <summary>
		/// 画面閉じ始めた
		/// </summary>
		public virtual void OnCloseScreen()
		{
		}

		/// <summary>
		/// Only direct children are checked, so deeper cameras keep their state.
		/// </summary>
		public void SetCameraEnabled( bool enabled )
		{
			for( int i = 0, imax = this.transform.childCount; i < imax; i++ )
			{
				Transform childT = this.transform.GetChild( i );
				if( childT == null )
					continue;
				Camera cam = childT.gameObject.GetComponent<Camera>();
				if( cam == null )
					continue;
				
				cam.enabled = enabled;
			}
		}

		/// <summary>
		/// Walks the whole hierarchy recursively, toggling every Collider it finds.
		/// </summary>
		protected void EnableInputChildren( GameObject go, bool enabled )
		{
			Collider boxCol = go.GetComponent<Collider>();
			if( boxCol != null )
				boxCol.enabled = enabled;
			
			for( int i = 0; i < go.transform.childCount; i++ )
			{
				Transform childt = go.transform.GetChild( i );
				GameObject obj = childt.gameObject;
				EnableInputChildren( obj, enabled );
			}
		}

		public virtual void EnableInput( bool enabled )
		{
			EnableInputChildren( this.gameObject, enabled );
		}
		
		/// <summary>
		/// Adds depthOffset to every UIPanel at or below go and returns the largest resulting
		/// depth, or currentMax if none exceeds it.
		/// </summary>
		protected int RedepthOffsetChildren( GameObject go, int depthOffset, int currentMax )
		{
			UIPanel uiPanel = go.GetComponent<UIPanel>();
			if( uiPanel != null )
			{
				int currentdepth = uiPanel.depth;
				int expectedDepth = currentdepth + depthOffset;
				
				uiPanel.depth = expectedDepth;
				
				if( expectedDepth > currentMax )
					currentMax = expectedDepth;
			}
			
			for( int i = 0; i < go.transform.childCount; i++ )
			{
				Transform childt = go.transform.GetChild( i );
				GameObject obj = childt.gameObject;
				currentMax = RedepthOffsetChildren( obj, depthOffset, currentMax );
			}
			
			return currentMax;
		}
		
		public virtual int RedepthOffset( int depthOffset )
		{
			// Seeding the maximum with depthOffset means panels at depths 1 and 3 with offset 10
			// become 11 and 13 and the call returns 14; a screen with no panels returns 11.
			int result = RedepthOffsetChildren( this.gameObject, depthOffset, depthOffset );
			
			return result + 1;
		}

		/// <summary>
		/// Tween duration 0 puts each object at rest x plus _moveX immediately, the point
		/// ScreenBaseSlideIn later moves it back from.
		/// </summary>
		protected virtual void InitSlideInObject()
		{
			if( _slideInObjectAll.Count > 0 )
			{
				foreach( List<SlideInObject> slideline in _slideInObjectAll )
				{
					foreach( SlideInObject slideone in slideline )
					{
						GameObject targetgo = slideone._go;
						Vector3 positionFrom = targetgo.transform.localPosition;
						Vector3 positionTo = new Vector3( positionFrom.x + slideone._moveX, positionFrom.y, positionFrom.z );
						TweenPosition twp = TweenPosition.Begin( targetgo, 0.0f, positionTo );
					}
				}
			}
		}

		/// <summary>
		/// Starting from sentinels of 999 and -999, picks the non-null menu with the lowest world y
		/// as the top index and the highest as the bottom; e.g. y 0.5, -2, 3 give top 1 and bottom
		/// 2. With no non-null menus both stay -1.
		/// </summary>
		public void InitializeMenuVisible( GameObject[] menus )
		{
			_isMenuVisible = true;

			float topmenu_x = 999.0f;
			float topmenu_y = 999.0f;
			int topmenuindex = -1;
			float btmmenu_x = -999.0f;
			float btmmenu_y = -999.0f;
			int btmmenuindex = -1;
			int loopMax = menus.Length;
			for( int i = 0; i < loopMax; i++ )
			{
				if( menus[i] == null )
					continue;

				Vector3 thisPos = menus[i].transform.position;
				if( thisPos.y < topmenu_y )
				{
					topmenu_x = thisPos.x;
					topmenu_y = thisPos.y;
					topmenuindex = i;
				}
				if( thisPos.y > btmmenu_y )
				{
					btmmenu_x = thisPos.x;
					btmmenu_y = thisPos.y;
					btmmenuindex = i;
				}
			}

			_topmenuindex = topmenuindex;
			_btmmenuindex = btmmenuindex;
		}

		public void ResetMenuVisible()
		{
			_isMenuVisible = false;
			_topmenuindex = 0;
			_btmmenuindex = 0;
		}

		public void UpdateMenuVisible( GameObject[] menus )
		{
			// The scan runs once, until ResetMenuVisible clears the flag.
			if( _isMenuVisible == false )
				InitializeMenuVisible( menus );

			// Equal indices, as with a single menu or none, leave every menu as it is.
			if( _topmenuindex == _btmmenuindex )
				return;

			int loopMax = menus.Length;
			for( int i = 0; i < loopMax; i++ )
			{
				SetMenuVisible( i, menus[i] );
			}
		}

		public void SetMenuVisible( int menuindex, GameObject menugo )
		{
			if( menugo == null )
				return;

			// The two extreme menus are made active regardless of position.
			if( menuindex == _topmenuindex || menuindex == _btmmenuindex )
			{
				if( menugo.activeSelf == false )
					menugo.SetActive( true );
				return;
			}

			if( menugo.transform.position.y < MENU_VIEW_TOP ||
			   MENU_VIEW_BOTTOM < menugo.transform.position.y )
			{
				if( menugo.activeSelf )
					menugo.SetActive( false );
			}
			else
			{
				if( menugo.activeSelf == false )
					menugo.SetActive( true );
			}
		}
	}
}

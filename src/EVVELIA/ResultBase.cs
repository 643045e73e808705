/*
 * Plays a timed entrance for a result screen. Each PartsAction records a GameObject's rest state
 * and an offset start state, then hides the object. Once _resultstart is true, Update drives
 * UpdateView each frame, which passes the seconds elapsed since the first such frame to every
 * action's Play. When every action reports played, the sequence is marked finished and
 * _moveEndListener is told. ResultSkip ends the sequence at once by snapping every action to rest.
 */
using UnityEngine;
using System.Collections.Generic;

namespace EVVELIA
{
	public class ResultBase : ScreenBase
	{
		// PartsAction arguments: frames slide in from OFFSET_X at full scale from transparent, and
		// texts zoom in from TEXTDEPTH times their size.
		protected const float OFFSET_X = 320;
		protected const float FRAMEDEPTH = 1;
		protected const float FRAMEALPHA = 0;
		protected const float TEXTDEPTH = 2;

		/// <summary>
		/// One animated part; index 0 of each array is the rest state and index 1 is the start
		/// state.
		/// </summary>
		protected class PartsAction
		{
			public float _starttime;
			public float _frame;
			public GameObject _go;
			public Vector3[] _position;
			public Vector3[] _scale;
			public float[] _alpha;
			public bool _played;

			/// <summary>
			/// Takes the rest state from the object's current transform before hiding it, so the
			/// object must already be placed where it should end.
			/// </summary>
			public PartsAction( float starttime, float frame, GameObject go,
			                   float moveX, float moveY, float scale, float alpha )
			{
				_starttime = starttime;
				_frame = frame;
				_go = go;

				_position = new Vector3[2];
				_position[0] = new Vector3( _go.transform.localPosition.x, _go.transform.localPosition.y, _go.transform.localPosition.z );
				_position[1] = new Vector3( _go.transform.localPosition.x + moveX, _go.transform.localPosition.y + moveY, _go.transform.localPosition.z );

				_scale = new Vector3[2];
				_scale[0] = new Vector3( _go.transform.localScale.x, _go.transform.localScale.y, _go.transform.localScale.z );
				_scale[1] = new Vector3( scale, scale, 1.0f );

				_alpha = new float[2];
				_alpha[0] = 1.0f;
				_alpha[1] = alpha;

				_played = false;
				_go.SetActive( false );
			}

			public void Play( float nowtime )
			{
				if( _played )
					return;

				if( _starttime > nowtime )
					return;

				// If the start window has already passed, e.g. starttime 0.5, frame 0.3 and
				// nowtime 0.9, the part jumps straight to rest instead of animating.
				if( _starttime + _frame < nowtime )
				{
					Skip();
					return;
				}

				_played = true;
				_go.SetActive( true );

				// Each tween runs from the start state to the rest state; with OFFSET_X as moveX,
				// a part at x 0 eases in from x 320.
				TweenPosition tp = TweenPosition.Begin( _go, _frame, _position[0] );
				tp.from = _position[1];
				tp.method = UITweener.Method.EaseOut;

				TweenScale ts = TweenScale.Begin( _go, _frame, _scale[0] );
				ts.from = _scale[1];

				TweenAlpha ta = TweenAlpha.Begin( _go, _frame, _alpha[0] );
				ta.from = _alpha[1];
			}

			public void Skip()
			{
				_played = true;
				_go.SetActive( true );
				TweenPosition.Begin( _go, _frame, _position[0] );
				TweenScale.Begin( _go, _frame, _scale[0] );
				TweenAlpha.Begin( _go, _frame, _alpha[0] );
			}
		}

		protected bool _resultstart;
		protected bool _resultfinish;
		protected float _resultstarttime;
		protected List<PartsAction> _partsaction = new List<PartsAction>();

		protected System.Action<string> _moveEndListener;

		void Update()
		{
			UpdateView();
		}
		
		protected void UpdateView()
		{
			if( _resultstart == false )
				return;

			if( _resultfinish )
				return;

			// Zero means unset, so the clock starts on the first frame after _resultstart becomes
			// true.
			if( _resultstarttime == 0 )
				_resultstarttime = Time.time;

			float timelength = Time.time - _resultstarttime;

			int actionLength = _partsaction.Count;

			// アニメーション開始
			for( int i = 0; i < actionLength; i++ )
				_partsaction[i].Play( timelength );

			// アニメーション終了チェック
			int actioncount = 0;
			for( int i = 0; i < actionLength; i++ )
			{
				if( _partsaction[i]._played )
					actioncount++;
			}
			if( actioncount == actionLength )
			{
				_resultfinish = true;
				if(_moveEndListener != null) {
					_moveEndListener("move end");
				}
			}
		}

		/// <summary>
		/// Unlike the finish in UpdateView, this sets the finish flag without calling
		/// _moveEndListener.
		/// </summary>
		protected void ResultSkip()
		{
			if( _resultfinish )
				return;
			
			_resultfinish = true;
			int actionLength = _partsaction.Count;
			for( int i = 0; i < actionLength; i++ )
				_partsaction[i].Skip();
		}
	}
}

/*
 * Slides the cover down out of view, or back to the origin, with an ease-out tween. While the
 * tween runs, the cover sprite shakes sideways each frame, and it returns to x 0 when the tween
 * ends.
 */
using UnityEngine;

namespace DD
{
	public class CharaCover : MonoBehaviour
	{
		const float		_OPEN_COVER_POS	= -500;
		const float		_MOVE_TIME		= 0.5f;

		public GameObject	_goCoverSprite;

		public bool			_vibration;

		public CharaCover()
		{
		}

		public void	Open()
		{
			_vibration		= true;
			Vector3 pos		= new Vector3( 0, _OPEN_COVER_POS, 0 );
			TweenPosition tp= TweenPosition.Begin( gameObject, _MOVE_TIME, pos );
			tp.method		= UITweener.Method.EaseOut;
			VGEventDelegate.Set( tp.onFinished, () =>
				{
					_vibration				= false;
					_goCoverSprite.transform.localPosition		= new Vector3( 0, 220, 0 );
				}, true );
		}

		public void	Close( float time = _MOVE_TIME )
		{
			_vibration		= true;
			TweenPosition tp= TweenPosition.Begin( gameObject, time, Vector3.zero );
			tp.method		= UITweener.Method.EaseOut;
			VGEventDelegate.Set( tp.onFinished, () =>
				{
					_vibration				= false;
					_goCoverSprite.transform.localPosition		= new Vector3( 0, 220, 0 );
				}, true );
		}

		void	Update()
		{
			// The shake is ±10 on x at a fixed y of 220, the same y as the rest position.
			if ( _vibration )
			{
				_goCoverSprite.transform.localPosition	= new Vector3( Random.Range( -10.0f, 10.0f ), 220,
											0 );
			}
		}
	}
}

using UnityEngine;

namespace DD
{
	/// <summary>
	/// One sprite-frame effect on a UI2DSprite: tint, scale and depth are applied every frame, the
	/// frames run at _fps times _speed, looping or once. A single run calls
	/// _singleShotDidFinished when its last frame is over and, with _autoDestroy, removes the
	/// effect. Play starts on the first Update, so the spawner sets the fields first.
	/// </summary>
	public class UI2DSpriteAnimation : MonoBehaviour
	{
		public delegate void ActionDoneCallback();

		public Sprite[] _frames;
		public UI2DSprite _sprite;

		public Color _color = Color.white;
		public float _size = 1.0f;
		public int _fps = 30;
		public bool _loop = false;
		public bool _autoDestroy = false;
		/// <summary> 0 keeps the depth of the prefab.</summary>
		public int _depth = 0;
		/// <summary> Playback rate (the arena speeds effects up).</summary>
		public float _speed = 1.0f;

		public ActionDoneCallback _singleShotDidFinished;

		private float _time;
		private bool _finished;

		void Awake()
		{
			if( _sprite == null )
			{
				_sprite = GetComponent<UI2DSprite>();
			}
		}

		void Update()
		{
			if( _finished )
			{
				return;
			}

			ApplyLook();

			int count = ( _frames != null ) ? _frames.Length : 0;
			_time += Time.deltaTime * _speed;
			int frame = Mathf.FloorToInt( _time * _fps );

			if( frame >= count )
			{
				if( _loop && count > 0 )
				{
					frame %= count;
				}
				else
				{
					Finish();
					return;
				}
			}
			if( _sprite != null && count > 0 )
			{
				_sprite.sprite2D = _frames[frame];
			}
		}

		public void DestroyOwn()
		{
			_finished = true;
			Destroy( gameObject );
		}

		private void ApplyLook()
		{
			transform.localScale = new Vector3( _size, _size, 1.0f );
			if( _sprite == null )
			{
				return;
			}
			// The alpha is left to the sprite, since callers fade it with tweens.
			_sprite.color = new Color( _color.r, _color.g, _color.b, _sprite.alpha );
			if( _depth != 0 )
			{
				_sprite.depth = _depth;
			}
		}

		private void Finish()
		{
			_finished = true;
			if( _singleShotDidFinished != null )
			{
				_singleShotDidFinished();
			}
			if( _autoDestroy )
			{
				Destroy( gameObject );
			}
		}
	}
}

using UnityEngine;
using System.Collections;

namespace DD
{
	/// <summary>
	/// The hint shown after the player has idled in the maze: the guide moves along the swipe (or tap) that the
	/// player can do next, over and over, until NotUse is called.
	/// </summary>
	public class TouchGuide : MonoBehaviour
	{
		public enum TYPE
		{
			FORWARD,
			LEFT_RIGHT,
			LEFT,
			RIGHT,
			U_TURN,
		}

		private const int		_STROKE_FRAMES	= 30;
		private const int		_REST_FRAMES	= 15;
		private const float		_STROKE_LENGTH	= 80f;
		private const float		_TAP_LENGTH		= 20f;

		private TYPE		_type;
		private bool		_isPlaying;
		private Vector3		_basePos;

		/// <summary>
		/// Called every frame while the player idles; only a new type restarts the animation.
		/// </summary>
		public void SetTouchGuide(TYPE type)
		{
			if (this._isPlaying && this._type == type) {
				return;
			}
			NotUse();
			this._type = type;
			this._isPlaying = true;
			this._basePos = this.transform.localPosition;
			StartCoroutine("PlayGuide");
		}

		public void NotUse()
		{
			if (!this._isPlaying) {
				return;
			}
			StopCoroutine("PlayGuide");
			this._isPlaying = false;
			this.transform.localPosition = this._basePos;
		}

		private IEnumerator PlayGuide()
		{
			bool toLeft = true;
			while (true) {
				Vector3 from = Vector3.zero;
				Vector3 to = Vector3.zero;
				// A short swipe turns toward the side the finger moves to, and a swipe downward turns around.
				switch (this._type) {
				case TYPE.FORWARD:
					to = Vector3.up * _TAP_LENGTH;
					break;
				case TYPE.LEFT:
					from = Vector3.right * _STROKE_LENGTH;
					to = Vector3.left * _STROKE_LENGTH;
					break;
				case TYPE.RIGHT:
					from = Vector3.left * _STROKE_LENGTH;
					to = Vector3.right * _STROKE_LENGTH;
					break;
				case TYPE.LEFT_RIGHT:
					from = (toLeft ? Vector3.right : Vector3.left) * _STROKE_LENGTH;
					to = (toLeft ? Vector3.left : Vector3.right) * _STROKE_LENGTH;
					toLeft = !toLeft;
					break;
				case TYPE.U_TURN:
					from = Vector3.up * _STROKE_LENGTH;
					to = Vector3.down * _STROKE_LENGTH;
					break;
				}
				for (int i = 0; i <= _STROKE_FRAMES; i++) {
					this.transform.localPosition = this._basePos + from + (to - from) * ((float)i / _STROKE_FRAMES);
					yield return null;
				}
				this.transform.localPosition = this._basePos;
				for (int i = 0; i < _REST_FRAMES; i++) {
					yield return null;
				}
			}
		}
	}
}

using UnityEngine;
using System.Collections;

namespace DD
{
	/// <summary>
	/// Moves the player's view camera (a child of the maze camera) for dungeon objects: it closes in on the
	/// chest, spring or altar ahead before its dialog, backs out afterwards, and shakes on floor damage. Every
	/// move runs over frames and returns the camera to where it rested.
	/// </summary>
	public class PlayerCameraMove : MonoBehaviour
	{
		private const int		_ZOOM_FRAMES	= 10;
		private const float		_ZOOM_LENGTH	= 0.75f;
		private const float		_SHAKE_RANGE	= 0.05f;

		public GameObject		_goPlayerCamera;

		private bool			_isMoved;
		private Vector3			_restPosition;
		private Quaternion		_restRotation;
		private EventDelegate.Callback		_onZoomEnd;
		private System.Action<string>		_onZoomOutEnd;
		private float			_shakePower;
		private int				_shakeCountMax;

		private void KeepRest()
		{
			if (!this._isMoved) {
				this._restPosition = this._goPlayerCamera.transform.localPosition;
				this._restRotation = this._goPlayerCamera.transform.localRotation;
				this._isMoved = true;
			}
		}

		public void ZoomDungeonObject(EventDelegate.Callback onEnd)
		{
			KeepRest();
			this._onZoomEnd = onEnd;
			StartCoroutine("DoZoom");
		}

		private IEnumerator DoZoom()
		{
			Vector3 target = this._restPosition + Vector3.forward * _ZOOM_LENGTH;
			Vector3 from = this._goPlayerCamera.transform.localPosition;
			for (int i = 1; i <= _ZOOM_FRAMES; i++) {
				this._goPlayerCamera.transform.localPosition = from + (target - from) * ((float)i / _ZOOM_FRAMES);
				yield return null;
			}
			this._onZoomEnd();
		}

		public void ZoomOutDungeonObject(System.Action<string> onEnd)
		{
			KeepRest();
			this._onZoomOutEnd = onEnd;
			StartCoroutine("DoZoomOut");
		}

		private IEnumerator DoZoomOut()
		{
			Vector3 from = this._goPlayerCamera.transform.localPosition;
			for (int i = 1; i <= _ZOOM_FRAMES; i++) {
				this._goPlayerCamera.transform.localPosition = from + (this._restPosition - from) * ((float)i / _ZOOM_FRAMES);
				yield return null;
			}
			ResetPlayerCamera();
			this._onZoomOutEnd("ZoomOutEnd");
		}

		/// <summary>
		/// Puts the camera straight back where it rested (before the boss battle and after every move).
		/// </summary>
		public void ResetPlayerCamera()
		{
			StopCoroutine("DoShake");
			if (this._isMoved) {
				this._goPlayerCamera.transform.localPosition = this._restPosition;
				this._goPlayerCamera.transform.localRotation = this._restRotation;
				this._isMoved = false;
			}
		}

		/// <summary>
		/// Shakes for shakeCountMax frames; a power of 1 moves the camera up to _SHAKE_RANGE each way, fading out.
		/// </summary>
		public void ShakePlayerCamera(float shakePower, int shakeCountMax)
		{
			StopCoroutine("DoShake");
			KeepRest();
			this._shakePower = shakePower;
			this._shakeCountMax = shakeCountMax;
			StartCoroutine("DoShake");
		}

		private IEnumerator DoShake()
		{
			for (int i = 0; i < this._shakeCountMax; i++) {
				float range = _SHAKE_RANGE * this._shakePower * (this._shakeCountMax - i) / this._shakeCountMax;
				this._goPlayerCamera.transform.localPosition = this._restPosition + new Vector3(Random.Range(-range, range), Random.Range(-range, range), 0f);
				yield return null;
			}
			ResetPlayerCamera();
		}
	}
}

using UnityEngine;
using System.Collections;

namespace DD
{
	/// <summary>
	/// The "enemy encountered" effect on the cell ahead: the enemy marker swells toward the camera over a few
	/// frames, then the maze is told to switch to the battle stage. With no marker (a monster out of a chest or an
	/// altar) only the pause is played.
	/// </summary>
	public class EncountEnemy : MonoBehaviour
	{
		private const int		_ENCOUNT_FRAMES	= 20;
		private const float		_ZOOM_SCALE		= 2.0f;

		private GameObject					_target;
		private System.Action<EncountEnemy>	_onDone;

		public void DoEncount(GameObject cellObject, GameObject target, System.Action<EncountEnemy> onDone)
		{
			cellObject.SetActive(true);
			this._target = target;
			this._onDone = onDone;
			StartCoroutine("PlayEncount");
		}

		private IEnumerator PlayEncount()
		{
			Vector3 baseScale = Vector3.one;
			if (this._target != null) {
				baseScale = this._target.transform.localScale;
			}
			for (int i = 1; i <= _ENCOUNT_FRAMES; i++) {
				if (this._target != null) {
					this._target.transform.localScale = baseScale * (1.0f + (_ZOOM_SCALE - 1.0f) * i / _ENCOUNT_FRAMES);
				}
				yield return null;
			}
			System.Action<EncountEnemy> done = this._onDone;
			this._onDone = null;
			this._target = null;
			done(this);
		}
	}
}

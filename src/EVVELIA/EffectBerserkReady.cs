/*
 * Turns the arrow by another -15 degrees around Z every frame, so its speed depends on the frame
 * rate. StartEffect resets the rotation and moves _goPos straight to startPos with a zero-length
 * tween.
 */
using UnityEngine;

namespace EVVELIA
{
	public class EffectBerserkReady : MonoBehaviour
	{
		public GameObject _goPos;
		public GameObject _goArrow;

		private float _arrowAngleZ;

		void Update()
		{
			_arrowAngleZ -= 15;
			_goArrow.transform.localRotation = Quaternion.Euler( 0, 0, _arrowAngleZ );
		}

		public void StartEffect( Vector3 startPos )
		{
			_goArrow.transform.localRotation = (Quaternion.Euler(Vector3.zero));
			TweenPosition.Begin(_goPos, 0, startPos );

		}

	}
}

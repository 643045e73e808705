using UnityEngine;

namespace EVVELIA
{
	/// <summary>
	/// While enabled, springs the object's z rotation back to its rest angle, like NGUI's
	/// SpringPosition does for positions.
	/// </summary>
	public class dd_SpringRotation : MonoBehaviour
	{
		public float _target = 0f;
		public float _strength = 8f;

		void Update()
		{
			float z = transform.localEulerAngles.z;
			float delta = _target - z;
			// Turn the short way round: 330 springs up to 360, not down to 0.
			while( delta > 180f ) delta -= 360f;
			while( delta < -180f ) delta += 360f;

			if( Mathf.Abs( delta ) < 0.01f )
			{
				transform.localEulerAngles = new Vector3( 0f, 0f, _target );
				return;
			}

			float rate = Mathf.Min( 1f, _strength * Time.deltaTime );
			transform.localEulerAngles = new Vector3( 0f, 0f, z + delta * rate );
		}
	}
}

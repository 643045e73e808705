/*
 * On start, widens the attached camera's field of view from 60 to 70 degrees as height/width grows
 * from 1.5 to 1.78; a 1920x1080 portrait screen gives about 70.
 */
using UnityEngine;

public class MapViewCamera : MonoBehaviour {
	public static float _SCREEN_RATIO = 0;

	private void Start() {
		UnityEngine.Camera cam = gameObject.GetComponent<UnityEngine.Camera>();

		float r = (float)UnityEngine.Screen.height / (float)UnityEngine.Screen.width;
		float min = 1.5f;
		float max = 1.78f;
		if( r < min ) r = min;
		else if( r > max ) r = max;
		_SCREEN_RATIO = ( r - min ) / ( max - min );

		cam.fieldOfView = 60f + 10f * _SCREEN_RATIO;
	}
}

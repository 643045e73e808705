// Stand-in for the Unity engine: Camera (holds its settings; screen-to-world points of a perspective or an orthographic
// camera; nothing is drawn).
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float depth;
		public int cullingMask = -1;
		public bool orthographic;
		// Half the height of the view of an orthographic camera, in world units.
		public float orthographicSize = 5f;

		// The point at distance position.z in front of the camera, under the screen point (x, y).
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float aspect = Screen.height == 0 ? 1f : (float)Screen.width / Screen.height;
			float halfHeight = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * position.z;
			float vx = Screen.width == 0 ? 0.5f : position.x / Screen.width;
			float vy = Screen.height == 0 ? 0.5f : position.y / Screen.height;
			Vector3 local = new Vector3((vx * 2f - 1f) * halfHeight * aspect, (vy * 2f - 1f) * halfHeight, position.z);
			return transform.position + transform.rotation * local;
		}
	}
}

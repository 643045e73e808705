// Stand-in for the Unity engine: Input (no device: nothing is pressed and no touch happens; mousePosition holds what is set).
namespace UnityEngine
{
	public static class Input
	{
		public static Vector3 mousePosition = Vector3.zero;
		public static bool multiTouchEnabled = true;

		public static Touch[] touches { get { return new Touch[0]; } }

		public static bool GetButton(string buttonName) { return false; }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetKeyDown(string name) { return false; }
	}

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}
}

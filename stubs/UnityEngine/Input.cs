// Stand-in for the Unity engine: Input (no device: nothing is pressed and no touch happens).
namespace UnityEngine
{
	public static class Input
	{
		public static Vector3 mousePosition = Vector3.zero;
		public static bool multiTouchEnabled = true;
		public static bool simulateMouseWithTouches = true;
		public static bool imeIsSelected;
		public static string compositionString = "";
		public static Vector2 compositionCursorPos;
		public static IMECompositionMode imeCompositionMode;
		public static Vector3 acceleration = Vector3.zero;
		public static DeviceOrientation deviceOrientation = DeviceOrientation.Portrait;

		public static Touch[] touches { get { return new Touch[0]; } }
		public static int touchCount { get { return 0; } }
		public static bool anyKey { get { return false; } }
		public static bool anyKeyDown { get { return false; } }
		public static string inputString { get { return ""; } }
		public static bool mousePresent { get { return false; } }
		public static Gyroscope gyro { get { return _gyro; } }
		static readonly Gyroscope _gyro = new Gyroscope();

		public static Touch GetTouch(int index) { throw new System.IndexOutOfRangeException("Index out of bounds."); }
		public static bool GetButton(string buttonName) { return false; }
		public static bool GetButtonDown(string buttonName) { return false; }
		public static bool GetButtonUp(string buttonName) { return false; }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetKey(string name) { return false; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetKeyDown(string name) { return false; }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static bool GetKeyUp(string name) { return false; }
		public static float GetAxis(string axisName) { return 0f; }
		public static float GetAxisRaw(string axisName) { return 0f; }
		public static void ResetInputAxes() { }
	}

	public sealed class Gyroscope
	{
		public bool enabled;
		public Vector3 rotationRate;
		public Quaternion attitude = Quaternion.identity;
		public Vector3 gravity;
		public Vector3 userAcceleration;
		public float updateInterval;
	}

	public enum IMECompositionMode
	{
		Auto = 0,
		On = 1,
		Off = 2
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
	}
}

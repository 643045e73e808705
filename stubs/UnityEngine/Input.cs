// Stand-in for the Unity engine: Input. No device is here: the pointer (mouse button 0, the buttons "Fire1" and
// "Jump") and the keys are what the start sets through SetPointer and SetKey, as a touch screen would.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		public static Vector3 mousePosition = Vector3.zero;
		public static bool multiTouchEnabled = true;

		static bool _pointer;
		static int _pointerDownFrame = -1;
		static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>();

		public static Touch[] touches { get { return new Touch[0]; } }

		// Holds (true) or lets go of (false) the pointer at a screen position, from the next frame on.
		public static void SetPointer(bool down, Vector3 position)
		{
			if (down && !_pointer) _pointerDownFrame = EngineLoop._frameCount + 1;
			_pointer = down;
			mousePosition = position;
		}

		// Holds or lets go of a key.
		public static void SetKey(KeyCode key, bool down)
		{
			if (down) _keys.Add(key);
			else _keys.Remove(key);
		}

		public static bool GetButton(string buttonName) { return _pointer && (buttonName == "Fire1" || buttonName == "Jump"); }
		public static bool GetMouseButton(int button) { return _pointer && button == 0; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && _pointer && _pointerDownFrame == EngineLoop._frameCount; }
		public static bool GetKey(KeyCode key) { return _keys.Contains(key); }
		public static bool GetKeyDown(string name) { return name == "mouse 0" && GetMouseButtonDown(0); }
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

// Stand-in for the Unity engine: the immediate-mode GUI and GUIText (nothing is drawn or clicked; OnGUI is not called).
namespace UnityEngine
{
	public static class GUI
	{
		public static Color color = Color.white;
		public static bool enabled = true;
		public static int depth;

		public static bool Button(Rect position, string text) { return false; }
		public static void Label(Rect position, string text) { }
		public static void Box(Rect position, string text) { }
	}

	public sealed class GUIText : Behaviour
	{
		public string text = "";
		public Color color = Color.white;
		public int fontSize;
		public Vector2 pixelOffset;
	}
}

// Stand-in for the Unity engine: the immediate-mode GUI and GUIText (nothing is drawn or clicked; OnGUI is not called).
namespace UnityEngine
{
	public static class GUI
	{
		public static bool Button(Rect position, string text) { return false; }
	}

	public sealed class GUIText : Behaviour
	{
		public string text = "";
	}
}

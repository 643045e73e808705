// Stand-in for the Unity engine: KeyCode (the keys scripts name; Escape is Android's back button).
namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}
}

// Stand-in for the Unity engine: UnityEngine.UI, Unity's own UI kit (a file imports the namespace; only the base widget is here).
namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}
}

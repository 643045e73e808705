// Stand-in for the Unity engine: UnityEngine.UI, Unity's own UI kit. src/EVVELIA/nowloading.cs imports the namespace and uses none of it; this base widget only gives the namespace a type.
namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
	}
}

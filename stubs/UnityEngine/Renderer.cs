// Stand-in for the Unity engine: Renderer and MeshRenderer (hold their material; nothing is drawn).
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}

	public class MeshRenderer : Renderer { }
}

// Stand-in for the Unity engine: Collider and BoxCollider (hold their values; nothing collides).
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}
}

// Stand-in for the Unity engine: RaycastHit, the answer of a ray test.
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Collider collider;

		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}
}

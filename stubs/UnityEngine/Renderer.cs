// Stand-in for the Unity engine: Renderer and MeshRenderer (hold their material, made on first use as Unity gives
// every renderer one; nothing is drawn).
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		[SerializeField] Material m_Material;

		public Material material
		{
			get { if (m_Material == null) m_Material = new Material((Shader)null); return m_Material; }
			set { m_Material = value; }
		}
	}

	public class MeshRenderer : Renderer { }
}

// Stand-in for the Unity engine: LayerMask (the built-in layer names; user layers are "Layer N"... unless named here).
namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] _names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

		public static string LayerToName(int layer)
		{
			if (layer >= 0 && layer < _names.Length) return _names[layer];
			return "";
		}

		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < _names.Length; i++)
				if (_names[i] == layerName && layerName.Length > 0) return i;
			return -1;
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames)
			{
				int l = NameToLayer(n);
				if (l >= 0) mask |= 1 << l;
			}
			return mask;
		}
	}
}

// Stand-in for the Unity engine: LayerMask. Unity's built-in layers keep their numbers; a name the project's
// layer table would hold gets the next free user layer (8 to 31) the first time it is asked for.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly Dictionary<string, int> _layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
		};
		static int _nextUserLayer = 8;

		int m_Mask;

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

		public static int NameToLayer(string layerName)
		{
			lock (_layers)
			{
				int layer;
				if (_layers.TryGetValue(layerName, out layer)) return layer;
				if (string.IsNullOrEmpty(layerName) || _nextUserLayer > 31) return -1;
				_layers[layerName] = _nextUserLayer;
				return _nextUserLayer++;
			}
		}
	}
}

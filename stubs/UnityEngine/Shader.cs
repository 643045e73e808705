// Stand-in for the Unity engine: Shader, a named shader (Find always answers with one of that name).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> _shaders = new Dictionary<string, Shader>();

		public int renderQueue = 2000;
		public int maximumLOD = 600;

		public static Shader Find(string name)
		{
			lock (_shaders)
			{
				Shader s;
				if (!_shaders.TryGetValue(name, out s) || s == null)
				{
					s = new Shader();
					s.name = name;
					_shaders[name] = s;
				}
				return s;
			}
		}

		public bool isSupported { get { return true; } }

		public static int PropertyToID(string name) { return name.GetHashCode(); }
	}
}

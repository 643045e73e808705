// Stand-in for the Unity engine: Shader, a named shader (Find always answers, with one object per name).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> _shaders = new Dictionary<string, Shader>();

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
	}
}

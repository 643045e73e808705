// Stand-in for the Unity engine: Material, a shader with named properties (kept, not drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, object> _props = new Dictionary<string, object>();

		public Shader shader;
		public int renderQueue = -1;

		public Material(Shader shader)
		{
			this.shader = shader;
			if (shader != null) name = shader.name;
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			renderQueue = source.renderQueue;
			foreach (KeyValuePair<string, object> p in source._props) _props[p.Key] = p.Value;
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Color color
		{
			get
			{
				object v;
				// Unset, this gives white; Unity gives the shader's default.
				return _props.TryGetValue("_Color", out v) ? (Color)v : Color.white;
			}
			set { _props["_Color"] = value; }
		}

		public void SetTexture(string propertyName, Texture texture) { _props[propertyName] = texture; }

		Texture GetTexture(string propertyName)
		{
			object v;
			return _props.TryGetValue(propertyName, out v) ? v as Texture : null;
		}
	}
}

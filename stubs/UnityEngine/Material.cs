// Stand-in for the Unity engine: Material, a shader with named properties (kept, not drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, object> _props = new Dictionary<string, object>();

		public Shader shader;
		public int renderQueue = -1;
		public string[] shaderKeywords = new string[0];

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

		public Material(string contents) { }

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Vector2 mainTextureOffset
		{
			get { return GetTextureOffset("_MainTex"); }
			set { SetTextureOffset("_MainTex", value); }
		}

		public Vector2 mainTextureScale
		{
			get { return GetTextureScale("_MainTex"); }
			set { SetTextureScale("_MainTex", value); }
		}

		T Get<T>(string key, T fallback)
		{
			object v;
			return _props.TryGetValue(key, out v) && v is T ? (T)v : fallback;
		}

		public bool HasProperty(string propertyName) { return _props.ContainsKey(propertyName) || propertyName == "_MainTex" || propertyName == "_Color"; }
		public void SetTexture(string propertyName, Texture texture) { _props[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
		public void SetColor(string propertyName, Color color) { _props[propertyName] = color; }
		public Color GetColor(string propertyName) { return Get(propertyName, Color.white); }
		public void SetFloat(string propertyName, float value) { _props[propertyName] = value; }
		public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
		public void SetInt(string propertyName, int value) { _props[propertyName] = (float)value; }
		public int GetInt(string propertyName) { return (int)Get(propertyName, 0f); }
		public void SetVector(string propertyName, Vector4 vector) { _props[propertyName] = vector; }
		public Vector4 GetVector(string propertyName) { return Get(propertyName, Vector4.zero); }
		public void SetMatrix(string propertyName, Matrix4x4 matrix) { _props[propertyName] = matrix; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { _props[propertyName + "_ST_offset"] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { return Get(propertyName + "_ST_offset", Vector2.zero); }
		public void SetTextureScale(string propertyName, Vector2 scale) { _props[propertyName + "_ST_scale"] = scale; }
		public Vector2 GetTextureScale(string propertyName) { return Get(propertyName + "_ST_scale", Vector2.one); }
		public void EnableKeyword(string keyword) { }
		public void DisableKeyword(string keyword) { }
		public void CopyPropertiesFromMaterial(Material mat) { foreach (KeyValuePair<string, object> p in mat._props) _props[p.Key] = p.Value; }
		public bool SetPass(int pass) { return true; }
	}
}

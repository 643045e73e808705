// Stand-in for the Unity engine: prefab assets. A .prefab file (under Resources or in an AssetBundle) is a plain
// JSON object tree of this stand-in's own; Resources.Load gives an inactive template that is not in the scene, and
// Object.Instantiate copies it. Each object: "name" (default: the file name), "active" (default true), "layer"
// (a number or a layer name; default: the parent's), "pos" and "scale" ([x, y, z]), "components" ({ type name:
// { field: value } }) and "children" (objects). A type is named in full or by its bare name. A value is a number,
// string, bool, enum name, a layer mask as the names of its layers ("A, B"), [x, y(, z(, w))] for a vector or color, a list for an array or List, an object for a
// [Serializable] class, or for an object field a reference: a path inside the prefab ("" or "." the root,
// "A/B" from the root) or "res:path" for an asset loaded by Resources (another prefab, a texture, ...).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	internal static class PrefabLoader
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

		public static GameObject Load(string name, byte[] bytes)
		{
			JsonObject json = JsonNode.Parse(bytes).AsObject();
			List<Action> references = new List<Action>();
			GameObject root = Build(json, null, name, references);
			foreach (Action resolve in references) resolve();
			return root;
		}

		static GameObject Build(JsonObject json, GameObject parent, string defaultName, List<Action> references)
		{
			string name = json["name"] != null ? (string)json["name"] : defaultName;
			GameObject go = new GameObject(name, true);
			if (parent != null)
			{
				go.transform._parent = parent.transform;
				parent.transform._children.Add(go.transform);
				go.layer = parent.layer;
			}
			if (json["active"] != null) go._activeSelf = (bool)json["active"];
			JsonNode layer = json["layer"];
			if (layer != null) go.layer = layer.GetValueKind() == System.Text.Json.JsonValueKind.String ? LayerMask.NameToLayer((string)layer) : (int)layer;
			if (json["pos"] != null) go.transform._localPosition = (Vector3)ToValue(json["pos"], typeof(Vector3), null, null);
			if (json["scale"] != null) go.transform._localScale = (Vector3)ToValue(json["scale"], typeof(Vector3), null, null);
			JsonObject components = json["components"] as JsonObject;
			if (components != null)
				foreach (KeyValuePair<string, JsonNode> c in components)
				{
					Type type = FindType(c.Key);
					if (type == null || !typeof(Component).IsAssignableFrom(type))
						throw new ArgumentException("prefab " + name + ": no component type '" + c.Key + "'");
					Component comp = type == typeof(Transform) ? go.transform : EngineLoop.CreateComponent(type, go);
					if (c.Value is JsonObject fields)
						foreach (KeyValuePair<string, JsonNode> f in fields) SetField(comp, f.Key, f.Value, go, references);
				}
			JsonArray children = json["children"] as JsonArray;
			if (children != null)
				foreach (JsonNode child in children) Build(child.AsObject(), go, "GameObject", references);
			return go;
		}

		static void SetField(object target, string fieldName, JsonNode value, GameObject go, List<Action> references)
		{
			FieldInfo f = null;
			for (Type t = target.GetType(); t != null && f == null; t = t.BaseType)
				f = t.GetField(fieldName, Flags | BindingFlags.DeclaredOnly);
			if (f != null)
			{
				if (NeedsScene(f.FieldType)) references.Add(() => f.SetValue(target, ToValue(value, f.FieldType, Root(go), go)));
				else f.SetValue(target, ToValue(value, f.FieldType, null, go));
				return;
			}
			PropertyInfo p = target.GetType().GetProperty(fieldName, Flags);
			if (p == null || !p.CanWrite) throw new ArgumentException("prefab " + Root(go).name + ": " + target.GetType().Name + " has no field '" + fieldName + "'");
			if (NeedsScene(p.PropertyType)) references.Add(() => p.SetValue(target, ToValue(value, p.PropertyType, Root(go), go)));
			else p.SetValue(target, ToValue(value, p.PropertyType, null, go));
		}

		// Whether a value of the type holds references, which are set once the whole tree is built.
		static bool NeedsScene(Type t)
		{
			if (t.IsArray) return NeedsScene(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return NeedsScene(t.GetGenericArguments()[0]);
			return typeof(Object).IsAssignableFrom(t) || (t.IsClass && t != typeof(string));
		}

		static GameObject Root(GameObject go)
		{
			Transform t = go.transform;
			while (t._parent != null) t = t._parent;
			return t._gameObject;
		}

		static object ToValue(JsonNode node, Type type, GameObject root, GameObject owner)
		{
			if (node == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type == typeof(string)) return (string)node;
			if (type == typeof(bool)) return (bool)node;
			if (type.IsEnum)
				return node.GetValueKind() == System.Text.Json.JsonValueKind.String ? Enum.Parse(type, (string)node) : Enum.ToObject(type, (int)node);
			if ((type == typeof(int) || type == typeof(LayerMask)) && node.GetValueKind() == System.Text.Json.JsonValueKind.String)
			{
				int mask = 0;
				foreach (string layerName in ((string)node).Split(','))
					mask |= 1 << LayerMask.NameToLayer(layerName.Trim());
				return type == typeof(int) ? (object)mask : (LayerMask)mask;
			}
			if (type.IsPrimitive) return Convert.ChangeType(node.GetValue<double>(), type);
			if (type == typeof(LayerMask)) return (LayerMask)(int)node;
			if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Vector4) || type == typeof(Color) || type == typeof(Quaternion))
			{
				JsonArray a = node.AsArray();
				float[] v = new float[4];
				for (int i = 0; i < a.Count && i < 4; i++) v[i] = a[i].GetValue<float>();
				if (type == typeof(Vector2)) return new Vector2(v[0], v[1]);
				if (type == typeof(Vector3)) return new Vector3(v[0], v[1], v[2]);
				if (type == typeof(Vector4)) return new Vector4(v[0], v[1], v[2], v[3]);
				if (type == typeof(Quaternion)) return Quaternion.Euler(v[0], v[1], v[2]);
				return new Color(v[0], v[1], v[2], a.Count > 3 ? v[3] : 1f);
			}
			if (typeof(Object).IsAssignableFrom(type)) return Reference((string)node, type, root);
			if (type.IsArray)
			{
				JsonArray a = node.AsArray();
				Array array = Array.CreateInstance(type.GetElementType(), a.Count);
				for (int i = 0; i < a.Count; i++) array.SetValue(ToValue(a[i], type.GetElementType(), root, owner), i);
				return array;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (JsonNode item in node.AsArray()) list.Add(ToValue(item, type.GetGenericArguments()[0], root, owner));
				return list;
			}
			object result = Activator.CreateInstance(type, true);
			foreach (KeyValuePair<string, JsonNode> f in node.AsObject())
			{
				FieldInfo fi = type.GetField(f.Key, Flags);
				if (fi == null) throw new ArgumentException("prefab: " + type.Name + " has no field '" + f.Key + "'");
				fi.SetValue(result, ToValue(f.Value, fi.FieldType, root, owner));
			}
			return result;
		}

		// A path inside the prefab, or "res:path" for an asset; for a component type, that component of the object.
		static Object Reference(string path, Type type, GameObject root)
		{
			if (path == null) return null;
			if (path.StartsWith("res:")) return Resources.Load(path.Substring(4), type == typeof(Object) ? typeof(Object) : type);
			Transform t = root.transform;
			if (path != "" && path != ".")
			{
				t = t.Find(path);
				if (t == null) throw new ArgumentException("prefab " + root.name + ": no object at '" + path + "'");
			}
			if (type == typeof(GameObject) || type == typeof(Object)) return t.gameObject;
			if (type == typeof(Transform)) return t;
			Component c = t.gameObject.GetComponent(type);
			if (c == null) throw new ArgumentException("prefab " + root.name + ": no " + type.Name + " on '" + path + "'");
			return c;
		}

		internal static Type FindType(string name)
		{
			lock (_types)
			{
				Type found;
				if (_types.TryGetValue(name, out found)) return found;
				List<Assembly> assemblies = new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
				try { assemblies.Add(Assembly.Load("Game")); } catch (Exception) { }
				foreach (Assembly asm in assemblies)
				{
					Type t = asm.GetType(name, false);
					if (t != null) { found = t; break; }
				}
				if (found == null)
					foreach (Assembly asm in assemblies)
					{
						if (asm.IsDynamic || asm.FullName.StartsWith("System") || asm.FullName.StartsWith("Microsoft")) continue;
						Type[] types;
						try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
						foreach (Type t in types)
							if (t != null && t.Name == name && typeof(Component).IsAssignableFrom(t))
							{
								if (found != null && found != t) throw new ArgumentException("prefab: the type name '" + name + "' is ambiguous; name it in full");
								found = t;
							}
					}
				_types[name] = found;
				return found;
			}
		}
	}
}

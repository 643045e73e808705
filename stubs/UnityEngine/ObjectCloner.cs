// Stand-in for the Unity engine: the copy behind Object.Instantiate. A game object is cloned with its children and
// components; serialized fields (public or [SerializeField], not [NonSerialized]) are copied as Unity does, and
// references to objects inside the cloned tree point to their clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class ObjectCloner
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static Object Clone(Object original)
		{
			if ((object)original == null || original._destroyed)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if ((object)go == null && (object)comp == null) return CloneAsset(original);
			GameObject source = (object)go != null ? go : comp.gameObject;

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject clone = CloneTree(source, null, map);
			clone.name = source.name + "(Clone)";
			Transform t = clone.transform;
			t._localPosition = source.transform.position;
			t._localRotation = source.transform.rotation;
			t._localScale = source.transform.lossyScale;
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			if (clone.activeInHierarchy) EngineLoop.OnHierarchyActiveChanged(clone);
			return (object)go != null ? (Object)clone : map[comp];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject clone = new GameObject(source.name);
			clone._activeSelf = source._activeSelf;
			clone.layer = source.layer;
			clone.tag = source.tag;
			map[source] = clone;
			Transform st = source.transform, ct = clone.transform;
			map[st] = ct;
			ct._localPosition = st._localPosition;
			ct._localRotation = st._localRotation;
			ct._localScale = st._localScale;
			if (parent != null)
			{
				ct._parent = parent;
				parent._children.Add(ct);
			}
			foreach (Component c in source._components)
			{
				if (c._destroyed || c is Transform) continue;
				Component cc = EngineLoop.CreateComponent(c.GetType(), clone);
				if (c is Behaviour b) ((Behaviour)cc)._enabled = b._enabled;
				map[c] = cc;
			}
			foreach (Transform child in st._children)
				CloneTree(child._gameObject, ct, map);
			return clone;
		}

		static Object CloneAsset(Object original)
		{
			if (original is Material material)
			{
				Material m = new Material(material);
				m.name = original.name + "(Clone)";
				return m;
			}
			MethodInfo mc = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
			Object copy = (Object)mc.Invoke(original, null);
			copy.NewInstanceID();
			copy.name = original.name + "(Clone)";
			return copy;
		}

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				CopyFields(t, from, to, map, 0);
		}

		static void CopyFields(Type t, object from, object to, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in t.GetFields(Flags))
				if (IsSerialized(f)) f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, depth));
		}

		// Fields Unity would serialize: public or [SerializeField], not static, const, readonly or [NonSerialized], of a type Unity can store.
		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral) return false;
			if (f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
			return IsSerializableType(f.FieldType, true);
		}

		static bool IsSerializableType(Type t, bool allowCollection)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || t.IsAbstract || t.IsInterface) return false;
			if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
			if (t.IsGenericType)
				return allowCollection && t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializableType(t.GetGenericArguments()[0], false);
			if (t.Namespace == "UnityEngine") return t.IsValueType || t == typeof(AnimationCurve);
			if (t.Assembly == typeof(object).Assembly || (t.Namespace != null && t.Namespace.StartsWith("System"))) return false;
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
		{
			// A null field stays null in the clone, even one of a [Serializable] class type, which
			// Unity's serializer refills with a new default instance.
			if (value == null) return null;
			if (value is Object uo)
			{
				Object mapped;
				if (map.TryGetValue(uo, out mapped)) return mapped;
				return uo;
			}
			// The copy is built from the value's runtime type, while Unity's serializer rebuilds a
			// plain class field by its declared type, so a derived class's own fields are lost
			// there but kept here.
			Type vt = value.GetType();
			if (vt.IsPrimitive || vt.IsEnum || value is string) return value;
			if (depth > 7) return value;
			if (value is Array arr)
			{
				Type et = vt.GetElementType();
				Array copy = Array.CreateInstance(et, arr.Length);
				for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), et, map, depth + 1), i);
				return copy;
			}
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(vt);
				Type et = vt.GetGenericArguments()[0];
				foreach (object item in (IList)value) list.Add(CopyValue(item, et, map, depth + 1));
				return list;
			}
			if (vt.Namespace == "UnityEngine") return value;
			object result = vt.IsValueType ? value : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(vt);
			if (!vt.IsValueType && vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				result = Activator.CreateInstance(vt, true);
			for (Type t = vt; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
				CopyFields(t, value, result, map, depth + 1);
			return result;
		}
	}
}

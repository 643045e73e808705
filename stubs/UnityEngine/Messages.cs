// Stand-in for the Unity engine: finds and calls script methods by name (life-cycle methods, SendMessage, Invoke), private ones too.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string), MethodInfo> _cache = new Dictionary<(Type, string), MethodInfo>();

		// The most derived method of that name with at most one parameter.
		public static MethodInfo FindMethod(Type type, string name)
		{
			MethodInfo found;
			lock (_cache)
			{
				if (_cache.TryGetValue((type, name), out found)) return found;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				MethodInfo best = null;
				foreach (MethodInfo m in t.GetMethods(Flags))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n > 1) continue;
					if (best == null || n < best.GetParameters().Length) best = m;
				}
				if (best != null) { found = best; break; }
			}
			lock (_cache) _cache[(type, name)] = found;
			return found;
		}

		public static object Invoke(Component target, MethodInfo m, object value)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] args;
			if (ps.Length == 0) args = null;
			else
			{
				object v = value;
				if (v == null && ps[0].ParameterType.IsValueType) v = Activator.CreateInstance(ps[0].ParameterType);
				args = new object[] { v };
			}
			try
			{
				return m.Invoke(m.IsStatic ? null : target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
			catch (ArgumentException e)
			{
				Debug.LogError("Failed to call function " + m.Name + " of class " + target.GetType().Name + ": " + e.Message);
				return null;
			}
		}

		// Calls the method on every script of the object; true if one had it.
		public static bool Send(GameObject go, string methodName, object value)
		{
			bool received = false;
			foreach (Component c in go._components.ToArray())
			{
				if (c._destroyed || !(c is MonoBehaviour)) continue;
				MethodInfo m = FindMethod(c.GetType(), methodName);
				if (m == null) continue;
				received = true;
				Invoke(c, m, value);
			}
			return received;
		}

		public static void NoReceiver(GameObject go, string methodName)
		{
			Debug.LogError("SendMessage " + methodName + " has no receiver! (" + go.name + ")");
		}

		// Life-cycle call: no error when the script has no such method.
		public static object Call(MonoBehaviour target, string methodName)
		{
			MethodInfo m = FindMethod(target.GetType(), methodName);
			if (m == null || m.GetParameters().Length != 0) return null;
			return Invoke(target, m, null);
		}
	}
}

// Stand-in for the Unity engine: Object, the base of every engine object, with Unity's null semantics for destroyed objects and for components made with new.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int _nextInstanceID = 1;

		internal bool _destroyed;
		internal bool _destroying;
		int _instanceID;
		string _name = "";

		public HideFlags hideFlags;

		public Object()
		{
			_instanceID = System.Threading.Interlocked.Increment(ref _nextInstanceID);
		}

		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}

		internal void NewInstanceID() { _instanceID = System.Threading.Interlocked.Increment(ref _nextInstanceID); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public override bool Equals(object other) { return CompareBaseObjects(this, other as Object) && (other == null || other is Object); }

		public override int GetHashCode() { return _instanceID; }

		static bool CompareBaseObjects(Object lhs, Object rhs)
		{
			bool lhsNull = IsNull(lhs);
			bool rhsNull = IsNull(rhs);
			if (lhsNull && rhsNull) return true;
			if (lhsNull || rhsNull) return false;
			return ReferenceEquals(lhs, rhs);
		}

		// A component made with `new` instead of AddComponent has no engine object behind it: Unity compares it equal to null.
		static bool IsNull(Object o)
		{
			return (object)o == null || o._destroyed || o is Component && (object)((Component)o)._gameObject == null;
		}

		public static bool operator ==(Object x, Object y) { return CompareBaseObjects(x, y); }
		public static bool operator !=(Object x, Object y) { return !CompareBaseObjects(x, y); }
		public static implicit operator bool(Object exists) { return !CompareBaseObjects(exists, null); }

		// Destroy takes effect at the end of the frame.
		public static void Destroy(Object obj)
		{
			if ((object)obj == null || obj._destroyed) return;
			EngineLoop.CheckMainThread("Destroy");
			EngineLoop.ScheduleDestroy(obj);
		}

		public static void DestroyObject(Object obj) { Destroy(obj); }

		internal virtual void DestroyNow() { _destroyed = true; }

		public static Object Instantiate(Object original) { return ObjectCloner.Clone(original); }

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		// Scene objects only (active game objects and their components), in creation order.
		static Object[] FindObjectsOfType(Type type)
		{
			List<Object> result = new List<Object>();
			foreach (GameObject go in EngineLoop.AllGameObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) result.Add(go);
				foreach (Component c in go._components)
					if (!c._destroyed && type.IsInstanceOfType(c)) result.Add(c);
			}
			return result.ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] found = FindObjectsOfType(typeof(T));
			T[] result = new T[found.Length];
			for (int i = 0; i < found.Length; i++) result[i] = (T)found[i];
			return result;
		}
	}
}

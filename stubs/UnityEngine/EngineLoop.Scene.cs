// Stand-in for the Unity engine: the scene side of EngineLoop: the registry of objects, Find, AddComponent, the
// Awake/OnEnable/OnDisable/OnDestroy calls as objects turn active or inactive, and destruction.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static partial class EngineLoop
	{
		internal static void Register(GameObject go)
		{
			CheckMainThread("Internal_CreateGameObject");
			_objects.Add(go);
		}

		internal static GameObject[] AllGameObjects()
		{
			CheckMainThread("FindObjectsOfType");
			List<GameObject> list = new List<GameObject>(_objects.Count);
			foreach (GameObject go in _objects)
				if (!go._destroyed) list.Add(go);
			return list.ToArray();
		}

		internal static MonoBehaviour[] AllBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>(_behaviours.Count);
			foreach (MonoBehaviour mb in _behaviours)
				if (!mb._destroyed) list.Add(mb);
			return list.ToArray();
		}

		// "Name" any active object, "A/B" an object B under A, "/A/B" a path from a root object.
		internal static GameObject Find(string name)
		{
			CheckMainThread("Find");
			if (name == null) return null;
			bool rooted = name.StartsWith("/");
			string[] parts = (rooted ? name.Substring(1) : name).Split('/');
			string last = parts[parts.Length - 1];
			foreach (GameObject go in _objects)
			{
				if (go._destroyed || go.name != last || !go.activeInHierarchy) continue;
				Transform t = go.transform;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0; i--)
				{
					t = t._parent;
					if (t == null || t._gameObject.name != parts[i]) { ok = false; break; }
				}
				if (!ok || (rooted && t._parent != null)) continue;
				return go;
			}
			return null;
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			CheckMainThread("AddComponent");
			if ((object)go == null || go._destroyed) return null;
			if (type == typeof(Transform)) return go.transform;
			if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
			{
				Debug.LogError("AddComponent: cannot add '" + type.Name + "'");
				return null;
			}
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new Type[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && go.GetComponent(req) == null) AddComponent(go, req);
			Component c = CreateComponent(type, go);
			if (c is MonoBehaviour mb && go.activeInHierarchy) Activate(mb);
			return c;
		}

		// Makes the component and attaches it, without life-cycle calls.
		internal static Component CreateComponent(Type type, GameObject go)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c._gameObject = go;
			go._components.Add(c);
			if (c is MonoBehaviour mb && !go._asset) _behaviours.Add(mb);
			return c;
		}

		internal static void Activate(MonoBehaviour mb)
		{
			if (mb._destroyed || !mb._gameObject.activeInHierarchy) return;
			if (!mb._awoken)
			{
				mb._awoken = true;
				Messages.Call(mb, "Awake");
			}
			if (mb._enabled && !mb._onEnableSent && !mb._destroyed && mb._gameObject.activeInHierarchy)
			{
				mb._onEnableSent = true;
				Messages.Call(mb, "OnEnable");
			}
		}

		static void Deactivate(MonoBehaviour mb)
		{
			if (!mb._onEnableSent) return;
			mb._onEnableSent = false;
			Messages.Call(mb, "OnDisable");
		}

		internal static void OnHierarchyActiveChanged(GameObject go)
		{
			Propagate(go, true);
		}

		static void Propagate(GameObject go, bool isRoot)
		{
			if (go._destroyed || (!isRoot && !go._activeSelf)) return;
			bool active = go.activeInHierarchy;
			foreach (Component c in go._components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null || mb._destroyed) continue;
				if (active) Activate(mb);
				else
				{
					Deactivate(mb);
					Coroutines.StopAll(mb);
				}
			}
			foreach (Transform child in go.transform._children.ToArray())
				Propagate(child._gameObject, false);
		}

		internal static void OnEnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if ((object)mb == null || mb._destroyed || (object)mb._gameObject == null || !mb._gameObject.activeInHierarchy) return;
			if (mb._enabled) Activate(mb);
			else Deactivate(mb);
		}

		internal static void DestroyGameObject(GameObject go)
		{
			if (go._destroyed || go._destroying) return;
			List<GameObject> subtree = new List<GameObject>();
			Collect(go, subtree);
			foreach (GameObject g in subtree) g._destroying = true;
			foreach (GameObject g in subtree)
				foreach (Component c in g._components.ToArray())
					if (c is MonoBehaviour mb && !mb._destroyed) Deactivate(mb);
			foreach (GameObject g in subtree)
				foreach (Component c in g._components.ToArray())
					if (c is MonoBehaviour mb && !mb._destroyed && mb._awoken) Messages.Call(mb, "OnDestroy");
			Transform parent = go.transform._parent;
			if (parent != null)
			{
				parent._children.Remove(go.transform);
				go.transform._parent = null;
			}
			foreach (GameObject g in subtree)
			{
				foreach (Component c in g._components)
				{
					c._destroyed = true;
					if (c is MonoBehaviour mb)
					{
						Coroutines.StopAll(mb);
						Invokes.Cancel(mb);
					}
				}
				g._destroyed = true;
			}
			_compact = true;
		}

		static void Collect(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform child in go.transform._children) Collect(child._gameObject, list);
		}

		internal static void DestroyComponent(Component c)
		{
			if (c._destroyed || c._destroying) return;
			if (c is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + c.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
				return;
			}
			c._destroying = true;
			if (c is MonoBehaviour mb)
			{
				Deactivate(mb);
				if (mb._awoken) Messages.Call(mb, "OnDestroy");
				Coroutines.StopAll(mb);
				Invokes.Cancel(mb);
			}
			if ((object)c._gameObject != null) c._gameObject._components.Remove(c);
			c._destroyed = true;
			_compact = true;
		}

		internal static void LoadLevel(int level) { _levelToLoad = level; }

		// Application.LoadLevel, at the end of the frame: every root object goes (the new level brings no objects
		// of its own).
		static void RunLevelLoad()
		{
			_levelToLoad = -1;
			// No object is checked for DontDestroyOnLoad here; Unity keeps objects so marked
			// through a level load.
			foreach (GameObject go in AllGameObjects())
				if (go.transform._parent == null) DestroyGameObject(go);
		}

		internal static void SendToAll(string method, object value)
		{
			foreach (MonoBehaviour mb in AllBehaviours())
			{
				MethodInfo m = Messages.FindMethod(mb.GetType(), method);
				if (m != null && mb._gameObject.activeInHierarchy) Messages.Invoke(mb, m, value);
			}
		}
	}
}

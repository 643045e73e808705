// Stand-in for the Unity engine: the headless player loop that the start and tests drive, and the scene registry.
// Each frame: clock step, Start, FixedUpdate, Update, Invoke timers, coroutines, LateUpdate,
// WaitForEndOfFrame coroutines, then pending loads and web requests finish and queued Destroy calls run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		static readonly List<GameObject> _objects = new List<GameObject>();
		static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		static readonly List<Object> _destroyQueue = new List<Object>();
		static readonly List<IPendingOperation> _pending = new List<IPendingOperation>();
		static bool _compact;
		static string _dataPath;
		static System.Threading.Thread _mainThread;
		static int _levelToLoad = -1;
		static string _resourcesPath;

		internal static int _frameCount;
		internal static int _exceptionCount;

		// Exceptions the engine caught and logged, as Unity does, since the start or the last Reset.
		public static int ExceptionCount { get { return _exceptionCount; } }

		// Set by Application.Quit.
		public static bool QuitRequested { get; internal set; }
		internal static double _time;
		internal static double _unscaledTime;
		internal static double _fixedTime;
		internal static float _deltaTime = 1f / 30f;
		internal static float _unscaledDeltaTime = 1f / 30f;

		// Folder for persistentDataPath, temporaryCachePath and the PlayerPrefs file.
		public static string DataPath
		{
			get
			{
				if (_dataPath == null)
				{
					string env = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
					_dataPath = Path.GetFullPath(string.IsNullOrEmpty(env) ? "gamedata" : env);
				}
				return _dataPath;
			}
			set
			{
				_dataPath = value == null ? null : Path.GetFullPath(value);
				PlayerPrefs.Unload();
			}
		}

		// Folder that Resources.Load reads.
		public static string ResourcesPath
		{
			get
			{
				if (_resourcesPath == null) _resourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
				return _resourcesPath;
			}
			set
			{
				_resourcesPath = value == null ? null : Path.GetFullPath(value);
				Resources.ClearCache();
			}
		}

		// Destroys every object and resets the clock, the random seed, PlayerPrefs (reread from the file) and loaded resources.
		public static void Reset()
		{
			_mainThread = System.Threading.Thread.CurrentThread;
			foreach (GameObject go in AllGameObjects())
			{
				if (go._destroyed || go.transform._parent != null) continue;
				try
				{
					DestroyGameObject(go);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
			_objects.Clear();
			_behaviours.Clear();
			_destroyQueue.Clear();
			_pending.Clear();
			Coroutines.Clear();
			Invokes.Clear();
			_frameCount = 0;
			_exceptionCount = 0;
			QuitRequested = false;
			_time = 0;
			_unscaledTime = 0;
			_fixedTime = 0;
			_deltaTime = 1f / 30f;
			_unscaledDeltaTime = 1f / 30f;
			Time.timeScale = 1f;
			Application.targetFrameRate = -1;
			_levelToLoad = -1;
			Random.seed = 0;
			PlayerPrefs.Unload();
			Resources.ClearCache();
		}

		public static void RunFrames(int n)
		{
			_mainThread = System.Threading.Thread.CurrentThread;
			for (int i = 0; i < n; i++) RunFrame();
		}

		// Runs frames until done() holds or maxFrames have run; returns done(). Each frame that leaves done() false
		// is followed by a 1 ms pause, so that the code's own worker threads (web calls) get real time to answer.
		public static bool RunUntil(Func<bool> done, int maxFrames)
		{
			_mainThread = System.Threading.Thread.CurrentThread;
			for (int i = 0; ; i++)
			{
				if (done()) return true;
				if (i >= maxFrames) return false;
				if (i > 0) System.Threading.Thread.Sleep(1);
				RunFrame();
			}
		}

		static void RunFrame()
		{
			_frameCount++;
			int rate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
			_unscaledDeltaTime = 1f / rate;
			_deltaTime = _unscaledDeltaTime * Time.timeScale;
			_time += _deltaTime;
			_unscaledTime += _unscaledDeltaTime;

			for (int i = 0; i < _behaviours.Count; i++)
			{
				MonoBehaviour mb = _behaviours[i];
				if (mb._started || !mb._onEnableSent || mb._destroyed) continue;
				mb._started = true;
				IEnumerator routine = Messages.Call(mb, "Start") as IEnumerator;
				if (routine != null && mb._onEnableSent && !mb._destroyed) Coroutines.Start(mb, routine, "Start");
			}

			int count = _behaviours.Count;
			float fixedStep = Time.fixedDeltaTime > 0f ? Time.fixedDeltaTime : 0.02f;
			while (_fixedTime + fixedStep <= _time + 1e-6)
			{
				_fixedTime += fixedStep;
				for (int i = 0; i < count; i++) CallIfRunning(_behaviours[i], "FixedUpdate");
			}
			for (int i = 0; i < count; i++) CallIfRunning(_behaviours[i], "Update");
			Invokes.Run();
			Coroutines.RunAfterUpdate();
			count = _behaviours.Count;
			for (int i = 0; i < count; i++) CallIfRunning(_behaviours[i], "LateUpdate");
			Coroutines.RunEndOfFrame();

			foreach (IPendingOperation op in _pending.ToArray())
				if (op.Complete()) _pending.Remove(op);

			RunDestroyQueue();
			if (_levelToLoad >= 0) RunLevelLoad();
			if (_compact)
			{
				_compact = false;
				_objects.RemoveAll(go => go._destroyed);
				_behaviours.RemoveAll(mb => mb._destroyed);
			}
		}

		static void CallIfRunning(MonoBehaviour mb, string method)
		{
			if (!mb._started || !mb._onEnableSent || mb._destroyed) return;
			if (Messages.FindMethod(mb.GetType(), method) == null) return;
			Messages.Call(mb, method);
		}

		static void RunDestroyQueue()
		{
			if (_destroyQueue.Count == 0) return;
			Object[] due = _destroyQueue.ToArray();
			_destroyQueue.Clear();
			foreach (Object obj in due)
				if (!obj._destroyed) obj.DestroyNow();
		}

		internal static void ScheduleDestroy(Object obj) { _destroyQueue.Add(obj); }

		// The scene belongs to the thread that last reset or ran the loop; Unity refuses scene calls from other threads.
		internal static void CheckMainThread(string what)
		{
			System.Threading.Thread main = _mainThread;
			if (main != null && main != System.Threading.Thread.CurrentThread)
				throw new UnityException(what + " can only be called from the main thread.");
		}

		internal static void AddPending(IPendingOperation op) { _pending.Add(op); }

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

		internal static int RootIndex(Transform t)
		{
			int index = 0;
			foreach (GameObject go in _objects)
			{
				if (go._destroyed || go.transform._parent != null) continue;
				if (go.transform == t) return index;
				index++;
			}
			return -1;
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
			if (c is MonoBehaviour mb) _behaviours.Add(mb);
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
						Invokes.Cancel(mb, null);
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
				Invokes.Cancel(mb, null);
			}
			if ((object)c._gameObject != null) c._gameObject._components.Remove(c);
			c._destroyed = true;
			_compact = true;
		}

		internal static void LoadLevel(int level) { _levelToLoad = level; }

		// Application.LoadLevel, at the end of the frame: every root object not kept by DontDestroyOnLoad goes
		// (the new level brings no objects of its own).
		static void RunLevelLoad()
		{
			_levelToLoad = -1;
			foreach (GameObject go in AllGameObjects())
				if (go.transform._parent == null && !go._dontDestroyOnLoad) DestroyGameObject(go);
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

	internal interface IPendingOperation
	{
		// Finishes the operation at the end of a frame; false when it must stay pending.
		bool Complete();
	}
}

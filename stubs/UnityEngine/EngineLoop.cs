// Stand-in for the Unity engine: the headless player loop that the start and tests drive (the scene side is in EngineLoop.Scene.cs).
// Each frame: clock step, Start, FixedUpdate, Update, Invoke timers, coroutines, LateUpdate,
// WaitForEndOfFrame coroutines, then pending loads and web requests finish and queued Destroy calls run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static partial class EngineLoop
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
		internal static readonly System.Diagnostics.Stopwatch _realtime = System.Diagnostics.Stopwatch.StartNew();
		internal static double _fixedTime;
		internal static float _deltaTime = 1f / 30f;
		internal static float _unscaledDeltaTime = 1f / 30f;

		// Folder for persistentDataPath and the PlayerPrefs file.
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
			_realtime.Restart();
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
	}

	internal interface IPendingOperation
	{
		// Finishes the operation at the end of a frame; false when it must stay pending.
		bool Complete();
	}
}

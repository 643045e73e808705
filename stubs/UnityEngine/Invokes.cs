// Stand-in for the Unity engine: the timers behind MonoBehaviour.Invoke.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Invokes
	{
		class Entry
		{
			public MonoBehaviour owner;
			public string methodName;
			public double due;
			public int frame;
			public bool cancelled;
		}

		static readonly List<Entry> _entries = new List<Entry>();

		public static void Add(MonoBehaviour owner, string methodName, float time)
		{
			_entries.Add(new Entry { owner = owner, methodName = methodName, due = EngineLoop._time + time, frame = Time.frameCount });
		}

		public static void Cancel(MonoBehaviour owner)
		{
			foreach (Entry e in _entries)
				if (e.owner == (object)owner) e.cancelled = true;
			_entries.RemoveAll(e => e.cancelled);
		}

		public static bool IsInvoking(MonoBehaviour owner, string methodName)
		{
			foreach (Entry e in _entries)
				if (!e.cancelled && e.owner == (object)owner && (methodName == null || e.methodName == methodName)) return true;
			return false;
		}

		public static void Run()
		{
			foreach (Entry e in _entries.ToArray())
			{
				if (e.cancelled) continue;
				if (e.owner._destroyed) { e.cancelled = true; continue; }
				if (e.frame >= Time.frameCount || EngineLoop._time + 1e-5 < e.due) continue;
				e.cancelled = true;
				MethodInfo m = Messages.FindMethod(e.owner.GetType(), e.methodName);
				if (m == null)
				{
					Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.methodName + " couldn't be called.");
					continue;
				}
				Messages.Invoke(e.owner, m, null);
			}
			_entries.RemoveAll(e => e.cancelled);
		}

		public static void Clear() { _entries.Clear(); }
	}
}

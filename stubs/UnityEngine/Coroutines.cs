// Stand-in for the Unity engine: runs coroutines at Unity's points of the frame (after Update; WaitForEndOfFrame at the end).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Coroutines
	{
		static readonly List<Coroutine> _running = new List<Coroutine>();

		public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine co = new Coroutine();
			co._owner = owner;
			co._routine = routine;
			co._methodName = methodName;
			co._stack.Push(routine);
			_running.Add(co);
			Step(co);
			return co;
		}

		// Runs the coroutine until it yields something to wait for, or ends.
		static void Step(Coroutine co)
		{
			if (co._done || co._running) return;
			co._running = true;
			co._wait = null;
			try
			{
				while (co._stack.Count > 0)
				{
					IEnumerator top = co._stack.Peek();
					bool more;
					try
					{
						more = top.MoveNext();
					}
					catch (Exception e)
					{
						Debug.LogException(e);
						co._stack.Clear();
						break;
					}
					if (co._done) return;
					if (!more)
					{
						co._stack.Pop();
						continue;
					}
					object current = top.Current;
					if (current is IEnumerator nested)
					{
						co._stack.Push(nested);
						continue;
					}
					co._wait = current;
					co._waitFrame = Time.frameCount;
					if (current is WaitForSeconds wfs) co._resumeTime = EngineLoop._time + wfs._seconds;
					if (current is Coroutine other && !other._done && other != co) other._waiters.Add(co);
					return;
				}
				Finish(co);
			}
			finally
			{
				co._running = false;
			}
		}

		static void Finish(Coroutine co)
		{
			co._done = true;
			_running.Remove(co);
			foreach (Coroutine w in co._waiters.ToArray())
				if (!w._done && w._wait == co) Step(w);
			co._waiters.Clear();
		}

		static bool Ready(Coroutine co)
		{
			object w = co._wait;
			if (w is WaitForEndOfFrame) return false;
			if (w is Coroutine other) return other._done;
			if (w is AsyncOperation op) return op.isDone;
			if (w is WWW www) return www.isDone;
			if (co._waitFrame >= Time.frameCount) return false;
			if (w is WaitForSeconds) return EngineLoop._time + 1e-5 >= co._resumeTime;
			// Any other yielded value, including WaitForFixedUpdate, resumes like null after the
			// next frame's Update; Unity resumes WaitForFixedUpdate after FixedUpdate instead.
			return true;
		}

		// After Update: null, WaitForSeconds, Coroutine, AsyncOperation, WWW.
		public static void RunAfterUpdate()
		{
			foreach (Coroutine co in _running.ToArray())
				if (!co._done && Alive(co) && Ready(co)) Step(co);
		}

		public static void RunEndOfFrame()
		{
			foreach (Coroutine co in _running.ToArray())
				if (!co._done && Alive(co) && co._wait is WaitForEndOfFrame) Step(co);
		}

		static bool Alive(Coroutine co)
		{
			return (object)co._owner == null || !co._owner._destroyed;
		}

		public static void Stop(Coroutine co)
		{
			if (co == null || co._done) return;
			co._done = true;
			_running.Remove(co);
		}

		public static void Stop(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine co in _running.ToArray())
				if (co._owner == (object)owner && co._methodName == methodName) Stop(co);
		}

		public static void Stop(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine co in _running.ToArray())
				if (co._owner == (object)owner && co._routine == routine) Stop(co);
		}

		public static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine co in _running.ToArray())
				if (co._owner == (object)owner) Stop(co);
		}

		public static void Clear()
		{
			foreach (Coroutine co in _running) co._done = true;
			_running.Clear();
		}
	}
}

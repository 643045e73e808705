// Stand-in for CielaSpike Thread Ninja's StartCoroutineAsync: the coroutine starts on a real worker thread and moves
// between it and the frame loop at Ninja.JumpToUnity / Ninja.JumpBack.
using System;
using System.Collections;
using System.Threading.Tasks;
using UnityEngine;

namespace CielaSpike
{
	public static class ThreadNinjaMonoBehaviourExtensions
	{
		public static Coroutine StartCoroutineAsync(this MonoBehaviour behaviour, IEnumerator routine)
		{
			return behaviour.StartCoroutine(RunAsync(routine));
		}

		// Runs in the frame loop. In the background, the routine runs on a worker thread (what it yields there besides
		// JumpToUnity is passed over) while the frame loop waits for it, about 16 ms of real time a frame; in the
		// foreground, each step runs here and what it yields (null, WWW, WaitForSeconds ...) is handed to the engine.
		static IEnumerator RunAsync(IEnumerator routine)
		{
			bool background = true;
			while (true) {
				if (background) {
					Task<bool> step = Task.Run(() => {
						while (routine.MoveNext()) {
							if (routine.Current == Ninja.JumpToUnity) {
								return true;
							}
						}
						return false;
					});
					// A frame lasts about 16 ms of real time while the worker runs.
					while (!((IAsyncResult)step).AsyncWaitHandle.WaitOne(16)) {
						yield return null;
					}
					if (step.IsFaulted) {
						Debug.LogException(step.Exception.InnerException);
						yield break;
					}
					if (!step.Result) {
						yield break;
					}
					background = false;
				} else {
					if (!routine.MoveNext()) {
						yield break;
					}
					object current = routine.Current;
					if (current == Ninja.JumpBack) {
						background = true;
					} else if (current != Ninja.JumpToUnity) {
						yield return current;
					}
				}
			}
		}
	}
}

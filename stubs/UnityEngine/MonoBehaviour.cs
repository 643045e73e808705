// Stand-in for the Unity engine: MonoBehaviour, a script component run by the frame loop (life-cycle methods found by reflection).
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken;
		internal bool _onEnableSent;
		internal bool _started;

		// Runs the routine at once up to its first yield; Unity refuses an inactive object.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) return null;
			if ((object)_gameObject != null && !_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Coroutines.Start(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Messages.FindMethod(GetType(), methodName);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			if ((object)_gameObject != null && !_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			IEnumerator routine = Messages.Invoke(this, m, value) as IEnumerator;
			if (routine == null) return null;
			return Coroutines.Start(this, routine, methodName);
		}

		// By name stops only the routines started by that name.
		public void StopCoroutine(string methodName) { Coroutines.Stop(this, methodName); }
		public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, routine); }

		public void Invoke(string methodName, float time) { Invokes.Add(this, methodName, time); }
		public bool IsInvoking() { return Invokes.IsInvoking(this, null); }
	}
}

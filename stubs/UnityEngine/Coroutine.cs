// Stand-in for the Unity engine: Coroutine, a running IEnumerator of a MonoBehaviour (handle returned by StartCoroutine).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _owner;
		internal IEnumerator _routine;
		internal string _methodName;
		internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal object _wait;
		internal int _waitFrame;
		internal double _resumeTime;
		internal bool _done;
		internal bool _running;
		internal readonly List<Coroutine> _waiters = new List<Coroutine>();

		internal Coroutine() { }
	}
}

// Stand-in for the native side of the SDK plug-ins answering through UnitySendMessage: an answer posted here reaches
// the C# callbacks in the frame loop on the next frame, the way a native answer arrives.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class NativeMessageQueue : MonoBehaviour
{
	static NativeMessageQueue _queue;
	readonly List<Action> _pending = new List<Action>();

	public static void Post(Action answer)
	{
		if (_queue == null) {
			_queue = new GameObject("NativeMessageQueue").AddComponent<NativeMessageQueue>();
		}
		lock (_queue._pending) {
			_queue._pending.Add(answer);
		}
	}

	void Update()
	{
		Action[] answers;
		lock (_pending) {
			answers = _pending.ToArray();
			_pending.Clear();
		}
		foreach (Action answer in answers) {
			answer();
		}
	}
}

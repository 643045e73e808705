// Stand-in for the NGUI widget kit: EventDelegate, the callback lists that buttons, tweens, toggles and bars fire.
using System.Collections.Generic;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	Callback mCallback;

	// Set in the inspector (a prefab): the script and the name of its public method that the delegate calls.
	[UnityEngine.SerializeField] UnityEngine.MonoBehaviour mTarget;
	[UnityEngine.SerializeField] string mMethodName;

	// A one-shot delegate is taken off its list once it has run.
	public bool oneShot = false;

	EventDelegate() { }

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public bool isValid { get { return mCallback != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); } }

	public bool Execute()
	{
		if (mCallback == null && mTarget != null && !string.IsNullOrEmpty(mMethodName))
		{
			// The prefab names the object; the method is looked up on the named script, then on the others of the object.
			System.Collections.Generic.List<UnityEngine.MonoBehaviour> scripts = new System.Collections.Generic.List<UnityEngine.MonoBehaviour> { mTarget };
			scripts.AddRange(mTarget.GetComponents<UnityEngine.MonoBehaviour>());
			foreach (UnityEngine.MonoBehaviour mb in scripts)
			{
				System.Reflection.MethodInfo method = mb.GetType().GetMethod(mMethodName, System.Type.EmptyTypes);
				if (method == null) continue;
				mCallback = (Callback)System.Delegate.CreateDelegate(typeof(Callback), mb, method);
				break;
			}
		}
		if (mCallback == null) return false;
		mCallback();
		return true;
	}

	// Runs every delegate of the list in order; delegates added while it runs wait for the next time.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		EventDelegate[] snapshot = list.ToArray();
		for (int i = 0; i < snapshot.Length; ++i)
		{
			EventDelegate del = snapshot[i];
			if (del == null) continue;
			if (del.oneShot) list.Remove(del);
			del.Execute();
		}
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null) return;
		list.Clear();
		list.Add(del);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		return Add(list, callback, false);
	}

	// A callback already on the list is not added twice.
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		for (int i = 0; i < list.Count; ++i)
		{
			EventDelegate del = list[i];
			if (del != null && del.mCallback == callback) return del;
		}
		EventDelegate ed = new EventDelegate(callback);
		ed.oneShot = oneShot;
		list.Add(ed);
		return ed;
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i)
		{
			EventDelegate del = list[i];
			if (del != null && del.mCallback == callback)
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}
}

// Stand-in for the Android Native plug-in's AndroidTwitterManager: never signed in, so a post ends failed.
using System;
using UnityEngine;

public class AndroidTwitterManager : SA_Singleton<AndroidTwitterManager>
{
	public event Action<TWResult> OnPostingCompleteAction;

	public bool IsAuthed
	{
		get { return false; }
	}

	public bool IsInvoking()
	{
		return false;
	}

	public void Post(string status)
	{
		Fail("Post", status);
	}

	public void PostWithAuthCheck(string status)
	{
		Fail("PostWithAuthCheck", status);
	}

	void Fail(string call, string status)
	{
		Debug.Log("AndroidTwitterManager." + call + ": not signed in: " + status);
		NativeMessageQueue.Post(() => OnPostingCompleteAction?.Invoke(new TWResult(false, "not signed in")));
	}
}

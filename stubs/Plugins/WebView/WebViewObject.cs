// Stand-in for the unity-webview plug-in's WebViewObject: logs the address it is asked to load and the scripts it is
// given; nothing is shown and no page runs, so the message callback is kept but never called.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	Action<string> _callback;

	public void Init(Action<string> cb = null)
	{
		_callback = cb;
	}

	public void LoadURL(string url)
	{
		Debug.Log("WebViewObject.LoadURL: " + url);
	}

	public void EvaluateJS(string js)
	{
		Debug.Log("WebViewObject.EvaluateJS: " + js);
	}

	public void SetVisibility(bool v)
	{
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
	}
}

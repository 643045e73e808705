// Stand-in for the unity-webview plug-in's WebViewObject: logs the address it is asked to load and the scripts it is
// given; nothing is shown and no page runs. A message the page sends the app (Unity.call) comes in through CallFromJS,
// as the plug-in's native side sends it (the start's `link` command), and goes to the callback given to Init.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	Action<string> _callback;

	public void Init(Action<string> cb = null)
	{
		_callback = cb;
	}

	public void CallFromJS(string message)
	{
		if (_callback != null) _callback(message);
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

// The first scene of the game, which is not here: its root objects are prefab files of the start's own
// (host/scene/*.prefab, loaded as Resources "scene/<name>"), made in the order RootController finds them.
using System;
using UnityEngine;
using EVVELIA;

public static class Scene
{
	static readonly string[] _roots = {
		"ScreenController", "DialogController", "ButtonController", "ScreenEffect", "MainStatus", "SoundController",
		"NetworkController", "TutorialController", "AdController", "SmartBeat", "GoogleAnalytics",
	};

	/// <summary>
	/// Makes the scene's root objects and starts them. Unity creates the whole scene before any Awake runs,
	/// so every root is made inactive first.
	/// </summary>
	public static void Build()
	{
		GameObject[] roots = new GameObject[_roots.Length];
		for (int i = 0; i < _roots.Length; i++) {
			GameObject prefab = Resources.Load<GameObject>("scene/" + _roots[i]);
			if (prefab == null)
				throw new InvalidOperationException("no scene prefab " + _roots[i]);
			roots[i] = (GameObject)UnityEngine.Object.Instantiate(prefab);
			roots[i].name = _roots[i];
			roots[i].SetActive(false);
		}
		// The one reference between roots that the inspector holds.
		roots[0].GetComponent<ScreenController>()._mainStatus = roots[4];
		foreach (GameObject go in roots) {
			go.SetActive(true);
			Debug.Log("host: /" + go.name + " started");
		}
	}
}

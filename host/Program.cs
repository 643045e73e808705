// The start: does the Unity player's part for the game's first scene, which is not here. It builds the
// scene's root objects with their components, as RootController finds them, and runs the frame loop.
using System;
using UnityEngine;
using EVVELIA;

static class Program
{
	static readonly object[][] _sceneRoots = {
		new object[] { "ScreenController", typeof(ScreenController), typeof(BlinkController) },
		new object[] { "DialogController", typeof(DialogController), typeof(GimmickController) },
		new object[] { "ButtonController", typeof(ButtonController) },
		new object[] { "ScreenEffect", typeof(EffectController) },
		new object[] { "MainStatus", typeof(MainStatus) },
		new object[] { "SoundController", typeof(SoundController) },
		new object[] { "NetworkController", typeof(NetworkController), typeof(AssetBundleController) },
		new object[] { "TutorialController", typeof(TutorialController) },
		new object[] { "AdController", typeof(AdController) },
		new object[] { "SmartBeat", typeof(SmartBeat.SmartBeatBehaviour) },
		new object[] { "GoogleAnalytics", typeof(CGoogleAnalytics) },
	};

	/// <summary>
	/// Usage: Host [frames]. The server address comes from the setting JSON_RPC_URL: the environment
	/// variable of that name is written to PlayerPrefs before the scene starts.
	/// </summary>
	static int Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : int.MaxValue;
		string url = Environment.GetEnvironmentVariable("JSON_RPC_URL");
		if (!string.IsNullOrEmpty(url)) {
			PlayerPrefs.SetString("JSON_RPC_URL", url);
			PlayerPrefs.Save();
		}

		// Unity creates the whole scene before any Awake runs, so the objects start inactive.
		GameObject[] roots = new GameObject[_sceneRoots.Length];
		for (int i = 0; i < _sceneRoots.Length; i++) {
			roots[i] = new GameObject((string)_sceneRoots[i][0]);
			roots[i].SetActive(false);
			for (int c = 1; c < _sceneRoots[i].Length; c++)
				roots[i].AddComponent((Type)_sceneRoots[i][c]);
		}
		foreach (GameObject go in roots)
			go.SetActive(true);

		EngineLoop.RunUntil(() => EngineLoop.QuitRequested, frames);
		Debug.Log("host: ran " + Time.frameCount + " frames, " + EngineLoop.ExceptionCount + " exceptions");
		return EngineLoop.ExceptionCount == 0 ? 0 : 1;
	}
}

// The start: does the Unity player's part for the game's first scene, which is not here. It builds the
// scene's root objects with their components, as RootController finds them, and runs the frame loop.
using System;
using System.Reflection;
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
	/// The children of /MainStatus that ScreenController.Start and MainStatus.Initialize find by path, with the
	/// widget each one is read as.
	/// </summary>
	static readonly (string path, Type widget)[] _mainStatusPaths = {
		("Camera/Anchor/MainStatus/Panel_Main1/Label_Name", typeof(UILabel)),
		("Camera/Anchor/MainStatus/Panel_Main1/Numbers_ApMax", typeof(dd_Number)),
		("Camera/Anchor/MainStatus/Panel_Main1/Numbers_ApNow", typeof(dd_Number)),
		("Camera/Anchor/MainStatus/Panel_Main1_2/Numbers_ApTime", typeof(dd_Number)),
		("Camera/Anchor/MainStatus/Panel_Main1/Bar_AP", null),
		("Camera/Anchor/MainStatus/Panel_Main1/Bar_NextLevel", null),
		("Camera/Anchor/MainStatus/Panel_Main3/Numbers_Level", typeof(dd_Number)),
		("Camera/Anchor/MainStatus/Panel_Main1/Numbers_Money1", typeof(dd_Number)),
		("Camera/Anchor/MainStatus/Panel_Main1/Numbers_Money3", typeof(dd_Number)),
		("Camera/Anchor/MainStatus/Panel_Bg/Sprite_Ticker/Label/Label_0", typeof(UILabel)),
		("Camera/Anchor/MainStatus/Panel_Bg/Sprite_Ticker/Label/Label_1", typeof(UILabel)),
		("Camera/Anchor/MainStatus/Panel_Bg/Sprite_Ticker/Label/Label_2", typeof(UILabel)),
		("Camera/Anchor/MainStatus/Panel_Bg/Sprite_Ticker/Label/Label_3", typeof(UILabel)),
		("Camera/Anchor/Panel_Place/Title/Sprite_Title", typeof(UISprite)),
		("Camera/Anchor/Panel_Place/Button_Back", typeof(UIButton)),
		("Camera/Anchor/Panel_Sort/Button_Sort", typeof(UIButton)),
		("Camera/Anchor/Panel_Sort/Button_Sort/Sprite_Type", typeof(UISprite)),
		("Camera/Anchor/Panel_Sort/Button_Sort/Background", typeof(UISprite)),
		("Camera/Anchor/Panel_Orb/Numbers_Orb", typeof(dd_Number)),
		("Camera/Anchor/Panel_Orb/Icon_Orb", null),
		("Camera/Anchor/Panel_Orb/Icon_Fp", null),
		("Camera/Anchor/Panel_Mugen/Button_Ranking", typeof(UIButton)),
		("Camera/Anchor/Panel_Arena/Arena", null),
		("Camera/Anchor/Panel_Arena/Button_Rule/Sprite", typeof(UISprite)),
		("Camera/Anchor/Panel_LineUp/Button_LineUp", typeof(UIButton)),
		("Camera60/Anchor/Panel_Menu", null),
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
		foreach (var (path, widget) in _mainStatusPaths) {
			GameObject go = Child(roots[4].transform, path);
			if (widget != null)
				go.AddComponent(widget);
			if (widget == typeof(dd_Number))	// the digit template that dd_Number clones
				Child(go.transform, "numBase").AddComponent<UISprite>();
		}
		roots[0].GetComponent<ScreenController>()._mainStatus = roots[4];
		foreach (GameObject go in roots)
			foreach (Component c in go.GetComponentsInChildren<Component>(true))
				Wire(c);
		foreach (GameObject go in roots) {
			go.SetActive(true);
			Debug.Log("host: /" + go.name + " started");
		}

		// Unity logs an exception thrown in a script and goes on; so does the loop. An exception thrown here fails the start.
		EngineLoop.RunFrames(1);
		Debug.Log("host: JSON-RPC at " + jsonrpc_client.jsonrpc_url + ", master data at " + DefConst.MASTER_JSON_URL);
		EngineLoop.RunUntil(() => EngineLoop.QuitRequested, frames - 1);
		Debug.Log("host: ran " + Time.frameCount + " frames; the engine logged " + EngineLoop.ExceptionCount + " exceptions");
		return 0;
	}

	/// <summary>
	/// Finds or makes the child at path under parent.
	/// </summary>
	static GameObject Child(Transform parent, string path)
	{
		foreach (string name in path.Split('/')) {
			Transform t = parent.Find(name);
			if (t == null) {
				t = new GameObject(name).transform;
				t.parent = parent;
			}
			parent = t;
		}
		return parent.gameObject;
	}

	/// <summary>
	/// Does what the scene's inspector does for a component: each object or widget field left empty gets a
	/// child object of that name, with the widget on it.
	/// </summary>
	static void Wire(Component c)
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			if (f.GetValue(c) != null || f.FieldType.IsAbstract
				|| (f.FieldType != typeof(GameObject) && !typeof(Component).IsAssignableFrom(f.FieldType)))
				continue;
			GameObject go = Child(c.transform, f.Name);
			f.SetValue(c, f.FieldType == typeof(GameObject) ? (object)go : go.GetComponent(f.FieldType) ?? go.AddComponent(f.FieldType));
		}
	}
}

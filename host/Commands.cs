// The touch screen and the display of the start: each command line is applied while the frame loop runs.
//   tap NAME             waits until an object of that name (or path) that a tap can reach is on screen, then taps it
//   swipe X1 Y1 X2 Y2 [N] holds the pointer at the first point (N more frames: a long press), moves it to the second
//                        over a few frames, lets go
//   type NAME TEXT       fills the text field of that name
//   back                 presses the device back key for one frame
//   link MESSAGE         the open web page sends the app MESSAGE (as its Unity.call does; a link to a screen)
//   wait N               runs N frames
//   show                 waits until no mask covers the screen, then prints the open screens and dialogs, their
//                        buttons a tap can reach and their texts
//   quit                 ends
// A tap reaches nothing while the screen, a dialog or the network masks it; with a dialog open, only the top dialog.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using EVVELIA;

public class Commands
{
	/// <summary>How many frames tap and type wait for their object.</summary>
	public int WaitFrames = 3000;

	readonly TextWriter _out;

	public Commands(TextWriter output)
	{
		_out = output;
	}

	/// <summary>Set by quit.</summary>
	public bool Quit { get; private set; }

	/// <summary>Runs one command line; false (with a message) when it could not be done.</summary>
	public bool Run(string line)
	{
		string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#"))
			return true;
		switch (words[0]) {
		case "tap":
			if (words.Length == 2)
				return Tap(words[1]);
			break;
		case "swipe":
			if (words.Length == 5 || words.Length == 6)
				return Swipe(float.Parse(words[1]), float.Parse(words[2]), float.Parse(words[3]), float.Parse(words[4]), words.Length == 6 ? int.Parse(words[5]) : 0);
			break;
		case "type":
			if (words.Length >= 2)
				return Type(words[1], line.Trim().Substring(line.Trim().IndexOf(words[1]) + words[1].Length).Trim());
			break;
		case "link":
			if (words.Length >= 2)
				return Link(line.Trim().Substring(4).Trim());
			break;
		case "back":
			Input.SetKey(KeyCode.Escape, true);
			EngineLoop.RunFrames(1);
			Input.SetKey(KeyCode.Escape, false);
			EngineLoop.RunFrames(1);
			return true;
		case "wait":
			if (words.Length == 2) {
				EngineLoop.RunUntil(() => false, int.Parse(words[1]));
				return true;
			}
			break;
		case "show":
			EngineLoop.RunUntil(() => !Masked(), WaitFrames);
			_out.Write(Show());
			return true;
		case "quit":
			Quit = true;
			return true;
		}
		return Fail("cannot read '" + line.Trim() + "'");
	}

	bool Fail(string message)
	{
		_out.WriteLine("host: " + message);
		return false;
	}

	bool Tap(string name)
	{
		GameObject target = null;
		EngineLoop.RunUntil(() => (target = Find(name)) != null, WaitFrames);
		if (target == null)
			return Fail("tap " + name + ": nothing of that name to tap");
		if (!UICamera.Click(target))
			return Fail("tap " + name + ": the tap did not reach it");
		EngineLoop.RunFrames(1);
		return true;
	}

	bool Type(string name, string text)
	{
		UIInput input = null;
		EngineLoop.RunUntil(() => { GameObject go = Find(name); return go != null && (input = go.GetComponent<UIInput>()) != null; }, WaitFrames);
		if (input == null)
			return Fail("type " + name + ": no text field of that name");
		input.value = text;
		EngineLoop.RunFrames(1);
		return true;
	}

	// The page is on screen once no mask covers it; the message goes to the web view opened last.
	bool Link(string message)
	{
		WebViewObject[] pages = null;
		EngineLoop.RunUntil(() => !Masked() && (pages = UnityEngine.Object.FindObjectsOfType<WebViewObject>()).Length > 0, WaitFrames);
		if (pages == null || pages.Length == 0)
			return Fail("link " + message + ": no web page is open");
		pages[pages.Length - 1].CallFromJS(message);
		EngineLoop.RunFrames(1);
		return true;
	}

	bool Swipe(float x1, float y1, float x2, float y2, int hold)
	{
		const int steps = 6;
		for (int i = 0; i < hold; i++) {
			Input.SetPointer(true, new Vector3(x1, y1, 0f));
			EngineLoop.RunFrames(1);
		}
		for (int i = 0; i <= steps; i++) {
			Input.SetPointer(true, new Vector3(x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps, 0f));
			EngineLoop.RunFrames(1);
		}
		Input.SetPointer(false, new Vector3(x2, y2, 0f));
		EngineLoop.RunFrames(2);
		return true;
	}

	/// <summary>Whether a mask covers the whole screen now: a screen change, a dialog opening or closing, a network call.
	/// The screen change's mask lies under the dialog camera: a dialog open over a screen still opening takes taps.</summary>
	static bool Masked()
	{
		RootController root = RootController.root;
		if (ErrorScreen() != null)
			return false;
		bool dialog = root.dialogController != null && root.dialogController.GetCurrentDialog() != null;
		return (root.screenController != null && ((root.screenController.CheckLockScreen() && !dialog) || root.screenController.CheckLockScreen2()))
			|| (root.dialogController != null && root.dialogController.CheckLockScreen())
			|| (root.networkController != null && root.networkController.CheckNetworking());
	}

	/// <summary>The network error screen while it is open: it covers everything, the masks too, and takes the taps.</summary>
	static GameObject ErrorScreen()
	{
		NetworkController nc = RootController.root.networkController;
		return nc != null && nc._errorScreen != null && nc._errorScreen.activeInHierarchy ? nc._errorScreen : null;
	}

	/// <summary>The objects a tap can reach now, in the order of the tree.</summary>
	static List<GameObject> Reachable()
	{
		List<GameObject> list = new List<GameObject>();
		if (Masked())
			return list;
		GameObject dialog = RootController.root.dialogController != null ? RootController.root.dialogController.GetCurrentDialog() : null;
		GameObject error = ErrorScreen();
		foreach (GameObject root in error != null ? new List<GameObject> { error } : Roots()) {
			if (error == null && (dialog != null ? root != dialog : IsDialog(root)))
				continue;
			foreach (Transform t in root.GetComponentsInChildren<Transform>()) {
				UICamera cam;
				if (IsButton(t.gameObject) && UICamera.CanReceive(t.gameObject, out cam))
					list.Add(t.gameObject);
			}
		}
		return list;
	}

	GameObject Find(string name)
	{
		foreach (GameObject go in Reachable())
			if (go.name == name || (name.Contains("/") && PathOf(go).EndsWith("/" + name.TrimStart('/'))))
				return go;
		return FindInput(name);
	}

	// A text field is not a button, but the same masks and dialog hide it.
	static GameObject FindInput(string name)
	{
		if (Masked())
			return null;
		GameObject dialog = RootController.root.dialogController != null ? RootController.root.dialogController.GetCurrentDialog() : null;
		foreach (GameObject root in Roots()) {
			if (dialog != null ? root != dialog : IsDialog(root))
				continue;
			foreach (UIInput input in root.GetComponentsInChildren<UIInput>())
				if (input.name == name)
					return input.gameObject;
		}
		return null;
	}

	static bool IsButton(GameObject go)
	{
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
			if (mb.enabled && mb.GetType().GetMethod("OnClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic) != null)
				return true;
		return false;
	}

	static bool IsDialog(GameObject root)
	{
		return root.GetComponent<DialogBase>() != null;
	}

	static string PathOf(GameObject go)
	{
		string path = go.name;
		for (Transform t = go.transform.parent; t != null; t = t.parent)
			path = t.name + "/" + path;
		return "/" + path;
	}

	static List<GameObject> Roots()
	{
		List<GameObject> roots = new List<GameObject>();
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
			if (t.parent == null)
				roots.Add(t.gameObject);
		return roots;
	}

	/// <summary>The display: each open screen and dialog (and any other root with something to show), its buttons
	/// that a tap can reach, and the texts of its labels and numbers.</summary>
	public string Show()
	{
		StringBuilder sb = new StringBuilder();
		List<GameObject> reachable = Reachable();
		if (Masked())
			sb.AppendLine("(masked: a tap reaches nothing now)");
		foreach (GameObject root in Roots()) {
			string heading = Heading(root);
			List<string> buttons = new List<string>();
			List<string> texts = new List<string>();
			foreach (Transform t in root.GetComponentsInChildren<Transform>()) {
				GameObject go = t.gameObject;
				if (reachable.Contains(go))
					buttons.Add(go.name);
				UILabel label = go.GetComponent<UILabel>();
				if (label != null && label.enabled && label.text != "")
					texts.Add(go.name + ": " + label.text.Replace("\n", "\\n"));
				dd_Number number = go.GetComponent<dd_Number>();
				if (number != null && number.numbers != null && number.numbers.Length > 0)
					texts.Add(go.name + ": " + Digits(number));
				UIInput input = go.GetComponent<UIInput>();
				if (input != null)
					texts.Add(go.name + ": [" + input.value + "]");
			}
			if (heading == null && buttons.Count == 0 && texts.Count == 0)
				continue;
			sb.AppendLine(heading ?? "root " + root.name);
			if (buttons.Count > 0)
				sb.AppendLine("  buttons: " + string.Join(" ", buttons));
			foreach (string text in texts)
				sb.AppendLine("  " + text);
		}
		return sb.ToString();
	}

	static string Heading(GameObject root)
	{
		ScreenBase screen = root.GetComponent<ScreenBase>();
		if (screen != null)
			return "screen " + ScreenId(root) + " " + screen.GetType().FullName;
		DialogBase dialog = root.GetComponent<DialogBase>();
		if (dialog != null)
			return "dialog " + root.name + " " + dialog.GetType().FullName;
		return null;
	}

	static string ScreenId(GameObject root)
	{
		string prefab = root.name.Replace("(Clone)", "");
		foreach (KeyValuePair<SCREEN_ID, ScreenInvoke> entry in ScreenInvoke.IDMAP)
			if (entry.Key != SCREEN_ID.SCREEN_NULL && entry.Value.prefab_name == prefab)
				return entry.Key.ToString();
		return prefab;
	}

	// A number is drawn as one sprite a character, named after the font and the character ("fonts_18_7").
	static string Digits(dd_Number number)
	{
		StringBuilder sb = new StringBuilder();
		foreach (GameObject n in number.numbers) {
			if (n == null || !n.activeSelf)
				continue;
			UISprite sprite = n.GetComponent<UISprite>();
			string s = sprite != null ? sprite.spriteName ?? "" : "";
			string c = s.Substring(s.LastIndexOf('_') + 1);
			sb.Append(c == "slash" ? "/" : c == "colon" ? ":" : c == "period" ? "." : c == "comma" ? "," : c);
		}
		return sb.ToString();
	}
}

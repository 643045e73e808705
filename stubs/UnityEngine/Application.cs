// Stand-in for the Unity engine: Application (data paths under EngineLoop.DataPath, an Android player; OpenURL only logs).
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static int targetFrameRate = -1;
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }

		public static string persistentDataPath { get { return Folder("persistent"); } }

		static string Folder(string name)
		{
			string path = Path.Combine(EngineLoop.DataPath, name);
			Directory.CreateDirectory(path);
			return path;
		}

		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			EngineLoop.QuitRequested = true;
			EngineLoop.SendToAll("OnApplicationQuit", null);
			PlayerPrefs.Save();
		}

		// The build holds one level, the first scene (the start's). It loads again at the end of the frame; any other
		// index is not in the build, so Unity logs an error and loads nothing.
		public static void LoadLevel(int index)
		{
			if (index != 0)
			{
				Debug.LogError("Scene '" + index + "' (-1) couldn't be loaded because it has not been added to the build settings");
				return;
			}
			EngineLoop.LoadLevel(index);
		}
	}
}

// The start: does the Unity player's part for the game's first scene, which is not here. It builds the
// scene's root objects (Scene.cs), runs the frame loop, and stands in for the touch screen and the display
// through the commands read from standard input (Commands.cs).
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

static class Program
{
	/// <summary>
	/// Usage: Host [frames]. The server address comes from the setting JSON_RPC_URL: the environment
	/// variable of that name is written to PlayerPrefs before the scene starts. Commands are read from
	/// standard input while the loop runs; at its end the loop goes on to the frame limit.
	/// </summary>
	static int Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : int.MaxValue;
		string url = Environment.GetEnvironmentVariable("JSON_RPC_URL");
		if (!string.IsNullOrEmpty(url)) {
			PlayerPrefs.SetString("JSON_RPC_URL", url);
			PlayerPrefs.Save();
		}

		BlockingCollection<string> lines = new BlockingCollection<string>();
		Thread reader = new Thread(() => {
			string line;
			while ((line = Console.In.ReadLine()) != null)
				lines.Add(line);
			lines.CompleteAdding();
		}) { IsBackground = true };
		reader.Start();

		Scene.Build();
		// Unity logs an exception thrown in a script and goes on; so does the loop. An exception thrown here fails the start.
		EngineLoop.RunFrames(1);
		Debug.Log("host: JSON-RPC at " + jsonrpc_client.jsonrpc_url + ", master data at " + EVVELIA.DefConst.MASTER_JSON_URL);

		Commands commands = new Commands(Console.Out);
		int failed = 0;
		while (!commands.Quit && !EngineLoop.QuitRequested && Time.frameCount < frames) {
			string line;
			if (lines.TryTake(out line)) {
				Console.WriteLine("> " + line);
				if (!commands.Run(line))
					failed++;
				continue;
			}
			// Between commands the loop runs, with a short pause a frame so that web calls get real time.
			EngineLoop.RunUntil(() => false, 1);
			Thread.Sleep(1);
		}
		Debug.Log("host: ran " + Time.frameCount + " frames; the engine logged " + EngineLoop.ExceptionCount + " exceptions; " + failed + " commands failed");
		return failed == 0 ? 0 : 1;
	}
}

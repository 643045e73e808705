using System;
using System.Diagnostics;
using System.IO;
using GameServerStandIn;
using Xunit;

// The start as a user runs it: the host program (host/) in its own process, pointed at a server stand-in started
// here, with the commands on its standard input. A session keeps its data folder (PlayerPrefs, caches), so a
// second Run is the app started again.
public sealed class Session : IDisposable
{
	static readonly string HostDll = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../host/bin",
		Path.GetFileName(Path.GetDirectoryName(AppContext.BaseDirectory.TrimEnd('/'))), "net10.0/Host.dll"));

	public readonly GameServer Server;
	public readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-session-" + Guid.NewGuid().ToString("N"));

	public Session(string seed = null)
	{
		Server = GameServer.Start(ServerTests.FreePort(), seed ?? ServerTests.Seed);
		Directory.CreateDirectory(DataDir);
	}

	public void Dispose()
	{
		Server.Stop();
		try { Directory.Delete(DataDir, true); } catch (IOException) { }
	}

	/// <summary>
	/// Starts the app, applies the commands in turn and quits; returns what it printed. Fails when a command
	/// fails or the app ends with an error.
	/// </summary>
	public string Run(params string[] commands)
	{
		string output = RunAllowingFailures(commands, out int exitCode);
		Assert.True(exitCode == 0, "the start failed:\n" + output);
		return output;
	}

	public string RunAllowingFailures(string[] commands, out int exitCode)
	{
		ProcessStartInfo psi = new ProcessStartInfo("dotnet", "\"" + HostDll + "\" 200000") {
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
			WorkingDirectory = Path.GetDirectoryName(HostDll),
		};
		psi.Environment["GAME_DATA_DIR"] = DataDir;
		psi.Environment["JSON_RPC_URL"] = Server.RpcUrl;
		using (Process p = Process.Start(psi)) {
			var stderr = p.StandardError.ReadToEndAsync();
			var stdout = p.StandardOutput.ReadToEndAsync();
			foreach (string c in commands)
				p.StandardInput.WriteLine(c);
			p.StandardInput.WriteLine("quit");
			p.StandardInput.Close();
			if (!p.WaitForExit(300000)) {
				p.Kill(true);
				Assert.Fail("the start did not end:\n" + stdout.Result);
			}
			exitCode = p.ExitCode;
			return stdout.Result + stderr.Result;
		}
	}

	/// <summary>The last block that show printed.</summary>
	public static string LastShow(string output)
	{
		int i = output.LastIndexOf("> show");
		Assert.True(i >= 0, "nothing was shown:\n" + output);
		string rest = output.Substring(i + 6);
		int end = rest.IndexOf("\n> ");
		return end < 0 ? rest : rest.Substring(0, end);
	}
}

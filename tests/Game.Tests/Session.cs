using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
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

	public Session()
	{
		Server = GameServer.Start(ServerTests.FreePort(), ServerTests.Seed);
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

	ProcessStartInfo StartInfo()
	{
		ProcessStartInfo psi = new ProcessStartInfo("dotnet", "\"" + HostDll + "\" 200000") {
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
			WorkingDirectory = Path.GetDirectoryName(HostDll),
		};
		psi.Environment["GAME_DATA_DIR"] = DataDir;
		psi.Environment["JSON_RPC_URL"] = Server.RpcUrl;
		return psi;
	}

	public string RunAllowingFailures(string[] commands, out int exitCode)
	{
		using (Process p = Process.Start(StartInfo())) {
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

	/// <summary>Starts the app and leaves it running, so that the test can act while it runs.</summary>
	public Live Start()
	{
		return new Live(Process.Start(StartInfo()));
	}

	/// <summary>The app while it runs: commands go in one at a time, and the test can wait for a text in its output.</summary>
	public sealed class Live : IDisposable
	{
		readonly Process _p;
		readonly StringBuilder _out = new StringBuilder();

		internal Live(Process p)
		{
			_p = p;
			DataReceivedEventHandler add = (o, e) => { if (e.Data != null) lock (_out) _out.AppendLine(e.Data); };
			p.OutputDataReceived += add;
			p.ErrorDataReceived += add;
			p.BeginOutputReadLine();
			p.BeginErrorReadLine();
		}

		public void Send(string command)
		{
			_p.StandardInput.WriteLine(command);
			_p.StandardInput.Flush();
		}

		/// <summary>What the app has printed so far.</summary>
		public string Output { get { lock (_out) return _out.ToString(); } }

		public void WaitFor(string text, int seconds = 60)
		{
			for (int i = 0; i < seconds * 10; i++) {
				lock (_out)
					if (_out.ToString().Contains(text))
						return;
				Thread.Sleep(100);
			}
			lock (_out)
				Assert.Fail("'" + text + "' did not come:\n" + _out);
		}

		/// <summary>Quits the app; returns all it printed. Fails when the app ends with an error.</summary>
		public string Quit()
		{
			Send("quit");
			_p.StandardInput.Close();
			Assert.True(_p.WaitForExit(300000), "the start did not end");
			_p.WaitForExit();
			lock (_out) {
				Assert.True(_p.ExitCode == 0, "the start failed:\n" + _out);
				return _out.ToString();
			}
		}

		public void Dispose()
		{
			if (!_p.HasExited)
				_p.Kill(true);
			_p.Dispose();
		}
	}

	/// <summary>What each show printed, in order: each block up to the next command.</summary>
	public static string[] Shows(string output)
	{
		return output.Split("> show").Skip(1).Select(s => s.Contains("\n> ") ? s.Substring(0, s.IndexOf("\n> ") + 1) : s).ToArray();
	}

	/// <summary>The last block that show printed.</summary>
	public static string LastShow(string output)
	{
		string[] shows = Shows(output);
		Assert.True(shows.Length > 0, "nothing was shown:\n" + output);
		return shows[shows.Length - 1];
	}

	/// <summary>One screen's part of what was shown: from its heading to the next screen or dialog.</summary>
	public static string Screen(string show, string id)
	{
		int i = show.IndexOf("screen " + id);
		Assert.True(i >= 0, id + " is not open:\n" + show);
		int end = show.IndexOf("\nscreen ", i + 1);
		int dialog = show.IndexOf("\ndialog ", i + 1);
		if (end < 0 || (dialog >= 0 && dialog < end))
			end = dialog;
		return end < 0 ? show.Substring(i) : show.Substring(i, end - i);
	}
}

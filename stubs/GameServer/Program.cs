// The stand-in for the game server and asset CDN: `GameServer [port] [seed.json] [name=value ...]` serves one player on
// 127.0.0.1; each name=value sets that field of the seeded state (maintenance=1, min_app_version=1.0.0, dataver=21).
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
			string seed = args.Skip(1).FirstOrDefault(a => !a.Contains("=")) ?? Path.Combine(AppContext.BaseDirectory, "player.json");
			GameServer server = GameServer.Start(port, seed);
			foreach (string[] set in args.Skip(1).Where(a => a.Contains("=")).Select(a => a.Split('=', 2)))
			{
				int n;
				server.State[set[0]] = int.TryParse(set[1], out n) ? (JsonNode)n : set[1];
			}
			Console.WriteLine("game server stand-in listens on " + server.BaseUrl + " (jsonrpc: " + server.BaseUrl + "jsonrpc.php); Ctrl+C stops it");
			var done = new System.Threading.ManualResetEvent(false);
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
			done.WaitOne();
			server.Stop();
			return 0;
		}
	}
}

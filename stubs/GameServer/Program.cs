// The stand-in for the game server and asset CDN: `GameServer [port] [seed.json]` serves one player on 127.0.0.1.
using System;
using System.IO;

namespace GameServerStandIn
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
			string seed = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "player.json");
			GameServer server = GameServer.Start(port, seed);
			Console.WriteLine("game server stand-in on " + server.BaseUrl + " (jsonrpc: " + server.BaseUrl + "jsonrpc.php); Ctrl+C stops it");
			var done = new System.Threading.ManualResetEvent(false);
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
			done.WaitOne();
			server.Stop();
			return 0;
		}
	}
}

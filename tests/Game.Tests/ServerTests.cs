using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using EVVELIA;
using GameServerStandIn;
using UnityEngine;
using Xunit;

// Each test goes NetworkController -> protocol -> jsonrpc_client -> the server stand-in -> DATAPOOL -> the listener,
// over the engine stand-in's frame loop.
public class ServerTests : IDisposable
{
	internal static readonly string Seed = Path.Combine(AppContext.BaseDirectory, "player.json");
	readonly int _port = FreePort();
	GameServer _server;

	public ServerTests()
	{
		_server = GameServer.Start(_port, Seed);
	}

	public void Dispose()
	{
		_server.Stop();
	}

	// The next start loads the cached master data without the server; a cache that does not load is dropped and the
	// data downloaded again.
	[Fact]
	public void MasterDataIsCachedAndABrokenCacheIsDownloadedAgain()
	{
		NetworkController nc = Scene();
		Call(nc.GetUserData);
		Assert.Equal("rc_normal", Call(nc.GetStaticData));
		Assert.Contains("\"sd_chara\"", VgFileIO.DecompressFile("20.sdcache"));

		_server.Stop();
		DATAPOOL.root.sd_chara = null;
		nc = Scene(keepCache: true);
		Assert.Equal("20", DATAPOOL.root.dataver);
		Assert.Equal("rc_normal", Call(nc.GetStaticData));
		Assert.Equal("Aldo", DATAPOOL.root.sd_chara[101].name[0]);

		_server = GameServer.Start(_port, Seed);
		VgFileIO.WriteCompressFile("{\"result\":{\"dataver\":\"20\",\"sd_chara\":[]}}", "20.sdcache");
		DATAPOOL.root.sd_chara = null;
		nc = Scene(keepCache: true);
		Assert.Equal("rc_normal", Call(nc.GetStaticData));
		Assert.Equal("Aldo", DATAPOOL.root.sd_chara[101].name[0]);
		Assert.Contains("\"sd_enemy\"", VgFileIO.DecompressFile("20.sdcache"));
	}

	// The scene's /MainStatus and /NetworkController (the start's own prefabs) and the thread pump, pointed at the
	// stand-in by the JSON_RPC_URL setting.
	NetworkController Scene(bool keepCache = false)
	{
		EngineLoop.Reset();
		typeof(RootController).GetField("root_", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		if (!keepCache)
			foreach (string f in Directory.GetFiles(Application.persistentDataPath, "*" + NetworkController.StaticDataChacheExtensionName)) File.Delete(f);
		LocalStore.JsonRpcURL = _server.RpcUrl;
		DATAPOOL.root.uid = null;
		// This scene has no dialogs: without result codes an error answer opens the retry screen.
		DATAPOOL.root.sd_result_code = null;
		VGThreadPumpBehaviour pump = VGThreadPumpBehaviour.Instance;
		Root("MainStatus");
		NetworkController nc = Root("NetworkController").GetComponent<NetworkController>();
		EngineLoop.RunFrames(1);
		return nc;
	}

	static GameObject Root(string name)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>("scene/" + name));
		go.name = name;
		go.SetActive(true);
		return go;
	}

	static string Call(Action<Action<string>> request)
	{
		List<string> got = new List<string>();
		request(got.Add);
		Assert.True(Pump(() => got.Count > 0, 20), "no reply");
		return got[0];
	}

	// Runs frames until done, giving the request threads real time.
	static bool Pump(Func<bool> done, int seconds)
	{
		Stopwatch sw = Stopwatch.StartNew();
		while (!done() && sw.Elapsed.TotalSeconds < seconds)
		{
			EngineLoop.RunFrames(1);
			Thread.Sleep(1);
		}
		return done();
	}

	internal static int FreePort()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}
}

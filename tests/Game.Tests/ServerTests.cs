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

	[Fact]
	public void LoginDataFillsTheDataPool()
	{
		NetworkController nc = Scene();

		Assert.Equal("rc_normal", Call(nc.GetUserData));
		Assert.Equal("20", DATAPOOL.root.dataver);
		Assert.Equal("breakers", DATAPOOL.root.pc.name);
		Assert.Equal(1000, DATAPOOL.root.pc.coin);
		Assert.Equal(101, DATAPOOL.root.chara[1].chara_id);
		Assert.Equal(new[] { 1, 2, 3 }, DATAPOOL.root.deck[0].deck);
		Assert.Equal(3, DATAPOOL.root.weapon.Length);
		Assert.Equal(6, DATAPOOL.root.item[10]);
		Assert.False(nc.CheckNetworking());
	}

	[Fact]
	public void MasterDataLoadsAndIsCachedWithLzma()
	{
		NetworkController nc = Scene();
		Call(nc.GetUserData);

		Assert.Equal("rc_normal", Call(nc.GetStaticData));
		Assert.Equal("Aldo", DATAPOOL.root.sd_chara[101].name[0]);
		Assert.Equal(6, DATAPOOL.root.sd_dungeon.Length);
		Assert.Contains(DATAPOOL.root.sd_result_code, r => r.ID == "rc_session_broken");
		Assert.Contains("\"sd_chara\"", VgFileIO.DecompressFile("20.sdcache"));

		// The next start finds the cache, takes its version and loads it without the server.
		_server.Stop();
		DATAPOOL.root.sd_chara = null;
		nc = Scene(keepCache: true);
		Assert.Equal("20", DATAPOOL.root.dataver);
		Assert.Equal("rc_normal", Call(nc.GetStaticData));
		Assert.Equal("Aldo", DATAPOOL.root.sd_chara[101].name[0]);
	}

	[Fact]
	public void QuestListThenQuestStartHandsOutTheMapAndTakesAp()
	{
		NetworkController nc = Scene();
		Call(nc.GetUserData);

		Assert.Equal("rc_normal", Call(nc.GetQuestList));
		Assert.Contains(DATAPOOL.root.quest_available, q => q.id == 1011 && q.status == 0);
		Assert.DoesNotContain(DATAPOOL.root.quest_available, q => q.id == 1012);
		string helper = DATAPOOL.root.quest_helper[0].id;

		Assert.Equal("rc_normal", Call(l => nc.StartQuest(1011, helper, 0, 0, new dd_DataPool.KnapsackData[0], l)));
		quest_map_t map = DATAPOOL.root.quest_map;
		Assert.Equal(4, map.rnd_seed.seeds.Length);
		Assert.True(map.width > 0 && map.height > 0);
		Assert.Equal(4, map.players.Length);
		Assert.Equal(map.enemies.Length - 1, map.enemy_form[map.enemy_form.Length - 1].slot[0]);
		Assert.Equal(map.battle_result_id, DATAPOOL.root.quest_ongoing);
		Assert.Equal(45, (DATAPOOL.root.current_time - DATAPOOL.root.pc.ap_time) / 300);
	}

	[Fact]
	public void WeaponSellRemovesTheWeaponAndPays()
	{
		NetworkController nc = Scene();
		Call(nc.GetUserData);

		Assert.Equal("rc_normal", Call(l => nc.SellWeapon(new[] { 3 }, l)));
		Assert.Equal(new[] { 1, 2 }, Array.ConvertAll(DATAPOOL.root.weapon, w => w.id));
		Assert.Equal(1060, DATAPOOL.root.pc.coin);

		// Selling it again finds nothing to sell.
		Assert.Equal("rc_armory_weapons_update", Call(l => nc.SellWeapon(new[] { 3 }, l)));
		Assert.Equal(1060, (int)_server.State["pc"]["coin"]);
	}

	// A character or weapon named twice is refused (it would count twice), as the screens never send one.
	[Fact]
	public void ADuplicateIsRefused()
	{
		NetworkController nc = Scene();
		Call(nc.GetUserData);

		Assert.Equal("rc_party_breaker_update", Call(l => nc.SetDeck(0, new[] { 4, 4, 0, 0, 0, 0, 0, 0, 0, 0 }, 0, 0, 5, l)));
		Assert.Equal("rc_enhance_breaker_update", Call(l => nc.MixChara(l, 1, new[] { 4, 4, 0, 0, 0 })));
		Assert.Equal("rc_remove_breaker_update", Call(l => nc.SellChara(new[] { 4, 4 }, l)));
		Assert.Equal("rc_armory_weapons_update", Call(l => nc.EquipWeapon(3, new[] { 3, 3 }, l)));
		Assert.Equal(1000, (int)_server.State["pc"]["coin"]);
		Assert.Equal(5, _server.State["chara"].AsArray().Count);
	}

	// Only a test sets a purchase. GooglePlayStoreManager keeps it in its list twice and so sends its receipt twice.
	[Fact]
	public void APurchaseSetByATestAddsItsCrystalsOnceAndConsumesItsFile()
	{
		NetworkController nc = Scene();
		typeof(RootController).GetField("root_", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Call(nc.GetUserData);
		Call(nc.GetStaticData);
		int paid = 0;
		StoreManager store = StoreManager.Create(ok => { }, null, () => paid++);
		BillingTestSwitch.PurchaseSucceeds = true;
		try
		{
			store.Purchase("crystal_60");
			Assert.True(Pump(() => paid > 0 && !nc.CheckNetworking(), 20));
		}
		finally
		{
			BillingTestSwitch.PurchaseSucceeds = false;
		}
		Assert.Equal(30 + 60, (int)_server.State["pc"]["real_money_point"]);
		Assert.Single(_server.State["receipts"].AsArray());
		Assert.Empty(Directory.GetFiles(Application.persistentDataPath, "*.trans"));
	}

	[Fact]
	public void UnreachableServerRetriesThenFailsAndRetryResends()
	{
		_server.Stop();
		NetworkController nc = Scene();
		List<string> got = new List<string>();

		nc.GetUserData(got.Add);
		Assert.True(Pump(() => got.Count == 3, 40));
		Assert.Equal(new[] { "SERVER_RETRY_ERROR", "SERVER_RETRY_ERROR", "SERVER_ERROR" }, got);
		Assert.True(nc._errorScreen.activeSelf && nc._goErrorButtonYes.activeSelf);

		// Yes on the retry screen sends the call again once the server is back.
		_server = GameServer.Start(_port, Seed);
		nc.OnNetworkRetry();
		Assert.True(Pump(() => got.Count == 4, 20));
		Assert.Equal("rc_normal", got[3]);
		Assert.False(nc._errorScreen.activeSelf);
	}

	// A scene with the thread pump, /MainStatus and the /NetworkController object with its screens, pointed at the
	// stand-in by the JSON_RPC_URL setting.
	NetworkController Scene(bool keepCache = false)
	{
		return Scene(_server.RpcUrl, keepCache);
	}

	internal static NetworkController Scene(string rpcUrl, bool keepCache = false)
	{
		EngineLoop.Reset();
		if (!keepCache)
			foreach (string f in Directory.GetFiles(Application.persistentDataPath, "*" + NetworkController.StaticDataChacheExtensionName)) File.Delete(f);
		LocalStore.JsonRpcURL = rpcUrl;
		DATAPOOL.root.uid = null;
		// This scene has no dialogs: without result codes an error answer opens the retry screen (ErrorPathTests has the
		// client's dialog).
		DATAPOOL.root.sd_result_code = null;
		VGThreadPumpBehaviour pump = VGThreadPumpBehaviour.Instance;
		new GameObject("MainStatus").AddComponent<MainStatus>();

		NetworkController nc = new GameObject("NetworkController").AddComponent<NetworkController>();
		nc._maskScreen = new GameObject("NetworkMask");
		nc._errorScreen = new GameObject("NetworkError");
		nc._errorBg = new GameObject("ErrorBg");
		nc._errorWindow = new GameObject("ErrorWindow");
		nc._errorTitle = new GameObject("ErrorTitle").AddComponent<UILabel>();
		nc._errorMessage = new GameObject("ErrorMessage").AddComponent<UILabel>();
		nc._goErrorButtonYes = new GameObject("Yes");
		nc._goErrorButtonNo = new GameObject("No");
		nc._goErrorButtonClose = new GameObject("Close");
		nc._errorScreen.SetActive(false);
		EngineLoop.RunFrames(1);
		return nc;
	}

	internal static string Call(Action<Action<string>> request)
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

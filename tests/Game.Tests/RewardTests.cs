using System;
using System.Linq;
using System.Text.Json.Nodes;
using EVVELIA;
using GameServerStandIn;
using Xunit;

// Presents at the server stand-in, through NetworkController as their screens call it.
public class RewardTests : IDisposable
{
	readonly GameServer _server = GameServer.Start(ServerTests.FreePort(), ServerTests.Seed);

	public void Dispose()
	{
		_server.Stop();
	}

	JsonObject Pc { get { return _server.State["pc"].AsObject(); } }

	[Fact]
	public void RewardsThatDoNotFitStayWhereTheyAre()
	{
		NetworkController nc = ServerTests.Scene(_server.RpcUrl);
		ServerTests.Call(nc.GetUserData);
		int weapons = DATAPOOL.root.weapon.Length;
		Pc["weapon_num_max"] = weapons;

		// Gift 1 is 5 crystals, gift 2 a shield: one shield more does not fit.
		Assert.Equal("rc_present_item_over_one", ServerTests.Call(l => nc.GetPresent(2, l)));
		// Accept-all takes what fits and the reply still brings the box as it is now, as PresentScreen redraws it.
		Assert.Equal("rc_present_item_over_all", ServerTests.Call(nc.GetPresentAll));
		Assert.Equal(new long[] { 2 }, DATAPOOL.root.present.Select(p => (long)p.id));
		Assert.Equal(35, DATAPOOL.root.pc.real_money_point);
		Assert.Equal(weapons, DATAPOOL.root.weapon.Length);

		// A gift past its time goes, and nothing is handed out.
		_server.State["present"][0]["expire_time"] = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 1;
		Pc["weapon_num_max"] = 99;
		Assert.Equal("rc_present_item_over_time", ServerTests.Call(l => nc.GetPresent(2, l)));
		Assert.Empty(DATAPOOL.root.present);
		Assert.Equal(weapons, _server.State["weapon"].AsArray().Count);
	}
}

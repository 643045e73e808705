using System;
using System.Linq;
using System.Text.Json.Nodes;
using EVVELIA;
using GameServerStandIn;
using Xunit;

// The rules the gacha and arena jobs rest on, as the server stand-in keeps them, through the client's own calls.
public class GachaArenaTests : IDisposable
{
	readonly GameServer _server = GameServer.Start(ServerTests.FreePort(), ServerTests.Seed);

	public void Dispose()
	{
		_server.Stop();
	}

	NetworkController Login()
	{
		NetworkController nc = ServerTests.Scene(_server.RpcUrl);
		ServerTests.Call(nc.GetUserData);
		ServerTests.Call(nc.GetStaticData);
		return nc;
	}

	static gacha_group_t Group(int type)
	{
		return DATAPOOL.root.gacha_info.groups.First(g => g.type == type);
	}

	[Fact]
	public void BoxDrawTakesItsPrizeOutAndResetPutsEverythingBack()
	{
		NetworkController nc = Login();
		ServerTests.Call(nc.GetGachaList);
		Assert.Equal(10, Group(5).box.rarity_rest.Sum());

		Assert.Equal("rc_normal", ServerTests.Call(l => nc.ExecGacha(201, 1, l)));
		Assert.Single(DATAPOOL.root.gacha_result.chara_id);
		Assert.Equal(30 - 10, DATAPOOL.root.pc.real_money_point);
		ServerTests.Call(nc.GetGachaList);
		Assert.Equal(9, Group(5).box.rarity_rest.Sum());


		Assert.Equal("rc_normal", ServerTests.Call(l => nc.ResetBoxGacha(210, l)));
		Assert.Equal(new[] { 6, 3, 1 }, Group(5).box.rarity_rest);
		Assert.Equal(new[] { 1 }, Group(5).box.special_rest);
	}

	[Fact]
	public void StepUpDrawsAtItsStepAndGoesBackToTheFirstAfterTheLast()
	{
		NetworkController nc = Login();
		_server.State["pc"]["real_money_point_free"] = 200;
		ServerTests.Call(nc.GetGachaList);
		Assert.Equal(0, Group(6).stepup.current_step);
		Assert.Equal(20, Group(6).list[0].price);

		Assert.Equal("rc_normal", ServerTests.Call(l => nc.ExecGacha(310, 1, l)));
		Assert.Equal(3, DATAPOOL.root.gacha_result.chara_id.Length);
		ServerTests.Call(nc.GetGachaList);
		Assert.Equal(1, Group(6).stepup.current_step);
		Assert.Equal(35, Group(6).list[0].price);

		// The last step gives its bonus ticket, and the summon loops back to its first step.
		_server.State["stepup"]["4"] = 2;
		int tickets = (int)_server.State["pc"]["shuffle_ticket_num"];
		Assert.Equal("rc_normal", ServerTests.Call(l => nc.ExecGacha(310, 1, l)));
		Assert.Equal(10, DATAPOOL.root.gacha_result.chara_id.Length);
		Assert.Equal(tickets + 1, DATAPOOL.root.pc.shuffle_ticket_num);
		Assert.Equal(0, (int)_server.State["stepup"]["4"]);
	}

	[Fact]
	public void ArenaEndsAndTheNextBeginsWithTheStandingMovedToTheLast()
	{
		NetworkController nc = Login();
		ServerTests.Call(nc.GetArenaInfo);
		int first = DATAPOOL.root.arena.list[0].ID;
		Assert.Equal(0, DATAPOOL.root.arena.list[0].is_joined);
		Assert.Equal("rc_normal", ServerTests.Call(l => nc.JoinArena(first, l)));
		Assert.Equal(1, DATAPOOL.root.arena.list[0].is_joined);
		_server.State["pc"]["arena_point"] = 40;

		// Its end passes: the next arena starts where it ended and nobody is in it yet.
		_server.State["arena"]["end_time"] = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 10;
		ServerTests.Call(nc.GetArenaInfo);
		arena_t next = DATAPOOL.root.arena.list[0];
		Assert.Equal(first + 1, next.ID);
		Assert.Equal((int)_server.State["arena"]["start_time"], next.start_time);
		Assert.Equal(0, next.is_joined);
		Assert.Equal(first, DATAPOOL.root.pc.last_arena_id);
		Assert.Equal(40, DATAPOOL.root.pc.last_arena_point);
		Assert.Equal(0, DATAPOOL.root.pc.arena_point);

		Assert.Equal("rc_normal", ServerTests.Call(nc.ReJoinArena));
		Assert.Equal(1, DATAPOOL.root.arena.list[0].is_joined);
	}

	[Fact]
	public void ArenaBattleScoresItsPartsAndHandsTheRewardOfThePointLineItCrosses()
	{
		NetworkController nc = Login();
		ServerTests.Call(nc.GetArenaInfo);
		ServerTests.Call(l => nc.JoinArena(DATAPOOL.root.arena.list[0].ID, l));
		_server.State["pc"]["arena_point"] = 95;
		int crystals = (int)_server.State["pc"]["real_money_point"];

		Assert.Equal("rc_normal", ServerTests.Call(l => nc.ArenaBattle("1", l)));
		arena_result result = DATAPOOL.root.arena_result;
		Assert.Equal((result.base_point.Sum() + result.win_bonus + result.total_win_bonus + result.streak_win_bonus) * result.combo_bonus_rate / 100,
			result.total_point);
		Assert.Equal(95 + result.total_point, DATAPOOL.root.pc.arena_point);
		Assert.Equal(4, DATAPOOL.root.pc.arena_ticket_num);
		Assert.Equal(new[] { "it1" }, result.point_reward_item_id);
		Assert.Equal(new[] { 100 }, result.point_reward_point);
		Assert.Equal(crystals + 10, DATAPOOL.root.pc.real_money_point);
		Assert.Equal(10, DATAPOOL.root.btl_request_data.btl_data.player_form.slot.Length);
		Assert.Equal(1, DATAPOOL.root.arena_battle_list[1].is_battled);
	}
}

using System;
using System.Linq;
using System.Text.Json.Nodes;
using EVVELIA;
using GameServerStandIn;
using Xunit;

// The town's rules at the server stand-in, through NetworkController as the screens call it.
public class TownTests : IDisposable
{
	readonly GameServer _server = GameServer.Start(ServerTests.FreePort(), ServerTests.Seed);

	public void Dispose()
	{
		_server.Stop();
	}

	NetworkController Scene()
	{
		NetworkController nc = ServerTests.Scene(_server.RpcUrl);
		ServerTests.Call(nc.GetUserData);
		return nc;
	}

	JsonObject Pc { get { return _server.State["pc"].AsObject(); } }

	JsonObject Building(int type)
	{
		return _server.State["town_building"].AsArray().First(b => (int)b["type"] == type).AsObject();
	}

	[Fact]
	public void MaterialsAreBoughtWithTheCrystalsTheDialogsPrice()
	{
		NetworkController nc = Scene();

		// Two herbs short at real_money 1 each, and one ore at 2: 4 crystals, as DialogMixCheck sums them.
		Assert.Equal("rc_normal", ServerTests.Call(l => nc.BuyMaterial(new[] { 11, 10 }, new[] { 2, 1 }, l)));
		Assert.Equal(26, DATAPOOL.root.pc.real_money_point);
		Assert.Equal(7, DATAPOOL.root.item[11]);
		Assert.Equal(1000, DATAPOOL.root.pc.coin);

		Assert.Equal("rc_building_crystal_update", ServerTests.Call(l => nc.BuyMaterial(new[] { 10 }, new[] { 20 }, l)));
		Assert.Equal(26, (int)Pc["real_money_point"]);
	}

	[Fact]
	public void ShopSellsARowForThePriceItShowsUntilTheBoxIsFull()
	{
		NetworkController nc = Scene();
		int refresh = DATAPOOL.root.town_building.First(b => b.type == 10).store_refresh_time;

		// The store lineup's first row: two Ethers for the sell_money ButtonShopItem shows.
		Assert.Equal("rc_normal", ServerTests.Call(l => nc.BuyShopItem(10, refresh, 1, 0, l)));
		Assert.Equal(1000 - 25, DATAPOOL.root.pc.coin);
		Assert.Equal(3, DATAPOOL.root.item[21]);
		Assert.Equal("rc_shop_end", ServerTests.Call(l => nc.BuyShopItem(10, refresh, 1, 0, l)));

		Pc["material_num_max"] = 0;
		Assert.Equal("rc_shop_item_max", ServerTests.Call(l => nc.BuyShopItem(10, 0, 0, 0, l)));
		Assert.Equal(975, (int)Pc["coin"]);
	}

	[Fact]
	public void MixingAndExchangeHandNothingIntoAFullBox()
	{
		NetworkController nc = Scene();
		Assert.Equal("rc_normal", ServerTests.Call(l => nc.MixStartNum(1, 1, l)));
		Assert.Equal("rc_normal", ServerTests.Call(l => nc.MixInstant(16, l)));
		// The item box counts the item list's items: 3 potions, 1 ether.
		Pc["material_num_max"] = 4;
		Pc["weapon_num_max"] = DATAPOOL.root.weapon.Length;
		Pc["shop_point"] = 50;

		Assert.Equal("rc_shop_item_max", ServerTests.Call(l => nc.MixAccept(16, l)));
		Assert.Equal("rc_shop_item_max", ServerTests.Call(l => nc.GetExchageItem(2, l)));
		Assert.Equal(50, (int)Pc["shop_point"]);

		Pc["material_num_max"] = 5;
		Assert.Equal("rc_normal", ServerTests.Call(l => nc.MixAccept(16, l)));
		Assert.Equal(4, DATAPOOL.root.item[20]);
		Assert.Empty(Building(16)["mix"].AsArray());
	}

	[Fact]
	public void ABuildingFinishedAtOnceCostsTheCrystalsShownAndCanGrowAgain()
	{
		NetworkController nc = Scene();

		Assert.Equal("rc_normal", ServerTests.Call(l => nc.BuildStart(11, l)));
		Assert.Equal(700, DATAPOOL.root.pc.coin);
		int left = Building(11)["open_time"].GetValue<int>() - (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		int crystals = dd_DataPool.root.GetInstantCrystalNum(left);

		Assert.Equal("rc_building_crystal_update", ServerTests.Call(l => nc.BuildInstant(11, crystals - 2, l)));
		Assert.Equal("rc_normal", ServerTests.Call(l => nc.BuildInstant(11, crystals, l)));
		Assert.Equal(30 - crystals, DATAPOOL.root.pc.real_money_point);
		town_building_t built = DATAPOOL.root.town_building.First(b => b.type == 11);
		Assert.Equal(1, built.level);
		Assert.Equal(0, built.open_time);

		// The next level, and none past the last.
		Pc["coin"] = 1000;
		Assert.Equal("rc_normal", ServerTests.Call(l => nc.BuildStart(14, l)));
		Assert.Equal("rc_normal", ServerTests.Call(l => nc.BuildInstant(14, 6, l)));
		Assert.Equal(1402, DATAPOOL.root.town_building.First(b => b.type == 14).id);
		Assert.Equal(0, DATAPOOL.root.town_building.First(b => b.type == 14).next_id);
		Assert.Equal(1002, DATAPOOL.root.town_building.First(b => b.type == 10).next_id);
	}

	[Fact]
	public void ADeletedRequestWaitsUnlessItsReloadIsPaid()
	{
		NetworkController nc = Scene();
		int id = DATAPOOL.root.town_order[0].id;

		Assert.Equal("rc_normal", ServerTests.Call(l => nc.DoOrderDelete(id, l)));
		town_order_t waiting = DATAPOOL.root.town_order[0];
		Assert.True(waiting.reload > DATAPOOL.root.current_time);

		Assert.Equal("rc_normal", ServerTests.Call(l => nc.DoOrderReload(waiting.id, l)));
		Assert.Equal(0, DATAPOOL.root.town_order[0].reload);
		Assert.Equal(27, DATAPOOL.root.pc.real_money_point);
	}

	[Fact]
	public void TheMapPresentIsTakenOnceAndTheSparkleWaits()
	{
		NetworkController nc = Scene();
		Assert.Single(DATAPOOL.root.town_object);

		Assert.Equal("rc_normal", ServerTests.Call(nc.acceptAds));
		Assert.Equal(7, DATAPOOL.root.item[11]);
		Assert.Empty(DATAPOOL.root.town_object);
		Assert.True(DATAPOOL.root.town_ads.update_time + DATAPOOL.root.town_ads.interval_time > DATAPOOL.root.current_time);
	}
}

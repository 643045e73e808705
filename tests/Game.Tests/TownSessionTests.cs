using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

// The town's jobs run from the start: the seeded player brought over to this device, then the town's own buttons.
public class TownSessionTests
{
	static string[] Town(params string[] commands)
	{
		return StartTests.ToTown.Concat(new[] { "# town" }).Concat(commands).ToArray();
	}

	// What each show printed once the town was reached, in order.
	static List<string> Shows(string output)
	{
		return Session.Shows(output.Substring(output.IndexOf("> # town"))).ToList();
	}

	static JsonNode Building(Session s, int type)
	{
		return s.Server.State["town_building"].AsArray().First(b => (int)b["type"] == type);
	}

	static int Item(Session s, int id)
	{
		JsonNode n = s.Server.State["item"][id.ToString()];
		return n == null ? 0 : (int)n;
	}

	[Fact]
	public void MapBuildsABuildingAndFinishesItForTheCrystalsShown()
	{
		using (Session s = new Session())
		{
			List<string> shows = Shows(s.Run(Town("tap Button_MapToggle", "wait 30", "show", "tap Button_Map_11", "show", "tap Button_Yes",
				"tap Button_Map_11", "show", "tap Button_Yes", "show")));
			Assert.Contains("Button_Map_11", shows[0]);
			Assert.Contains("dialog OPEN_BUILDING_DIALOG", shows[1]);
			Assert.Contains("Numbers_Gold: 300", shows[1]);
			int crystals = int.Parse(Regex.Match(shows[2], @"Use (\d+) crystals to finish Goldsmith now\?").Groups[1].Value);
			Assert.Equal(700, (int)s.Server.State["pc"]["coin"]);
			Assert.Equal(30 - crystals, (int)s.Server.State["pc"]["real_money_point"]);
			Assert.Equal(1, (int)Building(s, 11)["level"]);
			Assert.Contains("Numbers_Money3: " + (30 - crystals), shows[3]);
		}
	}

	[Fact]
	public void BannerOpensTheScreenItLinksTo()
	{
		using (Session s = new Session())
		{
			List<string> shows = Shows(s.Run(Town("show", "tap Button_Right", "tap Button_Banner_01", "show")));
			Assert.Contains("Button_Banner_00 Button_Banner_01 Button_Banner_02 Button_Left Button_Right", shows[0]);
			Assert.Contains("screen QUEST_SELECT_SCREEN", shows[1]);
		}
		// A banner to the event quests while none is on opens their empty tab; the story tab still lists its stages.
		using (Session s = new Session())
		{
			s.Server.State["banner"][1]["screen_tab"] = 2;
			string output = s.Run(Town("tap Button_Right", "tap Button_Banner_01", "wait 30", "tap Tab_Normal", "wait 30", "show"));
			Assert.Contains("the engine logged 0 exceptions", output);
			Assert.Contains("buttons: Tab_Normal MENU_00", Session.LastShow(output));
		}
	}

	[Fact]
	public void NewsOpensInTheWebViewClosesBackToTheTownAndFollowsALinkToAScreen()
	{
		using (Session s = new Session())
		{
			// A message naming no screen (the page's own "clicked") leaves the page open.
			string output = s.Run(Town("tap Button_Infomation", "show", "link clicked", "tap Button_Close", "show",
				"tap Button_Infomation", "link MISSION_SCREEN", "show"));
			List<string> shows = Shows(output);
			Assert.Contains("dialog DIALOG_WEBVIEW", shows[0]);
			Assert.Contains("LoadURL: " + s.Server.BaseUrl + "news.php", output.Substring(output.IndexOf("> tap Button_Infomation")));
			Assert.DoesNotContain("dialog", shows[1]);
			Assert.Contains("screen MAP_SCREEN", shows[1]);
			Assert.DoesNotContain("dialog", shows[2]);
			Assert.Contains("screen MISSION_SCREEN", shows[2]);
		}
	}

	[Fact]
	public void LoginBonusOfANewDayComesOnTheMapThenTheNews()
	{
		using (Session s = new Session())
		using (Session.Live app = s.Start())
		{
			foreach (string c in StartTests.ToTown)
				app.Send(c);
			app.Send("# town");
			app.WaitFor("> # town");
			// The day turns while the player is in the town; the map asks for the bonus when it opens again.
			s.Server.State["login_bonus_day"] = "2000-01-01";
			foreach (string c in new[] { "tap MainMenuButton_01", "tap MainMenuButton_00", "show", "wait 100",
				"tap Button_Next", "tap Button_Next", "tap Button_Next", "show", "tap Button_Close", "show" })
				app.Send(c);
			List<string> shows = Shows(app.Quit());
			Assert.Contains("screen LOGINBONUS_SCREEN", shows[0]);
			Assert.Contains("screen INFORMATION_SCREEN", shows[1]);
			Assert.Contains("screen MAP_SCREEN", shows[2]);
			Assert.Equal(2, (int)s.Server.State["login_bonus_index"]);
			Assert.Equal(2, s.Server.State["present"].AsArray().Count(p => (string)p["message"] == "Login bonus"));
		}
	}

	[Fact]
	public void HeaderCountsApBackAsTheServerDoesAndShowsTheTicker()
	{
		using (Session s = new Session())
		using (Session.Live app = s.Start())
		{
			foreach (string c in StartTests.ToTown)
				app.Send(c);
			app.Send("# town");
			app.WaitFor("> # town");
			// 44 AP, the 45th due in twelve seconds of real time, which the map learns when it opens again. The header counts it
			// back by real time, not by the frames of a wait (each lasts at least a millisecond, far less than 1/30 s), so the
			// next reply after it did still gives 45.
			s.Server.State["pc"]["ap_time"] = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 300 * 45 + 12;
			foreach (string c in new[] { "tap MainMenuButton_01", "tap MainMenuButton_00", "wait 450", "show", "wait 13000", "show",
				"tap MainMenuButton_01", "tap MainMenuButton_00", "show" })
				app.Send(c);
			List<string> shows = Shows(app.Quit());
			Assert.Contains("Numbers_ApNow: 44\n", shows[0]);
			Assert.Contains("Numbers_ApMax: /50", shows[0]);
			Assert.Matches(@"Numbers_ApTime: 25:(0\d|1[0-2])", shows[0]);
			Assert.Contains("Numbers_ApNow: 45\n", shows[1]);
			Assert.Contains("Numbers_ApNow: 45\n", shows[2]);
			// The ticker of the town that is on now, not the one that is over.
			Assert.Contains("Label_0: Welcome to the stand-in server.", shows[1]);
			Assert.DoesNotContain("The spring festival is over.", shows[1]);
		}
	}

	// The herbalist's menu, its mix and its upgrade: each timer the client shows run out is out on the server, whose clock is
	// the wall clock; the frames of a wait pass faster than real time.
	[Fact]
	public void HerbalistMixesAndUpgradesAndItsTimersRunOutWithTheServers()
	{
		using (Session s = new Session())
		{
			int potions = Item(s, 20);
			List<string> shows = Shows(s.Run(Town("tap Button_MapToggle", "tap Button_Map_6", "show", "tap Button_ItemMix", "tap Button_Exe_4",
				"tap Button_Exec", "show", "wait 6000", "show", "tap Button_MixAccept", "show", "tap Button_Close", "tap Button_Back",
				"tap Button_Upgrade", "tap Button_Upgrade", "wait 300", "tap Button_Back", "wait 450", "show", "wait 10000", "show",
				"tap Button_Map_6", "tap Button_Back", "show")));
			Assert.Contains("Label_Text: Herbalist", shows[0]);
			Assert.Contains("buttons: Button_ItemShop Button_ItemMix Button_Upgrade", shows[0]);
			Assert.Contains("Button_MixInstant", shows[1]);
			Assert.Contains("Button_MixAccept", shows[2]);
			Assert.Contains("Label_Title: Potion x1", shows[3]);
			Assert.Equal(potions + 1, Item(s, 20));
			Assert.Contains("Numbers_Time: 00:", shows[4]);
			Assert.DoesNotContain("Numbers_Time", shows[5]);
			// The map opened again shows what the server answers: the upgrade done, no timer.
			Assert.DoesNotContain("Numbers_Time", shows[6]);
			Assert.Equal(2, (int)Building(s, 6)["level"]);
			Assert.Equal(800, (int)s.Server.State["pc"]["coin"]);
		}
	}

	[Fact]
	public void BottomMenuOpensTheBarracksTheSubMenuAndTheMap()
	{
		using (Session s = new Session())
		{
			List<string> shows = Shows(s.Run(Town("tap MainMenuButton_01", "show", "tap MainMenuButton_05", "show", "tap MainMenuButton_00", "show",
				"tap MainMenuButton_02", "show")));
			Assert.Contains("screen TOWN_TOP_SCREEN", shows[0]);
			Assert.Contains("Label_Text: Barracks", shows[0]);
			Assert.Contains("Button_Organization", shows[0]);
			Assert.Contains("Label_Text: Sub Menu", shows[1]);
			Assert.Contains("BUTTON_OPTION", shows[1]);
			Assert.Contains("screen MAP_SCREEN", shows[2]);
			Assert.Contains("screen QUEST_SELECT_SCREEN", shows[3]);
		}
	}

	[Fact]
	public void BuildingUpgradeBuysTheShortMaterialWithCrystals()
	{
		using (Session s = new Session())
		{
			List<string> shows = Shows(s.Run(Town("tap MainMenuButton_01", "tap Button_Upgrade", "show", "tap Button_Upgrade", "show",
				"tap Button_Yes", "tap Button_Yes", "wait 300", "show")));
			Assert.Contains("screen BUILDING_UPGRADE_SCREEN", shows[0]);
			Assert.Contains("Numbers_LevelNext: 2", shows[0]);
			// Five herbs of six: one to buy at 1 crystal.
			Assert.Contains("Label_Message: Use 1 crystals to\\nupgrade Barracks now?", shows[1]);
			Assert.Contains("screen TOWN_TOP_SCREEN", shows[2]);
			Assert.Equal(29, (int)s.Server.State["pc"]["real_money_point"]);
			Assert.Equal(700, (int)s.Server.State["pc"]["coin"]);
			Assert.Equal(0, Item(s, 11));
			Assert.True((int)Building(s, 7)["open_time"] > DateTimeOffset.UtcNow.ToUnixTimeSeconds());
		}
	}

	[Fact]
	public void ItemMixingBuysItsShortfallFinishesAtOnceAndHandsOverTheItems()
	{
		using (Session s = new Session())
		{
			int potions = Item(s, 20);
			List<string> shows = Shows(s.Run(Town("tap Button_MapToggle", "tap Button_Map_16", "tap Button_CreateItem", "tap Button_Exe_1",
				"tap Button_Inc", "tap Button_Inc", "tap Button_FastExec", "show", "tap Button_Yes", "tap Button_Yes",
				"tap Button_MixInstant", "show", "tap Button_Yes", "tap Button_MixAccept", "show", "tap Button_Close", "show")));
			// Three potions need six herbs; one is short.
			Assert.Contains("Label_Message: Use 1 crystals to mix\\nPotion now?", shows[0]);
			int crystals = int.Parse(Regex.Match(shows[1], @"Use (\d+) crystals to finish Potion now\?").Groups[1].Value);
			Assert.Contains("Label_Title: Potion x3", shows[2]);
			Assert.Contains("screen ITEM_MIXING_SCREEN", shows[3]);
			Assert.Equal(potions + 3, Item(s, 20));
			Assert.Equal(0, Item(s, 11));
			Assert.Equal(29 - crystals, (int)s.Server.State["pc"]["real_money_point"]);
		}
	}

	[Fact]
	public void ItemShopSellsARowForThePriceItShows()
	{
		using (Session s = new Session())
		{
			int ethers = Item(s, 21);
			List<string> shows = Shows(s.Run(Town("tap Button_MapToggle", "tap Button_Map_16", "tap Button_ItemShop", "show",
				"tap SHOP_ITEM_1", "show", "tap Button_Yes", "show")));
			Assert.Contains("Label_Name: Ether\n  Numbers_Price: 25", shows[0]);
			Assert.Contains("Numbers_Coin: 25", shows[1]);
			Assert.Equal(975, (int)s.Server.State["pc"]["coin"]);
			Assert.Equal(ethers + 2, Item(s, 21));
			Assert.Contains("Numbers_Money1: 975", shows[2]);
			Assert.DoesNotContain("SHOP_ITEM_1", shows[2]);
		}
	}

	// The warehouse sells a potion for the coins its confirm dialog shows.
	[Fact]
	public void WarehouseSellsAnItemForTheCoinsShown()
	{
		using (Session s = new Session())
		{
			List<string> shows = Shows(s.Run(Town("tap Button_MapToggle", "tap Button_Map_5", "tap Button_Sale", "tap item_000", "tap Button_Decide", "show",
				"tap Button_Yes", "wait 10", "show")));
			Assert.Contains("Label_Title: Sell\n  Label_Name: Potion\n  Label_Message: Sell this item?\n  Numbers_ItemNum: 1\n  Numbers_Coin: 15", shows[0]);
			Assert.Equal(2, Item(s, 20));
			Assert.Equal(1015, (int)s.Server.State["pc"]["coin"]);
			Assert.DoesNotContain("ITEM_SELL_CONFIRM_DIALOG", shows[1]);
		}
	}

	// A request delivered pays its reward and a new one waits; the wait is skipped for the crystals the dialog names, and
	// a request deleted waits too.
	[Fact]
	public void RequestsAreDeliveredReloadedForCrystalsAndDeleted()
	{
		using (Session s = new Session())
		{
			int ore = Item(s, 10);
			List<string> shows = Shows(s.Run(Town("tap Button_MapToggle", "tap Button_Map_8", "tap Button_RequestList", "tap Button_Close",
				"tap Button_Request_0", "show", "tap Button_Delivery", "show", "tap Button_Screen", "wait 100", "tap Button_Screen", "wait 200",
				"tap Button_Screen", "show", "tap Button_Get_Request_0", "show", "tap Button_Yes", "tap Button_Close_Request_1", "tap Button_Yes", "show")));
			Assert.Contains("Label_Message: I need ore for the forge.", shows[0]);
			Assert.Contains("screen REQUESTCOMPLETE_SCREEN", shows[1]);
			Assert.Contains("Numbers_Coin: 120", shows[1]);
			Assert.Contains("screen REQUESTLIST_SCREEN", shows[2]);
			Assert.Contains("Button_Get_Request_0", shows[2]);
			Assert.Equal(1120, (int)s.Server.State["pc"]["coin"]);
			Assert.Equal(3620, (int)s.Server.State["pc"]["exp"]);
			Assert.Equal(ore - 2, Item(s, 10));
			Assert.Contains("3 crystals", shows[3]);
			Assert.Equal(27, (int)s.Server.State["pc"]["real_money_point"]);
			Assert.Contains("Button_Request_0", shows[4]);
			Assert.Contains("Button_Get_Request_1", shows[4]);
			// Each new request's title, text and material come from one row of the master data.
			foreach (JsonNode o in s.Server.State["town_order"].AsArray())
				Assert.Equal((string)o["message_title"] == "Ore wanted" ? "I need ore for the forge. it10" : "Bring herbs for the sick. it11",
					(string)o["message"] + " " + (string)o["need_items"][0]["item_id"]);
			Assert.Equal(0, (int)s.Server.State["town_order"][0]["reload"]);
			Assert.True((int)s.Server.State["town_order"][1]["reload"] > DateTimeOffset.UtcNow.ToUnixTimeSeconds());
		}
	}

	[Fact]
	public void OdeumHandsOverTheMapPresentAndOffersNoVideo()
	{
		using (Session s = new Session())
		{
			int herbs = Item(s, 11), potions = Item(s, 20);
			// A second present waits its turn: the odeum hands out the one it shows.
			s.Server.State["town_object"].AsArray().Add(new JsonObject { ["id"] = 3, ["ad_flag"] = 0, ["used_flag"] = 0, ["item_id"] = "it20", ["item_num"] = 1 });
			List<string> shows = Shows(s.Run(Town("tap Button_MapToggle", "tap kirakira", "show", "tap Button_Ok", "show",
				"tap Button_Odeum", "show", "tap Button_Ok", "show")));
			Assert.Contains("Label_Item: Healing Herb", shows[0]);
			Assert.Equal(herbs + 2, Item(s, 11));
			Assert.Equal(potions, Item(s, 20));
			Assert.DoesNotContain("kirakira", shows[1]);
			Assert.Contains("Label_Message: No more presents today.", shows[2]);
			Assert.DoesNotContain("Button_View", shows[2]);
			Assert.Contains("screen MAP_SCREEN", shows[3]);
		}
	}

	[Fact]
	public void ExchangeTradesOrbsForAnItemAndCountsItsLimitDown()
	{
		using (Session s = new Session())
		{
			int stones = Item(s, 12);
			List<string> shows = Shows(s.Run(Town("tap Button_MapToggle", "tap Button_Map_8", "tap BUTTON_POINT_CHANGE", "show",
				"tap BUTTON_MENU_00", "tap Button_Yes", "tap Button_Close", "show")));
			Assert.Contains("Label_Name: Evolution Stone", shows[0]);
			Assert.Contains("Numbers_Limit: 5", shows[0]);
			Assert.Contains("Numbers_Limit: 4", shows[1]);
			Assert.Contains("Numbers_Orb: 10", shows[1]);
			Assert.Equal(10, (int)s.Server.State["pc"]["shop_point"]);
			Assert.Equal(stones + 1, Item(s, 12));
		}
	}
}

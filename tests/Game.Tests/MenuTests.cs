using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

// Friends, presents, missions, the store, the account pages, the options and the credits, run from the start as a
// user runs them: the seeded player brought to the town (StartTests.ToTown), then taps on the screens' own buttons.
// A notice that follows a server call is tapped once the call is done (show) and the notice has opened (wait).
public class MenuTests
{
	static string[] FromTown(params string[] commands)
	{
		return StartTests.ToTown.Concat(commands).ToArray();
	}

	// The sub menu is the town's building behind the adventurers' guild, the bottom menu's last button.
	static string[] FromSubMenu(params string[] commands)
	{
		return FromTown(new[] { "tap MainMenuButton_05" }.Concat(commands).ToArray());
	}

	static JsonObject Pc(Session s)
	{
		return s.Server.State["pc"].AsObject();
	}

	[Fact]
	public void FriendIsRemovedRequestAcceptedAndPlayerFound()
	{
		using (Session s = new Session())
		{
			string output = s.Run(FromTown(
				"tap Button_Friend", "show",
				"tap MENU_00", "tap Button_FriendDelete", "tap Button_Yes", "show", "wait 10", "tap Button_Close",
				"tap Tab_Request", "tap MENU_00", "tap Button_Approval", "show", "wait 10", "tap Button_Close",
				"tap Tab_Search", "type Input_Name Bor", "tap Button_Search", "tap MENU_00", "tap Button_Request", "show", "wait 10",
				"tap Button_Close", "tap Tab_Friend", "show"));

			Assert.Contains("Label_Name: Kaito", Session.Screen(output.Substring(output.IndexOf("> tap Button_Friend")), "FRIEND_SCREEN"));
			// Kaito is no friend any more, Lena's request made her one, Borin was found and asked.
			Assert.Equal(new[] { "900000000000000000000000000000000002" }, s.Server.State["friend"].AsArray().Select(f => (string)f));
			Assert.Empty(s.Server.State["friend_request"].AsArray());
			Assert.Contains("900000000000000000000000000000000003", s.Server.State["friend_sent"].AsArray().Select(f => (string)f));
			string friends = Session.Screen(Session.LastShow(output), "FRIEND_SCREEN");
			Assert.Contains("Label_Name: Lena", friends);
			Assert.DoesNotContain("Kaito", friends);
			Assert.DoesNotContain("Numbers_Badge", friends);
		}
	}

	[Fact]
	public void PresentsGoToThePlayerAsFarAsTheBoxHolds()
	{
		using (Session s = new Session())
		{
			// The box holds no more weapons: the shield must stay.
			Pc(s)["weapon_num_max"] = s.Server.State["weapon"].AsArray().Count;
			int coin = (int)Pc(s)["coin"];

			string output = s.Run(FromTown(
				"tap Button_Present", "tap BUTTON_MENU_00", "show", "wait 10", "tap Button_Close",
				"tap Button_GetAll", "show", "wait 10", "tap Button_Close", "show",
				"tap Button_GetLog", "show"));

			// The first gift, 5 crystals, then the login bonus's coins; the shield stays in the box.
			Assert.Contains("Label_Message: Your storage is full", output);
			string box = Session.Screen(output.Substring(output.LastIndexOf("> show", output.LastIndexOf("> tap Button_GetLog"))), "PRESENT_SCREEN");
			Assert.Contains("Numbers_ItemNum: 1\n", box);
			Assert.Contains("Label_Title: Leather Shield x1", box);
			Assert.Equal(new[] { "wp205" }, s.Server.State["present"].AsArray().Select(p => (string)p["item_id"]));
			Assert.Equal(35, (int)Pc(s)["real_money_point"]);
			Assert.Equal(coin + 500, (int)Pc(s)["coin"]);
			string log = Session.Screen(Session.LastShow(output), "PRESENT_LOG_SCREEN");
			Assert.Contains("Numbers_ItemNum: 2\n", log);
			Assert.Contains("Label_Title: Crystal x5", log);
			Assert.Contains("Numbers_Money3: 35", Session.LastShow(output));
		}
	}

	[Fact]
	public void MissionRewardIsTaken()
	{
		using (Session s = new Session())
		{
			s.Run(StartTests.ToTown);
			// "Make a friend" (type 8) is done: its 100 friend points wait. So does the endless dungeon's floor mission
			// (type 18), whose tab is open once the story has begun (pc.progress). An achievement waits to be unlocked.
			foreach (int i in new[] { 2, 3 }) s.Server.State["mission"][i]["progress"] = 1;
			Pc(s)["progress"] = 1;
			s.Server.State["achievement"] = new JsonArray(new JsonObject { ["a"] = "ach_friend", ["i"] = "ach_friend_i" });
			int points = (int)Pc(s)["friendship_point"];

			string output = s.Run("tap Button_Start", "wait 100", "tap Button_Close", "tap Button_Mission", "tap 8", "show", "wait 10", "tap Button_Close", "show",
				"tap 18", "wait 10", "tap Button_Close", "tap MainMenuButton_02", "tap Tab_Challenge", "tap MENU_1", "tap Button_Close", "tap BUTTON_FRIEND_0",
				"tap Button_Decide", "tap Button_Start", "wait 100", "show");

			// The server sends the achievement once, over the four mission calls.
			Assert.Equal(2, output.Split("UnlockAchievementById ach_friend").Length);
			Assert.Contains("Label_Message: The reward", output);
			Assert.Equal(points + 100, (int)Pc(s)["friendship_point"]);
			Assert.Equal(1, (int)s.Server.State["mission"][2]["done"]);
			string missions = Session.Screen(output.Substring(output.IndexOf("Label_Message: The reward")), "MISSION_SCREEN");
			Assert.Contains("MissionTitleLabel: Clear a quest", missions);
			Assert.DoesNotContain("Make a friend", missions);
			// A floor mission whose reward is taken is not announced again on entering the endless dungeon.
			Assert.Equal(1, (int)s.Server.State["mission"][3]["done"]);
			Assert.Contains("screen MAZE_SCREEN", Session.LastShow(output));
			Assert.DoesNotContain("dialog MUGEN_MISSION_DIALOG", Session.LastShow(output));
		}
	}

	[Fact]
	public void CrystalPurchaseEndsCancelledWithTheCrystalsUnchanged()
	{
		using (Session s = new Session())
		{
			string output = s.Run(FromTown("tap Button_MainStatus_Crystal", "tap crystal_60", "show", "tap Button_Close", "wait 10", "show"));

			// The store answers cancelled: the dialog stays with the same crystals, and nothing reaches the server.
			Assert.Contains("purchase crystal_60: 1 User canceled.", output);
			string dialog = output.Substring(output.LastIndexOf("dialog CHARGE_SELECT_DIALOG"));
			Assert.Contains("Label_Title: Buy crystals", dialog);
			Assert.Contains("Numbers_Crystals: 30", dialog);
			Assert.Equal(30, (int)Pc(s)["real_money_point"]);
			Assert.Empty(s.Server.State["receipts"].AsArray());
			Assert.DoesNotContain("dialog CHARGE_SELECT_DIALOG", Session.LastShow(output));
		}
	}

	// The store charged 60 crystals and the purchase was consumed, but the app stopped before the server took the
	// receipt: GooglePlayStoreManager left its state file. The store's receipt check passes (the test's own call).
	[Fact]
	public void UnfinishedPurchaseIsReflectedWhenTheTownOpens()
	{
		using (Session s = new Session())
		{
			s.Server.ReceiptCheckPasses = true;
			string dir = Path.Combine(s.DataDir, "persistent");
			Directory.CreateDirectory(dir);
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			File.WriteAllLines(Path.Combine(dir, now + ".trans"), new[] {
				"{\"orderId\":\"order-1\",\"productId\":\"crystal_60\",\"purchaseTime\":" + now * 1000 + "}", "signature", "Consumed", "crystal_60" });

			string output = s.Run(FromTown("wait 30", "show"));

			Assert.Equal(90, (int)Pc(s)["real_money_point"]);
			Assert.Equal(1, (int)s.Server.State["receipts"][0]["end_status"]);
			Assert.Empty(Directory.GetFiles(dir, "*.trans"));
			Assert.Contains("Numbers_Money3: 90", Session.LastShow(output));
		}
	}

	[Fact]
	public void ApIsRefilledWithCrystalsWhenAQuestNeedsMore()
	{
		using (Session s = new Session())
		{
			// AP was all spent a moment ago.
			Pc(s)["ap_time"] = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();

			string output = s.Run(FromTown("tap MainMenuButton_02", "tap MENU_00", "tap Button_Close", "tap BUTTON_FRIEND_1", "tap Button_Start",
				"show", "tap Button_Yes", "show", "wait 10", "show"));

			// The check names the price of shop row 1; the refill takes it and the header shows AP full.
			Assert.Contains("Label_Message: Use 5 crystals", output);
			Assert.Equal(25, (int)Pc(s)["real_money_point"]);
			string end = Session.LastShow(output);
			Assert.Contains("Label_Message: Your AP was fully recovered.", end);
			Assert.Contains("Numbers_ApNow: 50\n", end);
			Assert.Null(s.Server.State["ongoing"]);
		}
	}

	[Fact]
	public void GyroIsSwitchedFromTheDungeonMenu()
	{
		using (Session s = new Session())
		{
			string output = s.Run(FromTown("tap MainMenuButton_02", "tap MENU_00", "tap Button_Close", "tap BUTTON_FRIEND_1", "tap Button_Start",
				"wait 100", "tap Button_Menu", "tap Button_Option", "tap Button_Gyro", "show", "tap Button_Close", "wait 10", "show"));

			Assert.Contains("Label_Gyro: ON", output.Substring(output.LastIndexOf("dialog OPTION_SETTING_DIALOG")));
			Assert.Contains("\"SD_GYRO\": 1", File.ReadAllText(Path.Combine(s.DataDir, "PlayerPrefs.json")));
			Assert.DoesNotContain("OPTION_SETTING_DIALOG", Session.LastShow(output));
		}
	}

	[Fact]
	public void TransferCodeAndNewPasswordAreShown()
	{
		using (Session s = new Session())
		{
			s.Run(StartTests.ToTown);

			string output = s.Run("tap Button_Start", "wait 100", "tap Button_Close", "tap MainMenuButton_05", "tap BUTTON_HANDING_OVER", "show", "tap Button_Back", "show");

			JsonNode transfer = s.Server.State["transfer"];
			string screen = Session.Screen(output.Substring(output.IndexOf("> tap BUTTON_HANDING_OVER")), "MODELCHANGE_SCREEN");
			Assert.Contains("Label_Code: C1234567", screen);
			Assert.Contains("Label_Password: " + (string)transfer["password"], screen);
			Assert.NotEqual("24681357", (string)transfer["password"]);
			Assert.DoesNotContain("MODELCHANGE_SCREEN", Session.LastShow(output));
		}
	}

	[Fact]
	public void InquiryWritesAMailAndTheRulesOpenTheirPage()
	{
		using (Session s = new Session())
		{
			string output = s.Run(FromSubMenu("tap BUTTON_INQUIRY", "wait 30", "tap BUTTON_RULE", "show", "tap Button_Close",
				"tap BUTTON_HELP_LIST", "show", "tap Button_Close", "wait 10", "show"));

			// The mail is to the support address with the player's name and invite code; the pages come from the server's
			// folder with the cache-buster.
			Assert.Contains("Application.OpenURL: mailto:", output);
			Assert.Contains(Uri.EscapeDataString("breakers\n"), output);
			Assert.Contains("WebViewObject.LoadURL: " + s.Server.BaseUrl + "terms.php?param=", output);
			Assert.Contains("WebViewObject.LoadURL: " + s.Server.BaseUrl + "help.php?param=", output);
			Assert.DoesNotContain("dialog DIALOG_WEBVIEW", Session.LastShow(output));
		}
	}

	[Fact]
	public void OptionsAreReadBackAfterARestart()
	{
		using (Session s = new Session())
		{
			s.Run(FromSubMenu("tap BUTTON_OPTION", "tap Button_BGM", "tap Button_ArenaSpeed", "tap Button_Gyro"));
			string output = s.Run("tap Button_Start", "wait 100", "tap Button_Close", "tap MainMenuButton_05", "tap BUTTON_OPTION", "show");

			string options = Session.Screen(Session.LastShow(output), "OPTION_SETTING_SCREEN");
			Assert.Contains("Label_BGM: OFF", options);
			Assert.Contains("Label_SE: ON", options);
			Assert.Contains("Label_Gyro: ON", options);
			Assert.Contains("Label_ArenaSpeed: x2", options);
			string prefs = File.ReadAllText(Path.Combine(s.DataDir, "PlayerPrefs.json"));
			Assert.Contains("\"SD_BGM\": 0", prefs);
			Assert.Contains("\"ARENASPEED\": 2", prefs);
		}
	}

	[Fact]
	public void CreditsRollAndGoBackToTheSubMenu()
	{
		using (Session s = new Session())
		{
			string output = s.Run(FromSubMenu("tap BUTTON_CREDITS", "show", "wait 300", "show"));

			Assert.Contains("Label: Thank you for playing", Session.Screen(output.Substring(output.IndexOf("> tap BUTTON_CREDITS")), "CREDITS_SCREEN"));
			string end = Session.LastShow(output);
			Assert.DoesNotContain("CREDITS_SCREEN", end);
			Assert.Contains("BUTTON_CREDITS", Session.Screen(end, "TOWN_TOP_SCREEN"));
		}
	}
}

using System.Text.Json.Nodes;
using Xunit;

// The start from the title (DD.TopScreen), run as a user runs it.
public class StartTests
{
	// The seeded finished player, brought to this device by its transfer code, up to the town.
	internal static readonly string[] ToTown = {
		"tap Button_ModelChange",
		"type Input_Code C1234567",
		"type Input_Password 24681357",
		"tap Button_Accept",
		"tap Button_Yes",
		"tap Button_Close",
		"tap Button_Start",
		"show",
		"wait 100",
		"tap Button_Next",
		"tap Button_Next",
		"tap Button_Next",
		"tap Button_Close",
		"tap Button_Close",
		"tap Button_Close",
		"show",
	};

	[Fact]
	public void TransferredPlayerReachesTheTown()
	{
		using (Session s = new Session())
		{
			string output = s.Run(ToTown);
			Assert.Contains("screen LOGINBONUS_SCREEN", output);
			string town = Session.LastShow(output);
			Assert.Contains("screen MAP_SCREEN EVVELIA.MapScreen", town);
			Assert.Contains("Button_Dungeon", town);
			// The header: the bottom menu, and the name, level and coins the server holds.
			JsonNode pc = s.Server.State["pc"];
			string header = town.Substring(town.IndexOf("root MainStatus"), town.IndexOf("screen MAP_SCREEN") - town.IndexOf("root MainStatus"));
			Assert.Contains("MainMenuButton_00", header);
			Assert.Contains("Label_Name: " + (string)pc["name"], header);
			Assert.Contains("Numbers_Level: " + (int)pc["level"] + "\n", header);
			Assert.Contains("Numbers_Money1: " + ((int)pc["coin"]).ToString("N0", System.Globalization.CultureInfo.InvariantCulture), header);
			Assert.Single(s.Server.Accounts);
			// The login bonus of the day went to the presents.
			Assert.Equal(1, (int)s.Server.State["login_bonus_index"]);
		}
	}

	[Fact]
	public void NewInstallAcceptsTheTermsMakesAnAccountAndReachesThePrologue()
	{
		using (Session s = new Session())
		{
			// Accept is off until the terms are ticked.
			string output = s.Run("tap Button_Start", "show", "tap Toggle", "tap Button_Accept", "wait 30", "show");
			Assert.DoesNotContain("Button_Accept", Session.LastShow(output.Substring(0, output.IndexOf("> tap Toggle"))));
			Assert.Contains("screen PROLOGUE_SCREEN", Session.LastShow(output));
			Assert.Equal(2, s.Server.Accounts.Count);
			JsonObject player = s.Server.Accounts[1];
			Assert.NotEqual((string)s.Server.State["uid"], (string)player["uid"]);
			Assert.Equal(0, (int)player["pc"]["tutorial"]);
		}
	}

	[Fact]
	public void MaintenanceShowsItsScreenAndCloseReturnsToTheTitle()
	{
		using (Session s = new Session())
		{
			s.Server.State["maintenance"] = 1;
			string output = s.Run("tap Button_Start", "show", "tap Button_Close", "show");
			string shown = Session.LastShow(output.Substring(0, output.IndexOf("> tap Button_Close")));
			Assert.Contains("screen MAINTENANCE_SCREEN", shown);
			Assert.Contains("Label_Message: " + (string)s.Server.State["maintenance_message"], shown);
			Assert.Contains("screen TOP_SCREEN", Session.LastShow(output));
		}
	}

	[Fact]
	public void WithoutServerTheErrorScreenRetriesOnceTheServerIsUp()
	{
		using (Session s = new Session())
		{
			int port = new System.Uri(s.Server.BaseUrl).Port;
			s.Server.Stop();
			using (Session.Live app = s.Start())
			{
				app.Send("tap Button_Start");
				// Three tries, five seconds apart, then the error screen.
				app.WaitFor("OnServerResponseError");
				app.Send("show");
				GameServerStandIn.GameServer server = GameServerStandIn.GameServer.Start(port, ServerTests.Seed);
				try
				{
					app.Send("tap Button_Yes");
					app.Send("wait 30");
					app.Send("show");
					string output = app.Quit();
					string error = Session.LastShow(output.Substring(0, output.IndexOf("> tap Button_Yes")));
					Assert.Contains("root NetworkController\n  buttons: Button_Yes Button_No", error);
					Assert.Contains("Label_Title: Network error", error);
					// The maintenance check went through on the retry, and the terms of a new install follow.
					Assert.Contains("dialog DIALOG_TERMS", Session.LastShow(output));
				}
				finally
				{
					server.Stop();
				}
			}
		}
	}
}

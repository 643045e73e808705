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
			// The player is at the last row of the player exp table (sd_expplayer 30 at 90000 exp).
			s.Server.State["pc"]["exp"] = 90000;
			s.Server.State["pc"]["level"] = 30;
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
			Assert.Contains("Numbers_Level: 30\n", header);
			Assert.Contains("Numbers_Money1: " + ((int)pc["coin"]).ToString("N0", System.Globalization.CultureInfo.InvariantCulture), header);
			Assert.Single(s.Server.Accounts);
			// The login bonus of the day went to the presents.
			Assert.Equal(1, (int)s.Server.State["login_bonus_index"]);
			// The come-back notice (sd_localNotification type 3) is set three days ahead.
			Assert.Matches(@"ScheduleLocalNotification id:2 in 259(199|200)s: Come back", output);
		}
	}
}

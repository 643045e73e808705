using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using Xunit;

// The tutorial from a new install (TutorialController's phases), run as a user runs it.
public class TutorialTests
{
	// One scenario line: its next button shows once the line is typed out.
	static readonly string[] Line = { "tap NextIcon" };
	// A battle turn: a press on each of the ten cards of the reel (the upper row, then the lower).
	static readonly string[] Turn = new[] { 64, 192, 320, 448, 576 }.Select(x => "swipe " + x + " 310 " + x + " 310")
		.Concat(new[] { 576, 448, 320, 192, 64 }.Select(x => "swipe " + x + " 146 " + x + " 146")).ToArray();
	static readonly string[] Forward = { "tap Button_Forward", "wait 12" };

	static string[] Steps(params object[] parts)
	{
		List<string> l = new List<string>();
		foreach (object p in parts)
			if (p is string s) l.Add(s); else l.AddRange((string[])p);
		return l.ToArray();
	}

	// From the title to the party edit's end (tutorial 2100 saved): terms, the prologue's plea, the second character
	// chosen, the tutorial quest (its maze is the server's tutorial map: the first battle, the skill, the walk through
	// (2,1) and (2,2), the second battle with the berserk, the boss), the town, the summon and the recommended party.
	static readonly string[] ToPartyEdit = Steps(
		"tap Button_Start", "show", "tap Toggle", "tap Button_Accept", "tap Button_Yes",
		"tap Button_Next", "tap Button_Ok", "tap Button_CharacterSelect", Line, Line,
		Line, Line, Line, "wait 30", Turn, "wait 300", Line, "wait 30", "swipe 64 310 64 420 30", "wait 400", Line, Line,
		"wait 60", Forward, Forward, Forward, Forward, "tap Button_Forward", "wait 60", Line, "tap Button_Forward", "wait 200", Line,
		"wait 30", Turn, "wait 200", Turn, "wait 300", Line, Line,
		"wait 60", "tap Button_Berserk", "wait 200", "swipe 64 310 576 310", "swipe 576 310 64 310", "swipe 64 310 576 310",
		"swipe 576 310 64 310", "swipe 64 310 576 310", "swipe 576 310 64 310", "swipe 64 310 576 310", "swipe 576 310 64 310", "wait 400",
		Forward, "swipe 420 500 220 500", "wait 20", Forward, Forward, Forward, "tap Button_Forward", "wait 200",
		Turn, "wait 300", Turn, "wait 300", Turn, "wait 400", "tap Button_Next", "wait 90", "tap Button_Next", "wait 90", "tap Button_Next",
		Line, Line, "tap Button_MapToggle", Line, "tap Button_Map_19", Line, "tap item_00", "tap Button_Gacha1", "wait 700",
		"swipe 20 578 620 578 5", "swipe 20 578 620 578 5", "swipe 20 578 620 578 5", Line,
		"tap MainMenuButton_01", "tap Button_Organization", Line, "tap Button_Recommend", Line, "tap Button_Atk", "wait 100");

	// Started again in the event phase: the town's last words, the name, the login bonus, the missions and the end.
	static readonly string[] FromEvent = Steps(
		"tap Button_Start", Line, Line,
		"type Input_Name Alice", "wait 100", "tap Button_Ok", "tap Button_Yes",
		"tap Button_Next", "wait 200", "tap Button_Next", "wait 200", "tap Button_Next",
		"tap Button_Close", Line, "tap Button_Mission", Line, "tap 4", "tap Button_Close", Line, Line, Line, "wait 100", "show");

	[Fact]
	public void NewInstallGoesThroughTheTutorialAndARestartResumesIt()
	{
		using (Session s = new Session())
		{
			// Accept is off until the terms are ticked; accepted, the server makes a new account.
			string output = s.Run(ToPartyEdit);
			Assert.DoesNotContain("Button_Accept", Session.Shows(output)[0]);
			Assert.Equal(2, s.Server.Accounts.Count);
			JsonObject player = s.Server.Accounts.Last();
			Assert.NotEqual((string)s.Server.State["uid"], (string)player["uid"]);
			Assert.Equal(2100, (int)player["pc"]["tutorial"]);

			// The app started again: the download screen's table sends 2100 on to the event phase in the town, so
			// the screens the analytics stand-in records go from the download screen to the town and the name entry.
			output = s.Run(FromEvent);
			string[] screens = output.Split('\n').Where(l => l.StartsWith("GoogleAnalytics appview ")).Select(l => l.Substring(24)).ToArray();
			Assert.Equal(new[] { "TOP_SCREEN", "DOWNLOAD_SCREEN", "MAP_SCREEN", "NAME_ENTRY_SCREEN" }, screens.Take(4));

			Assert.Equal(9999, (int)player["pc"]["tutorial"]);
			int starter = (int)player["chara"].AsArray().First(c => (int)c["chara_id"] == 102)["id"];
			Assert.Contains(starter, player["deck"][0]["deck"].AsArray().Select(n => (int)n));
			string town = Session.LastShow(output);
			Assert.Contains("screen MAP_SCREEN", town);
			Assert.Contains("Label_Name: Alice", town);
			Assert.DoesNotContain("dialog SCENARIO_PLAYER_DIALOG", town);
		}
	}

	[Fact]
	public void TheLastStoryQuestGivenUpOnceThenClearedPlaysTheEndingWhoseHintLeadsToTheEndlessDungeonAndBack()
	{
		// The story quests before the last one cleared: the list opens on the newest dungeon, the last one, started.
		using (Session s = new Session()) {
			s.Server.State["cleared"] = new JsonObject { ["1011"] = 1, ["1012"] = 1, ["1021"] = 1 };
			s.Run(Steps(StartTests.ToTown, "tap MainMenuButton_02", "tap MENU_00", "tap Button_Close", "tap BUTTON_FRIEND_0", "tap Button_Start", "wait 100"));
			Assert.Equal(1216, (int)s.Server.State["ongoing"]["quest_id"]);

			// Given up at the next start: once the server has let it go, the start goes on to the town, the AP still
			// spent; started once more.
			string town = s.Run(Steps("tap Button_Start", "show", "tap Button_No", "wait 100", "tap Button_Close", "show",
				"tap MainMenuButton_02", "tap MENU_00", "tap BUTTON_FRIEND_0", "tap Button_Start", "wait 100"));
			town = town.Substring(town.IndexOf("dialog DIALOG_COMMON"));
			Assert.Contains("screen MAP_SCREEN", town);
			Assert.Contains("Numbers_ApNow: 38", town);
			using (Session.Live app = s.Start()) {
				// Its talks, at its start and before and after its boss. Cleared: the credits, skipped, end on the map,
				// where the hint takes the player to the quest list's challenge tab, its first floor, a helper, the
				// knapsack and the party, into the maze.
				QuestTests.Walker w = new QuestTests.Walker(s.Server.State["ongoing"]["map"]) { BossTalks = true };
				w.WalkTo(w.Maze.goalCell);
				foreach (string c in Steps(QuestTests.Resume, QuestTests.Walker.Talk, w.Commands.ToArray(), "wait 100", "tap Button_Skip", "wait 100", Line,
					Line, "tap MENU_1", "tap BUTTON_FRIEND_0", "tap Button_Decide", "tap Button_Start", Line))
					app.Send(c);
				for (int i = 0; i < 600 && (int?)s.Server.State["ongoing"]?["quest_id"] != 8000; i++)
					Thread.Sleep(100);
				// Its boss beaten, the party goes back through the portal to the town.
				foreach (string c in Steps(QuestTests.ToGoal(s.Server.State["ongoing"]["map"]).ToArray(), Line, "wait 100", Line, "wait 100", "show"))
					app.Send(c);
				string output = app.Quit();
				Assert.Contains("Label_Text: The throne of the abyss. Everything ends here.", output);
				Assert.Contains("Label_Text: Its master rises from the dark!", output);
				Assert.Contains("Label_Text: The abyss falls silent. The land is at peace.", output);
				string[] screens = output.Split('\n').Where(l => l.StartsWith("GoogleAnalytics appview ")).Select(l => l.Substring(24)).ToArray();
				Assert.Equal(new[] { "ENDING_SCREEN", "MAP_SCREEN", "QUEST_SELECT_SCREEN", "QUEST_FRIEND_SELECT_SCREEN", "QUEST_KNAPSACK_ITEM_SET_SCREEN",
					"QUEST_PARTY_SELECT_SCREEN", "MAZE_SCREEN", "MAP_SCREEN" }, screens.SkipWhile(n => n != "ENDING_SCREEN"));
				Assert.Contains("\"MUGENTUTORIAL\": 10", File.ReadAllText(Path.Combine(s.DataDir, "PlayerPrefs.json")));
				Assert.Equal(1, (int)s.Server.State["cleared"]["1216"]);
				Assert.Equal(1, (int)s.Server.State["cleared"]["8000"]);
				Assert.DoesNotContain("dialog SCENARIO_PLAYER_DIALOG", Session.LastShow(output));
			}
		}
	}

	[Fact]
	public void TheFormationHintShowsOnTheQuestListOnceTheSunkenTempleIsCleared()
	{
		// Quest 1115 cleared: the quest list shows the hint, and closed it is saved as seen.
		using (Session s = new Session()) {
			s.Server.State["cleared"] = new JsonObject { ["1011"] = 1, ["1012"] = 1, ["1021"] = 1, ["1022"] = 1, ["1115"] = 1 };
			string output = s.Run(Steps(StartTests.ToTown, "tap MainMenuButton_02", "show", "tap Button_Close", "show"));
			Assert.Contains("Label_Message1: Your second party is open. Switch parties on the formation screen.", output);
			Assert.Contains("\"SPTU_8\": 1", File.ReadAllText(Path.Combine(s.DataDir, "PlayerPrefs.json")));
		}
	}
}

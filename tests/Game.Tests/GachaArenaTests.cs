using System;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

// The summons and the arena, run from the start: the seeded player brought to the town, then both by their menu buttons.
public class GachaArenaSessionTests
{
	// From the town through the bottom menu's summon button (MainMenuButton_04); each summon's draw plays its effect,
	// whose magic circle turns under a swipe, and then shows the characters drawn.
	static string[] Summon(params string[] then)
	{
		return StartTests.ToTown.Concat(new[] { "tap MainMenuButton_04" }).Concat(then).ToArray();
	}

	// Down across the circle's middle: the finger's angle on the circle jumps past the quarter turn that starts the draw.
	const string TurnTheCircle = "swipe 325 760 325 340";

	static string CharaName(int id)
	{
		JsonNode master = JsonNode.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "master.json")));
		return (string)master["result"]["sd_chara"].AsArray().First(c => (int)c["ID"] == id)["name"][0];
	}

	static int Pc(Session s, string field)
	{
		return (int)s.Server.State["pc"][field];
	}

	[Fact]
	public void BreakerSummonFromTheListTakesItsCrystalsAndTheResultListsTheCharacter()
	{
		using (Session s = new Session())
		{
			int crystals = Pc(s, "real_money_point"), charas = s.Server.State["chara"].AsArray().Count;
			string output = s.Run(Summon("show", "tap item_00", "tap Button_LineUp", "show", "tap Button_Close", "show",
				"tap Button_Gacha1", "show", "wait 200", TurnTheCircle, "tap item_000", "show"));

			string[] shows = Session.Shows(output).Skip(2).ToArray();
			Assert.Contains("screen GACHA_SCREEN", shows[0]);
			// The friend summon (item_01) is not on the list: GachaScreen skips it.
			Assert.Contains("buttons: item_00 item_02 item_03", shows[0]);
			Assert.Contains("screen GACHA_LINE_UP_SCREEN", shows[1]);
			Assert.Contains("Numbers: 7.7%", shows[1]);
			Assert.Contains("screen GACHA_BREAKER_SCREEN", shows[2]);
			Assert.DoesNotContain("GACHA_LINE_UP_SCREEN", shows[2]);
			// The result's one character opens on its detail: the one the server put in the roster.
			string result = Session.LastShow(output);
			Assert.Contains("screen GACHA_BREAKER_RESULT_SCREEN", result);
			JsonArray roster = s.Server.State["chara"].AsArray();
			Assert.Equal(charas + 1, roster.Count);
			Assert.Contains("Label_NameEng: " + CharaName((int)roster[roster.Count - 1]["chara_id"]), result);
			Assert.Equal(crystals - 5, Pc(s, "real_money_point"));
		}
	}

	[Fact]
	public void SummonWithAFullRosterIsRefusedBeforeTheServer()
	{
		using (Session s = new Session())
		{
			s.Server.State["pc"]["chara_num_max"] = s.Server.State["chara"].AsArray().Count;
			string result = Session.LastShow(s.Run(Summon("tap item_00", "tap Button_Gacha1", "show")));

			Assert.Contains("Label_Message: You cannot hold more characters.", result);
			Assert.Equal(30, Pc(s, "real_money_point"));
		}
	}

	[Fact]
	public void BoxDrawEmptiesTheBoxByOneAndResetRefillsIt()
	{
		using (Session s = new Session())
		{
			string output = s.Run(Summon("tap item_02", "tap Button_Gacha1", "show", "wait 200", TurnTheCircle, "tap Button_Decide",
				"tap item_02", "show", "tap Button_Gacha10", "show", "tap Button_Close", "tap item_02", "tap Button_Reset", "tap Button_Yes", "tap Button_Close", "show"));

			string[] shows = Session.Shows(output).Skip(2).ToArray();
			Assert.Contains("Numbers_BoxRest: 9", shows[1]);
			// Nine prizes are left, so the ten draw is refused and takes none.
			Assert.Contains("Label_Message: This summon is not available.", shows[2]);
			Assert.Contains("Numbers_BoxRest: 10", shows[3]);
			Assert.Equal(new[] { 6, 3, 1 }, s.Server.State["box"]["3"]["rarity_rest"].AsArray().Select(n => (int)n));
			Assert.Equal(30 - 10, Pc(s, "real_money_point"));
		}
	}

	[Fact]
	public void StepUpSummonDrawsItsStepAndOffersTheNext()
	{
		using (Session s = new Session())
		{
			string output = s.Run(Summon("tap item_03", "show", "tap Button_Gacha10", "show", "wait 200", TurnTheCircle, "tap item_002", "show",
				"back", "tap Button_Decide", "tap item_03", "show"));

			string[] shows = Session.Shows(output).Skip(2).ToArray();
			// The ten draw's price at each step: sd_gacha 310's price1, then price2.
			Assert.Contains("Numbers_UseTen: 20\n", shows[0]);
			Assert.Contains("screen CHARACTER_DETAIL_SCREEN", shows[2]);
			Assert.Equal(5 + 3, s.Server.State["chara"].AsArray().Count);
			Assert.Contains("Numbers_UseTen: 35\n", shows[3]);
			Assert.Equal(1, (int)s.Server.State["stepup"]["4"]);
		}
	}

	// From the town through the bottom menu's arena button (MainMenuButton_03), past the arena's first-visit help.
	static string[] Arena(params string[] then)
	{
		return StartTests.ToTown.Concat(new[] { "tap MainMenuButton_03", "tap Button_Close" }).Concat(then).ToArray();
	}

	[Fact]
	public void ArenaJoinsFightsAChosenRivalAndShowsTheServersPoints()
	{
		using (Session s = new Session())
		{
			string output = s.Run(Arena("show", "tap Button_Battle", "tap Button_Yes", "show", "tap Button_Change", "tap Button_Yes",
				"tap MENU_00", "wait 9000", "show", "wait 200", "tap Button_Next", "wait 200", "show"));

			string[] shows = Session.Shows(output).Skip(2).ToArray();
			Assert.Contains("screen ARENA_SCREEN", shows[0]);
			Assert.Contains("Numbers_Ticket: 5/5", shows[0]);
			Assert.Contains("buttons: MENU_00 MENU_01 MENU_02", shows[1]);
			Assert.Equal((int)s.Server.State["arena"]["ID"], Pc(s, "arena_id"));
			// The shuffle took the one ticket; thirty points hand one back.
			Assert.Equal(Pc(s, "arena_point") >= 30 ? 1 : 0, Pc(s, "shuffle_ticket_num"));
			Assert.Equal(4, Pc(s, "arena_ticket_num"));
			// The battle played out on the screen has the winner the server scored.
			Assert.Contains(Pc(s, "arena_win") == 1 ? "Player is Win" : "Player is Lose", output);
			Assert.Contains("screen ARENA_RESULT_SCREEN", shows[2]);
			// The deck holds the arena's point-up character (its pointup): the first base point shows its raise.
			Assert.Contains("Numbers_SensekiBonus0: ", shows[2]);
			Assert.Contains("Numbers_Total: " + Pc(s, "arena_point") + "\n", shows[2]);
			Assert.Contains("Numbers_Total2: " + Pc(s, "arena_point") + "\n", shows[3]);
			Assert.Contains("Numbers_Rank: " + Pc(s, "arena_rank") + "\n", shows[3]);
		}
	}

	// The arena the player was in is over: the next one has begun, and Battle rejoins it without asking.
	[Fact]
	public void AfterTheArenaEndsBattleRejoinsTheNextOne()
	{
		using (Session s = new Session())
		{
			int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			JsonNode arena = s.Server.State["arena"];
			arena["ID"] = 1;
			arena["start_time"] = now - (int)arena["term"] - 10;
			arena["end_time"] = now - 10;
			s.Server.State["pc"]["arena_id"] = 1;
			s.Server.State["pc"]["arena_point"] = 40;
			string output = s.Run(Arena("tap Button_Battle", "show"));

			Assert.Contains("screen ARENA_SELECT_RIVAL_SCREEN", Session.LastShow(output));
			Assert.DoesNotContain("dialog", output.Substring(output.IndexOf("> tap Button_Battle")));
			Assert.Equal(2, Pc(s, "arena_id"));
			Assert.Equal(1, Pc(s, "last_arena_id"));
			Assert.Equal(40, Pc(s, "last_arena_point"));
		}
	}

	[Fact]
	public void ArenaRulesRankingAndRewardsShowWhatTheServerHolds()
	{
		using (Session s = new Session())
		{
			string output = s.Run(Arena("tap Button_Rule", "tap MENU_02", "show", "tap Button_Close", "tap Button_Ranking", "show", "tap Button_Back",
				"tap Button_Reward", "show", "tap Tab_Total", "show"));

			string[] shows = Session.Shows(output).Skip(2).ToArray();
			Assert.Contains("Label_Text: Each battle takes one arena ticket.", shows[0]);
			Assert.Contains("screen ARENA_RANKING_SCREEN", shows[1]);
			Assert.Matches("Label_Name: Kaito(.|\n)*Label_Name: Lena(.|\n)*Label_Name: Borin", shows[1]);
			Assert.Contains("Label_NameEng: " + CharaName(104), shows[2]);
			Assert.Contains("Label_Text: Crystal  x50", shows[2]);
			Assert.Matches("DETAIL_it1 .*DETAIL_it90", shows[3]);
			Assert.Contains("Label_Name: Shuffle Ticket", shows[3]);
		}
	}
}

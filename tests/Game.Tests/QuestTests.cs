using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using DD;
using Xunit;

public class QuestTests
{
	// Host commands that walk a maze as MazeBuilder moves the party: Button_Forward steps ahead (and turns into a
	// corridor's only side), a swipe to the left or right turns that way, a swipe down turns back. Cells whose object
	// stops a step (chests, springs, altars) and fixed enemies are walked round.
	internal class Walker
	{
		public readonly List<string> Commands = new List<string>();
		public readonly IMaze Maze;
		public MazeCell At;
		// The fixed enemies fought on the way: each drops one item of its formation's into the knapsack.
		public int Fought;
		int _dir;

		public Walker(JsonNode map)
		{
			quest_map_t m = LitJson.JsonMapper.ToObject<quest_map_t>(map.ToJsonString());
			Maze = new DigMaze(m.width, m.height, new EVVELIA.XorShiftRnd(EVVELIA.XorShiftRnd.ConvertIntArrayToLongArray(m.rnd_seed.seeds)), m.map_attr, m.portal_offset);
			At = Maze.startCell;
			_dir = Maze.startDirection;
		}

		static bool Free(MazeCell c)
		{
			return c.gimmickType != 1 && c.gimmickType != 2 && !c.IsTreasure() && !c.IsFixedEnemy();
		}

		public void Face(int d)
		{
			int turn = (d - _dir) & 3;
			if (turn != 0) {
				Commands.Add(turn == 1 ? "swipe 420 500 220 500" : turn == 3 ? "swipe 220 500 420 500" : "swipe 320 600 320 400");
				Commands.Add("wait 20");
			}
			_dir = d;
		}

		public void WalkTo(MazeCell target, bool throughEnemies = false)
		{
			Dictionary<MazeCell, MazeCell> from = new Dictionary<MazeCell, MazeCell> { { At, null } };
			Queue<MazeCell> open = new Queue<MazeCell>(from.Keys);
			while (open.Count > 0) {
				MazeCell cell = open.Dequeue();
				for (int d = 0; d < 4; d++) {
					MazeCell next = cell.nextCell(d);
					if (!cell.hasWall(d) && !from.ContainsKey(next) && (Free(next) || next == target || throughEnemies && next.IsFixedEnemy())) {
						from[next] = cell;
						open.Enqueue(next);
					}
				}
			}
			if (!from.ContainsKey(target)) {
				WalkTo(target, true);
				return;
			}
			List<MazeCell> way = new List<MazeCell>();
			for (MazeCell c = target; c != null; c = from[c])
				way.Insert(0, c);
			for (int i = 1; i < way.Count; i++) {
				int d = 0;
				while (way[i - 1].nextCell(d) != way[i]) d++;
				Face(d);
				Commands.Add("tap Button_Forward");
				Commands.Add("wait 12");
				At = way[i];
				if (At.IsFixedEnemy() || At == Maze.goalCell)
				{
					if (At != Maze.goalCell)
						Fought++;
					if (At == Maze.goalCell && BossTalks)
						Commands.AddRange(Talk);
					Commands.AddRange(At == Maze.goalCell && BossWithSkills ? SkillFight() : At == Maze.goalCell && Watched ? new List<string> { FightMark } : Fight());
					if (At == Maze.goalCell && BossTalks)
						Commands.AddRange(Talk);
				}
				bool ahead = !At.hasWall(_dir), left = !At.hasWall(_dir + 1), right = !At.hasWall(_dir - 1);
				if (!ahead && (left ? 1 : 0) + (right ? 1 : 0) == 1)
					_dir = (_dir + (left ? 1 : 3)) & 3;
			}
		}

		// A turn: a press on each of the wheel's ten cards (on the battle screen's camera the upper row stands at y 310,
		// the lower at y 146, x 64 + 128 i).
		public static readonly string[] Turn = new[] { 64, 192, 320, 448, 576 }.Select(x => "swipe " + x + " 310 " + x + " 310")
			.Concat(new[] { 576, 448, 320, 192, 64 }.Select(x => "swipe " + x + " 146 " + x + " 146")).ToArray();

		// Turns until the battle is surely over; a press in the maze faces the party forward (and saves its cell: after an
		// endless floor's last battle, under the floor result, that cell is where the next floor starts).
		static List<string> Fight(int rounds = 16)
		{
			List<string> c = new List<string>();
			for (int round = 0; round < rounds; round++) {
				c.AddRange(Turn);
				c.Add("wait 120");
			}
			return c;
		}

		// The boss is fought with skills: each card of the upper row in turn is held (its skill charges when it has come
		// round) and flicked up (the skill goes off), then every card that has not acted is pressed.
		public bool BossWithSkills;

		// With Watched the goal's fight is this one line, which RunWatched plays until the battle is won.
		public bool Watched;
		public const string FightMark = "# fight";

		static List<string> SkillFight()
		{
			List<string> c = new List<string>();
			for (int round = 0; round < 3; round++) {
				for (int i = 0; i < 5; i++)
					c.AddRange(new[] { "swipe " + (64 + 128 * i) + " 310 " + (64 + 128 * i) + " 420 40", "wait 30" });
				c.AddRange(Turn);
				c.Add("wait 150");
			}
			c.AddRange(Fight(13));
			return c;
		}

		// The quest talks before and after its boss: each line typed out, shown and tapped away.
		public bool BossTalks;

		public static readonly string[] Talk = { "wait 200", "show", "tap ScenarioPlayer" };

		// Walks up to the cell's object and faces it.
		public void StepBefore(MazeCell cell)
		{
			int d = 0;
			while (cell.hasWall(d)) d++;
			WalkTo(cell.nextCell(d));
			Face((d + 2) & 3);
		}

		// To the chests (each opened, its item taken) and the springs (each drunk from, then found dried up).
		public void VisitObjects()
		{
			for (int x = 0; x < Maze.width; x++)
				for (int y = 0; y < Maze.height; y++) {
					MazeCell cell = Maze[x, y];
					if (cell.IsTreasure()) {
						StepBefore(cell);
						Commands.AddRange(new[] { "tap Button_Forward", "tap Button_Yes", "tap Button_Close", "wait 30" });
					} else if (cell.gimmickType == 2) {
						StepBefore(cell);
						Commands.AddRange(new[] { "tap Button_Forward", "tap Button_Yes", "tap Button_Close", "wait 30",
							"tap Button_Forward", "wait 20", "show", "tap Button_Close", "wait 30" });
					}
				}
		}
	}

	// The quest list, from the town.
	static string[] ToQuests()
	{
		List<string> c = new List<string>(StartTests.ToTown);
		c.Add("tap MainMenuButton_02");
		return c.ToArray();
	}

	// The app started again, on the title: the quest left open is offered for resume.
	internal static readonly string[] Resume = { "tap Button_Start", "show", "tap Button_Yes", "wait 100" };

	// The maze of the quest just started, walked to its goal.
	internal static List<string> ToGoal(JsonNode map, bool watched = false)
	{
		Walker w = new Walker(map) { Watched = watched };
		w.WalkTo(w.Maze.goalCell);
		return w.Commands;
	}

	// The app run through the commands; at the goal's fight the cards are pressed one at a time until the battle is won,
	// so that no press reaches the maze after it.
	static string RunWatched(Session s, IEnumerable<string> commands)
	{
		using (Session.Live app = s.Start()) {
			int mark = 0;
			foreach (string c in commands) {
				if (c != Walker.FightMark) {
					app.Send(c);
					continue;
				}
				app.Send("# " + ++mark);
				app.WaitFor("> # " + mark);
				int won = Regex.Matches(app.Output, "Player is Win").Count;
				for (int press = 0; press < 16 * Walker.Turn.Length && Regex.Matches(app.Output, "Player is Win").Count == won; press++) {
					app.Send(Walker.Turn[press % Walker.Turn.Length]);
					if (press % Walker.Turn.Length == Walker.Turn.Length - 1)
						app.Send("wait 120");
					app.Send("# " + ++mark);
					app.WaitFor("> # " + mark);
				}
			}
			return app.Quit();
		}
	}

	[Fact]
	public void AQuestIsPlayedFromTheListToTheResultAndResumedAfterARestart()
	{
		using (Session s = new Session()) {
			// 30 exp short of level 7: the quest's exp levels the player.
			s.Server.State["pc"]["exp"] = 4870;
			List<string> start = new List<string>(ToQuests());
			start.AddRange(new[] { "tap MENU_00", "tap Button_Close", "tap BUTTON_FRIEND_1", "tap Button_Start", "wait 100", "show" });
			string output = s.Run(start.ToArray());
			Assert.Contains("screen MAZE_SCREEN DD.DungeonScreen", Session.LastShow(output));
			JsonNode quest = s.Server.State["ongoing"];
			Assert.Equal(1011, (int)quest["quest_id"]);
			int coin = (int)s.Server.State["pc"]["coin"], exp = (int)s.Server.State["pc"]["exp"];

			// Started again: the quest is offered for resume, its chest opened and its spring drunk dry.
			Walker w = new Walker(quest["map"]);
			w.VisitObjects();
			List<string> play = new List<string>(Resume);
			play.AddRange(w.Commands);
			output = s.Run(play.ToArray());
			Assert.Contains("A quest is in progress", output);
			Assert.Contains("dialog:GIMMICK_GET_ITEM_DIALOG", output);
			Assert.Contains("The spring has dried up.", output);

			// And again, from where the party stood: its battles fought, its goal reached, the result, the friend request.
			w.Commands.Clear();
			w.BossWithSkills = true;
			w.WalkTo(w.Maze.goalCell);
			play = new List<string>(Resume);
			play.AddRange(w.Commands);
			play.AddRange(new[] { "wait 100", "show", "tap Button_Next", "wait 90", "tap Button_Next", "wait 90", "tap Button_Next", "wait 200", "show",
				"tap Button_Ok", "tap Button_Next", "show", "tap Button_Yes", "show" });
			output = s.Run(play.ToArray());
			// The battle log names each card of the party that used its skill.
			Assert.Matches(@"P\d:Skill", output);
			JsonNode pc = s.Server.State["pc"];
			string result = output.Substring(output.IndexOf("screen QUEST_RESULT_SCREEN"));
			Assert.Contains("Numbers_Coin: " + ((int)pc["coin"] - coin), result);
			// The coins (item 3) show once, not again among the items got.
			Assert.DoesNotContain("Numbers_Param: x" + ((int)pc["coin"] - coin) + "\n", result.Substring(0, result.IndexOf("\n> ") + 1));
			Assert.Contains("Numbers_Exp: " + ((int)pc["exp"] - exp), result);
			// The party's members with their levels (the helper has no place of its own), then the level-up.
			Assert.Contains("Numbers_Level: 5\n  Numbers_Level: 3\n  Numbers_Level: 2\n  Numbers_Coin", result);
			string levelUp = result.Substring(result.IndexOf("dialog PLAYER_LEVEL_UP_DIALOG"));
			Assert.Contains("Label_Title: Level up!", levelUp);
			Assert.Contains("Numbers_BeforeLevel: 6\n  Numbers_AfterLevel: 7", levelUp);
			Assert.Equal(1, (int)s.Server.State["cleared"]["1011"]);
			Assert.Null(s.Server.State["ongoing"]);
			// The helper was a guest: the friend request went to it.
			Assert.Contains("screen QUEST_FRIEND_REQUEST_SCREEN", output);
			Assert.Contains(s.Server.State["friend_sent"].AsArray(), id => (string)id == (string)s.Server.State["players"][1]["id"]);
			Assert.Contains("Numbers_Level: 7", Session.LastShow(output));
		}
	}

	[Fact]
	public void AQuestWhoseSavedStartCannotBeReadIsOfferedToBeGivenUp()
	{
		using (Session s = new Session()) {
			List<string> start = new List<string>(ToQuests());
			start.AddRange(new[] { "tap MENU_00", "tap Button_Close", "tap BUTTON_FRIEND_1", "tap Button_Start", "wait 100" });
			s.Run(start.ToArray());
			// The quest's start, saved on this device, is broken: resuming it asks to give the quest up.
			File.WriteAllText(Path.Combine(s.DataDir, "persistent", "StartDungeonSave_" + s.Server.State["ongoing"]["battle_result_id"] + ".qusestcache"), "broken");
			List<string> play = new List<string>(Resume);
			play.AddRange(new[] { "show", "tap Button_Yes", "wait 100", "show" });
			string output = s.Run(play.ToArray());
			Assert.Contains("The quest in progress cannot be resumed.", Session.Shows(output)[1]);
			Assert.Null(s.Server.State["ongoing"]);
			// Given up, the start goes on to the news.
			Assert.Contains("screen INFORMATION_SCREEN", Session.LastShow(output));
		}
	}

	// A sorcerer's strike is lessened by the target's resistance, not by its magic.
	[Fact]
	public void MagicDamageIsLessenedByTheTargetsResistance()
	{
		DDBattle.BattleCharacterParam attacker = new DDBattle.BattleCharacterParam(0) { charData = new btl_char_t { mag = 100, attribute = 1 } };
		DDBattle.BattleCharacterParam target = new DDBattle.BattleCharacterParam(0) { charData = new btl_char_t { mag = 240, res = 0, attribute = 1 } };
		// 100 x 0.9, and a tenth of that again.
		Assert.Equal(99, attacker.GetMagicAttackDamage(target)._damage);
	}

	[Fact]
	public void AStageThatTakesKeysWarnsWhileTheyAreShortAndSpendsThemAtItsStart()
	{
		// The Mossy Cave's second stage (1012) takes three Gate Keys (item 7); the seeded player holds two.
		using (Session s = new Session()) {
			s.Server.State["cleared"] = new JsonObject { ["1011"] = 1 };
			List<string> start = new List<string>(ToQuests());
			start.AddRange(new[] { "tap MENU_01", "show", "tap Button_Close", "wait 30", "show" });
			// Picked by a link (the news page's), once the screen is open, the stage warns the same; once the warning
			// is closed the screen still takes taps: Back goes to the town.
			start.AddRange(new[] { "tap Button_Back", "tap Button_Infomation", "link QUEST_SELECT_SCREEN@1@1012", "show", "wait 100", "show",
				"tap Button_Close", "tap Button_Back", "show" });
			string output = s.Run(start.ToArray());
			string warning = output.Substring(output.IndexOf("dialog STAGE_SELECT_USE_ITEM_WARNING_DIALOG"));
			Assert.Contains("Label_Text: Entering this stage uses Gate Key x3. You do not have enough.\n  Numbers_Base: /99\n  Numbers_Have: 2\n  Numbers_Use: x3", warning);
			string[] shows = Session.Shows(output);
			Assert.Contains("screen QUEST_SELECT_SCREEN", shows[3]);
			Assert.DoesNotContain("dialog STAGE_SELECT_USE_ITEM_WARNING_DIALOG", shows[3]);
			Assert.Contains("Label_Text: Entering this stage uses Gate Key x3. You do not have enough.", shows[5]);
			Assert.Contains("screen MAP_SCREEN", shows[6]);

			// With four keys the stage starts, and three of them go.
			s.Server.State["item"]["7"] = 4;
			output = s.Run("tap Button_Start", "show", "wait 100", "tap Button_Close", "tap MainMenuButton_02", "tap MENU_01", "tap Button_Close", "tap BUTTON_FRIEND_0",
				"tap Button_Start", "wait 100", "show");
			Assert.Contains("screen MAZE_SCREEN", Session.LastShow(output));
			Assert.Equal(1012, (int)s.Server.State["ongoing"]["quest_id"]);
			Assert.Equal(1, (int)s.Server.State["item"]["7"]);
		}
	}

	[Fact]
	public void AnEndlessRunGoesDownAFloorLeavesByAPortalAndItsKnapsackIsFilledUpNextTime()
	{
		// A player whose story has begun (pc.progress): the challenge tab (the endless dungeon) is open.
		using (Session s = new Session()) {
			s.Server.State["pc"]["progress"] = 1;
			foreach (JsonNode m in s.Server.State["mission"].AsArray()) m["progress"] = 1;
			s.Server.State["mission"][3]["progress"] = 0;
			// Three potions packed from the item list.
			List<string> start = new List<string>(ToQuests());
			start.AddRange(new[] { "tap Tab_Challenge", "tap MENU_1", "tap BUTTON_FRIEND_0", "tap item_000", "tap item_000", "tap Button_UpOne", "tap Button_UpOne",
				"tap Button_Decide", "show", "tap Button_Decide", "tap Button_Start", "wait 100" });
			string output = s.Run(start.ToArray());
			Assert.Contains("Numbers_Param: x3", Session.LastShow(output));

			// The floor mission (sd_mission type 18) shows on entering; the first floor down clears it.
			List<string> play = new List<string>(Resume);
			play.AddRange(new[] { "show", "tap Button_Close" });
			play.AddRange(ToGoal(s.Server.State["ongoing"]["map"], true));
			play.AddRange(new[] { "wait 200", "show", "tap Button_Next", "wait 60", "show" });
			output = RunWatched(s, play);
			string mission = output.Substring(output.IndexOf("dialog MUGEN_MISSION_DIALOG"));
			Assert.Contains("Label_Mission: Clear floor 1 of the endless dungeon.", mission);
			Assert.Contains("Label_Title: Floor mission", mission);
			Assert.Equal(1, (int)s.Server.State["mission"][3]["progress"]);
			Assert.Contains("Numbers_Result: 2", output.Substring(output.IndexOf("screen MUGEN_FLOOR_RESULT_SCREEN")));
			Assert.Equal(2, (int)s.Server.State["ongoing"]["floor"]);
			// The second floor is a lucky one (the server's sd_endlessdungeon): its notice shows on arriving.
			Assert.Contains("Label_Message: You found a lucky floor!", Session.LastShow(output));

			// A potion drunk on the second floor, whose boss stands before a portal: the party goes back through it,
			// which opens the third floor for the next run; the ranking among friends.
			play = new List<string>(Resume);
			play.AddRange(new[] { "tap Button_Item", "tap KnapsackRow_0", "wait 30" });
			play.AddRange(ToGoal(s.Server.State["ongoing"]["map"]));
			play.AddRange(new[] { "wait 100", "show", "tap Button_Close", "tap Button_Return", "wait 100", "show", "tap Button_Next", "tap Tab_Challenge", "tap Button_Ranking", "show", "tap Tab_Unlock", "show" });
			// The potion is short next time: the knapsack is filled up for a crystal. That run is given up at once.
			play.AddRange(new[] { "tap Button_Back", "tap Tab_Challenge", "tap MENU_1", "tap BUTTON_FRIEND_0", "tap Button_FillUp", "show", "tap Button_Yes", "show",
				"tap Button_Decide", "tap Button_Start", "wait 100", "tap Button_Menu", "tap Button_Retire", "tap Button_Yes", "tap Button_Yes", "wait 100", "show" });
			output = s.Run(play.ToArray());
			Assert.Contains("dialog RETURN_POINT_DIALOG", output);
			Assert.Contains("screen MUGEN_RESULT_SCREEN", output);
			Assert.Equal(3, (int)s.Server.State["endless"]["floor"]);
			string ranking = output.Substring(output.IndexOf("screen MUGEN_RANKING_SCREEN"));
			Assert.Contains("Label_Name: Kaito", ranking);
			// The unlock tab: Kaito's floor 8 opens the portals at 1, 3 and 5, the player's floor 3 those at 1 and 3.
			Assert.Matches("Label_Name: Kaito\n.*\n  Numbers_Unlock: 3\n(.|\n)*Label_Name: breakers\n.*\n  Numbers_Unlock: 2\n", ranking);
			// The player's best is the run's score as the maze last showed it (each floor sends the run's running total).
			string score = Regex.Matches(output.Substring(0, output.IndexOf("screen MUGEN_RESULT_SCREEN")), @"Numbers_Score: (\S+)").Last().Groups[1].Value;
			Assert.Contains("Label_Name: breakers\n  Numbers_Level: 6\n  Numbers_Score: " + score + "\n", ranking);
			Assert.Contains("Numbers_Crystal: 1", output.Substring(output.IndexOf("dialog FILL_UP_KNAPSACK_DIALOG")));
			Assert.Contains("Numbers_Param: x3", output.Substring(output.LastIndexOf("screen QUEST_KNAPSACK_ITEM_SET_SCREEN")));
			Assert.Equal(3, (int)s.Server.State["item"]["20"]);
			Assert.Equal(29, (int)s.Server.State["pc"]["real_money_point"]);
			Assert.Contains("screen MUGEN_RESULT_SCREEN", Session.LastShow(output));
			Assert.Null(s.Server.State["ongoing"]);
		}
	}

	[Fact]
	public void ABreakthroughBonusThatOverfillsTheKnapsackAsksForADiscardThenShowsTheFloorItReached()
	{
		// The third floor is a portal floor: reached for the first time, its two bonuses go into a knapsack that holds
		// nine things of the ten it may (pc.storage_num_max).
		using (Session s = new Session()) {
			s.Server.State["pc"]["progress"] = 1;
			foreach (JsonNode m in s.Server.State["mission"].AsArray()) m["progress"] = 1;
			s.Server.State["item"]["20"] = 9;
			List<string> start = new List<string>(ToQuests());
			start.AddRange(new[] { "tap Tab_Challenge", "tap MENU_1", "tap BUTTON_FRIEND_0", "tap item_000", "tap item_000", "tap Button_UpX", "tap Button_UpX",
				"tap Button_Decide", "show", "tap Button_Decide", "tap Button_Start", "wait 100" });
			string output = s.Run(start.ToArray());
			Assert.Contains("Numbers_Param: x9", Session.LastShow(output));

			// Each floor down: a potion drunk for each fixed enemy on the way (its drop takes the potion's place), the boss
			// beaten. On the second the party goes on to the portal floor: its bonuses, the knapsack full, a potion thrown away.
			for (int floor = 1; floor <= 2; floor++) {
				Walker w = new Walker(s.Server.State["ongoing"]["map"]) { Watched = true };
				w.WalkTo(w.Maze.goalCell);
				List<string> play = new List<string>(Resume);
				for (int i = 0; i < w.Fought; i++)
					play.AddRange(new[] { "tap Button_Item", "tap KnapsackRow_0", "wait 30" });
				play.AddRange(w.Commands);
				play.AddRange(floor == 1 ? new[] { "wait 200", "tap Button_Next", "wait 60", "tap Button_Close" }
					: new[] { "wait 100", "tap Button_Close", "tap Button_Next", "wait 100", "tap Button_Ok", "tap Button_Ok", "show", "tap Button_Close",
						"tap KnapsackRow_0", "wait 100", "show" });
				output = RunWatched(s, play);
			}
			Assert.Contains("Label_Message: Your knapsack is full.", output);
			// The discard leads to the third floor's result: the floor is not ended again (no second nextFloor, which
			// would take the run on to the fourth).
			Assert.Equal(3, (int)s.Server.State["ongoing"]["floor"]);
			Assert.Contains("Numbers_Result: 3\n", Session.Screen(Session.LastShow(output), "MUGEN_FLOOR_RESULT_SCREEN"));
			Assert.Equal(2, (int)s.Server.State["endless"]["floor"]);
		}
	}

	[Fact]
	public void TheSecondDeckIsChosenOnThePartySelectAndStartsTheQuestWithItsMembers()
	{
		using (Session s = new Session()) {
			List<string> start = new List<string>(ToQuests());
			start.AddRange(new[] { "tap MENU_00", "tap Button_Close", "tap BUTTON_FRIEND_1", "tap Button_Right", "wait 30", "show", "tap Button_Start", "wait 100" });
			string output = s.Run(start.ToArray());
			Assert.Contains("Numbers_Deck: 2", Session.LastShow(output));
			// Deck 2 holds Mira alone; the helper (Lena's Mira) fights beside her.
			Assert.Equal(1, (int)s.Server.State["ongoing"]["deck_id"]);
			Assert.Equal(new[] { 102, 102 }, s.Server.State["ongoing"]["map"]["players"].AsArray().Select(p => (int)p["char_id"]));
		}
	}

	[Fact]
	public void AnEndlessRunEscapedTakesTheCrystalsItsDialogNamesAndIsNoClear()
	{
		using (Session s = new Session()) {
			s.Server.State["pc"]["progress"] = 1;
			foreach (JsonNode m in s.Server.State["mission"].AsArray()) m["progress"] = 1;
			List<string> start = new List<string>(ToQuests());
			start.AddRange(new[] { "tap Tab_Challenge", "tap MENU_1", "tap BUTTON_FRIEND_0", "tap Button_Decide", "tap Button_Start", "wait 100",
				"tap Button_Menu", "tap Button_Escape", "show", "tap Button_Yes", "tap Button_Yes", "wait 200", "show" });
			string output = s.Run(start.ToArray());
			Assert.Contains("Label_Text: Use 5 crystals to escape?", output);
			Assert.Contains("screen MUGEN_RESULT_SCREEN", Session.LastShow(output));
			Assert.Equal(25, (int)s.Server.State["pc"]["real_money_point"]);
			// No clear: no coins, no cleared quest, no quest-clear mission.
			Assert.Equal(1000, (int)s.Server.State["pc"]["coin"]);
			Assert.Null(s.Server.State["cleared"]["8001"]);
			Assert.Equal(1, (int)s.Server.State["mission"][0]["progress"]);
			Assert.Null(s.Server.State["ongoing"]);
		}
	}

	[Fact]
	public void ALostBattleIsContinuedForCrystalsOnceThenTheQuestIsGivenUp()
	{
		// The Old Tower's top floor (its second stage, on the list's second page) is far beyond the party.
		using (Session s = new Session()) {
			s.Server.State["cleared"] = new JsonObject { ["1011"] = 1, ["1012"] = 1, ["1021"] = 1 };
			List<string> start = new List<string>(ToQuests());
			start.AddRange(new[] { "wait 30", "tap Button_Next", "wait 60", "tap MENU_01", "tap Button_Close", "tap BUTTON_FRIEND_0", "tap Button_Start", "wait 100" });
			s.Run(start.ToArray());
			Assert.Equal(1022, (int)s.Server.State["ongoing"]["quest_id"]);

			// Into its first battle; lost, continued (the party revived, its berserk gauge full: the berserk is let loose
			// and the wheel swiped back and forth), lost again, given up.
			Walker w = new Walker(s.Server.State["ongoing"]["map"]);
			for (int x = 0; x < w.Maze.width; x++)
				for (int y = 0; y < w.Maze.height; y++)
					if (w.Maze[x, y].IsFixedEnemy() && !w.At.IsFixedEnemy())
						w.WalkTo(w.Maze[x, y]);
			List<string> play = new List<string>(Resume);
			play.AddRange(w.Commands);
			play.AddRange(new[] { "show", "tap Button_Yes", "tap Button_Yes", "wait 60", "tap Button_Berserk", "wait 200" });
			for (int swipe = 0; swipe < 4; swipe++)
				play.AddRange(new[] { "swipe 64 310 576 310", "swipe 576 310 64 310" });
			play.Add("wait 400");
			for (int round = 0; round < 16; round++) {
				play.AddRange(Walker.Turn);
				play.Add("wait 120");
			}
			play.AddRange(new[] { "show", "tap Button_No", "wait 100", "show" });
			string output = s.Run(play.ToArray());
			Assert.Contains("Label_Text: The party has fallen. Use 5 crystals to revive it and fight on?", output);
			// The battle log names each card that strikes in the berserk.
			Assert.Matches(@"P\d:Berserk", output);
			Assert.Contains("Numbers_Crystal: 25", output.Substring(output.LastIndexOf("dialog DUNGEON_CONTINUE")));
			Assert.Equal(25, (int)s.Server.State["pc"]["real_money_point"]);
			Assert.Null(s.Server.State["ongoing"]);
			Assert.Null(s.Server.State["cleared"]["1022"]);
			Assert.Contains("screen QUEST_SELECT_SCREEN", Session.LastShow(output));
		}
	}
}

using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

// The character, weapon and item jobs from the start: the seeded player brought to the town, then the dormitory
// (Button_Breaker), the armory (Button_Map_17), the blacksmith (Button_Map_14) or the sub menu (MainMenuButton_05).
public class CharacterTests
{
	static string[] Town(params string[] more)
	{
		return StartTests.ToTown.Concat(more).ToArray();
	}

	static readonly string[] Map = { "tap Button_MapToggle", "wait 60" };

	static JsonObject Chara(Session s, int id)
	{
		return s.Server.State["chara"].AsArray().FirstOrDefault(c => (int)c["id"] == id)?.AsObject();
	}

	static int[] Deck(Session s, string key)
	{
		return s.Server.State[key][0]["deck"].AsArray().Select(n => (int)n).ToArray();
	}

	// A member added on the change screen is saved and shown on the quest's party select; the arena deck takes the
	// recommend dialog's strongest first. On the party select two members change places, and the quest starts with
	// the party in that order.
	[Fact]
	public void PartyChangeIsSavedAndTheQuestPartySelectShowsIt()
	{
		using (Session s = new Session()) {
			string output = s.Run(Town("tap Button_Breaker", "tap Button_Organization", "tap chara_0", "tap item_003", "tap Button_Decide",
				"tap Tab_Arena", "tap Button_Recommend", "tap Button_Atk",
				"tap MainMenuButton_02", "tap MENU_00", "tap Button_Close", "tap BUTTON_FRIEND_0", "show",
				"tap Button_Form", "tap chara_0", "tap chara_2", "tap Button_Ok", "tap Button_Start", "show"));
			int strongest = s.Server.State["chara"].AsArray().OrderByDescending(c => (int)c["atk"]).Select(c => (int)c["id"]).First();
			Assert.Equal(strongest, Deck(s, "arenadeck")[0]);
			string party = Session.Shows(output)[2];
			Assert.Contains("screen QUEST_PARTY_SELECT_SCREEN", party);
			Assert.Contains("Numbers_Level: 5\n  Numbers_Level: 3\n  Numbers_Level: 2\n  Numbers_Level: 1\n", party);
			Assert.Equal(new[] { 3, 2, 1, 4 }, Deck(s, "deck").Take(4));
			Assert.Contains("screen MAZE_SCREEN", Session.LastShow(output));
			Assert.Equal(new[] { 103, 102, 101 }, s.Server.State["ongoing"]["map"]["players"].AsArray().Take(3).Select(p => (int)p["char_id"]));
		}
	}

	// From the equipment overview: the detail's slot takes a weapon of the character's job and the detail shows the
	// stats it now has (the level's stats and the weapon's); the favourite is kept.
	[Fact]
	public void WeaponEquippedFromTheDetailRaisesItsStats()
	{
		using (Session s = new Session()) {
			int atk = (int)Chara(s, 3)["atk"];
			string output = s.Run(Town("tap Button_Breaker", "tap Button_Refining", "tap item_002", "tap EQUIP_00", "tap item_001", "show",
				"tap Button_FavoriteOn", "show"));
			JsonObject rook = Chara(s, 3);
			Assert.Equal(new[] { 3, -1 }, rook["equip"].AsArray().Select(n => (int)n));
			Assert.Equal(atk + 11, (int)rook["atk"]);
			Assert.Contains("screen CHARACTER_DETAIL_SCREEN", Session.Shows(output)[2]);
			Assert.Contains("Numbers_Atk: " + (atk + 11) + "\n", Session.Shows(output)[2]);
			Assert.Equal(1, (int)rook["fav"]);
		}
	}

	// The confirm screen's preview (exp, level) is what the server gives; the same-zukan and the strong material each
	// awaken the base, and the coins go.
	[Fact]
	public void FusionGivesWhatTheConfirmScreenPreviews()
	{
		using (Session s = new Session()) {
			string output = s.Run(Town("tap Button_Breaker", "tap Button_Strengthening", "tap Button_Close", "tap Button_Close",
				"tap item_000", "tap MatChara_0", "tap item_002", "tap item_003", "tap Button_Decide", "show",
				"tap Button_Decide", "show", "wait 200", "tap LWF_Button_Skip", "wait 30", "show"));
			string confirm = Session.Shows(output)[2];
			int exp = int.Parse(confirm.Split("Numbers_GetExp: ")[1].Split('\n')[0]);
			Assert.Contains("Numbers_NextLevel: 6\n", confirm);
			JsonObject aldo = Chara(s, 1);
			Assert.Equal(1250 + exp, (int)aldo["exp"]);
			Assert.Equal(6, (int)aldo["level"]);
			Assert.Equal(2, (int)aldo["awake"]);
			Assert.Null(Chara(s, 4));
			Assert.Null(Chara(s, 5));
			Assert.Equal(1000 - 2 * 5 * 30, (int)s.Server.State["pc"]["coin"]);
			Assert.Contains("screen CHARACTER_MIX_CONFIRM_SCREEN", Session.LastShow(output));
		}
	}

	// Aldo at level 5 awakens at that level, with the stats its preview showed.
	[Fact]
	public void AwakeningTakesItsMaterials()
	{
		using (Session s = new Session()) {
			string output = s.Run(Town("tap Button_Breaker", "tap Button_Evolution", "tap item_000", "show", "tap Button_Decide", "show", "wait 100",
				"tap LWF_Button_Skip", "wait 30", "show", "tap Button_Back", "tap Button_Magic", "tap item_000", "show"));
			Assert.Contains("Numbers_After_0: 454\n  Numbers_After_1: 64\n  Numbers_After_2: 107\n  Numbers_After_3: 68\n", Session.Shows(output)[2]);
			Assert.Contains("screen CHARACTER_EVOLUTION_SELECT_SCREEN", Session.Shows(output)[4]);
			Assert.Equal(105, (int)Chara(s, 1)["chara_id"]);
			Assert.Equal(5, (int)Chara(s, 1)["level"]);
			Assert.Contains("Numbers_Param_0: 454\n  Numbers_Param_1: 64\n  Numbers_Param_2: 107\n  Numbers_Param_3: 68\n", Session.LastShow(output));
			JsonNode items = s.Server.State["item"];
			Assert.Equal(new[] { 0, 5, 4 }, new[] { "12", "10", "11" }.Select(k => (int)(items[k] ?? 0)));
		}
	}

	// The rune's growth stops where the dialog's preview does; the screen shows the stats of the character's level and
	// type (DataCharacter) with the rune's.
	[Fact]
	public void RuneRaisesTheStatAsPreviewed()
	{
		using (Session s = new Session()) {
			string output = s.Run(Town("tap Button_Breaker", "tap Button_Magic", "tap item_000", "tap 13", "show", "tap Button_Decide", "show"));
			Assert.Contains("Numbers_Base_0: 520\n", Session.Shows(output)[2]);
			Assert.Contains("Label_Title: Use runes", Session.Shows(output)[2]);
			Assert.Equal(180, (int)Chara(s, 1)["m_hp"]);
			Assert.Equal(520, (int)Chara(s, 1)["hp"]);
			Assert.Contains("Numbers_Param_0: 520\n  Numbers_Param_1: 53\n  Numbers_Param_2: 71\n  Numbers_Param_3: 45\n", Session.LastShow(output));
		}
	}

	// A party member cannot be picked; the others are sold for the coins and orbs the screen sums.
	[Fact]
	public void DischargeSellsThePicksForWhatTheScreenShows()
	{
		using (Session s = new Session()) {
			int orbs = (int)s.Server.State["pc"]["shop_point"];
			string output = s.Run(Town("tap Button_Breaker", "tap Button_Dischange", "tap item_000", "tap item_003", "tap item_004", "show",
				"tap Button_Decide", "tap Button_Yes", "show"));
			Assert.Contains("Numbers_Gold: 500\n  Numbers_Orb: 5\n", Session.Shows(output)[2]);
			Assert.Equal(1500, (int)s.Server.State["pc"]["coin"]);
			Assert.Equal(orbs + 5, (int)s.Server.State["pc"]["shop_point"]);
			Assert.Equal(new[] { 1, 2, 3 }, s.Server.State["chara"].AsArray().Select(c => (int)c["id"]));
			Assert.Contains("Numbers_Money1: 1,500", Session.LastShow(output));
		}
	}

	// The header's sort shows the chosen stat on each cell; a cell opens its detail. The armory's sort dialog left by
	// its back button keeps the characters' sort.
	[Fact]
	public void CharacterListShowsTheSortAndTheDetail()
	{
		using (Session s = new Session()) {
			string output = s.Run(Town("tap Button_Breaker", "tap Button_List", "tap Button_Sort", "tap Button_Hp", "show", "tap item_001", "show",
				"tap MainMenuButton_00", "tap Button_MapToggle", "wait 60", "tap Button_Map_17", "tap Button_LIST", "tap Button_Sort", "tap Button_Back",
				"tap MainMenuButton_01", "tap Button_List", "show"));
			foreach (string list in new[] { Session.Shows(output)[2], Session.LastShow(output) })
				foreach (JsonNode c in s.Server.State["chara"].AsArray())
					Assert.Contains("NumParam: " + (int)c["hp"] + "\n", list);
			Assert.Contains("Label_NameEng: Mira", Session.Shows(output)[3]);
		}
	}

	[Fact]
	public void WeaponDetailSetsTheFavourite()
	{
		using (Session s = new Session()) {
			string output = s.Run(Town(Map.Concat(new[] { "tap Button_Map_17", "tap Button_LIST", "tap item_000", "show", "tap Button_Favorite", "show" }).ToArray()));
			Assert.Contains("Label_Name: Bronze Sword", Session.Shows(output)[2]);
			Assert.Equal(1, (int)s.Server.State["weapon"][0]["fav"]);
		}
	}

	[Fact]
	public void WeaponSaleRemovesItAndPaysWhatTheScreenShows()
	{
		using (Session s = new Session()) {
			string output = s.Run(Town(Map.Concat(new[] { "tap Button_Map_17", "tap Button_Sale", "tap item_002", "show", "tap Button_Decide", "tap Button_Yes", "show" }).ToArray()));
			Assert.Contains("Numbers_Gold: 60\n", Session.Shows(output)[2]);
			Assert.Equal(new[] { 1, 2 }, s.Server.State["weapon"].AsArray().Select(w => (int)w["id"]));
			Assert.Equal(1060, (int)s.Server.State["pc"]["coin"]);
		}
	}

	[Fact]
	public void WeaponEvolutionTakesItsMaterials()
	{
		using (Session s = new Session()) {
			string output = s.Run(Town(Map.Concat(new[] { "tap Button_Map_14", "tap Button_Evolution", "tap Button_Evolution_0", "tap Button_Decide", "show",
				"wait 100", "tap LWF_Button_Skip", "wait 30", "show" }).ToArray()));
			Assert.Contains("screen WEAPON_EVOLUTION_SELECT_SCREEN", Session.LastShow(output));
			Assert.Equal(202, (int)s.Server.State["weapon"][0]["weapon_id"]);
			Assert.Equal(3, (int)s.Server.State["item"]["10"]);
			Assert.Equal(800, (int)s.Server.State["pc"]["coin"]);
		}
	}

	// The book lists the base forms; an owned one opens its detail at its best.
	[Fact]
	public void BookShowsAnOwnedCharacter()
	{
		using (Session s = new Session()) {
			string output = s.Run(Town("tap MainMenuButton_05", "tap BUTTON_BOOK", "tap item_000", "show"));
			string detail = Session.LastShow(output);
			Assert.Contains("screen CHARACTER_DETAIL_SCREEN", detail);
			Assert.Contains("Label_NameEng: Mira", detail);
			Assert.Contains("Numbers_Level: 60\n", detail);
		}
	}

	// The material tab shows the numbers of the items the seed's book names by id; a held Gate Key (item 7, book
	// number 9) opens its detail.
	[Fact]
	public void BookShowsAHeldMaterial()
	{
		using (Session s = new Session()) {
			string output = s.Run(Town("tap MainMenuButton_05", "tap BUTTON_BOOK", "tap Tab_Material", "wait 30", "tap item_006", "show"));
			string book = Session.LastShow(output);
			Assert.Contains("Numbers_No: 5\n  Numbers_No: 9\n", book);
			Assert.Contains("dialog WEAPON_DETAIL", book);
			Assert.Contains("Label_Name: Gate Key", book);
		}
	}
}

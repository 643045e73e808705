using System.IO;
using System.Linq;
using System.Reflection;
using EVVELIA;
using UnityEngine;
using Xunit;

public class ListScreenTests
{
	// RootController finds the scene's controllers once per process; a test that builds its own
	// scene lets it look again.
	static void ForgetSceneControllers()
	{
		typeof(RootController).GetField("root_", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	static T Child<T>(GameObject parent, string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go.AddComponent<T>();
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	static dd_Number Number(GameObject parent, string name)
	{
		dd_Number number = Child<dd_Number>(parent, name);
		GameObject glyph = new GameObject("glyph");
		glyph.AddComponent<UISprite>();
		number.numBase = glyph;
		return number;
	}

	static string Shown(dd_Number number)
	{
		return string.Concat(number.numbers.Select(n => n.GetComponent<UISprite>().spriteName.Substring("fonts_18_".Length))).Replace("slash", "/");
	}

	// The character cell of the lists and party pages.
	static GameObject CharaCell()
	{
		return Resources.Load<GameObject>("parts/character");
	}

	static void CharacterData(params chara_t[] charas)
	{
		DATAPOOL.root.sd_chara = new statickvm.kvm_chara();
		DATAPOOL.root.chara = new kvm_chara_t();
		foreach (chara_t chara in charas) {
			staticdata.chara sd = new staticdata.chara();
			sd.ID = chara.chara_id;
			sd.gra_id = chara.chara_id.ToString();
			sd.rarity = 2;
			sd.awake_limit = 3;
			sd.def_lvlimit = 40;
			sd.name = new[] { "C" + chara.chara_id };
			DATAPOOL.root.sd_chara[sd.ID] = sd;
			DATAPOOL.root.chara[chara.id] = chara;
		}
		staticdata.expchara lv1 = new staticdata.expchara();
		lv1.ID = 1;
		staticdata.expchara lv2 = new staticdata.expchara();
		lv2.ID = 2;
		lv2.exp = 100;
		DATAPOOL.root.sd_expchara = new[] { lv1, lv2 };
		DATAPOOL.root.sd_skillfix = new staticdata.skillfix[0];
	}

	static chara_t Chara(int id, int charaId, int hp)
	{
		chara_t chara = new chara_t();
		chara.id = id;
		chara.chara_id = charaId;
		chara.hp = hp;
		chara.equip = new[] { -1, -1 };
		return chara;
	}

	[Fact]
	public void CharacterListFillsOneCellPerCharacterShowsHeldOfMaxAndFollowsTheSort()
	{
		EngineLoop.Reset();
		ForgetSceneControllers();
		new GameObject("ScreenController").AddComponent<ScreenController>();
		CharacterData(Chara(1, 101, 300), Chara(2, 102, 900), Chara(3, 103, 500));
		DATAPOOL.root.pc = new pc();
		DATAPOOL.root.pc.chara_num_max = 50;
		dd_DataCommon.root._sortID = MainStatus.SORT.GET;

		GameObject go = (GameObject)Object.Instantiate(Resources.Load<GameObject>("screen/power_up_character_select_screen"));
		PowerUpCharacterSelectScreen screen = go.GetComponent<PowerUpCharacterSelectScreen>();
		Transform grid = screen._parentList.transform;

		screen.InitializeScreen();
		screen.CreateScreen();

		Transform[] cells = Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i)).ToArray();
		Assert.Equal(new[] { "item_000", "item_001", "item_002" }, cells.Select(t => t.name));
		Assert.Equal(560, screen._sb._background.height);
		Assert.Equal("3", Shown(screen._itemNum));
		Assert.Equal("/50", Shown(screen._itemNumMax));

		// Acquisition order puts the newest (highest id) first; the HP sort the strongest.
		string Order() => string.Join(",", cells.OrderBy(t => t.localPosition.x).Select(t => t.name));
		Assert.Equal("item_002,item_001,item_000", Order());
		dd_DataCommon.root._sortID = MainStatus.SORT.HP;
		screen.OnReleaseSortDialgChara(null, "setscreen");
		Assert.Equal("item_001,item_002,item_000", Order());
		// A cell keeps its name, so the tapped index still names the same character.
		Assert.Equal(2, cells[1].GetComponent<dd_Character>().GetCharaData().id);
	}

	// As ScreenQuestPartySelect does it: a party page over deck 0, two taps in change mode, the
	// deck sent with Card/setDeck, then Quest/startQuest with that deck, against the server stand-in.
	[Fact]
	public void PartyPageSelectAndSwapChangeTheDeckTheQuestStartSends()
	{
		EngineLoop.Reset();
		ForgetSceneControllers();
		GameServerStandIn.GameServer server = GameServerStandIn.GameServer.Start(ServerTests.FreePort(), ServerTests.Seed);
		try {
			NetworkController nc = ServerTests.Scene(server.RpcUrl);
			Assert.Equal("rc_normal", ServerTests.Call(nc.GetUserData));
			Assert.Equal("rc_normal", ServerTests.Call(nc.GetStaticData));
			Assert.Equal("rc_normal", ServerTests.Call(nc.GetQuestList));
			quest_helper_t friend = DATAPOOL.root.quest_helper[0];

			GameObject go = new GameObject("party");
			QuestFormation party = go.AddComponent<QuestFormation>();
			party._prefabChara = CharaCell();
			party.CreateFormationParty(0, friend);
			Assert.Equal(new[] { 1, 2, 3, 0, 0, 0, 0, 0, 0, 0 }, party.GetCharaSelect());

			party.SelectChara(0);
			Assert.Equal(0, party.GetSelectedCharaIndex());
			party.SwapChara(2, party.GetSelectedCharaIndex());
			party.ResetAllSelectedChara();

			int[] sent = party.GetCharaSelect();
			Assert.Equal(new[] { 3, 2, 1, 0, 0, 0, 0, 0, 0, 0 }, sent);
			Assert.Equal(-1, party.GetSelectedCharaIndex());
			// Slot 5 shows the friend, who is not part of the deck.
			Assert.Same(friend.chara, party.GetCharaData(5));
			Assert.True(party.CheckEmpty(3));

			Assert.Equal("rc_normal", ServerTests.Call(l => nc.SetDeck(0, sent, 0, 0, 5, l)));
			Assert.Equal("rc_normal", ServerTests.Call(l => nc.StartQuest(1011, friend.id, 0, -1, new dd_DataPool.KnapsackData[0], l)));
			Assert.Equal(new[] { 103, 102, 101, friend.chara.chara_id }, DATAPOOL.root.quest_map.players.Select(p => p.char_id));
		} finally {
			server.Stop();
		}
	}

	[Fact]
	public void StageButtonNeedsEnoughKeysOnlyForAKeyStage()
	{
		EngineLoop.Reset();
		DATAPOOL.root.item = new[] { 0, 0, 0, 0, 0, 0, 0, 2 };
		GameObject go = new GameObject("STAGE_00");
		QuestButtonStage stage = go.AddComponent<QuestButtonStage>();
		stage._labelName = Child<UILabel>(go, "Name");
		stage._numAp = Number(go, "Ap");
		stage._goNew = Child(go, "New");
		stage._goClear = Child(go, "Clear");
		DungeonDataSet data = new DungeonDataSet();
		data._sdDungeon = new staticdata.dungeon();
		data._sdDungeon.stagename = "Cave";
		data._sdDungeon.use_item = "it7";
		data._sdDungeon.price = 3;
		data._available = new quest_available_t();
		stage.Initialize(100);

		stage.UpdateStage(data);

		Assert.False(stage.CheckStageItem());
		Assert.True(stage._goNew.activeSelf);
		DATAPOOL.root.item[7] = 3;
		Assert.True(stage.CheckStageItem());
		data._sdDungeon.use_item = "";
		DATAPOOL.root.item[7] = 0;
		Assert.True(stage.CheckStageItem());
	}

	[Fact]
	public void TalkWindowFinishesTypingBeforeItTurnsThePage()
	{
		EngineLoop.Reset();
		GameObject go = new GameObject("ScenarioPlayerSmall");
		ScenarioPlayerSmall talk = go.AddComponent<ScenarioPlayerSmall>();
		talk._labelName = Child<UILabel>(go, "Name");
		talk._labelText = Child<UILabel>(go, "Text");
		GameObject done = null;
		talk.SetDoneCallback(x => done = x);
		staticdata.chara sd = new staticdata.chara();
		sd.name = new[] { "Aldo" };

		// The login bonus: an empty first page, then today's line.
		talk.SetScenario(sd, new[] { "", "Welcome back!" }, Vector3.zero, false);
		talk.NextButtonPressed();
		EngineLoop.RunFrames(2);
		Assert.NotEqual("Welcome back!", talk._labelText.text);

		Assert.False(talk.NextButtonPressedPlusCheck());
		Assert.Equal("Welcome back!", talk._labelText.text);
		Assert.Null(done);
		Assert.True(talk.NextButtonPressedPlusCheck());
		Assert.Same(go, done);
	}

	[Fact]
	public void ScenarioParserListsEachSpeakerOnceInOrder()
	{
		EngineLoop.Reset();
		string dir = Path.Combine(Path.GetTempPath(), "scenario_" + System.Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(dir, "Tutorial", "eng"));
		File.WriteAllText(Path.Combine(dir, "Tutorial", "eng", "scenario_777001.json"),
			"{\"scenario\":[{\"chara_id\":102,\"text\":\"Hello.\"},{\"name\":\"???\",\"text\":\"...\"}," +
			"{\"chara_id\":101,\"text\":\"Hi.\"},{\"chara_id\":102,\"text\":\"Let's go.\"}]}");
		string resources = EngineLoop.ResourcesPath;
		EngineLoop.ResourcesPath = dir;
		try {
			GameObject go = new GameObject("TutorialController");
			go.SetActive(false);
			TutorialController tutorial = go.AddComponent<TutorialController>();

			Assert.Equal(new[] { 102, 101 }, tutorial.GetScenarioCharacterList(777001));
			Assert.Null(tutorial.GetScenarioCharacterList(777002));
		} finally {
			EngineLoop.ResourcesPath = resources;
			Directory.Delete(dir, true);
		}
	}
}

using System.Collections.Generic;
using System.Reflection;
using DD;
using DDBattle;
using EVVELIA;
using UnityEngine;
using Xunit;

public class MazeTests
{
	static quest_map_t QuestMap(int width, int height, int[] seeds, params map_export_attribute_t[] attrs)
	{
		quest_map_t map = new quest_map_t();
		map.width = width;
		map.height = height;
		map.rnd_seed = new rnd_seed_t();
		map.rnd_seed.seeds = seeds;
		map.map_attr = attrs;
		return map;
	}

	static map_export_attribute_t Attr(int x, int y, int gimmickType, params map_obj[] objects)
	{
		map_export_attribute_t attr = new map_export_attribute_t();
		attr.x = x;
		attr.y = y;
		attr.gimmick_type = gimmickType;
		attr.objects = objects;
		attr.gra = "4";
		return attr;
	}

	// The way MazeBuilder.BuildNewMaze makes the floor's maze.
	static IMaze Build(quest_map_t map)
	{
		return new DigMaze(map.width, map.height, new XorShiftRnd(XorShiftRnd.ConvertIntArrayToLongArray(map.rnd_seed.seeds)), map.map_attr, map.portal_offset);
	}

	[Fact]
	public void EveryCellIsReachableFromTheStartAndTheGoalIsSet()
	{
		map_export_attribute_t chest = Attr(3, 2, 4);
		IMaze maze = Build(QuestMap(8, 6, new int[] { 11, 22, 33, 44 }, chest));

		HashSet<MazeCell> seen = new HashSet<MazeCell> { maze.startCell };
		Queue<MazeCell> open = new Queue<MazeCell>(seen);
		while (open.Count > 0) {
			MazeCell cell = open.Dequeue();
			for (int dir = 0; dir < 4; dir++) {
				if (cell.hasWall(dir)) continue;
				MazeCell next = cell.nextCell(dir);
				Assert.NotSame(MazeCell.NOTHING, next);
				Assert.False(next.hasWall(dir + 2));
				if (seen.Add(next)) open.Enqueue(next);
			}
		}
		Assert.Equal(8 * 6, seen.Count);

		Assert.Same(maze[maze.endPosX, maze.endPosY], maze.goalCell);
		Assert.NotSame(maze.startCell, maze.goalCell);
		Assert.False(maze.startCell.hasWall(maze.startDirection));
		// A chest blocks the step into its cell, so it stands in a dead end.
		Assert.Same(chest, maze[3, 2].attr);
		Assert.Equal(3, maze[3, 2].wallCount);
	}

	[Fact]
	public void CrawlerWalksForwardAndTurnsAtTheWalls()
	{
		// A single column is one straight corridor, walled at both ends.
		IMaze maze = Build(QuestMap(1, 3, new int[] { 1, 2, 3, 4 }));
		MazeCrawler crawler = new MazeCrawler(maze[0, 0], new MazeMarker());

		crawler.MakeNextPos();
		Assert.Equal(MazeCell.DIR_SOUTH, crawler.direction);
		Assert.False(crawler.needMove);

		crawler.MakeNextPos();
		crawler.MakeNextPos();
		Assert.Equal(2, crawler.posy);
		Assert.True(crawler.needMove);

		crawler.MakeNextPos();
		Assert.Equal(MazeCell.DIR_NORTH, crawler.direction);
		Assert.Equal(2, crawler.posy);
	}

	[Fact]
	public void RightHandCrawlerThroughICrawlerWalksTheWholeMaze()
	{
		IMaze maze = Build(QuestMap(6, 5, new int[] { 99, 98, 97, 96 }));
		MazeMarker marker = new MazeMarker();
		ICrawler crawler = new MazeRightCrawler(maze.startCell, marker);

		HashSet<int> visited = new HashSet<int> { crawler.posx + crawler.posy * 6 };
		for (int i = 0; i < 6 * 5 * 8; i++) {
			crawler.MakeNextPos();
			visited.Add(crawler.posx + crawler.posy * 6);
		}
		Assert.Equal(6 * 5, visited.Count);
	}

	[Fact]
	public void QuestCachesLoadBackWhatWasSaved()
	{
		EngineLoop.Reset();
		DataDungeon.root.DeleteAllQuestDataCache();
		DATAPOOL.root.quest_ongoing = 7;
		DATAPOOL.root.quest_map = QuestMap(4, 3, new int[] { 1, 2, 3, 4 }, Attr(1, 1, 4));
		DATAPOOL.root.quest_map.floor = 12;
		DataDungeon.root._saveStartData._floor = 12;
		DataDungeon.root.SaveStartQuestDataCacheFile();

		DataDungeon.root.InitDataProgressDungeonData();
		DataProgressDungeonData progress = DataDungeon.root._saveProgressData;
		progress._mapPosX = 2;
		progress._mapPosY = 1;
		progress._mapDir = 3;
		progress._mapAttrCount = new int[][] { new int[] { 0, 0, 0 }, new int[] { 0, -1, 0 }, new int[3], new int[3] };
		progress._wellKnownBits = new bool[][] { new bool[] { true, false, false, false }, new bool[4], new bool[4] };
		progress._scoreList[(int)DungeonScore.TYPE.ACTION] = 30;
		DataDungeon.root.SaveProgressQuestDataCacheFile();

		DATAPOOL.root.quest_map = null;
		DataDungeon.root.InitDataProgressDungeonData();
		DataDungeon.root.LoadStartQuestDataCacheFile();
		DataDungeon.root.LoadProgressQuestDataCacheFile();

		Assert.Equal(12, DataDungeon.root._saveStartData._floor);
		Assert.Equal(12, DATAPOOL.root.quest_map.floor);
		Assert.Equal(new int[] { 1, 2, 3, 4 }, DATAPOOL.root.quest_map.rnd_seed.seeds);
		Assert.Equal(4, DATAPOOL.root.quest_map.map_attr[0].gimmick_type);
		progress = DataDungeon.root._saveProgressData;
		Assert.Equal(3, progress._mapDir);
		Assert.Equal(-1, progress._mapAttrCount[1][1]);
		Assert.True(progress._wellKnownBits[0][0]);
		Assert.Equal(30, progress._scoreList[(int)DungeonScore.TYPE.ACTION]);
	}

	[Fact]
	public void ProgressCacheFallsBackToThePreviousSave()
	{
		EngineLoop.Reset();
		DataDungeon.root.DeleteAllQuestDataCache();
		DataDungeon.root.InitDataProgressDungeonData();
		DataDungeon.root._saveProgressData._mapPosX = 1;
		DataDungeon.root.SaveProgressQuestDataCacheFile();
		DataDungeon.root._saveProgressData._mapPosX = 2;
		DataDungeon.root.SaveProgressQuestDataCacheFile();
		VgFileIO.Write(DataDungeon.PROGRESS_DUNGEON_DATA_CACHE_NAME_NEW, "broken");

		DataDungeon.root.LoadProgressQuestDataCacheFile();

		Assert.Equal(1, DataDungeon.root._saveProgressData._mapPosX);
	}

	// Stands in for the gimmick dialog's prefab: it keeps the listener that its buttons would call.
	public class GimmickDialogDouble : DialogBase
	{
		public static DialogAction pressed;

		public override void CreateScreen(int id, DialogAction listener, object option)
		{
			pressed = listener;
		}

		public override void CloseScreen()
		{
		}
	}

	// /DialogController with the gimmick controller; the gimmick dialogs are the double above.
	static GimmickController GimmickScene()
	{
		EngineLoop.Reset();
		GameObject root = new GameObject("DialogController");
		DialogController dialogs = root.AddComponent<DialogController>();
		dialogs._dialogCamera = new GameObject("camera");
		dialogs._dialogBg = new GameObject("bg");
		dialogs._paneldialogbg = dialogs._dialogBg.AddComponent<UIPanel>();
		dialogs._maskScreen = new GameObject("mask");
		GameObject large = new GameObject("DialogGimmickL");
		large.AddComponent<GimmickDialogDouble>();
		GameObject getItem = new GameObject("DialogGimmickItemGet");
		getItem.AddComponent<GimmickDialogDouble>();
		dialogs._preLoadedPrefabs = new GameObject[] { large, getItem };
		GimmickController gimmicks = root.AddComponent<GimmickController>();
		typeof(RootController).GetField("root_", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		EngineLoop.RunFrames(1);
		DATAPOOL.root.sd_dungeonobject_text = new staticdata.dungeonObjectText[] {
			new staticdata.dungeonObjectText { ID = 2, message = "Drink?", button_L = "button_moji_01_recovery", button_R = "button_moji_01_no" },
			new staticdata.dungeonObjectText { ID = 3, message = "Dry.", button_C = "button_moji_03_close" },
			new staticdata.dungeonObjectText { ID = 16, message = "Open?", button_L = "button_moji_01_yes", button_R = "button_moji_01_no" } };
		DataDungeon.root.InitDataProgressDungeonData();
		DataDungeon.root._saveStartData._floor = -1;
		DataDungeon.root._saveProgressData._mapAttrCount = new int[][] { new int[1], new int[1], new int[1] };
		return gimmicks;
	}

	static BattleDeckParam Party(int hp, int maxHp)
	{
		quest_map_t party = new quest_map_t {
			players = new btl_char_t[] { new btl_char_t { hp = hp, maxhp = maxHp, skill = new int[0] } },
			player_form = new btl_formation_t { type_t = 0, slot = new int[] { 0 } } };
		return BattleDeckParam.MakePlayerSide(party, new XorShiftRnd(1), false);
	}

	// Waits for the dialog to open, then presses one of its buttons.
	static void Press(string button)
	{
		Assert.True(EngineLoop.RunUntil(() => GimmickDialogDouble.pressed != null, 100));
		DialogAction press = GimmickDialogDouble.pressed;
		GimmickDialogDouble.pressed = null;
		press(null, button);
	}

	[Fact]
	public void SpringThroughGimmickControllerHealsThePartyAndUsesItUp()
	{
		GimmickController gimmicks = GimmickScene();
		map_export_attribute_t spring = Attr(2, 0, 2, new map_obj { type = MazeCell.ID_RECOVER_HP, value = 150 });
		spring.text_check = 2;
		spring.text_dryup = 3;
		IMaze maze = Build(QuestMap(3, 1, new int[] { 1, 2, 3, 4 }, spring));
		BattleDeckParam deck = Party(100, 300);
		IDungeonDataControle bridge = new UIBridge(deck, null, maze[2, 0]);

		DialogParam.IDMAP[DIALOG_ID.GIMMICK_L_DIALOG].load_from_resource = false;
		try {
			List<MagicalSpringEvent> events = new List<MagicalSpringEvent>();
			gimmicks.SetGimmickDialog(spring.text_check, bridge, e => events.Add(e));
			Press("button_moji_01_recovery");

			Assert.Equal(new[] { MagicalSpringEvent.USED }, events);
			Assert.Equal(250, deck.GetHP(0));
			Assert.Equal(1, DataDungeon.root._saveProgressData._mapAttrCount[2][0]);
			Assert.True(maze[2, 0].IsSpringEmpty());

			// A dried-up spring only shows its dry text, and closing it changes nothing.
			gimmicks.SetGimmickDialog(spring.text_check, bridge, e => events.Add(e));
			Assert.True(EngineLoop.RunUntil(() => GimmickDialogDouble.pressed != null, 100));
			Assert.Equal("Dry.", dd_DataCommon.root._sdDungeonObjectTextData.message);
			Press("button_moji_03_close");

			Assert.Equal(new[] { MagicalSpringEvent.USED, MagicalSpringEvent.CLOSE }, events);
			Assert.Equal(250, deck.GetHP(0));
		} finally {
			DialogParam.IDMAP[DIALOG_ID.GIMMICK_L_DIALOG].load_from_resource = true;
		}
	}

	[Fact]
	public void ChestThroughGimmickControllerPutsItsItemInTheKnapsack()
	{
		GimmickController gimmicks = GimmickScene();
		DATAPOOL.root.sd_item = new statickvm.kvm_item { { 101, new staticdata.item { ID = 101, name = "Potion", type = 101 } } };
		DataKnapsack.root.ClearDataKnapsack();
		map_export_attribute_t chest = Attr(2, 0, 4, new map_obj { type = MazeCell.ID_ITEM, item_id = "it101", item_num = 2 });
		chest.text_check = 16;
		IMaze maze = Build(QuestMap(3, 1, new int[] { 1, 2, 3, 4 }, chest));
		IDungeonDataControle bridge = new UIBridge(Party(100, 300), null, maze[2, 0]);

		DialogParam.IDMAP[DIALOG_ID.GIMMICK_L_DIALOG].load_from_resource = false;
		DialogParam.IDMAP[DIALOG_ID.GIMMICK_GET_ITEM_DIALOG].load_from_resource = false;
		try {
			List<TresureBoxEvent> events = new List<TresureBoxEvent>();
			gimmicks.SetGimmickDialog(chest.text_check, bridge, e => events.Add(e), open => maze[2, 0].AddUnusePos(), chest.keyitem, 4);
			Press("button_moji_01_yes");
			Assert.Empty(events);
			Press("Button_Ok");

			Assert.Equal(new[] { TresureBoxEvent.GET_ITEM }, events);
			Assert.Equal(new[] { "it101", "2" }, DataKnapsack.root.GetItemGetList());
			Assert.Equal(2, DataKnapsack.root.GetKnapsackItemNum());
			Assert.Equal(1, dd_DataCommon.root._dialogType);
			Assert.True(maze[2, 0].IsTreasureEmpty());
		} finally {
			DialogParam.IDMAP[DIALOG_ID.GIMMICK_L_DIALOG].load_from_resource = true;
			DialogParam.IDMAP[DIALOG_ID.GIMMICK_GET_ITEM_DIALOG].load_from_resource = true;
		}
	}

	static dd_Number Number(string name)
	{
		dd_Number number = new GameObject(name).AddComponent<dd_Number>();
		number.numBase = new GameObject("glyph");
		number.numBase.AddComponent<UISprite>();
		return number;
	}

	static GameObject Model(string name)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<MeshRenderer>();
		return go;
	}

	// The maze half of the dungeon screen, with plain objects where its prefab has models and widgets.
	static MazeBuilder MazeScene()
	{
		EngineLoop.Reset();
		new GameObject("TutorialController").AddComponent<TutorialController>();
		typeof(RootController).GetField("root_", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		MazeBuilder builder = new GameObject("MazeBuilder").AddComponent<MazeBuilder>();
		builder.ceilingPrefab = Model("ceiling");
		builder.floorPrefab = Model("floor");
		builder.wallPrefab = Model("wall");
		builder.pirrorPrefab = Model("pillar");
		builder.goalPrefab = new GameObject("goal");
		builder.enemyPrefab = new GameObject("enemy");
		builder._tresurePrefab_normal = new GameObject("chest");
		builder.goCamera = new GameObject("Main Camera");
		builder.mapTexture = new GameObject("map").AddComponent<UITexture>();
		builder.fullMapTexture = new GameObject("fullmap").AddComponent<UITexture>();
		builder.mapLayerComponent = new GameObject("layer");
		builder.playerIndicator = new GameObject("indicator");
		builder.playerCursorSprite = new GameObject("cursor");
		builder.fullMapButtonPanel = new GameObject("fullmapbuttons");
		builder.mapButtonPanel = new GameObject("mapbuttons");
		builder.mapFloorPanel = new GameObject("floorpanel");
		builder._spitemnumbg = new GameObject("itemnumbg").AddComponent<UISprite>();
		builder._goWaterFloor = new GameObject("water");
		builder._goWaterDamageFloor = new GameObject("damagewater");
		builder._goScore = new GameObject("score");
		builder._numScore = Number("numscore");
		builder._numFloor = Number("numfloor");
		builder._numChara = Number("numchara");
		builder._numItem = Number("numitem");
		builder._numGold = Number("numgold");
		builder._charaCover = new GameObject("cover").AddComponent<CharaCover>();
		builder._charaCover._goCoverSprite = new GameObject("coversprite");
		DataDungeon.root.InitDataProgressDungeonData();
		DataDungeon.root._saveStartData._floor = -1;
		return builder;
	}

	static string Floor(MazeBuilder builder)
	{
		System.Text.StringBuilder b = new System.Text.StringBuilder();
		foreach (Transform block in GameObject.Find("_Rawmap").transform) {
			b.Append(block.name).Append('[');
			foreach (Transform part in block) {
				b.Append(part.name).Append(' ');
			}
			b.Append(']');
		}
		return b.ToString();
	}

	[Fact]
	public void MazeBuilderBuildsTheSameFloorFromTheSameSeedsAndResumesTheSavedPlace()
	{
		MazeBuilder builder = MazeScene();
		quest_map_t map = QuestMap(5, 4, new int[] { 31, 41, 59, 26 }, Attr(1, 1, 4, new map_obj { type = MazeCell.ID_ITEM, item_id = "it3", item_num = 10 }));
		DataDungeon.root._saveStartData._questMap = map;
		builder.SetupMap(map);
		string first = Floor(builder);
		IMaze maze = Build(map);

		Assert.Equal(maze.startPosX, builder.posx);
		Assert.Equal(maze.startPosY, builder.posy);
		Assert.Equal(maze.startDirection, builder.direction);
		// Cells are built switched off; only the ones in sight are switched on.
		Transform floor = GameObject.Find("_Rawmap").transform;
		Assert.NotNull(floor.Find("Block:" + maze.endPosX + "," + maze.endPosY + "/GOAL"));
		Assert.NotNull(floor.Find("Block:1,1/treasurebox"));
		Assert.Equal(new int[4], DataDungeon.root._saveProgressData._mapAttrCount[4]);

		// Back in the dungeon after a restart: the same seeds give the same floor, and the player stands where he was saved.
		builder = MazeScene();
		DataDungeon.root._saveStartData._questMap = map;
		DataDungeon.root._saveProgressData._mapPosX = maze.endPosX;
		DataDungeon.root._saveProgressData._mapPosY = maze.endPosY;
		DataDungeon.root._saveProgressData._mapDir = 1;
		builder.SetupMap(map);

		Assert.Equal(first, Floor(builder));
		Assert.True(builder.CheckGoalCell());
		Assert.Equal(1, builder.direction);

		// Other seeds, another floor.
		builder = MazeScene();
		quest_map_t other = QuestMap(5, 4, new int[] { 27, 18, 28, 18 }, Attr(1, 1, 4));
		DataDungeon.root._saveStartData._questMap = other;
		builder.SetupMap(other);
		Assert.NotEqual(first, Floor(builder));
	}
}

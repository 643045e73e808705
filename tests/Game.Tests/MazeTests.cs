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
}

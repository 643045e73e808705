using EVVELIA;
using UnityEngine;
using Xunit;

public class MazeTests
{
	// The maze saves its progress in turn to two files; a save broken on the way (the app stopped while writing) leaves
	// the one before it, from which the quest resumes.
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

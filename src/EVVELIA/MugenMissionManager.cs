using System.Linq;
using System.Collections.Generic;

namespace EVVELIA
{
	/// <summary>
	/// Keeps the endless dungeon's mission counters in the progress save (DataProgressDungeonData), sends them
	/// with each floor result, and queues a line in dd_DataCommon.talkList when a floor mission is reached. It is
	/// created inside DataDungeon's constructor, so it reads DataDungeon.root only when called.
	/// </summary>
	public class MugenMissionManager
	{
		// The floor missions (dd_DataCommon.floorMission): reach floor data.target.
		private const int _MISSION_TYPE_FLOOR = 18;

		public void addParam(COUNT_TYPE type, int value)
		{
			DataProgressDungeonData data = DataDungeon.root._saveProgressData;
			switch (type) {
			case COUNT_TYPE.ETERNAL_CLEARFLOOR:
				if (value > data._reachedFloor) {
					data._reachedFloor = value;
				}
				break;
			case COUNT_TYPE.ETERNAL_WALK:
				data._walkCount += value;
				break;
			case COUNT_TYPE.ETERNAL_BEAT_ENEMY:
				data._enemyDestroyCount += value;
				break;
			case COUNT_TYPE.ETERNAL_FLOOR_ONCE:
				data._reachingFloorOnceCount += value;
				break;
			case COUNT_TYPE.ETERNAL_USE_ITEM:
				data._usedItemCount += value;
				break;
			case COUNT_TYPE.ETERNAL_USE_SKILL:
				data._usedSkillCount += value;
				break;
			case COUNT_TYPE.ETERNAL_WEAPON:
				data._getWeaponCount += value;
				break;
			}
		}

		/// <summary>
		/// The counters in COUNT_TYPE order.
		/// </summary>
		public int[] SendValue()
		{
			DataProgressDungeonData data = DataDungeon.root._saveProgressData;
			return new int[] {
				data._reachedFloor,
				data._walkCount,
				data._enemyDestroyCount,
				data._reachingFloorOnceCount,
				data._usedItemCount,
				data._usedSkillCount,
				data._getWeaponCount,
			};
		}

		/// <summary>
		/// mode 0 enters the dungeon (a resumed run keeps the missions it saved); mode 1 starts a new floor.
		/// </summary>
		public void SetEternalMissionData(int mode)
		{
			DataProgressDungeonData data = DataDungeon.root._saveProgressData;
			if (mode == 0 && data._mugenMission != null) {
				return;
			}
			if (DATAPOOL.root.mission == null) {
				data._mugenMission = null;
				return;
			}
			data._mugenMission = DATAPOOL.root.mission.Where(x => x.type == _MISSION_TYPE_FLOOR && x.achieved != 1).ToArray();
		}

		/// <summary>
		/// Queues the text of each floor mission the current floor has reached, once a run (the ids told are kept
		/// in the progress save); returns how many lines wait.
		/// </summary>
		public int AddTalk()
		{
			DataProgressDungeonData data = DataDungeon.root._saveProgressData;
			if (data._mugenMission != null) {
				List<int> told = new List<int>(data._toldMugenMission ?? new int[0]);
				foreach (mission_t mission in data._mugenMission) {
					if (!told.Contains(mission.data.ID) && DataDungeon.root._saveStartData._floor >= mission.data.target) {
						told.Add(mission.data.ID);
						dd_DataCommon.root.talkList.Add(mission.data.text);
					}
				}
				data._toldMugenMission = told.ToArray();
			}
			return dd_DataCommon.root.talkList.Count;
		}

		public void TalkDelete()
		{
			dd_DataCommon.root.talkList.Clear();
		}
	}
}

/// <summary>
/// Serializable record of an in-progress dungeon run, written as JSON to the progress cache by
/// DataDungeon. InitDataProgressDungeonData resets it, with -1 marking unset hp, berserk gauge, map
/// position and map direction. _scoreList is the array DungeonScore adds into, indexed by
/// DungeonScore.TYPE.
/// </summary>
public class DataProgressDungeonData
{
	// 所持品
	public EVVELIA.dd_DataPool.KnapsackData[] _knapsackList;
	
	// 装備品の状態
	public string[][] _partyEquipList;
	
	// 武器の入手・削除
	public int[] _weaponGetList;
	public int[] _weaponDeleteList;
	
	// アイテムの入手・削除
	public string[] _itemGetList;
	public string[] _itemDeleteList;
	
	// キャラの入手
	public string[] _charaGetList;

	public int _hp;
	public staticdata.buff[] _badStatus;
	public int[] _badStatusTime;

	public int[] _skillTurn;
	public int[] _skillCount;

	// 狂戦士化
	public int _berserkGauge;

	public int _mapPosX;
	public int _mapPosY;
	public int _mapDir;
	public int[][] _mapAttrCount;
	
	public bool[][] _wellKnownBits;
	
	public int[] _scoreList;
	
	public mission_t[] _mugenMission;
	public int[] _toldMugenMission;
	public int _reachedFloor;
	public int _walkCount;
	public int _enemyDestroyCount;
	public int _reachingFloorOnceCount;
	public int _usedItemCount;
	public int _usedSkillCount;
	public int _getWeaponCount;
}

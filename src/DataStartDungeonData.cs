/*
 * Start-of-quest record saved as JSON in the per-quest start cache. It holds the quest map, the
 * chosen dungeon, deck and helper, and the earlier character and player values.
 */
using UnityEngine;
using EVVELIA;

public class DataStartDungeonData
{
	public quest_map_t _questMap;
	public DungeonDataSet _SelectedDungeon;
	public int _selectedDeckID;
	public quest_helper_t _SelectedFriend;
	public int _exp;
	public int _money;
	public int _dungeonType;
	
	public int _continueCount;
	
	public DataDungeon.Param[] _charaParamBefore;
	public int _playerExpBefore;
	public int _playerLevelBefore;
	
	public int _moneyBefore;
	public int _friendPointBefore;
	
	public int _floor;
}

/*
 * Holds dungeon session state in the single static instance root: selection indices, floor
 * callbacks and two save records. SetQuestBeforeData fills the start record with deck, player,
 * coin and friendship-point values from DATAPOOL. SaveStartQuestDataCacheFile and
 * LoadStartQuestDataCacheFile write and read that record, with the quest map, as compressed JSON
 * named after the ongoing quest. The progress record is saved by rotating a new and an old file,
 * so loading can fall back to the old copy. The progress record's _scoreList is the same array
 * _dungeonScore adds into, so the two must be replaced together.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class DataDungeon
{
	/// <summary>
	/// Snapshot of one character's level, exp and stats. The parameterless form gives all zeros and
	/// is used for deck slots that have no character data.
	/// </summary>
	public class Param
	{
		public int _level;
		public int _exp;
		public int _hp;
		public int _atk;
		public int _def;
		public int _spd;
		
		public Param(int level, int exp, int hp, int atk, int def, int spd)
		{
			_level = level;
			_exp = exp;
			_hp = hp;
			_atk = atk;
			_def = def;
			_spd = spd;
		}
		public Param()
		{
			_level = 0;
			_exp = 0;
			_hp = 0;
			_atk = 0;
			_def = 0;
			_spd = 0;
		}
	}
		
	public const int _NORMAL_STAGE_FLOOR = -1;

	/// <summary>
	/// The save and load methods read and write root's fields even when they are called on another
	/// instance.
	/// </summary>
	public static readonly DataDungeon root = new DataDungeon();
	
	public string _stagename = string.Empty;
	public Color[] _attrColor;

	public List<List<List<DungeonDataSet>>> _ListALLDungeonData;
	public List<DungeonDataSet> _ListSelectDungeonData;
	public List<FriendData> _ListFriendData;
	
	//セーブセット用
	public map_obj _mapObj;
	public DataStartDungeonData _saveStartData;
	public DataProgressDungeonData _saveProgressData;

	//ゲームステータスメタデータ======================================================

	public EVVELIA.MugenMissionManager _mmManager;
	
	public DungeonScore _dungeonScore;

	public bool _canMenuButtonOn = true;
	
	public bool tutorialMoveForward = false;
	
	public int _selectedDungeonType = 0;
	
	public int _selectedListIndex = 0;
	
	public float _dungeonselectscrollvalue = -1;
	
	public int _recoverDungeonType = 0;
	public int _recoverListIndex = 0;

    //ダンジョンセレクトデータ
    public int _selectedDungeonStatus = 0;
	
	public bool _lastBattle = false;
	
	public int _selectfloorid;

	public int _selectfloornum;

    public System.Action<string> _nextFloorListener;
    public System.Action<string> _closeFloorResultListener;
    public bool _nextFloorReady;

	public int _selectDeckId;
    public System.Action<string> _nextPopUp;

    public DataDungeon()
	{
		_lastBattle = false;
		_canMenuButtonOn = true;
		_ListALLDungeonData = new List<List<List<DungeonDataSet>>>();
		_ListFriendData = new List<FriendData>();

		//セーブセット用
		_saveStartData = new DataStartDungeonData();
		_saveProgressData = new DataProgressDungeonData();
		// Has one slot per DungeonScore.TYPE below MAX, so four slots. It is handed to
		// DungeonScore below, which keeps this same array and adds into it in place.
		_saveProgressData._scoreList = new int[(int)DungeonScore.TYPE.MAX];
		_mmManager = new EVVELIA.MugenMissionManager();

		_dungeonScore = new DungeonScore(_saveProgressData._scoreList);
		
		tutorialMoveForward = false;
		
		if (_attrColor == null)
		{
			//属性カラー
			_attrColor = new Color[]{	new Color(1f, 1f, 1f),			//なし		白
										new Color(1f, 0.42f, 0.42f),	//火属性	赤
										new Color(0.61f, 0.84f, 1f),	//水属性	水
										new Color(1f, 0.95f, 0.4f),		//地属性	黄色
										new Color(1f, 1f, 1f),			//光属性	白
										new Color(0.52f, 1f, 0.56f),	//風属性	緑
										new Color(1f,  1f,  1f),		//闇属性	白
										new Color(0.73f, 0.53f, 1f)};	//無属性	紫
		}
		_selectedDungeonType = 0;
		_selectedListIndex = 0;
		_recoverDungeonType = 0;
		_recoverListIndex = 0;
	}

	/// <summary>
	/// Copies each deck member's stats by id in deck order, so _charaParamBefore[i] matches deck
	/// slot i. An id with no character data gets a zero Param rather than null, and an empty deck
	/// gives an empty array.
	/// </summary>
	public void SetQuestBeforeData(int deck_id)
	{
		deck_t downloadDeck = DATAPOOL.root.deck[deck_id];
		
		int num = downloadDeck.deck.Length;
		//Playerデータ
		_saveStartData._charaParamBefore = new Param[num];
		
		for (int i = 0; i < num; i++)
		{
			chara_t it = EVVELIA.dd_DataPool.root.GetCharaData(downloadDeck.deck[i]);
			
			if (it != null)
			{
				_saveStartData._charaParamBefore[i] = new Param(it.level, it.exp, it.hp, it.atk, it.def, it.spd);
			}
			else
			{
				_saveStartData._charaParamBefore[i] = new Param();
			}
		}
		
		_saveStartData._playerExpBefore = DATAPOOL.root.pc.exp;
		_saveStartData._playerLevelBefore = DATAPOOL.root.pc.level;

		_saveStartData._moneyBefore = DATAPOOL.root.pc.coin;
		_saveStartData._friendPointBefore = DATAPOOL.root.pc.friendship_point;
	}


	/// <summary>
	/// Each quest_ongoing value gets its own file. For example, 12 gives
	/// "StartDungeonSave_12.qusestcache".
	/// </summary>
	public static string START_DUNGEON_DATA_CACHE_NAME {
		get {return "StartDungeonSave_" + DATAPOOL.root.quest_ongoing.ToString() + QUEST_CACHE_EXTENSION;}
	}
	/// <summary>
	/// All three cache names end in this extension, so the extension search finds start and
	/// progress caches alike.
	/// </summary>
	public const string QUEST_CACHE_EXTENSION 			= ".qusestcache";
	public const string PROGRESS_DUNGEON_DATA_CACHE_NAME_NEW 	= "ProgressDungeonSaveNew.qusestcache";
	public const string PROGRESS_DUNGEON_DATA_CACHE_NAME_OLD 	= "ProgressDungeonSaveOld.qusestcache";
	public void SaveStartQuestDataCacheFile()
	{
		root._saveStartData._questMap = DATAPOOL.root.quest_map;
		string json = LitJson.JsonMapper.ToJson(root._saveStartData);
		EVVELIA.VgFileIO.WriteCompressFile(json, START_DUNGEON_DATA_CACHE_NAME);
	}
	
	public void LoadStartQuestDataCacheFile()
	{
		// Both are cleared first and nothing is caught. If decompressing or parsing throws, the
		// exception reaches the caller and both stay null rather than holding stale data.
		DATAPOOL.root.quest_map = null;
		root._saveStartData = null;
		string json = EVVELIA.VgFileIO.DecompressFile(START_DUNGEON_DATA_CACHE_NAME);
		root._saveStartData = LitJson.JsonMapper.ToObject<DataStartDungeonData>(json);
		DATAPOOL.root.quest_map = root._saveStartData._questMap;
	}
	
	/// <summary>
	/// Removes every file matched by the shared extension, so the start caches for all quests and
	/// both progress files go at once.
	/// </summary>
	public void DeleteAllQuestDataCache()
	{
		ArrayList fileNameList = new ArrayList();
		EVVELIA.VgFileIO.SearchFiles(QUEST_CACHE_EXTENSION, ref fileNameList);
		foreach (string fileName in fileNameList)
		{
			EVVELIA.VgFileIO.RemoveFile(fileName);
		}
	}
	
	/// <summary>
	/// Returns true only on an exact name match among the cache-extension files, and false when
	/// there are none.
	/// </summary>
	public bool CheckQuestDataCacheFile(string checkFileName)
	{
		ArrayList fileNameList = new ArrayList();
		EVVELIA.VgFileIO.SearchFiles(QUEST_CACHE_EXTENSION, ref fileNameList);
		
		foreach (string fileName in fileNameList)
		{
			if (fileName == checkFileName)
				return true;
		}
		
		return false;
	}
	
	public void SaveProgressQuestDataCacheFile()
	{
		// Lets DataKnapsack write its current state into the record before it is serialized.
		DataKnapsack.root.SetSaveProgressData(root._saveProgressData);
		
		bool fileExistFlagNew = CheckQuestDataCacheFile(PROGRESS_DUNGEON_DATA_CACHE_NAME_NEW);
		bool fileExistFlagOld = CheckQuestDataCacheFile(PROGRESS_DUNGEON_DATA_CACHE_NAME_OLD);
				
		// With no file, write new. If new exists, move it to old and then write new. If only old
		// exists, delete it and write new. Old holds the previous save only when a new file
		// existed beforehand.
		if (!fileExistFlagNew && !fileExistFlagOld)
		{
			string json = LitJson.JsonMapper.ToJson(root._saveProgressData);
			Debug.Log("A = " + json);
			EVVELIA.VgFileIO.WriteCompressFile(json, PROGRESS_DUNGEON_DATA_CACHE_NAME_NEW);
		}
		else if (fileExistFlagNew)
		{
			EVVELIA.VgFileIO.MoveFile(PROGRESS_DUNGEON_DATA_CACHE_NAME_NEW, PROGRESS_DUNGEON_DATA_CACHE_NAME_OLD);
			string json = LitJson.JsonMapper.ToJson(root._saveProgressData);
			Debug.Log("B = " + json);
			EVVELIA.VgFileIO.WriteCompressFile(json, PROGRESS_DUNGEON_DATA_CACHE_NAME_NEW);
		}
		else if (fileExistFlagOld)
		{
			EVVELIA.VgFileIO.RemoveFile(PROGRESS_DUNGEON_DATA_CACHE_NAME_OLD);
			string json = LitJson.JsonMapper.ToJson(root._saveProgressData);
			Debug.Log("C = " + json);
			EVVELIA.VgFileIO.WriteCompressFile(json, PROGRESS_DUNGEON_DATA_CACHE_NAME_NEW);
		}
	}
	
	/// <summary>
	/// Tries the new file first and then the old one. _saveProgressData and DataKnapsack are
	/// updated only when a parse succeeds. _dungeonScore still points at the earlier _scoreList
	/// array afterwards.
	/// </summary>
	public void LoadProgressQuestDataCacheFile()
	{
		string json = string.Empty;
		bool result = true;
		
		try
		{
			json = EVVELIA.VgFileIO.DecompressFile(PROGRESS_DUNGEON_DATA_CACHE_NAME_NEW);
			root._saveProgressData = LitJson.JsonMapper.ToObject<DataProgressDungeonData>(json);
		}
		catch(Exception e)
		{
			Debug.Log(e.Message);
			try
			{
				json = EVVELIA.VgFileIO.DecompressFile(PROGRESS_DUNGEON_DATA_CACHE_NAME_OLD);
				root._saveProgressData = LitJson.JsonMapper.ToObject<DataProgressDungeonData>(json);
			}
			catch(Exception er)
			{
				result = false;
				Debug.Log(er.Message);
			}
		}
		
		if(result)
		{
            DataKnapsack.root.SetLoadProgressData(root._saveProgressData);
		}
	}
	
	/// <summary>
	/// A value of -1 marks hp, berserk gauge, map position and map direction as unset. A fresh
	/// DungeonScore replaces the old one, so its position, callback and rate must be set again.
	/// </summary>
	public void InitDataProgressDungeonData()
	{

		// 所持品
		_saveProgressData._knapsackList = null;
		
		// 装備品の状態
		_saveProgressData._partyEquipList = null;

		// 武器の入手・削除
		_saveProgressData._weaponGetList = null;
		_saveProgressData._weaponDeleteList = null;
		
		// アイテムの入手・削除
		_saveProgressData._itemGetList = null;
		_saveProgressData._itemDeleteList = null;
		
		// キャラの入手
		_saveProgressData._charaGetList = null;

		_saveProgressData._hp = -1;
		_saveProgressData._badStatus = null;
		_saveProgressData._badStatusTime = null;

		_saveProgressData._skillTurn = null;
		_saveProgressData._skillCount = null;
		
		_saveProgressData._berserkGauge = -1;
		
		_mmManager = new EVVELIA.MugenMissionManager();
		
		//スコア
		_saveProgressData._scoreList = new int[(int)DungeonScore.TYPE.MAX];
		_dungeonScore = new DungeonScore(_saveProgressData._scoreList);
		
		_saveProgressData._mugenMission = null;
		_saveProgressData._toldMugenMission = null;
		_saveProgressData._reachedFloor = 0;
		_saveProgressData._walkCount = 0;
		_saveProgressData._enemyDestroyCount = 0;
		_saveProgressData._reachingFloorOnceCount = 0;
		_saveProgressData._usedItemCount = 0;
		_saveProgressData._usedSkillCount = 0;
		_saveProgressData._getWeaponCount = 0;
		
		_saveProgressData._mapPosX = -1;
		_saveProgressData._mapPosY = -1;
		_saveProgressData._mapDir = -1;
		_saveProgressData._mapAttrCount = null;
		_saveProgressData._wellKnownBits = null;
		
	}

	/// <summary>
	/// Resets only map position, direction and attribute counts; inventory, score and counters
	/// carry over to the next floor.
	/// </summary>
	public void NextFloorProgressDungeonData()
	{
		_saveProgressData._mapPosX = -1;
		_saveProgressData._mapPosY = -1;
		_saveProgressData._mapDir = -1;
		_saveProgressData._mapAttrCount = null;
	}
}

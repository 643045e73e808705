/*
 * A static wrapper over Unity PlayerPrefs that maps each fixed key, or a key prefix plus a number,
 * to an int, a 0/1 flag or a string, and returns a default when the key is absent. Most setters
 * only change PlayerPrefs in memory; the uniqueUserId and createdUser setters and Save flush to
 * disk. Values read often (arena, sort, view and last formation) are cached in static ints that
 * start at -1, meaning "not read yet". UpdateModelChange uses several of these properties to reset
 * identity and download progress in one step.
 */
using UnityEngine;
using System;
using EVVELIA;

namespace EVVELIA
{
public class LocalStore
{
	/// <summary>
	/// These strings are the stored key names, so changing one leaves the old value unreachable and
	/// the getter returns its default.
	/// </summary>
	private  const string UNIQUE_USER_ID        = "UUID";
	private  const string USERCREATED           = "USERCREATED";
	private  const string VIEWUID               = "VIEWUID";
	private  const string DOWNLOADSTEP           = "DOWNLOADSTEP";
	private  const string MODELCHANGE           = "MODELCHANGE_STATUS";
	private  const string OPENARENA             = "OPENARENA";
	/// <summary>
	/// This is a prefix: the building type is appended, so building 2 is stored under
	/// "UNLOCKBUILDING_2"; SPOT_TUTORIAL works the same way with the spot number.
	/// </summary>
	private  const string UNLOCKBUILDING         = "UNLOCKBUILDING_";
	private  const string SNSGACHA 				= "SNSGACHA";

	private  const string SPOT_TUTORIAL			= "SPTU_";
	private  const string MUGEN_TUTORIAL		= "MUGENTUTORIAL";


	private  const string SD_BGM                = "SD_BGM";
	private  const string SD_SE                 = "SD_SE";
	private  const string PUSH_NOTIFICATION     = "PUSH_NOTIFICATION";
	private  const string SD_GYRO               = "SD_GYRO";

	private  const string SORT_C               = "SORT_C";
	private  const string SORT_W               = "SORT_W";


	private  const string VIEW_FORMATIONPARAM		= "VIEWFORMATIONPARAM";
	private  const string VIEW_FRIENDPARAM			= "VIEWFRIENDPARAM";
	private  const string LAST_SELECT_FORMATION 	= "LASTSELECTFORM";



	//非課金通貨・課金通貨どちらから優先的に消費するか
	private  const string CHARGE_TYPE				= "CHARGETYPE";

	// スマートビート使用設定
	private  const string USE_SMARTBEAT				= "USE_SMARTBEAT";

	private  const string PUSH_NOTIFICATION_REGISTER_ID 		= "PUSH_NOTIFICATION_REGISTER_ID";

	private  const string CLOUD_LOGIN_STATUS 	= "CLOUDLOGINSTATUS";

	private  const string ARENA_SPEED 			= "ARENASPEED";

	private  const string PURCHASE_NUM			= "PURCHASE_NUM";

	private  const string APPSFLYER_EVENT_MUGEN 		= "APPSFLYER_EVENT_MUGEN";
	private  const string APPSFLYER_EVENT_DEPOSIT 		= "APPSFLYER_EVENT_DEPOSIT";
	private  const string APPSFLYER_EVENT_DUNGEON 		= "APPSFLYER_EVENT_DUNGEON";
	private  const string APPSFLYER_EVENT_TUTORIAL_DUNGEON 		= "APPSFLYER_EVENT_TUTORIAL_DUGENON";

	private  const string JSON_RPC_URL			= "JSON_RPC_URL";
	private  const string KNAPSACK_DATA			= "KNAPSACK_DATA";

	// UUID backup file name. for iOS.
	private  const string UNIQUE_USER_ID_BACKUP_FILE  = "uuidbkup";

	public LocalStore() {}

	/// <summary>
	/// Flushes every pending PlayerPrefs write to disk; values changed through the other setters
	/// stay unflushed until this runs.
	/// </summary>
	public static void Save () {	PlayerPrefs.Save();	}		//コストが高い関係で、極力PlayerPrefsに直接値の代入はしない

	
	/// <summary>
	/// Returns a new GUID string without storing it, unlike SetNewUniqueUserId.
	/// </summary>
	public static string GetNewUniqueUserId()
	{
		System.Guid gui = System.Guid.NewGuid();
		string uuid = gui.ToString();
		Debug.Log("LocalStore.GetNewUniqueUserId()");
		return uuid;
	}

	/// <summary>
	/// The uniqueUserId setter already calls PlayerPrefs.Save, so the Save below is a second flush.
	/// </summary>
	public  static string SetNewUniqueUserId()
	{
		System.Guid gui = System.Guid.NewGuid();
		string uuid = gui.ToString();
		Debug.Log("LocalStore.SetNewUniqueUserId()");
		uniqueUserId = uuid;
		Save();
		return uuid;
	}

	//データ移行時にlocalのデータをリセット
	public static void UpdateModelChange(string uuid)
	{
		// The id must be assigned before createdUser is set to true, because that setter copies
		// the current id into the backup file; both download-step values are set to 0 so the
		// download starts over.
		uniqueUserId = uuid;
		createdUser = true;
		downloadstep = 0;
		modelchange = true;
		DataDungeon.root.DeleteAllQuestDataCache();
		DD.DataTop.root.downloadstep = 0;
		Save();		
	}

	public static string uniqueUserId
	{
		// Returns an empty string when no id was ever stored; the setter ignores null or empty
		// values, so an existing id cannot be blanked through it.
		get {	return PlayerPrefs.GetString (UNIQUE_USER_ID, string.Empty);}
		set {
			if (!string.IsNullOrEmpty (value)) {
				PlayerPrefs.SetString (UNIQUE_USER_ID, value);
				PlayerPrefs.Save ();
			}
		}
	}

	public static bool createdUser {
		// Stored as 1 or 0; setting true also writes the current non-empty user id to the backup
		// file through VgFileIO.
		get {
			return (PlayerPrefs.GetInt (USERCREATED, 0) == 1);
		}
		set {
			PlayerPrefs.SetInt (USERCREATED, value ? 1 : 0);
			PlayerPrefs.Save ();
			if (value && !string.IsNullOrEmpty(uniqueUserId)){
				VgFileIO.Write (UNIQUE_USER_ID_BACKUP_FILE, uniqueUserId);
			}
		}
	}

	public static string viewuid
	{
		get {	return PlayerPrefs.GetString (VIEWUID, string.Empty);}
		set {	PlayerPrefs.SetString (VIEWUID,	value);}
	}

	public static int downloadstep
	{
		// Defaults to 1, not 0, when nothing is stored; UpdateModelChange writes 0 explicitly.
		get {	return PlayerPrefs.GetInt (DOWNLOADSTEP, 1);}
		set {	PlayerPrefs.SetInt (DOWNLOADSTEP,	value);}
	}

	public static bool modelchange
	{
		get {
			return (PlayerPrefs.GetInt (MODELCHANGE, 0) == 1);
		}
		set {
			PlayerPrefs.SetInt (MODELCHANGE, value ? 1 : 0);
		}
	}

	/// <summary>
	/// -1 means not loaded: the getter reads PlayerPrefs once and then serves the cache, and the
	/// setter writes only when the value differs, e.g. after reading 0, setting 1 writes and
	/// setting 1 again writes nothing.
	/// </summary>
	static int mArenaLock = -1;										//毎フレーム読み込んでるので、メモ化
	public static int isOpenArena
	{
		get {	
			if( mArenaLock == -1 ){
				mArenaLock = PlayerPrefs.GetInt (OPENARENA, 0);
			}
			return mArenaLock;
		}
		set {
			if( mArenaLock != value ){
				PlayerPrefs.SetInt (OPENARENA, value);
			}
			mArenaLock = value;
		}
	}
	
	
	// 建物解除のチェック ある場合はlocalsaveから
	//1:workshop,2:wildandmat,3:mugen_nimocrest
	//解除情報が必要になった近くで、GetUnlockBuildingしてます
	public static int GetUnlockBuilding( int buildingtype )
	{
		// Returns 0 for a building type that was never stored.
		return PlayerPrefs.GetInt (UNLOCKBUILDING + buildingtype.ToString (), 0);

	}

	public static void SetUnlockBuilding( int buildingtype, int unlockstatus )
	{
		PlayerPrefs.SetInt (UNLOCKBUILDING + buildingtype.ToString (), unlockstatus);
	}

	// チュートリアル
	// ---> TutorialController.cs
	// ---> BaseEventSpotScene.cs
	public static bool CheckSpotTutorial( int spot )
	{
		// Returns true while the tutorial is still to be shown: the stored value is 0 or absent,
		// and any nonzero value counts as completed.
		int complete = PlayerPrefs.GetInt (SPOT_TUTORIAL + spot.ToString (), 0);
		if( complete == 0 ){
			return true;
		}
		return false;

	}

	public static void SetSpotTutorial( int spot, int complete = 1 )
	{
		// The default of 1 marks the spot as done; passing 0 makes CheckSpotTutorial return true
		// again.
		PlayerPrefs.SetInt (SPOT_TUTORIAL + spot.ToString (), complete);
	}

	public static int GetMugenTutorial()
	{
		return PlayerPrefs.GetInt (MUGEN_TUTORIAL, 0);
	}

	public static void SetMugenTutorial( int mugenstep )
	{
		PlayerPrefs.SetInt (MUGEN_TUTORIAL, mugenstep);
	}


	public static bool useBGM
	{
		// Sound effects and notifications also default to on (1), while gyro turning defaults to
		// off (0).
		get {	return (PlayerPrefs.GetInt(SD_BGM, 1)==1);}
		set {	PlayerPrefs.SetInt(SD_BGM, value ? 1 : 0);}
	}

	public static bool useSE
	{
		get {	return (PlayerPrefs.GetInt(SD_SE, 1)==1);}
		set {	PlayerPrefs.SetInt(SD_SE, value ? 1 : 0);}
	}

	public static bool useNotification
	{
		get {
			return (PlayerPrefs.GetInt (PUSH_NOTIFICATION, 1) == 1);
		}
		set {
			PlayerPrefs.SetInt (PUSH_NOTIFICATION, value ? 1 : 0);
		}
	}

	public static bool useGyroTurn
	{
		get {	return (PlayerPrefs.GetInt(SD_GYRO, 0)==1);}
		set {	PlayerPrefs.SetInt(SD_GYRO, value ? 1 : 0);}
	}
	
	// Sort Order
	// 1	sortTypeA　---  並べ替え_Rank_星数が多い順
	// 2	sortTypeB  ---  並べ替え_Rank_かみあい度が高い順
	// 3	sortTypeC　---  並べ替え_Window_入手日が新しい順
	// 4 	sortTypeD　---  並べ替え_Window_レベルが高い順
	// 5 	sortTypeE　---  並べ替え_Window_Formationの入っているユニットを前に移動
	//  6	sortTypeF　---  並べ替え_Window_防衛に入っているユニットを前に移動
	//  7	sortTypeG　---  並べ替え_Window_戦士ユニットだけ表示
	//  8	sortTypeH　---  並べ替え_Window_魔法ユニットだけ表示
	//  9	sortTypeI　---  並べ替え_Window_高速ユニットだけ表示
	//  10	sortTypeJ　---  HP高値順(WindowDefault)
	//  11	sortTypeK　---  物Atk高値順(WindowDefault)
	//  12	sortTypeL　---  魔Atk高値順(WindowDefault)

	static int sortc = -1;
	/// <summary>
	/// Same -1 cache as mArenaLock for both sort values, but their setters write to PlayerPrefs on
	/// every assignment, changed or not.
	/// </summary>
	static int sortw = -1;

	public static int SortCharacterValue
	{
		get {
			if( sortc != -1 ){
				return sortc;
			}
			sortc = PlayerPrefs.GetInt (SORT_C, 0);
			return sortc;
		}
		set {
			sortc = value;
			PlayerPrefs.SetInt (SORT_C, sortc);
		}
	}

	public static int SortWeaponValue
	{
		get {
			if( sortw != -1 ){
				return sortw;
			}

			sortw = PlayerPrefs.GetInt (SORT_W, 0);
			return sortw;
		}
		set {
			sortw = value;
			PlayerPrefs.SetInt (SORT_W, sortw);
		}
	}
	
	// Window Parameter dispSwitch
	//0: no 1: 他ユーザ 2:自身のユーザ

	static int viewformationparamvalue = -1;										//毎フレーム読み込んでるので、メモ化
	public static int ViewFormationParam
	{
		get {

			if( viewformationparamvalue != -1 ){
				return viewformationparamvalue;
			}
			
			// Loaded once; later reads come from the cache until the setter replaces it.
			viewformationparamvalue = PlayerPrefs.GetInt (VIEW_FORMATIONPARAM, 0);
			return viewformationparamvalue;
		}
		set {
			viewformationparamvalue = value;
			PlayerPrefs.SetInt (VIEW_FORMATIONPARAM, viewformationparamvalue);
		}
	}
	
	
	static int viewfriendparamvalue = -1;										//毎フレーム読み込んでるので、メモ化

	public static int ViewFriendParam
	{
		get {
			if( viewfriendparamvalue != -1 ){
				return viewfriendparamvalue;
			}
			viewfriendparamvalue = PlayerPrefs.GetInt (VIEW_FRIENDPARAM, 0);
			return viewfriendparamvalue;
		}
		set {
			viewfriendparamvalue = value;
			PlayerPrefs.SetInt (VIEW_FRIENDPARAM, viewfriendparamvalue);
		}
	}
	
	// 最後に設定したフォーメーション
	
	static int mlastformindex = -1;										//毎フレーム一回は難切れているので、メモ化

	public static int lastFormationIndex
	{
		get {
			// Until the setter has run once the cache stays -1, so each read goes to PlayerPrefs.
			if( mlastformindex == -1 ){
				return PlayerPrefs.GetInt (LAST_SELECT_FORMATION, 0);
			}
			return mlastformindex;
		}
		set {
			int val = value;
			// Clamps to 0 when there is no deck array or the index is past its end, e.g. with 3
			// decks setting 3 stores 0; a negative value is not clamped.
			if (DATAPOOL.root.deck == null) {
				val = 0;
			} else if (val >= DATAPOOL.root.deck.Length) {
				val = 0;
			}
			
			// Only a value that differs from the cache reaches PlayerPrefs.
			if( val != mlastformindex ){	//メモ化されたものと違ったら更新
				PlayerPrefs.SetInt (LAST_SELECT_FORMATION, val);
			}
			
			mlastformindex = val;
		}
	}

	// 課金リソースとそうでないリソース、どちらの消費をまずは優先するか決めるディップスイッチ
	public static int ChargeType
	{
		get {	return	PlayerPrefs.GetInt (CHARGE_TYPE, 0);}
		set {	PlayerPrefs.SetInt (CHARGE_TYPE, value);}
	}
	
	// ドキドキビート
	public static bool UseSmartBeat
	{
		// Any stored nonzero value reads as true; the default is 1.
		get {	return (PlayerPrefs.GetInt (USE_SMARTBEAT, 1) == 0 ? false : true);}
		set {	if (value) {PlayerPrefs.SetInt (USE_SMARTBEAT, 1);} else {PlayerPrefs.SetInt (USE_SMARTBEAT, 0);}}
	}

	public static string pushNotificationRegisterId
	{
		get {
			return (PlayerPrefs.GetString (PUSH_NOTIFICATION_REGISTER_ID, string.Empty));
		}
		set {
			PlayerPrefs.SetString (PUSH_NOTIFICATION_REGISTER_ID, value);
		}
	}


	public static int CloudLoginStatus
	{
		// Defaults to 1 when nothing is stored.
		get {	return	PlayerPrefs.GetInt (CLOUD_LOGIN_STATUS, 1);}
		set {	PlayerPrefs.SetInt (CLOUD_LOGIN_STATUS,	value);}
	}

	public static string JsonRpcURL
	{
		// Falls back to DefConst.RPC_URL when no URL was stored, so storing one overrides the
		// endpoint.
		get {	return PlayerPrefs.GetString (JSON_RPC_URL, DefConst.RPC_URL);}
	
		set {	PlayerPrefs.SetString (JSON_RPC_URL, value);}
	}				// test用のurl設定

	public static int ArenaSpeed
	{
		get {	return PlayerPrefs.GetInt (ARENA_SPEED, 1);}
		set {	PlayerPrefs.SetInt (ARENA_SPEED, value);}
	}

	public static string KnapsackData
	{
		// The string is stored and returned unchanged; empty when absent.
		get {	return PlayerPrefs.GetString (KNAPSACK_DATA, string.Empty);}
		set {	PlayerPrefs.SetString (KNAPSACK_DATA, value);}
	}

	public static int SNSGacha
	{
		get {	return PlayerPrefs.GetInt (SNSGACHA, 0);}
		set {	PlayerPrefs.SetInt (SNSGACHA, value);}
	}

//--

	public static void ClearLocalStore_All()
	{
		// こっちはマネーも全部リセット
		PlayerPrefs.DeleteAll ();
	}
	
	public static void ClearLocalStore()
	{
		// マネーはクリアしない
	}
	
	
	public static int purchasenum
	{
		get{
			// Defaults to 0, as do the af_ counters below.
			return PlayerPrefs.GetInt (PURCHASE_NUM, 0);
		}
		set{
			PlayerPrefs.SetInt (PURCHASE_NUM, value);
		}
	}


	// af アクセスポイント
	public static int af_mugen
	{
		get {	return PlayerPrefs.GetInt (APPSFLYER_EVENT_MUGEN, 0);}
		set {	PlayerPrefs.SetInt (APPSFLYER_EVENT_MUGEN, value);}
	}

	public static int af_deposit
	{
		get {	return PlayerPrefs.GetInt (APPSFLYER_EVENT_DEPOSIT, 0);}
		set {	PlayerPrefs.SetInt (APPSFLYER_EVENT_DEPOSIT, value);}
	}

	public static int af_dungeon
	{
		get {	return PlayerPrefs.GetInt (APPSFLYER_EVENT_DUNGEON, 0);}
		set {	PlayerPrefs.SetInt (APPSFLYER_EVENT_DUNGEON,	value);}
	}
	
	public static int af_tutorialdungeon
	{
		get {	return PlayerPrefs.GetInt (APPSFLYER_EVENT_TUTORIAL_DUNGEON,	0);}
		set {	PlayerPrefs.SetInt (APPSFLYER_EVENT_TUTORIAL_DUNGEON, value);}
	}
}
}

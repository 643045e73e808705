/*
 * Holds the game's server links and shared numeric codes. The field initializers set the starting
 * values first. The static constructor then picks the base link and calls ResetUrlBase, which
 * rebuilds each derived link by adding a path to URL_BASE. The two platform download links are
 * built from their own base links, so the order of steps inside ResetUrlBase matters.
 */
using UnityEngine;
using System.Security.Cryptography;
using CONSTPARAM;

namespace EVVELIA
{
	public class DefConst
	{
		public static string URL_BASE		= "http://ap.game.example/dd/";
		/// <summary>
		/// This and the other empty links are filled by ResetUrlBase, which the static constructor
		/// calls before any static field of the class is first read.
		/// </summary>
		public static string RPC_URL		= string.Empty;
		
		/// <summary>
		/// Used only by the static constructor, which copies it into URL_BASE when
		/// dd_DataCommon._GDC_NOT_USE_FLAG is true.
		/// </summary>
		public static string GDC_URL_BASE	= "http://203.0.113.10/dd/";
		
		public static string DLC_URL		= string.Empty;
		public static string DLC_BATCH_URL	= string.Empty;
		public static string DLC_BATCH_BASE_URL	= string.Empty;
		public static string DLC_ONDEMAND_URL	= string.Empty;
		public static string DLC_ONDEMAND_BASE_URL	= string.Empty;
		public static string MASTER_JSON_URL		= string.Empty;
		
		/// <summary>
		/// These four starting values are overwritten by ResetUrlBase during static construction.
		/// </summary>
		public static string NEWS_URL		= "http://203.0.113.20:10081/dd/webview/index.html";
		public static string HELP_URL		= "http://203.0.113.20:10081/dd/webview/index.html";
		public static string TERMS_URL		= "http://203.0.113.20:10081/dd/webview/index.html";
		public static string LAW_URL		= "http://203.0.113.20:10081/dd/webview/index.html";

		// Town building types (town_building_t.type).
		public const int TOWN_BUILD_TYPE_FIELD		= DEF_building_type.dungeon;
		public const int TOWN_BUILD_TYPE_ARENA		= DEF_building_type.arena;
		public const int TOWN_BUILD_TYPE_STOCK		= DEF_building_type.warehouse;
		public const int TOWN_BUILD_TYPE_MEDICINE	= DEF_building_type.herbalist;
		public const int TOWN_BUILD_TYPE_DANCE		= DEF_building_type.barracks;
		public const int TOWN_BUILD_TYPE_BAR		= DEF_building_type.canteen;
		public const int TOWN_BUILD_TYPE_ACCESSORY	= DEF_building_type.goldsmith;
		public const int TOWN_BUILD_TYPE_FORGE		= DEF_building_type.blacksmith;
		public const int TOWN_BUILD_TYPE_REFINEGOLD	= DEF_building_type.alchemist;
		public const int TOWN_BUILD_TYPE_WEAPON		= DEF_building_type.Armory;
		public const int TOWN_BUILD_TYPE_GACHA		= DEF_building_type.gacha;

		// The tutorial phase that arrives in town and points at the map toggle button
		// (TutorialController.PHASE_TOWN).
		public const int PHASE_UNLOCK_MAP_SCREEN_TOGGLE	= 1500;

		// staticdata.building.seal_flg of a building that the story opens.
		public const int CHANGE_STATE_FLAG_BUILD_OPEN_BY_POINT	= 1;

		// dd_DataCommon.friendlisttype of the friend list tab.
		public const int FRIEND_LIST_TYPE_COMMON	= 0;

		public class SE
		{
			public const int DECIDE_BUTTON	= 1;
		}

		// Jingle numbers for SoundController.PlayJINGLE.
		public class JINGLE
		{
			public const int TREASURE_GET	= 3;
		}

		/// <summary>
		/// The field initializers have already run when this body starts, so the flag test can
		/// replace URL_BASE before any derived link is built from it.
		/// </summary>
		static DefConst()
		{
			if( dd_DataCommon._GDC_NOT_USE_FLAG == true ){
				URL_BASE = GDC_URL_BASE;
			}
			ResetUrlBase();
		}

		/// <summary>
		/// Call again after changing URL_BASE, since the derived links are plain copies and do not
		/// follow later changes.
		/// </summary>
		public static void ResetUrlBase()
		{
			//URL先頭に余計な空白が入っていると不正なURLとして取り扱われるので用注意
			RPC_URL = URL_BASE + "jsonrpc.php";

			NEWS_URL = URL_BASE + "news.php";
			HELP_URL = URL_BASE + "help.php";
			TERMS_URL = URL_BASE + "terms.php";
			LAW_URL = URL_BASE + "terms.php";

			MASTER_JSON_URL = URL_BASE + "staticdata.json";
			// The two base links must be set before the last two lines, which add the platform
			// folder to them: DLC_BATCH_URL becomes URL_BASE + "dlc/batch/" + "android/".
			DLC_BATCH_BASE_URL = URL_BASE + "dlc/batch/";
			DLC_ONDEMAND_BASE_URL = URL_BASE + "dlc/ondemand/";

			DLC_BATCH_URL		= DLC_BATCH_BASE_URL + "android/";
			DLC_ONDEMAND_URL	= DLC_ONDEMAND_BASE_URL + "android/";
		}
	}
}

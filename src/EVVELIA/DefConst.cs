using UnityEngine;
using System.Security.Cryptography;

namespace EVVELIA
{
	/// <summary>
	/// Holds the server base address and the service links derived from it; the static constructor
	/// rebuilds the links once before first use.
	/// </summary>
	public class DefConst
	{
		public static string URL_BASE		= "http://ap.game.example/dd/";
		public static string RPC_URL		= string.Empty;
		
		public static string GDC_URL_BASE	= "http://203.0.113.10/dd/";
		
		public static string DLC_URL		= string.Empty;
		public static string DLC_BATCH_URL	= string.Empty;
		public static string DLC_BATCH_BASE_URL	= string.Empty;
		public static string DLC_ONDEMAND_URL	= string.Empty;
		public static string DLC_ONDEMAND_BASE_URL	= string.Empty;
		public static string MASTER_JSON_URL		= string.Empty;
		
		public static string NEWS_URL		= "http://203.0.113.20:10081/dd/webview/index.html";
		public static string HELP_URL		= "http://203.0.113.20:10081/dd/webview/index.html";
		public static string TERMS_URL		= "http://203.0.113.20:10081/dd/webview/index.html";
		public static string LAW_URL		= "http://203.0.113.20:10081/dd/webview/index.html";

		static DefConst()
		{
			if( dd_DataCommon._GDC_NOT_USE_FLAG == true ){
				URL_BASE = GDC_URL_BASE;
			}
			// Runs after the base swap so every derived link uses the chosen base.
			ResetUrlBase();
		}

		/// <summary>
		/// Call again after changing URL_BASE or a DLC base, since the derived links are plain
		/// copies and do not follow later changes.
		/// </summary>
		public static void ResetUrlBase()
		{
			//URL先頭に余計な空白が入っていると不正なURLとして取り扱われるので用注意
			RPC_URL = URL_BASE + "jsonrpc.php";

			NEWS_URL = URL_BASE + "news.php";
			HELP_URL = URL_BASE + "help.php";
			TERMS_URL = URL_BASE + "terms.php";
			// The law link points at the terms page, so both open the same page.
			LAW_URL = URL_BASE + "terms.php";

			// With an empty base this yields just "android/".
			DLC_BATCH_URL		= DLC_BATCH_BASE_URL + "android/";
			DLC_ONDEMAND_URL	= DLC_ONDEMAND_BASE_URL + "android/";
		}
	}
}

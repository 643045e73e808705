/*
 * Wraps every server call in a shared parameter list and forwards it to jsonrpc_client.request,
 * which sends it asynchronously; arena only supplies method names and arguments.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using LitJson;
using UnityEngine;
namespace protocol {
	using stobj = System.Object;
	using stint = System.Int32;
	using stfloat = System.Single;
	using stdouble = System.Double;
	using stuint = System.UInt32;
	using stuint64 = System.UInt64;
	using stint64 = System.Int64;
	using stbytes = System.Byte[];
	using stdic = System.Collections.IDictionary;
	
	public class request {
		
		private static int _userRetryNum = 0;
	    
		/// <summary>
		/// Request numbers start from DDLocalNotification.GetNowEpockTime() instead of zero; each
		/// read adds one under sem.
		/// </summary>
		static int currentnumber=DDLocalNotification.GetNowEpockTime();
		static object sem=new object();
		public static int nextnumber {
			get {
				lock(sem) {
					currentnumber++;
				}
				return currentnumber;
			}
		}
	    public static void invoke(string method, MonoBehaviour callback, object data1 = null)
	    {
			// Only this upload copy is prefixed, so a dataver of "1" is sent as "A1" and DATAPOOL
			// keeps "1".
			string dataver = DATAPOOL.root.dataver;
			// データアップロード用バージョンのみ「A」を付ける
			dataver = "A"+dataver;
			
	        // Fixed order: uid, sid, appver, prefixed dataver, then a fresh number. data1 is
	        // appended as a sixth element only when it is not null.
	        System.Collections.ArrayList o = new System.Collections.ArrayList(){
                DATAPOOL.root.uid,
                DATAPOOL.root.sid,
                DATAPOOL.root.appver,
                dataver,
				nextnumber
            };

			if(data1 != null)
				o.Add(data1);
			
			// A new call always starts at retry 0.
			_userRetryNum = 0;
	        jsonrpc_client.request(method,  o, callback, _userRetryNum);

	    }
		
		/// <summary>
		/// The count keeps growing across calls until the next invoke resets it. The first
		/// retryInvoke replays with ?retry= starting at 1, the second at 2.
		/// </summary>
		public static void retryInvoke(){
			_userRetryNum++;
			
			jsonrpc_client.networkRetryForError(_userRetryNum);
		}
	    /// <summary>
	    /// Single values are wrapped in one-element arrays, so they are sent as JSON arrays inside
	    /// the params list.
	    /// </summary>
	    public static void invoke(string method, MonoBehaviour callback, string data) {
	        invoke(method, callback, new string[] {data});
	    }
	    public static void invoke(string method, MonoBehaviour callback, stint data) {
	        invoke(method, callback, new stint[] {data});
	    }
	}
	
	public class arena : request {
		

		
	    public static void getInfo(MonoBehaviour callback) {
			invoke("Arena/getInfo", callback);
	    }
		
		public static void joinArena(int arenaID, MonoBehaviour callback) {
			invoke("Arena/join", callback, arenaID);
	    }
		
		public static void rejoinArena(MonoBehaviour callback) {
			invoke("Arena/rejoin", callback);
	    }
		
		public static void getBattleList(MonoBehaviour callback) {
			invoke("Arena/getBattleList", callback);
	    }
		
		public static void battle(string pcID, MonoBehaviour callback) {
			invoke("Arena/battle", callback, pcID);
	    }
		
		public static void shuffleBattleList(MonoBehaviour callback) {
			invoke("Arena/shuffleBattleList", callback);
	    }
		
		public static void ranking(MonoBehaviour callback) {
			invoke("Arena/ranking", callback);
	    }
		
		/// <summary>
		/// Sends the Quest/endlessRanking method even though it sits in arena.
		/// </summary>
		public static void mugenRanking(MonoBehaviour callback) {
			invoke("Quest/endlessRanking", callback);
	    }
	}
}

/*
 * Downloads an asset bundle list as JSON, then downloads the bundles selected for the current
 * download step into DownloadManager.assetList. DownloadAssetBundle resets state and starts a
 * driver coroutine. The driver waits for the cache, fetches the list, and wipes the cache when the
 * release version changes. It then marks which entries to fetch and, every frame, restarts any
 * idle connection slot with a per-file coroutine. Slots share state through _connection: 0 means
 * idle, 1 busy, 99 out of work, and -1 failed. Callers poll _downloadprogress, _isdone and
 * _fatalerror.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace EVVELIA
{
    public class AssetBundleController : MonoBehaviour
    {
        /// <summary>
        /// RETRY_NUM counts attempts per request, including the first. TIME_OUT is how many seconds
        /// progress may stay unchanged before an attempt is abandoned.
        /// </summary>
        private const int RETRY_NUM = 3;
		private const float TIME_OUT = 5.0f;

        DownloadManager.DecodeData decodedata;
		DownloadManager.ExternalContent[] assetbundlelist;

        private string _batchurl;
        private string _ondemandurl;
        public string _fatalerror;
		private int _retry;

        public bool _isdone;
		private int _downloadindex;
		public int _downloadnum;
		public int _downloadmax;
        public float _downloadprogress;

		/// <summary>
		/// Per-slot arrays, indexed by connection number and sized by the driver before any file
		/// coroutine starts.
		/// </summary>
		private int[] _connection;
        private float[] _connectionprogress;
		private string[] _connectionname;
		private IEnumerator[] _connectioncoroutine;
        
        private DownloadManager _dm;
		private int _errornum;

        public void DownloadAssetBundle(DownloadManager dm)
        {
            _dm = dm;

            _batchurl = DefConst.DLC_BATCH_URL;
            _ondemandurl = DefConst.DLC_ONDEMAND_URL;

            _fatalerror = string.Empty;
            _isdone = false;
			_downloadindex = 0;
			_downloadnum = 0;
			_downloadmax = 0;
            _downloadprogress = 0.0f;

			// Collects garbage, runs pending finalizers, then collects again, so objects released
			// by finalizers are reclaimed before downloading.
			GC.Collect();
			GC.WaitForPendingFinalizers();
			GC.Collect();

            // The screen is kept awake during the download. All three exits of the driver
            // coroutine restore SystemSetting.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            StartCoroutine("DownloadAssetBundleCoroutine");
        }

        private IEnumerator DownloadAssetBundleCoroutine()
		{
			// コネクション数上限
			int connectionnum = 2;
			// ダウンロードフェーズの設定
			int downloadstep = DD.DataTop.root.downloadstep;
			// Any non-zero download step drops to a single connection.
			if ( downloadstep != 0 ){
				connectionnum = 1;
			}

			while ( !Caching.ready ) yield return null;
			Debug.Log("DownloadAssetBundleCoroutine( Caching.ready )");

			// アセットバンドルリストファイルダウンロード
			Debug.Log("DownloadAssetBundleCoroutine.Time:" + Time.time);
			yield return StartCoroutine("DownloadAssetBundleList");
			Debug.Log("DownloadAssetBundleCoroutine.Time:" + Time.time);

			// リストのデコードエラー
			if ( decodedata == null ){
				Screen.sleepTimeout = SleepTimeout.SystemSetting;
				yield break;
			}
			Debug.Log("decodedata:" + decodedata.release_version);
			
			// リリースバージョンチェック
			string versionkey = "assetversion";
			bool cleanab = false;
			// The cache is wiped when no version is stored or the stored one differs. This stops
			// LoadFromCacheOrDownload from reusing bundles from another release, and the new
			// version is saved afterwards.
			if ( !PlayerPrefs.HasKey(versionkey) ){
				cleanab = true;
			} else if ( PlayerPrefs.GetString(versionkey).CompareTo(decodedata.release_version) != 0 ){
				cleanab = true;
			}
			if ( cleanab ){
				Debug.Log("DownloadAssetBundleCoroutine( Caching.CleanCache() )");
				Caching.CleanCache();
				PlayerPrefs.SetString(versionkey, decodedata.release_version);
			}

			// ダウンロードする数を決める
			int assetbundlenum = decodedata.contents.Length;
			// An existing array is reused together with its stored names, so entries already
			// loaded are skipped. That array must have at least as many entries as the list.
			if ( _dm.assetList == null ){
				_dm.assetList = new DownloadManager.ExternalContent[assetbundlenum];
			}
			for ( int i = 0 ; i < assetbundlenum ; i++ ){
				_dm.assetList[i].isdownload = false;
				int step = _dm.GetDownloadStep(decodedata.contents[i].name);
				// Step 1 takes only bundles whose own step is neither 0 nor 2. Step 2 takes
				// everything except step 0. Any other step takes all bundles.
				switch ( downloadstep ){
				case 1: if ( step == 0 || step == 2 ){ continue; } break;
				case 2: if ( step == 0 ){ continue; } break;
				default: break;
				}
				_dm.assetList[i].isdownload = true;
				
				// _downloadmax counts only selected entries that are still unloaded, meaning their
				// name is empty.
				if ( string.IsNullOrEmpty(_dm.assetList[i].name) ){
					_downloadmax++;
				}
			}

			// カウント用に設定しておく
			_connection = new int[connectionnum];
			_connectionprogress = new float[connectionnum];
			_connectionname = new string[connectionnum];
			_connectioncoroutine = new IEnumerator[connectionnum];
			for ( int i = 0 ; i < connectionnum ; i++ ){
				_connection[i] = 0;
				_connectionprogress[i] = 0;
				_connectionname[i] = string.Empty;
				_connectioncoroutine[i] = null;
			}

			// コネクション数だけダウンロードを実行する
            while (true)
            {
				// A slot with state 0 gets a new file coroutine. The loop ends only when every
				// slot reports 99.
				bool isFinish = true;
				float nowprogress = 0;
				for ( int i = 0 ; i < connectionnum ; i++ ){

					if ( _connection[i] == 0 ){
						_connection[i] = 1;
						_connectionprogress[i] = 0;
						_connectioncoroutine[i] = DownloadAssetBundleFile(i);
						StartCoroutine(_connectioncoroutine[i]);
					}
					if ( _connection[i] != 99 ){
						isFinish = false;
					}
					nowprogress += _connectionprogress[i];
				}
				
                // Progress is finished files plus partial slot progress, divided by the total. For
                // example, 3 of 10 done with slots at 0.5 and 0.9 gives 0.44. The value is only
                // ever raised, so it never moves backwards.
                float newprogress = (float)(_downloadnum + nowprogress) / (float)_downloadmax;
                if (newprogress > _downloadprogress)
                {
                    _downloadprogress = newprogress;
                }

				if ( isFinish ){
					break;
				}
				
				// On a fatal error, all slot coroutines are stopped. A slot at -1 is never
				// restarted, because only slots at 0 are restarted.
				if ( !string.IsNullOrEmpty(_fatalerror) ){
					
					for ( int i = 0 ; i < connectionnum ; i++ ){
						if ( _connectioncoroutine[i] != null ){
							StopCoroutine(_connectioncoroutine[i]);
						}
					}
					
					Screen.sleepTimeout = SleepTimeout.SystemSetting;
					yield break;
				}
				yield return null; // 次の更新まで待つ
			}
			Debug.Log("DownloadAssetBundleCoroutine.Finish Time:" + Time.time);
			
			// Forced to 1.0 because per-slot progress is capped at 0.9.
			_downloadprogress = 1.0f;
            _isdone = true;
			
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }
		
        private IEnumerator DownloadAssetBundleList()
        {
			string errormessage = string.Empty;
			string jsontext = string.Empty;
			bool done = false;
			int counter = 0;
			// continue inside a do-while jumps to the condition, so a timeout still counts as one
			// of the RETRY_NUM attempts.
			do{
				counter++;
				float starttime = Time.time;
				float progress = 0;
				using (var webrequest = new WWW(_batchurl + DownloadManager.CONTENT_LIST_JSON))
				{
		            while (!webrequest.isDone)
		            {
						float nowtime = Time.time;
						// The stall timer resets whenever progress changes. Only 5 seconds of
						// unchanged progress aborts the attempt.
						if ( webrequest.progress != progress ){
							progress = webrequest.progress;
							starttime = nowtime;
						}
						else if ( nowtime > starttime + TIME_OUT ){
							break;
						}
						yield return null;
					}

					if ( !webrequest.isDone ){
						errormessage = "TIMEOUT";
						continue;
					}
					// errormessage keeps the last attempt's error, and that is what SetError
					// reports once attempts run out.
					errormessage = webrequest.error;
					if ( string.IsNullOrEmpty(errormessage) ){
		            	done = webrequest.isDone;
		            	jsontext = webrequest.text;
					}
				}
			} while ( !done && counter < RETRY_NUM );
			if ( done ){
				// decodedata is set only on success. The driver treats null as a list failure.
				decodedata = LitJson.JsonMapper.ToObject<DownloadManager.DecodeData>(jsontext);
			}
			else{
				SetError(errormessage);
			}
        }

        private IEnumerator DownloadAssetBundleFile(int cidx)
		{
			// ダウンロードするアセットバンドルを決める
			int didx = GetAssetBundleIndex();
			// When there is no pending entry left, the slot is marked 99 and ends, letting the
			// driver finish.
			if ( didx == -1 ){
				_connection[cidx] = 99;
				yield break;
			}
			
			// リストからダウンロード用情報をとる
			DownloadManager.AssetFiles assetinfor = decodedata.contents[didx];
			string downloadpath = string.Format(DownloadManager.pathFormat, _batchurl, assetinfor.name);
			_connectionname[cidx] = assetinfor.name;
			
			// ダウンロード
			string errormessage = string.Empty;
			bool done = false;
			int counter = 0;
			do{
				counter++;
				float starttime = Time.time;
				float lastprogress = 0;
				// If the cache already holds this name at this version, the cached copy is used
				// instead of downloading.
				using (var webrequest = WWW.LoadFromCacheOrDownload(downloadpath, assetinfor.version))
				{
					_connectionprogress[cidx] = 0;
		            while (!webrequest.isDone)
		            {
						float nowprogress = webrequest.progress;
						float nowtime = Time.time;
						if ( nowprogress != lastprogress ){
							lastprogress = nowprogress;
							starttime = nowtime;
						}
						else if ( nowtime > starttime + TIME_OUT ){
							break;
						}
						// ちょい加工して御提示する
						_connectionprogress[cidx] = nowprogress < 0.9f ? nowprogress : 0.9f;
						yield return null;
					}
					
					if ( !webrequest.isDone ){
						errormessage = "TIMEOUT";
						continue;
					}
					errormessage = webrequest.error;
					if ( string.IsNullOrEmpty(errormessage) ){
		            	done = webrequest.isDone;
			            // Storing the name marks the entry as loaded, both for GetAssetBundleIndex
			            // and for later runs.
			            _dm.assetList[didx].name = assetinfor.name;
						_dm.assetList[didx].assetBundle = webrequest.assetBundle;
					}
				}
			} while ( !done && counter < RETRY_NUM );
			if ( done ){
				// Returning the slot to 0 lets the driver start the next file on its next frame.
				_downloadnum++;
				_connectionprogress[cidx] = 0;
				_connection[cidx] = 0;
			}
			else{
				// -1 is neither 0 nor 99, so the slot is neither restarted nor counted as
				// finished. The driver exits through the fatal-error path instead.
				_connection[cidx] = -1;
				SetError(errormessage);
			}
		}

		// 最初からダウンロードされていないアセットバンドルを探す
		private int GetAssetBundleIndex()
		{
			// The scan starts at _downloadindex and moves it past each returned entry. Each index
			// is therefore handed out at most once per run, so two slots never load the same
			// bundle.
			for ( int a = _downloadindex; a < decodedata.contents.Length ; a++ ){
				if (_dm.assetList[a].isdownload)
				{
					if (string.IsNullOrEmpty (_dm.assetList [a].name))
					{
						_downloadindex = a + 1;
						return a;
					}
				}
			}
			return -1;
		}

		// エラーの設定
		private void SetError(string errormessage)
		{
			// Counts errors; only the latest message is kept in _fatalerror.
			_errornum++;
			_fatalerror = errormessage;
			Debug.Log("Error:" + errormessage);
		}

		/// <summary>
		/// Joins, one per line, the name each slot last took. Returns empty before the slot arrays
		/// exist.
		/// </summary>
		public string GetDownloadFileNames()
		{
			if ( _connectionname == null ){
				return string.Empty;
			}
			string str = string.Empty;
			for ( int i = 0 ; i < _connectionname.Length ; i++ ){
				str += _connectionname[i] + "\n";
			}
			return str;
		}
	}
}

/*
 * Keeps the CDN base URLs and an array of loaded bundles (assetList), and reports download status
 * by reading fields of RootController.root.assetbundleController rather than its own fields. It
 * hands out loader delegates that try Resources first and then fall back to whichever bundle in
 * assetList contains the named asset. OndemandLoad is a second path: it fetches one bundle by URL
 * and keeps it in a reference-counted cache keyed by file name, so each load should be matched by
 * a ReleaseOnDemandData call. CleanCache, UnloadAssetList and Dispose free bundles with
 * Unload(true), which also destroys objects loaded from them.
 */
namespace  EVVELIA {

	using UnityEngine;
	using System.Collections.Generic;
	using System;

public class DownloadManager : IDisposable {
	/// <summary>
	/// One entry of assetList; lookups use name and assetBundle, and skip entries whose name is
	/// empty or whose bundle is null.
	/// </summary>
	public struct ExternalContent
	{
		public bool isdownload;
		public string name;
		public AssetBundle assetBundle;
	}
	/// <summary>
	/// Per-file record of name, version, size and a CRC checksum.
	/// </summary>
	public class AssetFiles {
		public string name;
		public int version;
		public int size;
		public uint crc;
	}
	public class DecodeData {
		public string release_version;
		public AssetFiles[] contents;
	}

    public static readonly string CONTENT_LIST_JSON = "create_list_json_crc.php";
	/// <summary>
	/// {0} is a base URL and {1} a file name, joined with no separator, so the base must end with
	/// one; base "B/" and "SE.A" give "B/SE.A.Android.unity3d".
	/// </summary>
	public static readonly string pathFormat = "{0}{1}.Android.unity3d";
	/// <summary>
	/// PlayerPrefs key that CleanCache deletes.
	/// </summary>
	public const string VERSIONKEY = "assetversion";

	protected string mCurrentDownloading = string.Empty;
	protected string mCDNBatchUrl;
	protected string mCDNOnDemandUrl;

	protected float mInProgress;
	protected bool mIsDone;
	protected bool mIsStop;
	protected string mGotFatalError;
	protected int mLoadedFileCount;
	protected int mTotalFileCount;

	/// <summary>
	/// These URLs are exposed through CDNUrl and CDNUrlOnDemand, which VGAssetBundleOnDemandLoader
	/// reads the first time it needs them.
	/// </summary>
	public DownloadManager(string batchUrl, string ondemandUrl)
	{
		mCDNBatchUrl = batchUrl;
		mCDNOnDemandUrl = ondemandUrl;
	}

	public string CDNUrl{ get { return mCDNBatchUrl; } }
	public string CDNUrlOnDemand{ get { return mCDNOnDemandUrl; } }
	
	/// <summary>
	/// Searched from the last element back, so when two entries match, the later one wins.
	/// </summary>
	public ExternalContent[] assetList;


	// Property
  	public bool isDone
	{
		get {
			// Comes from the controller; mIsDone, which CleanCache resets, is not read here.
			return RootController.root.assetbundleController._isdone;
		}
	}
    public bool isStop
    {
        set { mIsStop = value; }
    }
    public float Progress
    {
		get {
			return RootController.root.assetbundleController._downloadprogress;
        }
    }
    public string ErrorStr
    {
		get {
			return RootController.root.assetbundleController._fatalerror;
		}
    }
    public int loadedFileCount
    {
        get {
			return RootController.root.assetbundleController._downloadnum;
		}
    }
	public int restFileCount
	{
		get {
			// Files still to fetch: with _downloadmax 40 and _downloadnum 15 this gives 25.
			return RootController.root.assetbundleController._downloadmax-RootController.root.assetbundleController._downloadnum; 
		}
	}
    public int totalFileCount
    {
        get {
			return RootController.root.assetbundleController._downloadmax;
		}
    }
	public string currentfile { 
        get {
			return RootController.root.assetbundleController.GetDownloadFileNames();
        }
    }


    /// <summary>
    /// Frees every listed bundle together with its loaded objects, drops the list, then empties
    /// Unity's download cache. Caching.CleanCache returns false while cached data is in use; that
    /// case only logs a warning and the method carries on.
    /// </summary>
    public void CleanCache()
    {
        // Loadingで生成したAssetBundleはDestroyManagerによってunloadされているが、unloadしたのちnullは放り込まれていないので、nullチェックは必要。
        if (assetList != null)
        {
            foreach (ExternalContent content in assetList)
            {
                if (content.assetBundle != null)
                {
                    content.assetBundle.Unload(true);
                }
            }
        }
        assetList = null;

        if (!Caching.CleanCache())
        {
			Debug.LogWarning("CacheIsUsing.");
        }

        // バージョンを確実に削除する
        PlayerPrefs.DeleteKey(VERSIONKEY);

        mIsDone = false;
    }
    /// <summary>
    /// Same unloading as CleanCache, but the disk cache and the stored version key are left alone.
    /// </summary>
    public void UnloadAssetList()
    {
        if (assetList == null)
        {
            return;
        }

        foreach (ExternalContent content in assetList)
        {
            if (content.assetBundle != null)
            {
                content.assetBundle.Unload(true);
            }
        }

        // メソッド内でnullが入っている要素をチェックしている
        assetList = null;
    }
	public void StopDownload()
	{
	}

	public void InitDictionaries() {
		// Hands this manager to the controller, whose state the status properties above then
		// report.
		RootController.root.assetbundleController.DownloadAssetBundle (this);
    }

	/// <summary>
	/// Returns 1 for the first list of names, 2 for the second list and for any other name
	/// containing "BGM", and 0 otherwise. The exact cases are checked first, so "BGM_02.A" gives 1
	/// although it contains "BGM", while "BGM_01.A" falls to the default branch and gives 2.
	/// Contains is case-sensitive, so "bgm_01.A" gives 0. The suffix letters match those produced
	/// by VGAssetBundleOnDemandLoader.MakeCategoryTypeName.
	/// </summary>
	public int GetDownloadStep(string filename)
	{
		//しなくてもいいものは２
		switch( filename ){
		case "BGM_02.A":
		case "BGM_03.A":
		case "BGM_06.A":
		case "BattleUI.G":
		case "background.D":
		case "CHARACTER_DITHER.G":
		case "COMMON_NUMBER_DITHER.G":
		case "DIALOG_COMMON_DITHER.G":
		case "FOT-RodinNTLGPro-DB_24.G":
		case "FOT-RodinNTLGPro-UB_48.G":
        case "LWF_0.B":
        case "LWF_1.B":
        case "LWF_2.B":
        case "LWF_3.B":
        case "LWF_4.B":
        case "LWF_5.B":
        case "LWF_6.B":
        case "SCREEN_QUEST_DITHER.G":
		case "SE.A":
		case "effect_prefab_arm.G":
		case "effect_prefab_attack.G":
		case "effect_prefab_etc.G":
		case "effect_prefab_state.G":
		case "floor_texture_0.D":
		case "screen_pack3.G":
    	case "Maps_0.G":
		case "dialog.G":
		case "CHARACTER_FORMATION_DITHER.G":
			return 1;
		case "Icon_Item.D":
		case "Icon_Other.D":
		case "Icon_Weapon.D":
    	case "COMMON_MENU_BUTTON_DITHER.G":
    	case "SCREEN_TOWNMAP.G":
		case "screen_pack2.G":
		case "screen_pack4.G":
		case "screen_pack1.G":
			return 2;
		default:
    		if (filename.Contains("BGM") == true){
    			return 2;
    		}
			break;
		}
		return 0;
	}



	// Content Finder
	public AssetBundle FindContainsAsset(string filename)
	{
		if (assetList == null)
			return null;

        for (int i = assetList.Length - 1; i >= 0; --i)
		{
			if (string.IsNullOrEmpty(assetList[i].name))
				continue;

			if (assetList[i].assetBundle != null)
            {
				if (assetList[i].assetBundle.Contains(filename))
                {
					return assetList[i].assetBundle;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Unlike FindContainsAsset, this matches the entry's own name exactly and does not look inside
	/// the bundle.
	/// </summary>
	public AssetBundle GetAssetBundle(string assetfilename)
	{
		if (assetList == null)
			return null;

		for (int i = assetList.Length - 1; i >= 0; --i)
		{
			if (string.IsNullOrEmpty(assetList[i].name))
				continue;

			if (assetList[i].assetBundle != null)
			{
				if (assetList[i].name==assetfilename)
				{
					return assetList[i].assetBundle;
				}
			}
		}

		return null;
	}

	// LWF Functions
	public Func<string, string, byte[]> GetLWFLoader() {
		return delegate (string filename, string path) {
			TextAsset txt = null;
			txt = Resources.Load(path + "/" + filename, typeof(TextAsset)) as TextAsset;
			if (txt == null) {
				AssetBundle bundle = FindContainsAsset(filename);
				if (bundle != null) {
					txt = bundle.Load(filename, typeof(TextAsset)) as TextAsset;
					if (txt != null) {
						return txt.bytes;
					} else {
						Debug.LogWarning("GetLWFLoader:" + filename);
					}
				}
			}
			return txt.bytes;
		};
	}

	/// <summary>
	/// When a bundle is found but does not hold a Texture2D under that name, the delegate returns
	/// null.
	/// </summary>
	public Func<string, string, Texture2D> GetTextureLoader() {
		return delegate (string filename, string path) {
			Texture2D texture = Resources.Load(path + "/" + filename, typeof(Texture2D)) as Texture2D;
			if (texture == null) {
				AssetBundle bundle = FindContainsAsset(filename);
				if (bundle != null) {
					return bundle.Load(filename, typeof(Texture2D)) as Texture2D;
				}
			}
			return texture;
		};
	}

	public Action<Texture2D> GetTextureUnloader() {
		return delegate(Texture2D texture) {
			if (!Application.isEditor) {
				// Outside the editor a texture found in a bundle is unloaded on its own, leaving its bundle loaded.
				// In the editor, and when no bundle holds it, Resources.UnloadAsset is used.
				AssetBundle assetBundle = FindContainsAsset (texture.name);
				if (assetBundle != null) {
					// Only this texture is unloaded; the bundle and its other objects stay
					// loaded.
					Resources.UnloadAsset (texture);
					return;
				}
			}
			Resources.UnloadAsset(texture);
		};
	}

	/// <summary>
	/// Loads with type Texture, so any texture subclass is accepted; a Resources miss is logged
	/// before the bundle search.
	/// </summary>
	public Func<string, string, Texture> GetTexture3DLoader() {
		return delegate (string filename, string path) {
			Texture texture= Resources.Load(path + "/" + filename, typeof(Texture)) as Texture;
			if (texture == null) {
				Debug.Log ("GetTexture3DLoader( filename: " + filename + ")");
				AssetBundle bundle = FindContainsAsset(filename);
				if (bundle != null) {
					return bundle.Load(filename, typeof(Texture)) as Texture;
				}
			}
			return texture;
		};
	}

	public Action<Texture> GetTexture3DUnloader() {
		return delegate(Texture texture) {
			if (!Application.isEditor) {
				AssetBundle assetBundle = FindContainsAsset (texture.name);
				if (assetBundle != null) {
					// Same as the texture unloader: only this texture is unloaded, not the
					// bundle.
					Resources.UnloadAsset (texture);
					return;
				}
			}
			Resources.UnloadAsset(texture);
		};
	}

    public Func<string, string, AudioClip> GetAudioClipLoader()
    {
        return delegate (string filename, string resourcesFolderPath) {
            // Resources.Load has no type filter here; an object of another type at that path casts
            // to null and the bundles are searched next.
            AudioClip audioClip = Resources.Load(resourcesFolderPath + "/" + filename) as AudioClip;
            if (audioClip != null)
            {
                return audioClip;
            }

            AssetBundle bundle = FindContainsAsset(filename);
            if (bundle != null)
            {
                audioClip = bundle.Load(filename, typeof(UnityEngine.AudioClip)) as AudioClip;
                if (audioClip != null)
                {
                    return audioClip;
                }
            }
            return null;
        };
    }

	// Wrapper Functions
	public Func<string, string, GameObject> GetPrefabLoader() {
		// Lookup order is Resources, then the "_temp" folder variant, then the bundles; for
		// example "screen" and "Top" also try "screen_temp/Top".
		return delegate(string filename, string resourcesFolderPath) {
			GameObject gameobj = Resources.Load (resourcesFolderPath + "/" + filename) as GameObject;
			if (gameobj == null) {
				// リソースフォルダに無い場合、_temp内を探す
				if (resourcesFolderPath == "dialog" || resourcesFolderPath == "screen") {
					gameobj = Resources.Load(resourcesFolderPath + "_temp/" + filename) as GameObject;
				}
			}

			if (gameobj == null) {
				AssetBundle bundle = FindContainsAsset (filename);
				if (bundle != null) {
					GameObject loadedObject = (GameObject)bundle.Load( filename, typeof(GameObject));
					if (loadedObject != null) {
						return loadedObject;
					}
				}
			}
            return gameobj;
        };
	}
	public class ReleaseFailException : Exception
    {
        public ReleaseFailException(string cause)
            : base(cause)
        { }
    }

	/// <summary>
	/// Created lazily by the first OndemandLoad call.
	/// </summary>
	Dictionary<string, OnDemandAssetsRef> mOndemandCache = null;
	/// <summary>
	/// While loadWaitQueue is non-null the load is still pending and callers queue on it; once it
	/// is null, asset is final, and it may be null if the download failed. refCount counts
	/// OndemandLoad calls for the file.
	/// </summary>
	public class OnDemandAssetsRef {
		public WWW loadingRequest;
		public AssetBundle asset;
		public int refCount;
		public List<Action<AssetBundle>> loadWaitQueue;

		public OnDemandAssetsRef() {
			loadWaitQueue = new List<Action<AssetBundle>>();
		}
	}
	public void OndemandLoad(string filename, Action<AssetBundle> callback) {

		if (mOndemandCache == null) {
			mOndemandCache = new Dictionary<string, OnDemandAssetsRef>();
		}

		if (mOndemandCache.ContainsKey (filename) == false) {
			var odar = new OnDemandAssetsRef ();

			odar.refCount ++;
			odar.loadWaitQueue.Add (callback);
			string url = string.Format (pathFormat, DefConst.DLC_ONDEMAND_URL, filename);
			Debug.Log ("Load:" + url);
			odar.loadingRequest = WWW.LoadFromCacheOrDownload (url, 0);

			// The entry is stored before the load finishes, so later calls for the same file join
			// its queue instead of starting a second download.
			mOndemandCache [filename] = odar;
			// A request already finished from the cache runs the callback synchronously, within
			// this call.
			if (odar.loadingRequest.isDone) {
				odar.asset = odar.loadingRequest.assetBundle;
				odar.loadWaitQueue = null;
				odar.loadingRequest = null;
				callback (odar.asset);
			} else {
				// Every queued callback, including callbacks added by later calls, receives the
				// bundle; the queue is then nulled so later calls are answered at once. Errors are
				// only logged after the callbacks have run, so callbacks can receive a null
				// bundle.
				VGDownloader.Instance.AssetRequest( odar, (www) => {
					Debug.Log ("AA");
					odar.asset = www.assetBundle;
					Debug.Log ("BB");
					foreach (var c in odar.loadWaitQueue) {
						Debug.Log ("CC");
						c (odar.asset);
					}
					odar.loadWaitQueue = null;
					odar.loadingRequest = null;
					if(!string.IsNullOrEmpty(www.error)){
						Debug.LogError(www.error);
					}
				});
			}
		} else {
			// Repeat request: it adds a reference, then either queues the callback while loading
			// or calls it immediately with the finished asset.
			var odar = mOndemandCache [filename];
			odar.refCount ++;
			if (odar.loadWaitQueue != null) {
				odar.loadWaitQueue.Add (callback);
			} else {
				callback (odar.asset);
			}
		}
	}

	public void ReleaseOnDemandDataAll () {

		if (mOndemandCache == null) {
			return;
		}

		// Keys are copied first because ReleaseOnDemandData removes entries while this loop runs.
		List<string> names = new List<string> (mOndemandCache.Keys);
		foreach (string name in names) {
			int count = mOndemandCache[name].refCount;
			// Releases as many times as the entry was referenced; the break covers entries removed
			// early, such as those with a null asset, which go on the first call.
			for (int i=0; i<count; ++i) {
				ReleaseOnDemandData( name );
				if( !mOndemandCache.ContainsKey(name)){
					break;
				}
			}
		}
		mOndemandCache.Clear ();
	}
	/// <summary>
	/// Drops one reference; at zero the entry is removed and its bundle unloaded along with its
	/// objects. With two OndemandLoad calls, refCount is 2, and the bundle is unloaded on the
	/// second release. An entry whose asset is null, because it failed or is still loading, is
	/// removed on the first call whatever its count.
	/// </summary>
	public void ReleaseOnDemandData(string filename) {
		if (mOndemandCache == null) {
			Debug.LogWarning ("No problem when unity player stopped");
			return;
		}

		if (mOndemandCache.ContainsKey (filename) == false) {
			Debug.LogWarning ("no entry this assets:" + filename);
			return;
		}
		var oda = mOndemandCache [filename];
		if (oda.asset == null) {
			oda.refCount = 0;
			mOndemandCache.Remove (filename);
			return;
		}

		oda.refCount --;
		if (oda.refCount == 0) {
			mOndemandCache.Remove (filename);
			oda.asset.Unload (true);
			oda.asset = null;
		}
	}

	/// <summary>
	/// Unloads the listed bundles and the cached on-demand bundles, but leaves assetList and the
	/// cache entries in place.
	/// </summary>
	public void Dispose() {

		Debug.Log ("DISPOSE:AssetBundles");

		if (assetList != null) {
			foreach (var content in assetList) {
				if (content.assetBundle != null) {
					content.assetBundle.Unload (true);
				}
			}
		}

		if (mOndemandCache != null) {
			foreach (var ref_ in mOndemandCache.Values) {
				if (ref_.asset != null) {
					ref_.asset.Unload (true);
				}
			}
		}
	}



	private static Dictionary<string,int> awl;
}

}

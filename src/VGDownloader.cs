/*
 * A Unity singleton component that loads asset bundles by URL through Unity's cache, and merges
 * requests for a URL already pending onto one download. LoadRequest queues commands, Update moves
 * them into an active list and starts a CacheLoader coroutine for each, and CacheLoader passes the
 * bundle (or null) to every registered callback before dropping the command from the shared
 * dictionary and active list. CancelRequest clears that shared state and queues a cancel marker.
 * It also wraps single texture downloads and waiting on a DownloadManager request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EVVELIA;

public class VGDownloader : MonoBehaviour {
    const int AssetVersion = 1;

    EVVELIA.DownloadManager _manager;
    List<Command> _commandQueue = new List<Command>();
    List<Command> _enterqueue = new List<Command>();
    List<IEnumerator> _entercoroutine = new List<IEnumerator>();
    /// <summary>
    /// Maps each URL to its command from LoadRequest until its CacheLoader finishes, so repeat
    /// requests add a callback instead of a second download.
    /// </summary>
    Dictionary<string, Command> _existsloadCommnadDictionary = new Dictionary<string,Command>();

    void EnsureMyInstances() {
        if(_manager == null) {
            _manager = new EVVELIA.DownloadManager(DefConst.DLC_BATCH_URL, DefConst.DLC_ONDEMAND_URL);
        }
    }
    
    static VGDownloader instance_ = null;
    /// <summary>
    /// Reuses a component already in the scene, or else creates one on a hidden GameObject that is
    /// not saved. The manager is created only when the static reference was empty.
    /// </summary>
    public static void EnsureInstance() {
        if (instance_ == null) {
            instance_ = FindObjectOfType(typeof(VGDownloader)) as VGDownloader;
            // instanciate a new GameObject if needed
            if (instance_ == null) {
                instance_ = new GameObject("[VGDownloader]") {
                    hideFlags = HideFlags.HideAndDontSave
                }.AddComponent<VGDownloader>();
            }
            instance_.EnsureMyInstances();
        }
    }

    public static VGDownloader Instance {
        get {
            EnsureInstance();
            return instance_;
        }
    }
    

    public static EVVELIA.DownloadManager DownloadManager {
        get {
            return Instance._manager;
        }
    }

    /// <summary>
    /// The static reference is cleared only if it points at this component, so destroying a second
    /// stray copy leaves the live singleton in place.
    /// </summary>
    void OnDestroy() {
        if(_manager != null) {
            _manager.Dispose();
        }
        _manager = null;

        if (instance_ == this) {
            instance_ = null;
        }
    }
    
    public void LoadRequest(string url, System.Action<AssetBundle> cb) {
        Command tempCommand = null;
        
        // The URL is already queued or loading, so this callback joins that command's list and is
        // served by the same download.
        if (_existsloadCommnadDictionary.TryGetValue(url, out tempCommand)) {
            tempCommand.loaderCallbackArrayList.Add(cb);
        }
        else {
            Command tempCmd = new Command(url, cb);
            _commandQueue.Add(tempCmd);
            _existsloadCommnadDictionary.Add(url, tempCmd);
        }
    }

    /// <summary>
    /// Coroutines already running are not stopped and still call their callbacks.
    /// </summary>
    public void CancelRequest() {
        _existsloadCommnadDictionary.Clear();
        _commandQueue.Clear();
        _enterqueue.Clear();
        _commandQueue.Add(new Command());
    }

    private class Command {
        public static int CMD_LOAD = 0;
        public static int CMD_CANCEL = 1;
        public int command;
        public string pathToLoad;
        public ArrayList loaderCallbackArrayList = new ArrayList();

        public Command(string path, System.Action<AssetBundle> loaderCallback) {
            command = CMD_LOAD;
            pathToLoad = path;
            loaderCallbackArrayList.Add(loaderCallback);
        }
        public Command() {
            command = CMD_CANCEL;
        }
    }

    // Update is called once per frame
    void Update () {
        // The limit admits while five or fewer are active, so up to six can be in flight. With
        // five active, one more is added and the loop then stops.
        while(_commandQueue.Count > 0 && _enterqueue.Count <= 5) {
            Command ent = _commandQueue[0];
            _commandQueue.RemoveAt(0);
            _enterqueue.Add(ent);
            // The cancel marker is put in the active list and ends this frame's admitting. Queued
            // commands wait for the next frame.
            if(ent.command == Command.CMD_CANCEL) {
                return;
            }
            StartCoroutine(CacheLoader(ent));
        }
    }
    IEnumerator CacheLoader(Command cmd) {
        // LoadFromCacheOrDownload is only started once the cache system reports it is ready.
        while (!Caching.ready) {
            yield return null;
        }

        // cache.
        using (WWW www = WWW.LoadFromCacheOrDownload(cmd.pathToLoad, AssetVersion)) {
            yield return www;

            // A download error and a missing bundle are handled the same way: every callback
            // receives null.
            if(cmd.loaderCallbackArrayList==null || cmd.loaderCallbackArrayList.Count==0){
                // no callback.
            }
            else if(!string.IsNullOrEmpty(www.error)) {
                foreach(System.Action<AssetBundle> callback in cmd.loaderCallbackArrayList) {
                    callback(null);
                }
            }
            else if(www.assetBundle == null) {
                foreach(System.Action<AssetBundle> callback in cmd.loaderCallbackArrayList) {
                    callback(null);
                }
            }
            else {
                foreach(System.Action<AssetBundle> callback in cmd.loaderCallbackArrayList) {
                    callback(www.assetBundle);
                }
            }
        }
        // Removing the URL afterwards lets a later request for it start a new load rather than
        // join this finished one.
        _existsloadCommnadDictionary.Remove( cmd.pathToLoad);
        _enterqueue.Remove(cmd);
    }
    
    IEnumerator textureLoader(object[] pair) {
        string pathToPngUrl = (string)pair[0];
        System.Action<Texture2D> callback = (System.Action<Texture2D>)pair[1];

        WWW www = new WWW(pathToPngUrl);

        yield return www;
        callback(www.texture);
    }
    public void LoadDynamicTexture(string pathToPngUrl, System.Action<Texture2D> callback) {
        // StartCoroutine by name takes a single argument, so the URL and callback travel together
        // in one object array.
        object[] pair = new object[2] { pathToPngUrl, callback };
        StartCoroutine("textureLoader", pair);
    }
    
    
    IEnumerator AssetLoadWait( object[] pair ) {
        WWW req = (WWW)pair[0];
        System.Action<WWW> callback = (System.Action<WWW>)pair[1];
        yield return req;
        callback(req);
    }
    /// <summary>
    /// Waits for the manager's existing loading request, then gives the finished WWW to the
    /// callback.
    /// </summary>
    public void AssetRequest(EVVELIA.DownloadManager.OnDemandAssetsRef odar, System.Action<WWW> callback) {
        object[] pair = new object[2] { odar.loadingRequest, callback };
        StartCoroutine("AssetLoadWait", pair );
    }
 
}

/*
 * Wraps Google Play sign-in, saved games, achievements and leaderboards, plus Game Center and
 * iCloud entry points, behind one lazily created instance. Callers start an operation with an
 * Action<string> listener. The result string, usually COMPLETE, FAILED or CLOUD_EMPTY, arrives
 * later from a library event handler through CallListener, which fires the listener once and then
 * clears it. Google Play initialization moves _servicestatus to 0, then to 1 on connection, then
 * to 2 once the saved-game list loads. It then reads the newest snapshot and splits its
 * "uuid,name,time" text into the public uuid, playername and createdtime properties. Only one
 * listener is held, so starting a new operation before the last one reports replaces the old
 * listener.
 */
using UnityEngine;
using System;

namespace EVVELIA
{
public class VgCloudServiceManager
{
    public delegate void OnCheckExistsSavedUUID(bool isExists, string uuid, string playerName, string createdTime);
    public delegate void OnICloudInit(bool isSuccess);
    public delegate void OnSubmitEndressDungeonScore(bool isSuccess);
    
    private static VgCloudServiceManager _instance;
    
    /// <summary>
    /// The single pending result callback shared by every operation. It is cleared after one call,
    /// so a listener sees at most one result.
    /// </summary>
    private Action<string> _listener = null;
    /// <summary>
    /// Held only until the leaderboard submission reports; it is then invoked with the success flag
    /// and cleared.
    /// </summary>
    private OnSubmitEndressDungeonScore _onSubmitEndressDungeonScore = null;
    private OnCheckExistsSavedUUID _onCheckExistsSavedUUID = null;
    private OnICloudInit _onIcloudInit = null;
    
    /// <summary>
    /// Filled by SplitSaveString when a cloud snapshot loads. It stays empty when no save exists or
    /// when the snapshot text has fewer than three comma-separated fields.
    /// </summary>
    private string _uuid = string.Empty; public string uuid { get { return _uuid; } }
    private string _playername = string.Empty; public string playername { get { return _playername; } }
    private string _createdtime = string.Empty; public string createdtime { get { return _createdtime; } }
    
    
    // 0:未設定、1:アチーブメント解除有効、2:クラウド保存有効
    private int _servicestatus = -1;
    /// <summary>
    /// True at status 1 (connected) or 2 (saved games also loaded). The starting value -1 and the
    /// value 0 both read as false.
    /// </summary>
    public bool isAchievementServiceEnable  { get { if( _servicestatus == 1 || _servicestatus == 2 ) { return true; } return false; } }
    /// <summary>
    /// Returns the Google Play player ID, or an empty string while GooglePlayManager has no player,
    /// for example before sign-in completes.
    /// </summary>
    public string GetServiceID()
    {
        if( GooglePlayManager.Instance.player != null )
        {
            Debug.Log( "GooglePlayManager.Instance.player.playerId:" + GooglePlayManager.Instance.player.playerId );
            return GooglePlayManager.Instance.player.playerId;
        }
        
        return string.Empty;
    }
    /// <summary>
    /// Requires status 2, which is set only after the saved-game list has loaded, so iCloudSaveData
    /// reports FAILED until then.
    /// </summary>
    public bool isCloudServiceEnable     { get { if( _servicestatus == 2 ) { return true; } return false; } }
    
    
    private static readonly string iCloudSaveUUIDKey = "iCloudSaveUUID";
    
    private static readonly string ICLOUD_SAVE_UUID_KEY = "iCloudSaveUUID";
    
    
    #region Instance, Constructor & Destructor
    /// <summary>
    /// Created on first access and reused afterwards. The public constructor still allows separate
    /// instances that do not share this state.
    /// </summary>
    public static VgCloudServiceManager instance
    {
        get
        {
            if ( _instance == null )
            {
                _instance = new VgCloudServiceManager();
            }
            
            return _instance;
        }
    }
    
    public VgCloudServiceManager(){}
    #endregion
    
    #region Utility
    /// <summary>
    /// The call listener.
    /// </summary>
    /// <param name='result'>
    /// Result おおむね成功時は COMPLETE 、失敗時は FAILED で返ってきます。
    /// </param>
    private void CallListener( string result = "COMPLETE" )
    {
        // Invokes the listener and then clears it, so a second result for the same operation is
        // dropped. With no listener set, the result is discarded.
        if( _listener != null )
        {
            _listener( result );
            _listener = null;
        }
    }

    /// <summary>
    /// Splits the save string.
    /// 文字列を , で分割して、UUID、プレイヤー名、作成日時を格納する変数に受け渡します
    /// UUIDを登録してその時に登録した名前と作成日時をセットで保存しておきます。
    /// </summary>
    /// <param name='srcstring'>
    /// Srcstring.
    /// </param>
    /// <param name='t_uuid'>
    /// uuid
    /// </param>
    /// <param name='t_playername'>
    /// プレイヤー名
    /// </param>
    /// <param name='t_createdtime'>
    /// 作成日時
    /// </param>
    private void SplitSaveString( string srcstring, ref string t_uuid, ref string t_playername, ref string t_createdtime )
    {
        // The outputs are reset first, so a malformed string leaves all three empty instead of
        // holding old values.
        t_uuid = string.Empty;
        t_playername = string.Empty;
        t_createdtime = string.Empty;
        
        // Takes the first three comma-separated fields and ignores the rest. For example,
        // "p1,Hero,t,x" gives p1, Hero and t, while "p1,Hero" leaves all three empty. A comma
        // inside the name shifts the later fields.
        if( !string.IsNullOrEmpty( srcstring ) && srcstring.Contains( "," ) )
        {
            string[] t_array = srcstring.Split( ',' );
            if( t_array.Length >= 3 )
            {
                t_uuid             = t_array[0];
                t_playername       = t_array[1];
                t_createdtime      = t_array[2];
            }
        }
    }
    #endregion
    
    #region App Common
    public void SaveUUIDAndName( string uuid, string name, Action<string> listener )
    {
        // The listener is stored before validation, so a rejected uuid or name still reports
        // FAILED to this caller.
        _listener = listener;
        if( string.IsNullOrEmpty( uuid ) )
        {
            Debug.Log( "VgCloudServiceManager.SaveUUIDAndName( uuid == null )" );
            CallListener( "FAILED" );
            return;
        }
        if( string.IsNullOrEmpty( name ) )
        {
            Debug.Log( "VgCloudServiceManager.SaveUUIDAndName( name == null )" );
            CallListener( "FAILED" );
            return;
        }
        
        // The pattern yyyy.MM.dd H:mm:ss contains no comma, so the saved text splits back into
        // exactly uuid, name and time.
        var now = DateTime.Now.ToString( "yyyy.MM.dd H:mm:ss" );
        string input = uuid + "," + name + "," + now;
        
        Debug.Log( "VgCloudServiceManager.SaveUUIDAndName( SAVEDATA:" + input + "  )" );
        
        // The result comes back through GooglePlayServicesActionGameSaveResult, which reports
        // COMPLETE or FAILED to the listener set above.
        GooglePlayServicesSaveData( input, now );
    }
    #endregion
    
    #region Game Center
    /// <summary>
    /// Only resets the status and stores the listener; the listener is answered by
    /// GameCenterOnAuthFinished.
    /// </summary>
    public void InitializeGameCenterServices( Action<string> listener )
    {
        _servicestatus = 0;
        _listener = listener;
    }
    
    /// <summary>
    /// Status 1 means achievements are usable; a failure returns the status to 0.
    /// </summary>
    private void GameCenterOnAuthFinished( ISN_Result result ) 
    {
        if( result.IsSucceeded )
        {
            _servicestatus = 1;
            Debug.Log( "VgCloudServiceManager.InitializeGameCenterServices.Player.ID:" + GameCenterManager.Player.Id );
            Debug.Log( "VgCloudServiceManager.InitializeGameCenterServices.Player.Alias:" + GameCenterManager.Player.Alias );
            CallListener( "COMPLETE" );
        }
        else
        {
            _servicestatus = 0;
            Debug.Log( "VgCloudServiceManager.InitializeGameCenterServices( FAILED )" );
            CallListener( "FAILED" );
        }
    }
    #endregion
    
    #region iOS
    public void InitializeiCloud( Action<string> listener )
    {
        _listener = listener;
    }
    private void iCloudOnCloundInitAction( ISN_Result result ) {}
    private void iCloudOnCloudDataReceivedAction( iCloudData data ) {}
    /// <summary>
    /// Writes the text under the iCloud UUID key and reports COMPLETE at once, without waiting for
    /// any sync result.
    /// </summary>
    public void iCloudSaveData( string savestring )
    {
        if( !isCloudServiceEnable )
        {
            Debug.Log( "VgCloudServiceManager.iCloudSaveData( isCloudServiceEnable == false )" );
            CallListener("FAILED");
            return;
        }
        
        iCloudManager.instance.setString( ICLOUD_SAVE_UUID_KEY, savestring );
        CallListener("COMPLETE");
    }
    #endregion
    
    #region Google Play Services
    /// <summary>
    /// Starts the sign-in chain: connect, then list saved games, then load the newest snapshot.
    /// Each step's handler subscribes the next one and unsubscribes itself, so it runs once per
    /// call.
    /// </summary>
    public void InitializeGooglePlayServices( Action<string> listener )
    {
        _servicestatus = 0;
        _listener = listener;
        GooglePlayConnection.ActionConnectionResultReceived += GooglePlayServicesActionConnectionResultReceived;
        GooglePlayConnection.Instance.connect();
    }
    
    private void GooglePlayServicesActionConnectionResultReceived( GooglePlayConnectionResult result ) // Android用
    {
        // Unsubscribing first keeps repeated initializations from stacking handlers on the static
        // event.
        GooglePlayConnection.ActionConnectionResultReceived -= GooglePlayServicesActionConnectionResultReceived;
        if( !result.IsSuccess )
        {
            _servicestatus = 0;
            Debug.Log( "VgCloudServiceManager.InitializeGooglePlayServices( FAILED )" );
            CallListener("FAILED");
        }
        else
        {
            // On success the status becomes 1 but no result is reported yet; the listener waits
            // for the saved-game steps.
            _servicestatus = 1;
            Debug.Log( "VgCloudServiceManager.InitializeGooglePlayServices( COMPLETE )" );
            GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded += GooglePlayServicesActionAvailableGameSavesLoaded;
            GooglePlaySavedGamesManager.Instance.LoadAvailableSavedGames();
        }
    }
    
    private void GooglePlayServicesActionAvailableGameSavesLoaded( GooglePlayResult result ) // Android用
    {
        GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded -= GooglePlayServicesActionAvailableGameSavesLoaded;
        if( !result.isSuccess )
        {
            Debug.Log( "VgCloudServiceManager.InitializeGooglePlayServices.LoadAvailableSavedGames( FAILED )" );
            CallListener("FAILED");
            return;
        }
        
        // Reaching this point means cloud saving works even if no saves exist, so CLOUD_EMPTY is a
        // successful outcome and not a failure.
        _servicestatus = 2;
        
        if( GooglePlaySavedGamesManager.Instance.AvailableGameSaves == null || GooglePlaySavedGamesManager.Instance.AvailableGameSaves.Count == 0 )
        {
            CallListener("CLOUD_EMPTY");
        }
        else
        {
            // Keeps the snapshot with the largest LastModifiedTimestamp. Because the comparison is
            // strict, the earlier one in the list wins on equal timestamps: for timestamps 5, 9, 9
            // the first 9 is chosen.
            GP_SnapshotMeta t_snapshotmeta = null;
            
            foreach( GP_SnapshotMeta snapshot in GooglePlaySavedGamesManager.Instance.AvailableGameSaves )
            {
                if( t_snapshotmeta == null )
                {
                    t_snapshotmeta = snapshot;
                    continue;
                }
                
                if( t_snapshotmeta.LastModifiedTimestamp < snapshot.LastModifiedTimestamp )
                {
                    t_snapshotmeta = snapshot;
                }
            }
            
            // Both handlers are attached before the load, so a conflict raised during it gets
            // resolved. GooglePlayServicesActionGameSaveLoaded removes both handlers.
            GooglePlaySavedGamesManager.ActionConflict += GooglePlayServicesActionConflict;
            GooglePlaySavedGamesManager.ActionGameSaveLoaded += GooglePlayServicesActionGameSaveLoaded;
            GooglePlaySavedGamesManager.Instance.LoadSpanshotByName( t_snapshotmeta.Title );
        }
    }
    
    private void GooglePlayServicesActionConflict( GP_SnapshotConflict result )// Android用
    {
        // Resolves the conflict by keeping the newer of the two snapshots; on equal timestamps the
        // local one is kept.
        GP_Snapshot _local = result.Snapshot;
        GP_Snapshot _server = result.ConflictingSnapshot;
        GP_Snapshot _resolver = _local;
        if( _local.meta.LastModifiedTimestamp < _server.meta.LastModifiedTimestamp )
        {
            _resolver = _server;
        }
        result.Resolve( _resolver );
    }
    
    private void GooglePlayServicesActionGameSaveLoaded( GP_SpanshotLoadResult result ) // Android用
    {
        GooglePlaySavedGamesManager.ActionConflict -= GooglePlayServicesActionConflict;
        GooglePlaySavedGamesManager.ActionGameSaveLoaded -= GooglePlayServicesActionGameSaveLoaded;
        if( !result.isSuccess )
        {
            Debug.Log( "VgCloudServiceManager.InitializeGooglePlayServices.LoadSpanshotByName( FAILED )" );
            CallListener("FAILED");
            return;
        }
        
        Debug.Log( "Snapshot.Title: " + result.Snapshot.meta.Title );
        Debug.Log( "Snapshot.Description: " + result.Snapshot.meta.Description );
        Debug.Log( "Snapshot.CoverImageUrl: " + result.Snapshot.meta.CoverImageUrl );
        Debug.Log( "Snapshot.stringData: " + result.Snapshot.stringData );
        Debug.Log( "Snapshot.LastModifiedTimestamp: " + result.Snapshot.meta.LastModifiedTimestamp );
        Debug.Log( "Snapshot.bytes.Length: " + result.Snapshot.bytes.Length );
        
        // All three fields must be non-empty for COMPLETE. A snapshot with fewer than three fields
        // reports CLOUD_EMPTY even though the load succeeded.
        SplitSaveString( result.Snapshot.stringData, ref _uuid, ref _playername, ref _createdtime );
        if( _uuid != string.Empty && _playername != string.Empty && _createdtime != string.Empty )
        {
            CallListener("COMPLETE");
        }
        else
        {
            CallListener("CLOUD_EMPTY");
        }
    }
    
    /// <summary>
    /// Every save uses the same title and puts the caller's time string in the description. The
    /// listener must already be set, as SaveUUIDAndName does.
    /// </summary>
    public void GooglePlayServicesSaveData( string savestring, string now )
    {
        var title = "SnapShot";
        var desc = "Created data at " + now;
        
        GooglePlaySavedGamesManager.ActionGameSaveResult += GooglePlayServicesActionGameSaveResult;
        GooglePlaySavedGamesManager.Instance.CreateNewSnapshot( title, desc, null, savestring, 0 );   
    }
    
    private void GooglePlayServicesActionGameSaveResult( GP_SpanshotLoadResult result ) // Android用
    {
        GooglePlaySavedGamesManager.ActionGameSaveResult -= GooglePlayServicesActionGameSaveResult;
        if( result.isSuccess )
        {
            Debug.Log( "VgCloudServiceManager.GooglePlayServicesActionGameSaveResult( COMPLETE )" );
            CallListener("COMPLETE");
        }
        else
        {
            CallListener("FAILED");
        }
    }
    
    /// <summary>
    /// The status returns to 0 only when the disconnect event arrives, and that handler then
    /// reports COMPLETE.
    /// </summary>
    public void GooglePlayServicesDisconnect( Action<string> listener ) // Android用
    {
        _listener = listener;
        GooglePlayConnection.ActionPlayerDisconnected += GooglePlayServicesActionPlayerDisconnected;
        GooglePlayConnection.Instance.disconnect();
    }
    
    private void GooglePlayServicesActionPlayerDisconnected() // Android用
    {
        GooglePlayConnection.ActionPlayerDisconnected -= GooglePlayServicesActionPlayerDisconnected;
        _servicestatus = 0;
        CallListener( "COMPLETE" );
    }
    #endregion
    
    #region Achivement
    /// <summary>
    /// Returns false only for an empty id. True means the unlock request was sent, not that it
    /// succeeded.
    /// </summary>
    public bool Android_SendAchivementUnlock( string id )
    {
        if( string.IsNullOrEmpty( id ) ) { return false; }
        GooglePlayManager.Instance.UnlockAchievementById( id );
        return true;
    }
    
    public void Android_ShowSavedGamesUI( int showNum )
    {
        GooglePlaySavedGamesManager.Instance.ShowSavedGamesUI( "See My Saves", showNum, true, true );
    }
    
    public bool iOS_SendAchivementUnlock( string id, float percentage )
    {
        if( string.IsNullOrEmpty( id ) ) { return false; }
        return true;
    }
    
    /// <summary>
    /// An empty id returns without calling the callback. Only one callback is held, so a second
    /// submission before the first reports replaces it.
    /// </summary>
    public void SendEndressDungeonScore( string id, long score, OnSubmitEndressDungeonScore onSubmitEndressDungeonScore = null )
    {
        if( string.IsNullOrEmpty( id ) ) { return; }
        _onSubmitEndressDungeonScore = onSubmitEndressDungeonScore;
        
        GooglePlayManager.ActionScoreSubmited += Android_OnScoreSubmited;
        GooglePlayManager.Instance.SubmitScoreById( id, score );
    }
    
    /// <summary>
    /// Uses the same single-shot pattern as Android_OnScoreSubmited, but for Game Center. The
    /// result is logged only in debug builds.
    /// </summary>
    private void iOS_OnScoreSubmited( ISN_Result result )
    {
        GameCenterManager.OnScoreSubmitted -= iOS_OnScoreSubmited;
        if( Debug.isDebugBuild )
        {
            if( result.IsSucceeded )
            {
                Debug.Log( "ScoreSubmited" );
            }
            else
            {
                Debug.Log( "ScoreSubmitFailed" );
            }
        }
        
        if( _onSubmitEndressDungeonScore != null )
        {
            _onSubmitEndressDungeonScore( result.IsSucceeded );
            _onSubmitEndressDungeonScore = null;
        }
    }
    
    /// <summary>
    /// Unsubscribes itself, then invokes the stored callback once with the leaderboard result and
    /// clears it.
    /// </summary>
    private void Android_OnScoreSubmited( GP_LeaderboardResult result )
    {
        GooglePlayManager.ActionScoreSubmited -= Android_OnScoreSubmited;
        
        if( _onSubmitEndressDungeonScore != null )
        {
            _onSubmitEndressDungeonScore( result.isSuccess );
            _onSubmitEndressDungeonScore = null;
        }
    }
    
    public void ShowLeaderBoardUI()
    {
        GooglePlayManager.Instance.ShowLeaderBoardsUI();
    }
    
    public void ShowAchivementsUI()
    {
        GooglePlayManager.Instance.showAchievementsUI();
    }
    
    public void ResetAllAchivements()
    {
        GooglePlayManager.Instance.ResetAllAchievements();
    }
    #endregion
}
}

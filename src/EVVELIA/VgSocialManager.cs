/*
 * Sends text to LINE, Twitter, and a Facebook share on Android through one lazily created
 * instance. LINE opens an escaped share URL. Twitter posts through AndroidTwitterManager and
 * reports success to a single stored PostResult callback. Facebook hands the text to an Android
 * share intent.
 */
using UnityEngine;
using System.Text;
using EvvaVo;

namespace EVVELIA
{
public class VgSocialManager
{
    public delegate void PostResult( bool result);
    
    #region Instance
    /// <summary>
    /// Private, so instance is the only way to obtain the object.
    /// </summary>
    private VgSocialManager()
    {
    }
    
    static private VgSocialManager _instance = null;
    static public VgSocialManager instance
    {
        get
        {
            if( _instance == null )
            {
                _instance = new VgSocialManager();
            }
            return _instance;
        }
    }
    #endregion
    
    #region LINE
    public void LinePost( string text )
    {
        if( text == null )
        {
            return;
        }
        
        // The URL is opened through a UnityFuncHolder run by UnityTask.Exec, started from a thread
        // created by VGThread.
        VGThread.CreateThread(()=>{
            UnityFuncHolder<bool> action = new UnityFuncHolder<bool>(()=>{
                // Unicode に対応させるには、EscapeURL を使う
                Application.OpenURL("http://line.naver.jp/R/msg/text/?" + WWW.EscapeURL(text, Encoding.UTF8));
                return true;
            });
            UnityTask.Exec(action);
        });
    }
    #endregion
    
    #region Twitter
    /// <summary>
    /// Holds one pending callback; a second Tweet before the first completes replaces it.
    /// </summary>
    private PostResult _resultCallback = null;
    
    public void Tweet( PostResult resultCallback, string text )
    {
        _resultCallback = resultCallback;
        
        AndroidTwitterManager.instance.OnPostingCompleteAction += OnTwitterPostingCompleteAction;
        // Already-authorized accounts post directly; otherwise PostWithAuthCheck is used. Either
        // path ends in OnTwitterPostingCompleteAction.
        if( AndroidTwitterManager.instance.IsAuthed )
        {
            AndroidTwitterManager.instance.Post( text );
        }
        else
        {
            AndroidTwitterManager.instance.PostWithAuthCheck( text );
        }
        Debug.Log( "_TW_" + AndroidTwitterManager.instance.IsInvoking() );
    }
    
    /// <summary>
    /// Calls the callback once, clears it and unsubscribes, so later post results from the manager
    /// do not reach this instance.
    /// </summary>
    private void OnTwitterPostingCompleteAction( TWResult result )
    {
        if( _resultCallback != null )
        {
            _resultCallback( result.IsSucceeded );
            _resultCallback = null;
        }
        
        AndroidTwitterManager.instance.OnPostingCompleteAction -= OnTwitterPostingCompleteAction;
    }
    #endregion
    
    #region Facebook
    public void FacebookPostAndroid( string text )
    {
        // A fixed package name is passed so the share intent targets that one app.
        AndroidSocialGate.StartShareIntent( "Share", text, "facebook.katana" );
    }
     #endregion

}
}

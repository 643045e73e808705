/*
 * Shows a web view for a URL or a bundled Android asset and routes messages from its page back
 * into the game. On Start it creates a WebViewObject, loads the converted Url and applies the
 * stored margins. It then injects scripts so a click on the page sends "clicked" to the callback.
 * That callback passes every message to dd_DataMoveScreen.ChangeScreenFromWebView.
 */
using UnityEngine;
using System;

namespace EVVELIA
{
public class WebView : MonoBehaviour
{
    public string Url;
    WebViewObject webViewObject;
    static Action<string> awt;
    int marginLeft = 0;
    int marginTop = 0;
    int marginRight = 0;
    int marginBottom = 0;

    public static string PathConversion(string path)
    {
        if (path.StartsWith("http:"))
        {
            return path;
        }
        if(path.StartsWith("https:")){
            return path;
        }
        if (path.StartsWith("file:"))
        {
            path = path.Substring(6);
        }
        
        var result = "file:///android_asset/"+path;
        Debug.Log( "PATH:" + result );
        
        return result;
    }
    /// <summary>
    /// Margins are applied only here, so SetMarginParams must be called before Start runs to have
    /// any effect.
    /// </summary>
    void Start() {
        webViewObject = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();
        webViewObject.Init(
            cb: (msg) =>
            {
                dd_DataMoveScreen.ChangeScreenFromWebView(msg);
            });
            

        webViewObject.LoadURL(PathConversion(Url));
        webViewObject.SetVisibility(true);
        webViewObject.SetMargins(marginLeft, marginTop, marginRight, marginBottom);
        
        // On macOS and iOS, the page gets a window.Unity.call that sends each message by briefly
        // inserting an iframe whose src uses the unity: scheme.
        switch (Application.platform) {
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.IPhonePlayer:
                webViewObject.EvaluateJS(
                        "window.addEventListener('load', function() {" +
                            "  window.Unity = {" +
                            "      call:function(msg) {" +
                            "          var iframe = document.createElement('IFRAME');" +
                            "          iframe.setAttribute('src', 'unity:' + msg);" +
                            "          document.documentElement.appendChild(iframe);" +
                            "          iframe.parentNode.removeChild(iframe);" +
                            "          iframe = null;" +
                            "      }" +
                            "  }" +
                            "}, false);"
                            );
                break;
            default:
                break;
        }
        
        // Added on every platform; after the page loads, each click anywhere in it calls
        // Unity.call('clicked').
        webViewObject.EvaluateJS ("window.addEventListener('load', function() {" +
        "  window.addEventListener('click', function() {" +
            "      Unity.call('clicked');" +
            "  }, false);" +
                                    "}, false);"
                                  );
        
    }
    
    /// <summary>
    /// Destroys the web view's GameObject but not this component.
    /// </summary>
    public void Release(){
        Destroy(webViewObject.gameObject);
    }
    
    public void SetMarginParams(int left, int top, int right, int bottom){
        marginLeft = left;
        marginTop = top;
        marginRight = right;
        marginBottom = bottom;
    }
}
}

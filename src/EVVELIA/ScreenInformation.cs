/*
 * Opens the news web view dialog when the screen is created and clears the shared _informationnow
 * flag. When the dialog reports Button_Close, it empties the screen stack and shows the map.
 */
using UnityEngine;

namespace EVVELIA{
    // ① クラス宣言
	public class ScreenInformation : ScreenBase {

        // Use this for initialization
        public override void CreateScreen()
        {
            dd_DataCommon.root._informationnow = false;
            WebViewDialog._webviewURL = DefConst.NEWS_URL;
            RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_WEBVIEW, OnFinishInformation);

            base.CreateScreen();
        }

        private void OnFinishInformation(GameObject go, string result)
        {
            Debug.Log("OnFinishInformation:" + result);
            // Any other result is only logged, and the screen stays as it is.
            if( result == "Button_Close")
            {
                RootController.root.screenController.PopScreenAll();
                RootController.root.screenController.SetScreen(SCREEN_ID.MAP_SCREEN);
                return;
            }
        }
    }
}

// WebView用ダイアログ処理クラス 親クラス:DialogBase

using UnityEngine;

namespace EVVELIA
{
    public class WebViewDialog : DialogBase
    {
        /// <summary>
        /// Static, so the caller sets the URL before the dialog is created; CreateScreen reads it.
        /// </summary>
        public static string _webviewURL = string.Empty;

        public GameObject _WebViewPrefab;

        //--------
        // Local
        private GameObject _GoWebView = null;

        private int _MarginLeft;
        private int _MarginTop;
        private int _MarginRight;
        /// <summary>
        /// Margins are in pixels for a 640x960 layout, and only the bottom one is nonzero.
        /// CreateScreen scales all four in place.
        /// </summary>
        private int _MarginBottom = 86;

        /// <summary>
		/// 画面初期化処理
		/// </summary>
		/// <param name='id'>ダイアログID</param>
		/// <param name='listener'>コールバック用デリゲート</param>
		/// <param name='option'>オプション</param>
		public override void CreateScreen(int id, DialogAction listener, object option)
        {
            //--------
            // メンバに記録
            this._optionValue = option; //オプションの値を記録

            this._dialogUniqueId = id;  //自身のID
            this._listener = listener;  //コールバック用のデリゲート

            // On a 1080x1920 screen the two ratios are 2.0 (height) and 1.6875 (width), so s =
            // 1.6875. The bottom margin becomes (int)(86 * 1.6875) = 145.
            float s = this.GetScreenRatio();
            this._MarginLeft = (int)(this._MarginLeft * s);
            this._MarginTop = (int)(this._MarginTop * s);
            this._MarginRight = (int)(this._MarginRight * s);
            this._MarginBottom = (int)(this._MarginBottom * s);

            //--------
            // WebView呼出し
            Debug.Log("WebViewDialog.WebViewURL:" + _webviewURL);

            this._GoWebView = (GameObject)GameObject.Instantiate(this._WebViewPrefab);
            // Appends the current Time.time as a query parameter, so the requested URL differs
            // each time the dialog opens.
            this._GoWebView.GetComponent<WebView>().Url = _webviewURL + "?param=" + Time.time.ToString();
            this._GoWebView.GetComponent<WebView>().SetMarginParams(this._MarginLeft, this._MarginTop, this._MarginRight, this._MarginBottom); ;

            //--------
            // 開始報告
            RootController.root.dialogController.OnCreateScreen(this.gameObject);
        }

        private float GetScreenRatio()
        {
            // Picks the smaller of the height and width scale factors, so the scaled margins fit
            // both dimensions.
            float h = (float)Screen.height / 960;
            float w = (float)Screen.width / 640;
            if (h < w)
                return h;
            else
                return w;
        }

        /// <summary>
        /// 画面を開く
        /// </summary>
        public override void OpenScreen()
        {
            bool flg = false;
            for (int i = 0; i < this._targetgo.Length; i++)
            {
                // Stops at the first null entry; entries after it are not animated.
                if (this._targetgo[i] == null)
                    break;

                //α値を初期化
                TweenAlpha.Begin(this._targetgo[i], 0.0f, 0.0f);

                //α値を変化
                var t = TweenAlpha.Begin(this._targetgo[i], 0.2f, 1.0f);
                t.method = UITweener.Method.EaseOut;

                // Only the first tween gets the finished callback, so OnOpenScreen runs once.
                if (flg)
                    continue;
                flg = true;

                VGEventDelegate.Set(t.onFinished, delegate ()
                {
                    this.OnOpenScreen();
                }, true);
            }
        }

        protected override void ButtonClicked(string buttonname)
        {
            switch (buttonname)
            {
                case "Button_Back":
                case "Button_Close":
                    // Both Back and Close report "Button_Close" to the listener.
                    this._listenerResultMessage = "Button_Close";
                    RootController.root.dialogController.ReleaseDialog(this.gameObject);
                    break;
            }
        }

        /// <summary>
        /// 画面を閉じる
        /// </summary>
        public override void CloseScreen()
        {
            for (int i = 0; i < this._targetgo.Length; i++)
            {
                var go = TweenAlpha.Begin(this._targetgo[i], 0.2f, 0.0f);
                // Only the first target's fade-out calls OnCloseScreen.
                if (i == 0)
                    VGEventDelegate.Set(go.onFinished, delegate ()
                    {
                        this.OnCloseScreen();
                    }, true);
            }
        }

        protected override void OnCloseScreen()
        {
            // -- WebViewの開放
            if (_GoWebView != null)
            {
                // The web view is released and its instance destroyed before the base close
                // handling runs.
                this._GoWebView.GetComponent<WebView>().Release();
                GameObject.Destroy(this._GoWebView);
            }
            base.OnCloseScreen();
        }
    }
}

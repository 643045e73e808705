using UnityEngine;

namespace SmartBeat{
	/**
	 * Listen Unity MonoBehaviour events.
	 */
public class SmartBeatBehaviour : MonoBehaviour
{
		//---------------------------------------------------------------------
		//  CONSTANTS
		//---------------------------------------------------------------------
		private const string APP_KEY = "YOUR_SMARTBEAT_APP_KEY";


		//---------------------------------------------------------------------
		// MONOBEHAVIOUR CALLBACKS
		//---------------------------------------------------------------------
	
		// Use this for initialization
		void Awake ()
		{
			// The second argument comes from the stored UseSmartBeat setting.
			SmartBeat.init(APP_KEY, enabled());
			init();
        }
	
        void init(){

        }

		private bool enabled()
		{
			// The initial true is always overwritten by LocalStore.UseSmartBeat.
			bool useJsEngine = true;

            useJsEngine = EVVELIA.LocalStore.UseSmartBeat;

			return useJsEngine;
		}
		
		//iOS and Android.

		///<summary>
		/// iOS 4.0 later and Android.
		/// バックグラウンドでアプリケーションが起動を終了した時のイベントです
		///</summary>
		/// <remarks>
		/// コールバックはUIスレッド上で発生するため、onPauseが呼ばれたらその中でStateの保存・メトリクスの送信を
		/// 行うべきであり、enterBackgroundを使うべきではありません。
		/// iOSの場合はapplicationWillResignActive,applicationDidEnterBackgroundの２つが呼ばれる可能性があります。
		/// Androidの場合はonPauseが呼ばれます
		/// </remarks>
		void OnApplicationPause(bool pauseStatus) {
			// Unity passes true on pause and false on resume. Both are forwarded.
			SmartBeat.onPause(pauseStatus);
		}
}
}

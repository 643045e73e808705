/*
 * Schedules and cancels device notifications built from the localNotification table, picking
 * entries by type: 1 for AP recovery, 2 for restarting a search, and 3 for a return-to-login
 * reminder. It also runs Android remote-notification setup in two stages.
 * UpdateRemoteNotifications registers the device, and its callback stores the registration ID in
 * LocalStore. RegisterPush then sends that stored ID to the server and reports back through the
 * listener kept in _remotelistener, which OnRegisterPush reads.
 */
using UnityEngine;
using EVVELIA;


public class DDLocalNotification
{
	public static readonly DDLocalNotification root = new DDLocalNotification();

	public static readonly System.DateTime dtUnixEpoch = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

	private System.Action<string> _remotelistener;

	/// <summary>
	/// AP回復までの送信
	/// </summary>
	public void SetAPRecovery(bool withNotification)
	{
		// 回復までにかかる時間(秒数)を計算
		int totalsec = DATAPOOL.root.pc.ap_time + 300 * DATAPOOL.root.pc.ap_max - RootController.root.mainStatus.GetClientTime();
		
		// テキストを取得する
		staticdata.localNotification data = null;
		// Takes the first type 1 entry in table order. If there is no such entry, the method does
		// nothing at all.
		foreach(staticdata.localNotification l in DATAPOOL.root.sd_localNotification)
		{
			if(l.type == 1)//プッシュ通知
			{
				data = l;
				break;
			}
		}
		if(data == null)
			return;

		Debug.Log("SetAPRecovery:" + totalsec);

		// 残り秒数で処理を分岐する
		if ( totalsec <= 0 ){
			// totalsec is ap_time + 300 × ap_max minus the client time. For example, ap_time 1000,
			// ap_max 10 and client time 3500 give 500 seconds. A result of zero or less clears the
			// pending notification even when withNotification is false.
			LocalNotificationManager.root.ClearLocalNotification( data.ID );
		}else{
			Debug.Log("----- Push( Recover AP:" + totalsec + " :" + data.text + " )" );
			if ( withNotification ){
				LocalNotificationManager.root.SendLocalNotification(data.title,data.text, totalsec , data.ID);
			}
		}
	}

	/// <summary>
	/// AP回復までの送信をキャンセルする
	/// </summary>
	public void ClearAPRecovery()
	{
		// 存在する通知を探す
		staticdata.localNotification data = null;
		foreach(staticdata.localNotification l in DATAPOOL.root.sd_localNotification)
		{
			if(l.type == 1)//プッシュ通知
			{
				data = l;
				break;
			}
		}
		if(data == null)
			return;
		
		// 設定されているローカル通知をクリアする
		LocalNotificationManager.root.ClearLocalNotification(data.ID);
	}

	/// <summary>
	/// 「進撃」再開通知の送信
	/// </summary>
	public void SetReturnSearch(bool withNotification)
	{
        //「進撃」の再開にかかる時間 今のところ(2015/9/29) sec 0
		int totalsec = 0;

		// テキストを取得する
		staticdata.localNotification data = null;
		// The delay is fixed at 0, so the first type 2 entry is sent to fire immediately.
		foreach(staticdata.localNotification l in DATAPOOL.root.sd_localNotification)
		{
			if(l.type == 2)//プッシュ通知
			{
				data = l;
				break;
			}
		}
		if(data == null)
			return;
		
		if ( withNotification ){
			LocalNotificationManager.root.SendLocalNotification(data.title,data.text, totalsec , data.ID);
		}
	}

	/// <summary>
	/// 一定期間プレイをしなかっプレイヤーにログインを促す通知の送信
	/// </summary>
	public void SetReturnLogin(bool withNotification)
	{
		// テキストを取得する
		foreach(staticdata.localNotification l in DATAPOOL.root.sd_localNotification)
		{
			// There is no break here, unlike the other setters, so every type 3 entry schedules
			// its own notification.
			if(l.type == 3)//プッシュ通知
			{
                // 設定された日数と時間の後にプッシュ通知
                System.DateTime now = System.DateTime.Now;
                now = now.AddDays(l.value);
                now = now.AddHours(l.value2);

                // The delay is value days plus value2 hours. For example, value 3 and value2 12
                // give about 302400 seconds.
                int sec = (int)now.Subtract(System.DateTime.Now).TotalSeconds;

                if (withNotification)
                {
                    LocalNotificationManager.root.SendLocalNotification(l.title, l.text, sec, l.ID);
                }
			}
		}
	}

	/// <summary>
	/// 現在の日付をエポックタイムで取得する
	/// </summary>
	public static int GetNowEpockTime()
	{
		System.TimeSpan span;
		// Converting to UTC before subtracting the UTC epoch makes the result independent of the
		// device time zone. The value is truncated to int.
		System.DateTime now = System.DateTime.Now;
		now = now.ToUniversalTime();
		span = now - dtUnixEpoch;
		return (int)span.TotalSeconds;
	}
	
	/// <summary>
	/// エポック秒からDateTimeにかえす
	/// </summary>
	public System.DateTime GetEpochTimeToDateTime(int epoch)
	{
		// The returned DateTime has Kind Utc. It is not converted to local time here.
		System.DateTime dt = new System.DateTime (1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
		dt = dt.AddSeconds (epoch);
		return dt;
	}
	
	/// <summary>
	/// リモート通知のアップデート
	/// </summary>
	public void UpdateRemoteNotifications()
	{
		SA_Singleton<GoogleCloudMessageService>.instance.InitPushNotifications();

		// The handler is subscribed before RgisterDevice so that the registration result is not
		// missed.
		GoogleCloudMessageService.ActionCMDRegistrationResult += OnActionCMDRegistrationResult_Android;
		SA_Singleton<GoogleCloudMessageService>.instance.RgisterDevice();
	}

	// リモート通知設定結果
	void OnActionCMDRegistrationResult_Android (GP_GCM_RegistrationResult result)
	{
		// The handler removes itself, so each subscription handles exactly one registration
		// result.
		GoogleCloudMessageService.ActionCMDRegistrationResult -= OnActionCMDRegistrationResult_Android;
		
		// An empty or null ID leaves any previously stored registration ID unchanged.
		if ( !string.IsNullOrEmpty(result.RegistrationDeviceId) ){
			EVVELIA.LocalStore.pushNotificationRegisterId = result.RegistrationDeviceId;
		}
	}

	/// <summary>
	/// リモート通知の登録
	/// </summary>
	public void RegisterPush(System.Action<string> listener)
	{
		_remotelistener = listener;
		// With no stored ID, the listener receives "tokennull" synchronously and no request is
		// sent.
		if (LocalStore.pushNotificationRegisterId == null) {
			_remotelistener("tokennull");
			return;
		}

		string token = string.Empty;
		// If notifications are switched off, the server receives an empty token instead of the
		// stored ID.
		if ( LocalStore.useNotification && LocalStore.pushNotificationRegisterId != null ){
			token = LocalStore.pushNotificationRegisterId;
		}
		RootController.root.networkController.RegisterPushAndroid( token, OnRegisterPush );
	}
	
	// リモート通知の登録
	private void OnRegisterPush(string result)
	{
		// Only "rc_normal" makes the listener receive "Complete". Any other result is only logged,
		// and the listener is not called.
		if ( result != "rc_normal" ){
			Debug.Log("OnRegisterPush:" + result);
			return;
		}
		_remotelistener("Complete");
	}
}

/*
 * The shared root instance forwards local notifications to the Android notification manager;
 * sending first cancels any notification with the same id, so resending replaces it.
 */
using UnityEngine;

public class LocalNotificationManager
{
	public static readonly LocalNotificationManager root = new LocalNotificationManager();

	private static readonly string IOS_LOCAL_NOTIF_ID = "IOS_LOCAL_NOTIF_ID";

	public LocalNotificationManager() {}

	// 同じidの通知は一度消してから登録する
	public void SendLocalNotification( string title = "", string message = "", double seconds = 0, int id = 0 )
	{
		ClearLocalNotification(id);
		// Seconds are truncated to whole seconds, e.g. 90.7 becomes 90.
		AndroidNotificationBuilder builder = new AndroidNotificationBuilder(id, title, message, (int)seconds);
		SA_Singleton<AndroidNotificationManager>.instance.ScheduleLocalNotification(builder);
	}

	public void ClearLocalNotification( int id )
	{
		SA_Singleton<AndroidNotificationManager>.instance.CancelLocalNotification(id, true);
	}

	public void ClearAllLocalNotification()
	{
		SA_Singleton<AndroidNotificationManager>.instance.CancelAllLocalNotifications();
	}
}

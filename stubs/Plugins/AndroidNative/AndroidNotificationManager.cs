// Stand-in for the Android Native plug-in's AndroidNotificationManager: scheduled local notifications are kept in a list
// and logged; none is shown.
using System.Collections.Generic;
using UnityEngine;

public class AndroidNotificationManager : SA_Singleton<AndroidNotificationManager>
{
	public readonly List<AndroidNotificationBuilder> scheduled = new List<AndroidNotificationBuilder>();

	public void ScheduleLocalNotification(AndroidNotificationBuilder builder)
	{
		scheduled.Add(builder);
		Debug.Log("AndroidNotificationManager.ScheduleLocalNotification id:" + builder.Id + " in " + builder.Time + "s: " + builder.Title + " / " + builder.Message);
	}

	public void CancelLocalNotification(int id, bool clearFromPrefs = true)
	{
		scheduled.RemoveAll(n => n.Id == id);
		Debug.Log("AndroidNotificationManager.CancelLocalNotification id:" + id);
	}

	public void CancelAllLocalNotifications()
	{
		scheduled.Clear();
		Debug.Log("AndroidNotificationManager.CancelAllLocalNotifications");
	}
}

// Stand-in for the Android Native plug-in's GoogleCloudMessageService (GCM push): registration fails and gives no token.
using System;
using UnityEngine;

public class GoogleCloudMessageService : SA_Singleton<GoogleCloudMessageService>
{
	public static event Action<GP_GCM_RegistrationResult> ActionCMDRegistrationResult;

	public void InitPushNotifications()
	{
		Debug.Log("GoogleCloudMessageService.InitPushNotifications");
	}

	public void RgisterDevice()
	{
		Debug.Log("GoogleCloudMessageService.RgisterDevice: no token");
		NativeMessageQueue.Post(() => ActionCMDRegistrationResult?.Invoke(new GP_GCM_RegistrationResult(false, null)));
	}
}

// Stand-in for the Android Native plug-in's GooglePlayConnection: sign-in answers not connected.
using System;
using UnityEngine;

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;
	public static event Action ActionPlayerDisconnected;

	public void connect()
	{
		Debug.Log("GooglePlayConnection.connect: not connected");
		// Unlike the plug-in, no connection is attempted; the failed result comes on the next
		// frame.
		NativeMessageQueue.Post(() => ActionConnectionResultReceived?.Invoke(new GooglePlayConnectionResult(false)));
	}

	public void disconnect()
	{
		Debug.Log("GooglePlayConnection.disconnect");
		NativeMessageQueue.Post(() => ActionPlayerDisconnected?.Invoke());
	}
}

// Stand-in for the iOS Native plug-in's iCloudManager: key-value cloud storage; nothing is stored (it logs).
using UnityEngine;

public class iCloudManager : ISN_Singleton<iCloudManager>
{
	public void setString(string key, string val)
	{
		Debug.Log("iCloudManager.setString " + key);
	}
}

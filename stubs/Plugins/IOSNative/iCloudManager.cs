// Stand-in for the iOS Native plug-in's iCloudManager: key-value cloud storage kept in memory for the life of the process.
using System.Collections.Generic;
using UnityEngine;

public class iCloudManager : ISN_Singleton<iCloudManager>
{
	static readonly Dictionary<string, string> _values = new Dictionary<string, string>();

	public void setString(string key, string val)
	{
		_values[key] = val;
		Debug.Log("iCloudManager.setString " + key + " (kept in memory)");
	}
}

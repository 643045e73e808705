// Stand-in for the iOS Native plug-in's iCloudData: one key and its value from iCloud.
public class iCloudData
{
	public readonly string key;
	public readonly string stringValue;

	public iCloudData(string key, string stringValue)
	{
		this.key = key;
		this.stringValue = stringValue;
	}
}

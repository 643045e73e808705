// Stand-in for the Android Native plug-in's GP_Snapshot: one saved game, its description and its data.
using System.Text;

public class GP_Snapshot
{
	public GP_SnapshotMeta meta = new GP_SnapshotMeta();
	public byte[] bytes = new byte[0];

	public string stringData
	{
		get { return Encoding.UTF8.GetString(bytes); }
	}
}

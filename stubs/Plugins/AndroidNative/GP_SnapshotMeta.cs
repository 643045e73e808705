// Stand-in for the Android Native plug-in's GP_SnapshotMeta: the description of one saved game.
public class GP_SnapshotMeta
{
	public string Title;
	public string Description;
	public string CoverImageUrl = string.Empty;
	// Milliseconds since the Unix epoch.
	public long LastModifiedTimestamp;
}

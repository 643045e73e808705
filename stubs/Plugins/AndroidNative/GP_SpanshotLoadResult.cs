// Stand-in for the Android Native plug-in's GP_SpanshotLoadResult: the answer to a saved-game load or save.
public class GP_SpanshotLoadResult : GooglePlayResult
{
	public readonly GP_Snapshot Snapshot;

	public GP_SpanshotLoadResult(bool success, GP_Snapshot snapshot) : base(success)
	{
		Snapshot = snapshot;
	}
}

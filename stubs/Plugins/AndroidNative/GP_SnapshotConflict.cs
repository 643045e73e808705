// Stand-in for the Android Native plug-in's GP_SnapshotConflict: two versions of a saved game; Resolve keeps one.
using System;

public class GP_SnapshotConflict
{
	public readonly GP_Snapshot Snapshot;
	public readonly GP_Snapshot ConflictingSnapshot;
	readonly Action<GP_Snapshot> _resolve;

	public GP_SnapshotConflict(GP_Snapshot snapshot, GP_Snapshot conflictingSnapshot, Action<GP_Snapshot> resolve)
	{
		Snapshot = snapshot;
		ConflictingSnapshot = conflictingSnapshot;
		_resolve = resolve;
	}

	public void Resolve(GP_Snapshot snapshot)
	{
		_resolve(snapshot);
	}
}

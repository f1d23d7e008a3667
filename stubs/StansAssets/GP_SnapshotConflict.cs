// Stand-in for Stan's Assets Google Play (GP_SnapshotConflict): two versions of one saved game.
// Resolving keeps the chosen one. (The stand-in keeps one version a name, so no conflict arises.)
public class GP_SnapshotConflict
{
	private readonly GP_Snapshot snapshot;
	private readonly GP_Snapshot conflictingSnapshot;

	internal GP_SnapshotConflict(GP_Snapshot snapshot, GP_Snapshot conflictingSnapshot)
	{
		this.snapshot = snapshot;
		this.conflictingSnapshot = conflictingSnapshot;
	}

	public GP_Snapshot Snapshot
	{
		get { return snapshot; }
	}

	public GP_Snapshot ConflictingSnapshot
	{
		get { return conflictingSnapshot; }
	}

	public void Resolve(GP_Snapshot chosen)
	{
		GooglePlaySavedGamesManager.Instance.Keep(chosen);
	}
}

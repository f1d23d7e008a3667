// Stand-in for Stan's Assets Google Play (GP_SpanshotLoadResult, spelt as in the plug-in): the
// outcome of saving or loading a saved game, with the snapshot.
public class GP_SpanshotLoadResult : GooglePlayResult
{
	private readonly GP_Snapshot snapshot;

	internal GP_SpanshotLoadResult(GP_Snapshot snapshot, string message) : base(GP_GamesStatusCodes.STATUS_OK, message)
	{
		this.snapshot = snapshot;
	}

	public GP_Snapshot Snapshot
	{
		get { return snapshot; }
	}
}

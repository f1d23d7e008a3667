// Stand-in for Stan's Assets Google Play (GP_Snapshot): a saved game: its data and its meta data.
public class GP_Snapshot
{
	private readonly GP_SnapshotMeta snapshotMeta;
	private readonly byte[] data;

	internal GP_Snapshot(GP_SnapshotMeta meta, byte[] bytes)
	{
		snapshotMeta = meta;
		data = bytes;
	}

	public GP_SnapshotMeta meta
	{
		get { return snapshotMeta; }
	}

	public byte[] bytes
	{
		get { return data; }
	}
}

// Stand-in for Stan's Assets Google Play (GP_SnapshotMeta): the title and save time of a saved game.
public class GP_SnapshotMeta
{
	private readonly string title;
	private readonly long lastModified;

	internal GP_SnapshotMeta(string title, long lastModifiedTimestamp)
	{
		this.title = title;
		lastModified = lastModifiedTimestamp;
	}

	public string Title
	{
		get { return title; }
	}

	public long LastModifiedTimestamp
	{
		get { return lastModified; }
	}
}

// Stand-in for Stan's Assets iOS Native (IOSProductTemplate): an App Store product. There is no
// store to ask, so the title is the id and the price is a plain placeholder.
public class IOSProductTemplate
{
	private readonly string id;

	internal IOSProductTemplate(string id)
	{
		this.id = id;
	}

	public string Id
	{
		get { return id; }
	}

	public string Title
	{
		get { return id; }
	}

	public string Description
	{
		get { return string.Empty; }
	}

	public bool IsAvaliable
	{
		get { return true; }
	}

	public float Price
	{
		get { return 0f; }
	}

	public string LocalizedPrice
	{
		get { return "(store price)"; }
	}

	public string CurrencySymbol
	{
		get { return string.Empty; }
	}

	public string CurrencyCode
	{
		get { return string.Empty; }
	}
}

// Stand-in for Stan's Assets iOS Native (ISN_LocalReceiptResult): the App Store receipt on the
// device. Nothing was bought here, so there is none (Receipt is null).
public class ISN_LocalReceiptResult
{
	internal ISN_LocalReceiptResult()
	{
	}

	public byte[] Receipt
	{
		get { return null; }
	}

	public string ReceiptString
	{
		get { return string.Empty; }
	}
}

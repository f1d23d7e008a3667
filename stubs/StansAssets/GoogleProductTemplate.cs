// Stand-in for Stan's Assets Android Native (GoogleProductTemplate): a Google Play product. There
// is no store to ask, so the price is a plain placeholder.
public class GoogleProductTemplate
{
	public string LocalizedPrice
	{
		get { return "(store price)"; }
	}

	public string Price
	{
		get { return "(store price)"; }
	}

	public long PriceAmountMicros
	{
		get { return 0; }
	}

	public string PriceCurrencyCode
	{
		get { return string.Empty; }
	}
}

// Stand-in for Stan's Assets Android Native (BillingResult): a Google Play billing response (0 is
// success) with its message and, for a purchase or consumption, the purchase.
public class BillingResult
{
	private readonly int response;
	private readonly string message;
	private readonly GooglePurchaseTemplate purchase;

	public BillingResult(int code, string msg)
	{
		response = code;
		message = msg;
	}

	internal BillingResult(int code, string msg, GooglePurchaseTemplate purchase) : this(code, msg)
	{
		this.purchase = purchase;
	}

	public int Response
	{
		get { return response; }
	}

	public string Message
	{
		get { return message; }
	}

	public bool IsSuccess
	{
		get { return response == 0; }
	}

	public GooglePurchaseTemplate Purchase
	{
		get { return purchase; }
	}
}

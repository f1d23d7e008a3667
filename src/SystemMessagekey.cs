/// <summary>
/// System message ids for B1PurchaseGoogle, passed uncast to B1DataNodeHelper.GetSystemMessage(uint).
/// Each is the id B1PurchaseGoogleNoVerify shows at the same step.
/// </summary>
public static class SystemMessagekey
{
	public const uint CONFIRM = 103;
	public const uint PURCHASE = 713;
	public const uint PURCHASE_ERROR_TITLE = 812;
	public const uint PURCHASE_ERROR_PURCHASE_GOOGLE = 819;
	public const uint PURCHASE_ERROR_CONSUME_GOOGLE = 1180;
	public const uint PURCHASE_ERROR_BILLING_SETUP_GOOGLE = 1181;
	public const uint PURCHASE_ERROR_RETRIEVE_PRODUCT_DETAILS_GOOGLE = 1182;
	// No counterpart in B1PurchaseGoogleNoVerify: the next free id after 1182.
	public const uint PURCHASE_ERROR_DOUBLE_PURCHASE_GOOGLE = 1183;
}

// Stand-in for Stan's Assets Android Native (GooglePurchaseState): the state of a Google Play
// purchase.
public enum GooglePurchaseState
{
	PURCHASED
}

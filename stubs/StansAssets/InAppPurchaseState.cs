// Stand-in for Stan's Assets iOS Native (InAppPurchaseState): the state of an App Store
// transaction.
public enum InAppPurchaseState
{
	Purchased,
	Restored,
	Deferred,
	Failed
}

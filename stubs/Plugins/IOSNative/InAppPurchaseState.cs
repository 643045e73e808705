// Stand-in for the iOS Native plug-in's InAppPurchaseState: how a StoreKit transaction ended.
public enum InAppPurchaseState
{
	Purchased,
	Restored,
	Deferred,
	Failed
}

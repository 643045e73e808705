// Stand-in for the iOS Native plug-in's IOSStoreKitResult: how a transaction for one product ended, with its receipt.
public class IOSStoreKitResult
{
	public readonly string ProductIdentifier;
	public readonly InAppPurchaseState State;
	public readonly string Receipt;
	public readonly ISN_Error Error;

	public IOSStoreKitResult(string productIdentifier, InAppPurchaseState state, string receipt, ISN_Error error)
	{
		ProductIdentifier = productIdentifier;
		State = state;
		Receipt = receipt;
		Error = error;
	}
}

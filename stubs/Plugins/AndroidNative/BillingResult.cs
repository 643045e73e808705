// Stand-in for the Android Native plug-in's BillingResult: a Google Play billing response code, its message and the
// purchase it concerns.
public class BillingResult
{
	public const int BILLING_RESPONSE_RESULT_OK = 0;
	public const int BILLING_RESPONSE_RESULT_USER_CANCELED = 1;
	public const int BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED = 8;

	public readonly int response;
	public readonly string message;
	public readonly GooglePurchaseTemplate purchase;

	public BillingResult(int response, string message, GooglePurchaseTemplate purchase = null)
	{
		this.response = response;
		this.message = message;
		this.purchase = purchase;
	}

	public bool isSuccess
	{
		get { return response == BILLING_RESPONSE_RESULT_OK; }
	}

	public bool isFailure
	{
		get { return !isSuccess; }
	}
}

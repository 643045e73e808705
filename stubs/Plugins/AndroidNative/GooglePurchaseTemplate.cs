// Stand-in for the Android Native plug-in's GooglePurchaseTemplate: one purchase as Google Play reports it.
public class GooglePurchaseTemplate
{
	public string SKU;
	public string developerPayload;
	public string originalJson;
	public string signature;
	// Unix time in seconds; the game names its transaction files after it.
	public long time;
}

// Stand-in for the store billing plug-ins (AndroidInAppPurchaseManager, IOSInAppPurchaseManager), their one switch: a
// purchase ends failed or cancelled unless a test's own call sets PurchaseSucceeds; nothing in the game sets it.
public static class BillingTestSwitch
{
	public static bool PurchaseSucceeds = false;
}

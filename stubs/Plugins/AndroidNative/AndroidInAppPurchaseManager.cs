// Stand-in for the Android Native plug-in's AndroidInAppPurchaseManager (Google Play billing). It answers unpaid: the
// store loads the products the game registers, but a purchase ends cancelled by the user unless a test's own call has
// set BillingTestSwitch.PurchaseSucceeds. Answers arrive on the next frame, as from the native side.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
	public static event Action<BillingResult> ActionBillingSetupFinished;
	public static event Action<BillingResult> ActionRetrieveProducsFinished;
	public static event Action<BillingResult> ActionProductPurchased;
	public static event Action<BillingResult> ActionProductConsumed;

	readonly List<string> _productIds = new List<string>();
	public readonly AndroidInventory inventory = new AndroidInventory();

	public void addProduct(string SKU)
	{
		if (!_productIds.Contains(SKU)) {
			_productIds.Add(SKU);
		}
	}

	public void loadStore()
	{
		foreach (string id in _productIds) {
			if (inventory.GetProductDetails(id) == null) {
				GoogleProductTemplate product = new GoogleProductTemplate();
				product.SKU = id;
				inventory.products.Add(product);
			}
		}
		Send(r => ActionBillingSetupFinished?.Invoke(r), new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_OK, "Setup successful."), "loadStore");
	}

	public void retrieveProducDetails()
	{
		Send(r => ActionRetrieveProducsFinished?.Invoke(r), new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_OK, "Inventory refresh done."), "retrieveProducDetails");
	}

	public void purchase(string SKU, string developerPayload)
	{
		if (!BillingTestSwitch.PurchaseSucceeds) {
			Send(r => ActionProductPurchased?.Invoke(r), new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_USER_CANCELED, "User canceled."), "purchase " + SKU);
			return;
		}
		GooglePurchaseTemplate bought = new GooglePurchaseTemplate();
		bought.SKU = SKU;
		bought.developerPayload = developerPayload;
		bought.time = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		string token = Guid.NewGuid().ToString("N");
		bought.originalJson = "{\"orderId\":\"" + token + "\",\"productId\":\"" + SKU + "\",\"purchaseTime\":" + (bought.time * 1000) + ",\"purchaseState\":0,\"developerPayload\":\"" + developerPayload + "\",\"purchaseToken\":\"" + token + "\"}";
		// Google signs the purchase data with the app's key; here its digest stands for that signature.
		bought.signature = Convert.ToBase64String(System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(bought.originalJson)));
		inventory.purchases.Add(bought);
		Send(r => ActionProductPurchased?.Invoke(r), new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_OK, "Success", bought), "purchase " + SKU);
	}

	public void consume(string SKU)
	{
		GooglePurchaseTemplate owned = inventory.purchases.Find(p => p.SKU == SKU);
		if (owned == null) {
			Send(r => ActionProductConsumed?.Invoke(r), new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED, "Item not owned."), "consume " + SKU);
			return;
		}
		inventory.purchases.Remove(owned);
		Send(r => ActionProductConsumed?.Invoke(r), new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_OK, "Success", owned), "consume " + SKU);
	}

	static void Send(Action<BillingResult> raise, BillingResult result, string call)
	{
		Debug.Log("AndroidInAppPurchaseManager." + call + ": " + result.response + " " + result.message);
		NativeMessageQueue.Post(() => raise(result));
	}
}

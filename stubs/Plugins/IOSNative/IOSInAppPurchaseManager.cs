// Stand-in for the iOS Native plug-in's IOSInAppPurchaseManager (StoreKit). It answers unpaid: the store loads the
// products the game registers, but a purchase ends failed as cancelled unless a test's own call has set
// BillingTestSwitch.PurchaseSucceeds. Answers arrive on the next frame, as from the native side.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class IOSInAppPurchaseManager : ISN_Singleton<IOSInAppPurchaseManager>
{
	// StoreKit's SKErrorPaymentCancelled.
	const int PAYMENT_CANCELLED = 2;

	public static event Action<ISN_Result> OnStoreKitInitComplete;
	public static event Action<IOSStoreKitResult> OnTransactionComplete;
	public static event Action<ISN_Result> OnRestoreComplete;
	public static event Action<bool> OnPurchasesStateSettingsLoaded;

	readonly List<string> _productIds = new List<string>();
	public readonly List<IOSProductTemplate> products = new List<IOSProductTemplate>();

	public bool IsStoreLoaded { get; private set; }

	public bool IsInAppPurchasesEnabled
	{
		// Always true here; the plug-in asks StoreKit whether this device may make payments.
		get { return true; }
	}

	public void addProductId(string productId)
	{
		if (!_productIds.Contains(productId)) {
			_productIds.Add(productId);
		}
	}

	public void loadStore()
	{
		foreach (string id in _productIds) {
			if (GetProductById(id) == null) {
				IOSProductTemplate product = new IOSProductTemplate();
				product.Id = id;
				products.Add(product);
			}
		}
		Debug.Log("IOSInAppPurchaseManager.loadStore: " + products.Count + " products");
		NativeMessageQueue.Post(() => {
			IsStoreLoaded = true;
			OnStoreKitInitComplete?.Invoke(new ISN_Result(true));
		});
	}

	public IOSProductTemplate GetProductById(string productId)
	{
		return products.Find(p => p.Id == productId);
	}

	public void RequestInAppSettingState()
	{
		NativeMessageQueue.Post(() => OnPurchasesStateSettingsLoaded?.Invoke(IsInAppPurchasesEnabled));
	}

	public void buyProduct(string productId)
	{
		IOSStoreKitResult result;
		if (BillingTestSwitch.PurchaseSucceeds) {
			// A Base64 of JSON made here, not an App Store receipt; Apple's receipt validation
			// rejects it.
			string receipt = Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"product_id\":\"" + productId + "\",\"transaction_id\":\"" + Guid.NewGuid().ToString("N") + "\"}"));
			result = new IOSStoreKitResult(productId, InAppPurchaseState.Purchased, receipt, null);
		} else {
			result = new IOSStoreKitResult(productId, InAppPurchaseState.Failed, string.Empty, new ISN_Error(PAYMENT_CANCELLED, "Payment cancelled."));
		}
		Debug.Log("IOSInAppPurchaseManager.buyProduct " + productId + ": " + result.State);
		NativeMessageQueue.Post(() => OnTransactionComplete?.Invoke(result));
	}

	public void restorePurchases()
	{
		// Restoring succeeds with no Restored transactions, as if nothing had been bought.
		NativeMessageQueue.Post(() => OnRestoreComplete?.Invoke(new ISN_Result(true)));
	}
}

/*
 * Connects the shared store manager to the iOS StoreKit plugin. The constructor registers the iOS
 * product ids from the data pool, subscribes to the init, transaction and restore events, and
 * loads the store. Each purchased or restored receipt is written to a ".trans" file and appended
 * to localSavedTransactionConsumeList. SaveReceiptIOS sends the head of that queue to the server;
 * an "rc_normal" reply leads to a reflect call, and a successful reflect deletes the entry and its
 * file, then sends the next entry. currentTransaction is the entry in flight, and
 * RestoreUnfinishedTransaction starts a StoreKit restore whose completion requeues every saved
 * file.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EVVELIA;

namespace EVVELIA
{
	/// <summary>
	/// A pending receipt paired with the file it was saved to, so a confirmed reflect can delete
	/// both the queue entry and the file.
	/// </summary>
	public class LocalSaveTransactionIOS
	{
		public string receipt;
		public string fileName;
	}
	
	public class AppStoreManager : StoreManager
	{
		/// <summary>
		/// Holds the last Purchased or Restored result only between OnTransactionComplete and
		/// SaveCurrentTransactionState, which clears it.
		/// </summary>
		private IOSStoreKitResult purchaseResult;
		
		/// <summary>
		/// Entry whose receipt is being sent; it is set to null after every reflect response.
		/// </summary>
		private LocalSaveTransactionIOS currentTransaction = null;
		/// <summary>
		/// Queue of pending receipts, where index 0 is always the next to send; both file scans
		/// append without checking for existing entries, so one file can be queued more than once.
		/// </summary>
		private ArrayList localSavedTransactionConsumeList = new ArrayList();
		/// <summary>
		/// Callback kept for the one-shot settings request started by
		/// InitializeOnShopChargeListBackGround.
		/// </summary>
		private System.Action<bool> _listener;
		
		public AppStoreManager() : base()
		{
			if(_productIdList == null) _productIdList = new List<string>();
			
			foreach(var crystal in DATAPOOL.root.sd_crystal){
				
				// Only rows whose platform is "i" are registered here; all others are skipped.
				if(!crystal.platform.Equals("i")) continue;
				
				StoreDebug.Log("addpid:"+crystal.product_id);
				
				// The Contains check registers each id once with both the list and the plugin,
				// even when several crystal rows share it.
				if(!_productIdList.Contains(crystal.product_id)){
					_productIdList.Add(crystal.product_id);
					ISN_Singleton<IOSInAppPurchaseManager>.instance.addProductId(crystal.product_id);
				}
			}
			
			// Handlers are attached before loadStore so that the events it raises reach them.
			IOSInAppPurchaseManager.OnStoreKitInitComplete += OnStoreKitInitComplete;
			IOSInAppPurchaseManager.OnTransactionComplete += OnTransactionComplete;
			IOSInAppPurchaseManager.OnRestoreComplete += OnRestoreComplete;
			ISN_Singleton<IOSInAppPurchaseManager>.instance.loadStore();
		}
		private void OnStoreKitInitComplete (ISN_Result result) 
		{
			// The handler removes itself, so it runs once per subscription.
			IOSInAppPurchaseManager.OnStoreKitInitComplete -= OnStoreKitInitComplete;
			if(result.IsSucceeded) {
				StoreDebug.Log("Inited successfully, Avaliable products cound: " + ISN_Singleton<IOSInAppPurchaseManager>.instance.products.Count.ToString());
			} else {
				StoreDebug.Log("StoreKit Init Failed.  Error code: " + result.Error.Code + "\n" + "Error description:" + result.Error.Description);
			}
			// _onLoadStore receives the success flag whether init worked or not.
			if(_onLoadStore != null){
				_onLoadStore(result.IsSucceeded);
			}
		}
		
		
		private void OnTransactionComplete (IOSStoreKitResult responce) 
		{
			switch(responce.State) {
				case InAppPurchaseState.Purchased:
				case InAppPurchaseState.Restored:
					purchaseResult = responce;
					// SaveCurrentTransactionState writes the file and queues the entry before
					// SaveReceiptIOS runs; that call sends index 0, which may be an older entry
					// than the new one.
					SaveCurrentTransactionState();
					SaveReceiptIOS();
				break;
				case InAppPurchaseState.Deferred:
				break;
				
				
				case InAppPurchaseState.Failed:
					StoreDebug.Log("Transaction failed with error, code: " +  responce.Error.Code);
					StoreDebug.Log("Transaction failed with error, description: " +  responce.Error.Description);
					if(_onPurchaseCancelEnd != null) _onPurchaseCancelEnd();
				break;
			}
			
			StoreDebug.Log("product " + responce.ProductIdentifier + " state: " + responce.State.ToString());
		}
		
		
		void OnRestoreComplete (ISN_Result result) 
		{
			// The handler is subscribed only in the constructor and removes itself here, so only
			// the first restore completion reaches it.
			IOSInAppPurchaseManager.OnRestoreComplete -= OnRestoreComplete;
			if(result.IsSucceeded) {
				StoreDebug.Log("OnRestoreComplete successfully: ");
			} else {
				
				StoreDebug.Log("OnRestoreComplete Failed.");
				if(result.Error != null){
					StoreDebug.Log(" Error code: " + result.Error.Code + "\n" + "Error description:" + result.Error.Description);
				}
			}
			
			// Saved files are requeued and sent whether or not the restore succeeded.
			RetryLocalSavedTransactions();
		}
		
		public override void Purchase(string product)
		{
			if(product != null){
				StoreDebug.Log("Purchase:" + product);
				ISN_Singleton<IOSInAppPurchaseManager>.instance.buyProduct(product);
			}
		}
		
		public override string GetPrice(string product)
		{
			if(product != null){
				IOSProductTemplate template = ISN_Singleton<IOSInAppPurchaseManager>.instance.GetProductById(product);
				return template.LocalizedPrice;
			}
			return string.Empty;
		}
		
		public override void InitializeOnShopChargeListBackGround(System.Action<bool> listener)
		{
			// When the store is not loaded, the listener is neither stored nor called.
			if( ISN_Singleton<IOSInAppPurchaseManager>.instance.IsStoreLoaded )
			{
				_listener = listener;
				IOSInAppPurchaseManager.OnPurchasesStateSettingsLoaded += OnInitializeOnShopChargeListBackGround;
				ISN_Singleton<IOSInAppPurchaseManager>.instance.RequestInAppSettingState();
			}
		}
		
		private void OnInitializeOnShopChargeListBackGround(bool isEnable){
			IOSInAppPurchaseManager.OnPurchasesStateSettingsLoaded -= OnInitializeOnShopChargeListBackGround;
			_listener(isEnable);
		}
		
		public override void InitializeOnShopChargeList()
		{
			if(ISN_Singleton<IOSInAppPurchaseManager>.instance.IsStoreLoaded){
				IOSInAppPurchaseManager.OnPurchasesStateSettingsLoaded += OnPurchasesStateSettingsLoaded;
				ISN_Singleton<IOSInAppPurchaseManager>.instance.RequestInAppSettingState();
			}
		}
		
		private void OnPurchasesStateSettingsLoaded(bool isInAppPurchasesEnabled){
			IOSInAppPurchaseManager.OnPurchasesStateSettingsLoaded -= OnPurchasesStateSettingsLoaded;
			// A native popup is shown only when in-app purchases are disabled.
			if (!isInAppPurchasesEnabled) {
				IOSNativePopUpManager.showMessage("App内での購入が許可されていません", "設定アプリの一般＞機能制限を開いてApp内課金を有効にしてください。");
			}
		}
		
		public override void RestoreUnfinishedTransaction()
		{
			// A restore is requested only when the store is loaded, purchases are enabled and a
			// saved file younger than 7 days exists; any other case logs the same store message.
			if(ISN_Singleton<IOSInAppPurchaseManager>.instance.IsStoreLoaded && ISN_Singleton<IOSInAppPurchaseManager>.Instance.IsInAppPurchasesEnabled && CheckLocalSavedTransactions()){
				ISN_Singleton<IOSInAppPurchaseManager>.instance.restorePurchases();
			}else{
				StoreDebug.Log("StoreIsNotLoadedError.");
			}
		}
		
		

		
		/// <summary>
		/// Each file is queued, and a file older than 7 days is also deleted and the search
		/// continues. For files a (old) and b (recent), both are queued, a is deleted, the loop
		/// stops at b and the method returns true.
		/// </summary>
		private bool CheckLocalSavedTransactions()
		{
			bool tf = false;
			ArrayList files = new ArrayList();
			VgFileIO.SearchFiles(".trans", ref files);
			foreach (string name in files) {
				
				string receipt = string.Empty;
				VgFileIO.Read(name, ref receipt);
				
				var tr = new LocalSaveTransactionIOS();
				tr.receipt = receipt;
				tr.fileName = name;
				
				localSavedTransactionConsumeList.Add(tr);
				tf = true;
				
				if( IsOver7Days( name ) ){
					VgFileIO.RemoveFile(name);
					tf = false;
				}
				
				if(tf) break;
			}
			return tf;
		}
		/// <summary>
		/// Every ".trans" file is queued, including files over 7 days old, which are deleted from
		/// disk after being queued; then sending starts.
		/// </summary>
		private void RetryLocalSavedTransactions(){
			ArrayList files = new ArrayList();
			VgFileIO.SearchFiles(".trans", ref files);
			foreach (string name in files) {
				
				string receipt = string.Empty;
				VgFileIO.Read(name, ref receipt);
				
				var tr = new LocalSaveTransactionIOS();
				tr.receipt = receipt;
				tr.fileName = name;
				
				localSavedTransactionConsumeList.Add(tr);
				if( IsOver7Days( name ) ){
					VgFileIO.RemoveFile(name);
				}
			}
			SaveReceiptIOS();
		}
		
		/// <summary>
		/// VGDサーバにレシートを送信
		/// </summary>
		private bool SaveReceiptIOS()
		{
			bool tf = false;
			// Returns whether a send was started; an empty queue returns false.
			if((localSavedTransactionConsumeList.Count > 0))
			{
				// The entry stays in the queue until OnReflectReceipt confirms it.
				currentTransaction = localSavedTransactionConsumeList[0] as LocalSaveTransactionIOS;
				RootController.root.networkController.SaveReceiptIOS2(currentTransaction.receipt, OnSaveReceipt);
				tf = true;
			}
			
			return tf;
		}
		
		private void OnSaveReceipt(string result)
		{
			// Only "rc_normal" continues to the reflect step; any other result ends the chain and
			// leaves the entry queued and its file on disk. The log line runs for every result.
			if(result.Equals("rc_normal")){
				RootController.root.networkController.ReflectReceipt(OnReflectReceipt);
			}
			StoreDebug.Log("OnSaveReceiptError:"+result);
		}
		
		private void OnReflectReceipt(string result)
		{
			// On success the entry and its file are removed and the restore and money callbacks
			// fire; on failure the entry stays at index 0.
			if(result.Equals("rc_normal")){
				if(currentTransaction != null){
					localSavedTransactionConsumeList.Remove(currentTransaction);
					VgFileIO.RemoveFile(currentTransaction.fileName);
					
					if(_onRestoreUnfinishedTransaction != null) _onRestoreUnfinishedTransaction(result);
				}
				if(StoreManager._onUpdateMoney != null) StoreManager._onUpdateMoney();
			}else{
				Debug.Log("ReflectError."+result);
			}
			
			
			

			currentTransaction = null;
			// Chains the next send; after a failed reflect the same head entry is sent again.
			if( localSavedTransactionConsumeList.Count > 0 )
				SaveReceiptIOS();
		}
		
		
		public override void SaveCurrentTransactionState()
		{
			if(purchaseResult != null){
				System.DateTime currentTime = System.DateTime.Now;
				long unixTime = StoreManager.GetUnixTime(currentTime);
				// The file name is the Unix time of DateTime.Now plus ".trans", for example
				// 12345.trans.
				var fileName = unixTime.ToString() + ".trans";
				
				currentTransaction = new LocalSaveTransactionIOS();
				currentTransaction.fileName = fileName;
				currentTransaction.receipt = purchaseResult.Receipt;
				
				VgFileIO.Write(fileName, purchaseResult.Receipt);
				
				// Clearing purchaseResult makes a second call with no new result do nothing.
				purchaseResult = null;
				
				localSavedTransactionConsumeList.Add(currentTransaction);
			}
		}
	}
}

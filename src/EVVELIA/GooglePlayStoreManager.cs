/*
 * Google Play implementation of StoreManager that takes a purchase from button press to server
 * credit and keeps a recoverable record on disk. Purchase tags each request with a fresh GUID
 * payload. OnPurchased accepts only tagged results, saves a Purchased .trans file and consumes the
 * item. OnConsumed marks the record Consumed and sends the receipt, OnSaveReceipt asks the server
 * to reflect it, and OnReflectReceipt deletes the record, calls the money callback and starts the
 * next saved record. RestoreUnfinishedTransaction feeds owned purchases and leftover .trans files
 * into the same chain. The in-flight record sits in a static field shared by all instances.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace EVVELIA
{
    //保存するGPトランザクションステート情報のデータ構造体
    public class LocalSaveTransactionGP
    {
        /// <summary>
        /// States are stored as enum name strings and compared with ToString, so renaming a member
        /// would leave existing files unmatched by SaveReceiptAndroid.
        /// </summary>
        public enum TransactionState
        {
            Purchased,
            Consumed
        }
        
        //Json形式でのGPレシート
        public string purchaseJson;
        
        //GPレシート署名  BASE64エンコード
        public string signature;
        
        //実際に保存するファイルのパス
        public string fileName;
        
        /// <summary>
        /// Holds a TransactionState name; SaveCurrentTransactionState writes it as the third line
        /// of the file.
        /// </summary>
        public string transactionStateStr;
        
        /// <summary>
        /// The SKU, written as the fourth line and passed to consume when a saved Purchased record
        /// is retried.
        /// </summary>
        public string productName;
    }
	/// <summary>
	/// Google play store manager.
	/// </summary>
	public class GooglePlayStoreManager : StoreManager
	{
        /// <summary>
        /// GUID payloads of purchases and consumes started by this instance; OnPurchased ignores
        /// results whose payload is not here.
        /// </summary>
        private Hashtable developerPayloadTable = new Hashtable();
        /// <summary>
        /// Owned purchases found by OnRetrieveProduct, dequeued one per successful consume;
        /// emptying the queue fires the restore callback.
        /// </summary>
        private System.Collections.Queue retrievedTransactionConsumeQueue = new System.Collections.Queue();
        /// <summary>
        /// Records waiting for a consume or for server registration, processed head first by
        /// SaveReceiptAndroid.
        /// </summary>
        private ArrayList localSavedTransactionConsumeList = new ArrayList();
        
        /// <summary>
        /// Product of the purchase in progress, kept so the already-owned branch of OnPurchased
        /// knows what to consume.
        /// </summary>
        private string currentPurchaseProduct = string.Empty;
        
        //現在DBに通信処理が発行されているトランザクションステートのデータ。
        private static LocalSaveTransactionGP _currentTransaction = null;

        /// <summary>
        /// Instance accessor over the static field, so a record set by one manager is seen by any
        /// later one.
        /// </summary>
        private LocalSaveTransactionGP currentTransaction
        {
            set{ 
                _currentTransaction = value;
            }
            get{ return _currentTransaction;}
        }
	    public GooglePlayStoreManager()
	    {
	        // _productIdList is static and shared, so products registered by an earlier manager
	        // are not registered again.
	        if (_productIdList == null) 
	        {
	            _productIdList = new List<string>();
	        }
	        
	        //Initialize
	        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnLoadStore;
	        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProduct;
	        AndroidInAppPurchaseManager.ActionProductPurchased -= OnPurchased;
	        AndroidInAppPurchaseManager.ActionProductConsumed -= OnConsumed;
	        
	        //Event
	        AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnLoadStore;
	        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProduct;
	        AndroidInAppPurchaseManager.ActionProductPurchased += OnPurchased;
	        AndroidInAppPurchaseManager.ActionProductConsumed += OnConsumed;
	        
	        // Crystal rows with platform "a" are registered with the billing plugin, each product
	        // id once.
	        foreach (staticdata.crystal crystalInfo in DATAPOOL.root.sd_crystal)
			{
				if (crystalInfo.platform.Equals("a"))
				{
	                StoreDebug.Log("addpid:" + crystalInfo.product_id);
					if(!_productIdList.Contains(crystalInfo.product_id))
					{
						_productIdList.Add( crystalInfo.product_id);
						SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct(crystalInfo.product_id);
					}
				}
	        }
			
			//起動時にストアをロードする
			SA_Singleton<AndroidInAppPurchaseManager>.instance.loadStore();
	    }
        
        /// <summary>
        /// Unsubscribes itself first so later setup events do not reach this manager, then passes
        /// the success flag to the screen's callback.
        /// </summary>
        private void OnLoadStore(BillingResult e)
        {
        	AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnLoadStore;
        	BillingResult result = e;
            
            if (_onLoadStore != null)
            {
                _onLoadStore(result.isSuccess);
            }
            
			StoreDebug.Log("isSuccess:" + result.isSuccess  + " isFailed:" + result.isFailure);
			StoreDebug.Log("Connection Responce OnLoadStore: " + result.response.ToString() + " " + result.message);
        }
        
		public override void Purchase(string product)
		{
			if(product != null)
			{
                currentPurchaseProduct = product;
                
				// A new GUID identifies each purchase request; OnPurchased removes it once the
				// result is accepted.
				string _developerPayload = System.Guid.NewGuid().ToString();
				developerPayloadTable.Add(_developerPayload, _developerPayload);
                SA_Singleton<AndroidInAppPurchaseManager>.instance.purchase(product, _developerPayload);
			}
		}
        
		public override string GetPrice(string product)
		{
            if (product != null)
            {
                var productTemplate = SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.GetProductDetails(product);
                if (productTemplate == null)
                {
                    // Returns the text "null" while product details are not loaded, and an empty
                    // string for a null product.
                    return "null";
                }
                return productTemplate.price;
            }
			
			return string.Empty;
		}
        
		public override void RestoreUnfinishedTransaction()
		{
            StoreDebug.Log("RestoreUnfinishedTransaction");
            
            // Without a restore callback nothing is retrieved, so neither owned purchases nor
            // saved .trans files are retried from here.
            if (_onRestoreUnfinishedTransaction != null)
            {
                SA_Singleton<AndroidInAppPurchaseManager>.instance.retrieveProducDetails();
            }
		}  
        
        
        //課金完了前に課金処理が中断した場合と、ローカルクリスタルが正常ではない場合にのみ処理される。
        private void OnRetrieveProduct(BillingResult e)
        {
            StoreDebug.Log("OnRetrieveProduct");
        	// Handles one retrieval per subscription.
        	AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProduct;
        	BillingResult result = e;
            
            if (result.isSuccess)
            {
                foreach (var transaction in SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.purchases)
                {
                    StoreDebug.Log(transaction.SKU);
                    retrievedTransactionConsumeQueue.Enqueue(transaction);
                }
            }
            else
            {
                StoreDebug.Log("retrievefailed.");
            }
            
            // Walks the whole queue, including entries left from earlier retrievals, registering
            // each payload and requesting a consume per SKU; OnConsumed removes one entry per
            // success.
            foreach (GooglePurchaseTemplate transaction in retrievedTransactionConsumeQueue)
            {
                string _developerPayload = transaction.developerPayload;
				developerPayloadTable.Add(_developerPayload, _developerPayload);
                SA_Singleton<AndroidInAppPurchaseManager>.instance.consume(transaction.SKU);
            }
            
            RetryLocalSavedTransactions();
            
            StoreDebug.Log("Connection Responce OnRetrieveProduct: " + result.response.ToString() + " " + result.message);
        }
        
        //保存されているトランザクションステートの情報をもとに、サーバーに再送信を試みる。
        private void RetryLocalSavedTransactions()
        {
            //保存先の.transファイル一覧を取得する
            ArrayList saveTransactionFileList = new ArrayList();
            VgFileIO.SearchFiles(".trans", ref saveTransactionFileList);
            
            //保存されているステートデータを取り出し、送信リストに追加する。
            foreach (string filename in saveTransactionFileList)
            {
                ArrayList fileLines = new ArrayList();
                VgFileIO.ReadLines(filename, ref fileLines);
                // A file holds four lines in the order json, signature, state, product; shorter
                // files are not loaded.
                if (fileLines.Count >= 4)
                {
                    LocalSaveTransactionGP savedData = new LocalSaveTransactionGP();
                    savedData.purchaseJson = fileLines[0] as string;
                    savedData.signature = fileLines[1] as string;
                    savedData.transactionStateStr = fileLines[2] as string;
                    savedData.productName = fileLines[3] as string;
                    savedData.fileName = filename;
                    localSavedTransactionConsumeList.Add(savedData);
                }
                //ローカル購入データがレシートの有効期限7日を超えているかを確認し、超えている場合は削除する
                if(StoreManager.IsOver7Days(filename))
                {
                    // The age check runs after reading, so an expired file with four lines is
                    // deleted from disk but its record still joins the list for this pass.
                    VgFileIO.RemoveFile(filename);
                }
            }
            
            SaveReceiptAndroid();
        }
	    
	    private bool SaveReceiptAndroid()
	    {
	        // Returns true only when a consume or a server request was started; an empty list or
	        // an unknown state starts nothing and returns false.
	        bool isConnecting = false;
            // The head entry becomes currentTransaction and stays at the head until
            // OnReflectReceipt removes it.
            if (localSavedTransactionConsumeList.Count > 0)
            {
                Debug.Log("DD; SaveReceiptAndroid  currentTransaction = " + currentTransaction);
                //処理リストの先頭の要素を取り出す。
                currentTransaction = localSavedTransactionConsumeList[0] as LocalSaveTransactionGP;
                
                //ステートが課金だけされている状態であったら、消費処理に進む。
                if (currentTransaction.transactionStateStr.Equals(LocalSaveTransactionGP.TransactionState.Purchased.ToString()))
                {
                    //課金済み　→　消費処理
                    SA_Singleton<AndroidInAppPurchaseManager>.instance.consume(currentTransaction.productName);
                    isConnecting = true;
                }
                //課金だけじゃなく消費まで済んでいる場合は、DBへの保存処理 OnConsumedに書かれた保存処理と一致している。
                else if(currentTransaction.transactionStateStr.Equals(LocalSaveTransactionGP.TransactionState.Consumed.ToString()))
                {
                    //消費済み　→　DBへの登録処理
		            RootController.root.networkController.SaveReceiptAndroid( currentTransaction.purchaseJson, currentTransaction.signature , OnSaveReceipt );
                    isConnecting = true;
                }
                //ローカル保存を削除する処理はDBへの登録処理が完了した後、OnReflectReceiptで行われる。
            }
	        return isConnecting;
	    }
		
		private void OnPurchased(BillingResult e)
		{
			BillingResult result = e;
			
			string sku = string.Empty;
			
            // A success counts only if its payload was added by Purchase or by a retrieval, which
            // filters out results this manager did not start.
            if (result.isSuccess && result.purchase != null && developerPayloadTable.Contains(result.purchase.developerPayload))
			{
                //アイテムの消費処理でサーバーに送信するデータ更新用のデータ構造体に、ここまでの処理で作られたDBに送信するべきものを登録する。
                currentTransaction = new LocalSaveTransactionGP();
                currentTransaction.purchaseJson = result.purchase.originalJson;
                currentTransaction.signature = result.purchase.signature;
                currentTransaction.transactionStateStr = LocalSaveTransactionGP.TransactionState.Purchased.ToString();
                
                //ローカル保存用のファイル名の設定
				string saveFilename = result.purchase.time + ".trans";
				
                //レシート処理の終了と判断できるデータを保存する。保存したレシートデータはOnReflectReceiptが呼ばれると削除される。
                currentTransaction.fileName = saveFilename;
                //処理リストに追加して保存
                currentTransaction.productName = result.purchase.SKU;
                // The file name is the purchase time plus .trans, which IsOver7Days later parses
                // as Unix seconds. The record is written as Purchased before consuming, so
                // SaveReceiptAndroid can retry an interrupted consume from the file.
                SaveCurrentTransactionState();
                
				developerPayloadTable.Remove(result.purchase.developerPayload);
				sku = result.purchase.SKU;
			}
            //アイテム所持済み
            else if (result.isFailure && result.response == 7)
            {
                // Response 7 means the item is already owned: the product remembered by Purchase
                // is consumed so it can be bought again, and the screen's cancel callback lowers
                // its mask.
                StoreDebug.Log("alreadyowned");
                sku = currentPurchaseProduct;
                StoreDebug.Log("currentPurchaseProduct = " + currentPurchaseProduct);
                
                if (_onPurchaseCancelEnd != null)
                {
                    _onPurchaseCancelEnd();
                }
            }
            else
            {
                if (_onPurchaseCancelEnd != null)
                {
                    _onPurchaseCancelEnd();
                }
            }
            
			
			// An empty sku, left by any other failure, consumes nothing.
			if (sku.Length > 0)
			{
				// try to consume purchase
				SA_Singleton<AndroidInAppPurchaseManager>.instance.consume(sku);
				StoreDebug.Log("p_done. " + sku);
			}
			else
			{
				StoreDebug.Log("p_failed.");
			}

			StoreDebug.Log("Connection Responce OnPurchased: " + result.response.ToString() + " " + result.message);
	
            currentPurchaseProduct = string.Empty;
		}
        
        private void OnConsumed(BillingResult e)
        {
            BillingResult result = e;

            if (result.isSuccess)
            {
                //ローカルストレージに保存されているトランザクションデータのステートを消費済み(Consumed)に更新して保存する。
                if (currentTransaction != null)
                {
                    // Marking the record Consumed before the server call lets a retry go straight
                    // to registration if the app stops here.
                    currentTransaction.transactionStateStr = LocalSaveTransactionGP.TransactionState.Consumed.ToString();
                    SaveCurrentTransactionState();
                }
                
                //DBの更新
                RootController.root.networkController.SaveReceiptAndroid( result.purchase.originalJson, result.purchase.signature , OnSaveReceipt );
                
                // Each success removes one queued retrieved purchase; when the last one goes, the
                // restore callback receives this SKU.
                if (retrievedTransactionConsumeQueue.Count > 0)
                {
                    retrievedTransactionConsumeQueue.Dequeue();
                    if (retrievedTransactionConsumeQueue.Count == 0 && _onRestoreUnfinishedTransaction != null)
                    {
                        _onRestoreUnfinishedTransaction(result.purchase.SKU);
                    }
                }
                StoreDebug.Log("c_done. " + result.purchase.SKU);
            }
            else
            {
                StoreDebug.Log("c_failed.");
            }
            StoreDebug.Log("Connection Responce OnConsumed: " + result.response.ToString() + " " + result.message);
        }
        
        //DBアップデート処理
        private void OnSaveReceipt( string result )
		{
			// On failure the .trans file stays on disk, so RetryLocalSavedTransactions can send it
			// again later.
			if( result.Equals("rc_normal") )
			{
                //反映処理
                RootController.root.networkController.ReflectReceipt( OnReflectReceipt );
			}
			else
			{
                //DBへの保存エラー　
                Debug.Log("SaveDBError." + result);
			}
		}
        
        //クリスタル更新処理
        private void OnReflectReceipt( string result )
        {
			// Only a reflected receipt deletes its record and its file.
			if( result.Equals("rc_normal") )
			{
                //レシート反映成功時
                if (currentTransaction != null)
                {
                    //ローカル保存を削除
                    localSavedTransactionConsumeList.Remove(currentTransaction);
                    VgFileIO.RemoveFile(currentTransaction.fileName);
                }
			}
			else
			{
                Debug.Log("ReflectError." + result);
			}
			
			// The money callback is static and runs whether or not reflection succeeded.
			if (_onUpdateMoney != null)
			{
				_onUpdateMoney();
			}
			
            currentTransaction = null;
            
            //処理が１つでも残っていたら次の処理を実行する。
            if (localSavedTransactionConsumeList.Count > 0)
            {
                // Continues with the next saved record, so only one server chain runs at a time.
                SaveReceiptAndroid();
            }
        }
        
        public override void InitializeOnShopChargeList()
        {

        }
        
        //ストアデータ情報取得処理
        public override void InitializeOnShopChargeListBackGround(Action<bool> listener)
        {
            // Reports success at once without loading anything.
            listener(true);
        }
        
        //現在のトランザクションデータを保存する処理
        public override void SaveCurrentTransactionState ()
        {
            if (currentTransaction != null)
            {
                // This order must match the reads in RetryLocalSavedTransactions.
                string[] saveData = new string[] {currentTransaction.purchaseJson, currentTransaction.signature, currentTransaction.transactionStateStr, currentTransaction.productName};
                VgFileIO.WriteLines(currentTransaction.fileName, saveData);
                // Each call appends the object to the list, even if it is already there.
                localSavedTransactionConsumeList.Add(currentTransaction);
            }
        }
	}
}

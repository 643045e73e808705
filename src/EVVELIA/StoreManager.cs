/*
 * Abstract store API used by the charge screens, together with the factory and the age check for
 * saved .trans records. Create always builds a GooglePlayStoreManager and attaches the screen's
 * callbacks. The money callback and the product id list are static, so the money callback from the
 * latest Create serves every manager. IsOver7Days and GetUnixTime together decide when a saved
 * record is too old to keep.
 */
namespace EVVELIA
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using UnityEngine;


    /// <summary>
    /// Store manager.
    /// </summary>
    public abstract class StoreManager
    {
        protected OnLoadStore _onLoadStore;
        
        protected OnRestoreUnfinishedTransaction _onRestoreUnfinishedTransaction;
        
        /// <summary>
        /// Static, so each Create overwrites it for all existing managers.
        /// </summary>
        protected static OnUpdateMoney _onUpdateMoney;
        
        protected OnPurchaseEnd _onPurchaseCancelEnd;
        
        /// <summary>
        /// Static; the first GooglePlayStoreManager creates it and later ones share it.
        /// </summary>
        protected static List<string> _productIdList;
        
        /// <summary>
        /// On load store.
        /// </summary>
        public abstract void InitializeOnShopChargeList();
        
        /// <summary>
        /// Initializes the on shop charge list back ground.
        /// </summary>
        public abstract void InitializeOnShopChargeListBackGround(Action<bool> listener);
        
        /// <summary>
        /// Purchase the specified product.
        /// </summary>
        /// <param name='product'>
        /// Product.
        /// </param>
        public abstract void Purchase(string product);
        
        /// <summary>
        /// Gets the price.
        /// </summary>
        /// <returns>
        /// The price.
        /// </returns>
        /// <param name='product'>
        /// Product.
        /// </param>
        public abstract string GetPrice(string product);
        
        /// <summary>
        /// Restores the unfinished transaction.
        /// </summary>
        public abstract void RestoreUnfinishedTransaction();
        
        //現在のトランザクションデータを保存する処理
        public abstract void SaveCurrentTransactionState();
        
        
        public static StoreManager Create(OnLoadStore onloadStore,OnRestoreUnfinishedTransaction onRestoreUnfinishedTransaction,OnUpdateMoney onUpdateMoney ,OnPurchaseEnd onPurchaseCancelEnd = null)
        {
            StoreManager storeManager = null;
            
            // Plugin setup starts inside the constructor, before the callbacks below are assigned.
            storeManager = new GooglePlayStoreManager();
            
            if (storeManager != null)
            {
                storeManager._onLoadStore = onloadStore;
                storeManager._onRestoreUnfinishedTransaction = onRestoreUnfinishedTransaction;
                _onUpdateMoney = onUpdateMoney;
                storeManager._onPurchaseCancelEnd = onPurchaseCancelEnd;
            }
            
            //デバック時、実際に保存されたトランザクションファイルをログに出力する
            if (Debug.isDebugBuild)
            {
                // In debug builds, logs every saved .trans file.
                ArrayList searchedFiles = new ArrayList();
                VgFileIO.SearchFiles(".trans", ref searchedFiles);
                StoreDebug.Log("Search Transaction Files");
                foreach (string file in searchedFiles)
                {
                    StoreDebug.Log(file);
                }
            }

            return storeManager;
        }
        
        //ローカルデータがレシート検証の可能日数を超えているかの確認
        public static bool IsOver7Days(string transactionFile)
        {
            bool over = false;
            string fileName = System.IO.Path.GetFileNameWithoutExtension(transactionFile);
            long longTime = 0;
            
            // A file name that is not a whole number gives false, so that file is kept.
            if (long.TryParse(fileName, out longTime))
            {
                DateTime now = DateTime.Now;
                //Unix時間の起算時刻から秒数を求める
                long nowTime = GetUnixTime(now);
                //現在時刻との差の取得
                long timeDifference = nowTime - longTime;
                //7日分の秒数
                long attachtime = 604800L;
                // The threshold is 604800 seconds, 7 × 24 × 3600; for a file named 1000.trans
                // checked at Unix time 605800, the difference equals the threshold and the record
                // counts as expired.
                if (timeDifference >= attachtime)
                {
                    over = true;
                }
                StoreDebug.Log("IsOver7Days days:" + (timeDifference / 86400) + " isOver:" + over);
            }
            
            return over;
        }
        
        public static long GetUnixTime(System.DateTime targetTime)
        {
            // Converts to UTC before subtracting; DateTime subtraction ignores Kind, so the
            // epoch's unspecified kind does not shift the result.
            targetTime = targetTime.ToUniversalTime();
            return (long)(targetTime - UNIX_EPOCH).TotalSeconds;
        }
        public static readonly System.DateTime UNIX_EPOCH = new System.DateTime( 1970, 1, 1, 0, 0, 0, 0 ) ;
    }
}

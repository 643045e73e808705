/*
 * Fetches single-asset bundles from the on-demand CDN through VGDownloader.Instance.LoadRequest.
 * Each URL is built from a type-category letter and a name, and bundles that load successfully are
 * cached in alreadyLoaded_ under the full URL, so repeat requests skip the download. Loaders pass
 * back a Func that reads the bundle's mainAsset when invoked. PurgeAssetBundle unloads bundles by
 * URL substring. PurgeAssetBundles unloads the rest of the cache but can keep bundles for
 * characters in the current decks, rebuilding that list of ids when
 * DataCharacter.root.isUpdateFormation is set.
 */
namespace EVVELIA {
	using UnityEngine;
	using System;
	using System.IO;
	using System.Collections.Generic;

	public class VGAssetBundleOnDemandLoader {

		/// <summary>
		/// Types are compared exactly, so a Texture2D gives "D" but a RenderTexture gives "U"
		/// rather than "T".
		/// </summary>
		public static string MakeCategoryTypeName(Type t)
		{
			if( t == typeof(GameObject) ) return "G";
			if( t == typeof(Material) ) return "M";
			if( t == typeof(Texture2D) ) return "D";
			if( t == typeof(Texture) ) return "T";
			if( t == typeof(AudioClip) ) return "A";
			if( t == typeof(Transform) ) return "F";
			if( t == typeof(TextAsset) ) return "B";
			if( t == typeof(Shader) )	return "S";
			return "U";
		}

		public static string MakeCategoryTypeName(UnityEngine.Object o)
		{
			Type t = o.GetType();
			return MakeCategoryTypeName( t );
		}

		private static string cdn_;
		private static string cdn_ondemand;
		private static string CDNBatch{
			get{
				if( cdn_ == null ){
					DownloadManager dm = VGDownloader.DownloadManager;
					cdn_ = dm.CDNUrl;
				}
				return cdn_;
			}
		}
		/// <summary>
		/// Read once from VGDownloader.DownloadManager on first use and kept for the rest of the
		/// process.
		/// </summary>
		private static string CDNOnDemand{
			get{
				if (cdn_ondemand == null) {
					DownloadManager dm = VGDownloader.DownloadManager;
					cdn_ondemand = dm.CDNUrlOnDemand;
				}
				return cdn_ondemand;
			}
		}

		public static readonly string pathFormatCat = "{0}{1}.{2}.Android.unity3d";
		/// <summary>
		/// For example, base "B/", name "chara_10" and category "D" give
		/// "B/chara_10.D.Android.unity3d".
		/// </summary>
		private static string Path(string cat, string name)
		{
			return string.Format(pathFormatCat, CDNOnDemand, name, cat );
		}

		/// <summary>
		/// Keyed by the full URL from Path, so the same name in two categories makes two entries.
		/// </summary>
		private static Dictionary< string, AssetBundle > alreadyLoaded_ = new Dictionary<string, AssetBundle>();
		private static Dictionary< string, Texture2D>	 TextureCache = new Dictionary< string, Texture2D>();
		/// <summary>
		/// Holds "battle_chara_S" + gra_id strings that PurgeAssetBundles spares; it is filled by
		/// that method.
		/// </summary>
		private static List<string> useids = new List<string>();

		public static void GetLWFLoader( string filename, System.Action< Func<byte[]> > loadCallback ) {

			AssetBundle ab;
			string url = Path( VGAssetBundleOnDemandLoader.MakeCategoryTypeName( typeof(TextAsset) ), filename );

			alreadyLoaded_.TryGetValue( url, out ab );
			// The UnityEngine.Object bool conversion is false for a null or destroyed bundle, so
			// such an entry leads to a fresh download.
			if( ab ) {
				loadCallback(() => {
					TextAsset asset = ab.mainAsset as TextAsset;
					return asset.bytes;
				});
			} else {
				// A failed load passes null; nothing is cached, and the caller's Func returns
				// null.
				VGDownloader.Instance.LoadRequest(url,(ab_)=>{
					if(ab_!= null){
						alreadyLoaded_[url] = ab_;
						loadCallback(() => {
							TextAsset asset = ab_.mainAsset as TextAsset;
							return asset.bytes;
						});
					}else{
						loadCallback(() => {
							return null;
						});
					}
				});
			}
		}

		public static void GetTextureLoader( string filename, System.Action< Func<Texture2D> > loadCallback ) 
		{
			AssetBundle abready;
			string downloadpath = Path( VGAssetBundleOnDemandLoader.MakeCategoryTypeName( typeof(Texture2D) ), filename );
			alreadyLoaded_.TryGetValue( downloadpath, out abready );
			// A cached bundle is reused only if its mainAsset is still present.
			if( abready != null && abready.mainAsset!=null) {
				loadCallback( () => {
					return abready.mainAsset as Texture2D;
				});
			} else {
				VGDownloader.Instance.LoadRequest(downloadpath,(ab)=>{
					if(ab!= null && ab.mainAsset!=null){
						alreadyLoaded_[downloadpath] = ab;
						loadCallback(() => {
							return ab.mainAsset as Texture2D;
						});
					}else{
						// Fallback images: a name starting with "chara_" gets dummy_chara_mask if
						// it contains "_mask", otherwise dummy_chara; a name containing
						// "battle_chara_S" gets dummy_battle_chara; anything else gets nullimage.
						// So "chara_12_mask" gives the mask dummy.
						loadCallback(() => {
							if (filename.IndexOf("chara_") == 0) {
								if (filename.Contains("_mask")) {
									return (Texture2D)Resources.Load("gimmic_icon/dummy_chara_mask", typeof(Texture2D));
								}
								return (Texture2D)Resources.Load("gimmic_icon/dummy_chara", typeof(Texture2D));
							}
							if (filename.Contains("battle_chara_S")) {
								return (Texture2D)Resources.Load("gimmic_icon/dummy_battle_chara", typeof(Texture2D));
							}
							return (Texture2D)Resources.Load("gimmic_icon/nullimage", typeof(Texture2D));
						});
					}
				});
			}
		}

		public static void GetPrefabLoader( string filename, System.Action< Func<GameObject> > loadCallback ) 
		{
			AssetBundle ab;
			string url = Path( VGAssetBundleOnDemandLoader.MakeCategoryTypeName( typeof(GameObject) ), filename );
			alreadyLoaded_.TryGetValue( url, out ab );
			if( ab ) {
				loadCallback( () => {
					return ab.mainAsset as GameObject;
				});
			} else {
				VGDownloader.Instance.LoadRequest(url,(ab_)=>{
					if(ab_!= null){
						alreadyLoaded_[url] = ab_;
						loadCallback( () => {
							return ab_.mainAsset as GameObject;
						});
					}else{
						loadCallback( () => {
							return null;
						});
					}
				});
			}
		}

		/// <summary>
		/// Passes the bundle itself to the callback, or null when the load fails.
		/// </summary>
		public static void GetAssetBundleLoader( string filename, Type objectType, System.Action< AssetBundle > loadedCallback )
		{
			string url = Path( VGAssetBundleOnDemandLoader.MakeCategoryTypeName( objectType ), filename );

			AssetBundle ab;
			alreadyLoaded_.TryGetValue( url, out ab );
			if( ab ) {
				loadedCallback( ab );
			} else {
				VGDownloader.Instance.LoadRequest(url,(ab_)=>{
					if(ab_!= null){
						alreadyLoaded_[url] = ab_;
					}
					loadedCallback(ab_);
				});
			}
		}

		public static void CancelLoadRequest()
		{
			VGDownloader.Instance.CancelRequest ();
		}
		/// <summary>
		/// A null argument purges every bundle; otherwise any URL containing the substring is
		/// purged. Keys are collected first because a Dictionary cannot be changed while it is
		/// being enumerated.
		/// </summary>
		public static void PurgeAssetBundle(string like)
		{
			Debug.Log ("PurgeAssetBundle:" + like);
			if (like == null) {
				foreach(KeyValuePair<string, AssetBundle> item in alreadyLoaded_) {
					item.Value.Unload(true);
				}
				alreadyLoaded_ = new Dictionary<string, AssetBundle>();
			} else {
				List<string> keys = new List<string>();
				foreach(KeyValuePair<string, AssetBundle> item in alreadyLoaded_) {
					if( item.Key.IndexOf(like) != -1){
						item.Value.Unload(true);
						keys.Add( item.Key );
					}
				}
				foreach(string key in keys) {
					Debug.Log ("PurgeAssetBundle:" + key);
					alreadyLoaded_.Remove(key);
				}
			}
		}
		/// <summary>
		/// Matching is by substring, so "battle_chara_S1" also matches a URL for
		/// "battle_chara_S12".
		/// </summary>
		public static bool CheckUsed(string key)
		{
			if(useids == null) return false;
			if(useids.Count==0) return false;
			for (int i=0; i<useids.Count; i++) {
				if(key.Contains(useids[i])){
					return true;
				}
			}
			return false;
		}
		public static void PurgeAssetBundles(bool keepuseicons=true)
		{
			// Rebuilds useids only when the flag is set, then clears the flag, so later calls
			// reuse the list.
			if (DataCharacter.root.isUpdateFormation) {
				useids = new List<string>();
				List<int> id = new List<int>();
				deck_t[] deck = DATAPOOL.root.deck;
				if(deck!=null){
					for(int i=0;i<deck.Length;i++){
						if(deck[i].deck==null) continue;
						for(int j=0;j<deck[i].deck.Length;j++) {
							// Only positive ids are taken, and an id found in several decks is
							// added once.
							if(deck[i].deck[j] > 0 && !id.Contains(deck[i].deck[j])) {
								id.Add(deck[i].deck[j]);
							}
						}
					}
				}
				deck_t[] adeck = DATAPOOL.root.arenadeck;
				if(adeck!=null){
					for(int i=0;i<adeck.Length;i++){
						if(adeck[i].deck==null) continue;
						for(int j=0;j<adeck[i].deck.Length;j++) {
							if(adeck[i].deck[j] > 0 && !id.Contains(adeck[i].deck[j])) {
								id.Add(adeck[i].deck[j]);
							}
						}
					}
				}
				for(int i=0;i<id.Count;i++){
					staticdata.chara cdata = dd_DataPool.root.GetSDCharaDataToCharaID( id[i] );
					// Ids with no character data are skipped.
					if(cdata!=null) useids.Add( "battle_chara_S" + cdata.gra_id );
				}
				id = null;
				DataCharacter.root.isUpdateFormation = false;
			}
			List<string> keys = new List<string>();
			foreach(KeyValuePair<string, AssetBundle> item in alreadyLoaded_) {
				if(keepuseicons && CheckUsed( item.Key)){
					continue;
				}
				// Unload(false) frees the bundle but leaves objects already loaded from it alive.
				// Calling with keepuseicons false purges every entry.
				item.Value.Unload(false);
				keys.Add( item.Key );
			}
			foreach(string key in keys) {
				alreadyLoaded_.Remove(key);
			}
		}
		/// <summary>
		/// Returns true while useids is empty, for example before the first rebuild or when no deck
		/// character had data.
		/// </summary>
		public static bool CheckNeedUpdateUsedIds()
		{
			if(useids == null) return true;
			if(useids.Count==0) return true;
			return false;
		}

	}
}

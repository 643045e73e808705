/*
 * Fills one shop charge button. SetChargeData shows the name, crystal and bonus counts, the icon
 * and the sale markers; UpdateMoney shows the price from a StoreManager; and SetBanner replaces
 * the crystal layout with a banner image loaded on demand.
 */
using UnityEngine;
using EVVELIA;

namespace EVVELIA
{
	public class ButtonCharge : MonoBehaviour {
		public GameObject _gocrystal;
		public UILabel _labelname;
		public dd_Number _numcrystal;
		public UILabel _labelmoney;

		public UILabel _labelcharge;
		public dd_Number _numcharge;
		
		public UILabel _labelfree;
		public dd_Number _numfree;
		
		public UITexture _texicon;
		
		public GameObject _gotimesale;
		public GameObject _goonetime;
		
		public GameObject _goimage;
		public UITexture _texbanner;
		
		
		public void SetChargeData(charge_t data)
		{
			_goimage.SetActive(false);
			_labelname.text = data.data.name;
			
			// A rate_cost of 1 shows "Crystal:", while 2 or more shows "Crystals:".
			if(data.data.rate_cost > 1){
				_labelcharge.text = "Crystals:";
			}else{
				_labelcharge.text = "Crystal:";
			}
			_numcharge.UpdateNumber(data.data.rate_cost.ToString(), dd_Number.NumberColor.CHARGE_YELLOW);
			_numcharge.UpdateDepth(15);
			
			_labelfree.text = "Bonus:";
			_numfree.UpdateNumber(data.data.rate_free.ToString(), dd_Number.NumberColor.CHARGE_RED);
			_numfree.UpdateDepth(15);
			
			Texture2D tex = VGDownloader.DownloadManager.GetTextureLoader()( data.data.gra_id, "icon");
			// When no icon loads, item 1's icon is used; if that also fails, the icon texture is
			// set to null.
			if(tex == null){
				var defItem = dd_DataPool.root.GetSDItemData(1);
				if(defItem != null){
					tex = VGDownloader.DownloadManager.GetTextureLoader()( defItem.gra_id, "icon");
				}
			}
			
			_texicon.mainTexture = tex;
			
			// A sale value of 1 turns both markers on; other values leave them in their current
			// state.
			if(data.data.sale == 1){
				_gotimesale.SetActive(true);
				_goonetime.SetActive(true);
			}
		}
		
		public void UpdateMoney(string product_id, StoreManager storeManager)
		{
			_labelmoney.text = storeManager.GetPrice(product_id);
		}
		
		public void SetBanner()
		{
			_gocrystal.SetActive(false);
			_goimage.SetActive(true);
			VGAssetBundleOnDemandLoader.GetTextureLoader("button_shop_offer_wall",
			delegate(System.Func<Texture2D> texture) {
				// When the loader returns null, the banner keeps its current texture.
				if(texture == null) return;
				_texbanner.mainTexture = texture();
			});
		}
	}
}

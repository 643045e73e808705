// Stand-in for the Android Native plug-in's AndroidInventory: the products the store loaded and the purchases not yet
// consumed.
using System.Collections.Generic;

public class AndroidInventory
{
	public readonly List<GoogleProductTemplate> products = new List<GoogleProductTemplate>();
	public readonly List<GooglePurchaseTemplate> purchases = new List<GooglePurchaseTemplate>();

	public GoogleProductTemplate GetProductDetails(string SKU)
	{
		return products.Find(p => p.SKU == SKU);
	}
}

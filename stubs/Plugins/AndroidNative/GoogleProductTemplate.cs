// Stand-in for the Android Native plug-in's GoogleProductTemplate: the store details of one product.
public class GoogleProductTemplate
{
	public string SKU;
	// The store stand-in has no price list, so the price is empty.
	public string price = string.Empty;
}

// Stand-in for the iOS Native plug-in's IOSProductTemplate: the App Store details of one product.
public class IOSProductTemplate
{
	public string Id;
	// The store stand-in has no price list, so the price is empty.
	public string LocalizedPrice = string.Empty;
}

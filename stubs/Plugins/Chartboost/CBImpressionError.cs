// Stand-in for the Chartboost SDK's CBImpressionError: why an ad could not be loaded.
namespace ChartboostSDK
{
	public enum CBImpressionError
	{
		NoAdFound
	}
}

using EVVELIA;
using Xunit;

public class PluginTests
{
	[Fact]
	public void AnUnfinishedPurchaseFileExpiresAfterSevenDays()
	{
		// The file is named after the purchase time; Google keeps a receipt checkable for seven days.
		long now = StoreManager.GetUnixTime(System.DateTime.Now);
		Assert.True(StoreManager.IsOver7Days("/data/" + (now - 7 * 86400) + ".trans"));
		Assert.False(StoreManager.IsOver7Days("/data/" + (now - 7 * 86400 + 60) + ".trans"));
		Assert.False(StoreManager.IsOver7Days("/data/receipt.trans"));
	}
}

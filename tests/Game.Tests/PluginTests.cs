using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using EVVELIA;
using UnityEngine;
using Xunit;

public class PluginTests
{
	[Fact]
	public void VgFileIOCompressesATextAndReadsItBack()
	{
		EngineLoop.Reset();
		string text = string.Concat(Enumerable.Repeat("{\"ID\":11,\"name\":\"slime\",\"def_hp\":300},", 500));

		Assert.True(VgFileIO.WriteCompressFile(text, "plugin_test.cache"));

		string storage = (string)typeof(VgFileIO).GetField("STORAGE_PATH", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		long size = new FileInfo(storage + "plugin_test.cache").Length;
		// The text is written as UTF-16, two bytes a character; LZMA must bring it well under a tenth of that.
		Assert.True(size < text.Length * 2 / 10, "compressed file is " + size + " bytes");
		Assert.Equal(text, VgFileIO.DecompressFile("plugin_test.cache"));
		VgFileIO.RemoveFile("plugin_test.cache");
	}

	[Fact]
	public void GooglePlayPurchaseEndsUnpaid()
	{
		EngineLoop.Reset();
		staticdata.crystal product = new staticdata.crystal();
		product.platform = "a";
		product.product_id = "crystal_pack_1";
		DATAPOOL.root.sd_crystal = new staticdata.crystal[] { product };
		bool loaded = false, cancelled = false, paid = false;
		StoreManager store = StoreManager.Create(ok => loaded = ok, null, () => paid = true, () => cancelled = true);
		Assert.True(EngineLoop.RunUntil(() => loaded, 10));

		store.Purchase("crystal_pack_1");

		Assert.True(EngineLoop.RunUntil(() => cancelled, 10));
		EngineLoop.RunFrames(3);
		Assert.False(paid);
		ArrayList transactions = new ArrayList();
		VgFileIO.SearchFiles(".trans", ref transactions);
		Assert.Empty(transactions);
	}

	[Fact]
	public void AnUnfinishedPurchaseFileExpiresAfterSevenDays()
	{
		// The file is named after the purchase time; Google keeps a receipt checkable for seven days.
		long now = StoreManager.GetUnixTime(System.DateTime.Now);
		Assert.True(StoreManager.IsOver7Days("/data/" + (now - 7 * 86400) + ".trans"));
		Assert.False(StoreManager.IsOver7Days("/data/" + (now - 7 * 86400 + 60) + ".trans"));
		Assert.False(StoreManager.IsOver7Days("/data/receipt.trans"));
	}

	[Fact]
	public void EventPlayerPlaysAnLwfSceneToItsFinish()
	{
		EngineLoop.Reset();
		List<string> heard = new List<string>();
		dd_EventPlayer player = new dd_EventPlayer();

		player.Initialize(new GameObject("panel"), "victory", heard.Add);
		Assert.True(EngineLoop.RunUntil(() => heard.Contains("FINISH"), 10));

		player.Play(heard.Add, "_play", new string[] { "finish" }, new bool[] { false });
		EngineLoop.RunFrames(1);
		Assert.DoesNotContain("finish", heard);
		Assert.True(EngineLoop.RunUntil(() => heard.Contains("finish"), 120));
	}
}

using System;
using Xunit;

public class JsonRpcTests
{
	const string Keyed = "\"sd_chara\":[{\"ID\":11,\"def_hp\":300},{\"ID\":12,\"def_hp\":250}]," +
		"\"sd_enemy\":[{\"ID\":501}],\"sd_item\":[{\"ID\":1001,\"gra_id\":\"potion\"}],\"sd_weapon\":[{\"ID\":2001}]," +
		"\"sd_buff\":[{\"ID\":1}],\"sd_itemmix\":[{\"ID\":1}],\"sd_buffResistance\":[{\"ID\":1}]";

	[Fact]
	public void LoadStaticDataFillsTablesAndKeyedMaps()
	{
		jsonrpc_client.loadStaticData("{\"result\":{\"dataver\":\"42\"," + Keyed +
			",\"sd_result_code\":[{\"ID\":\"rc_normal\"},{\"ID\":\"rc_maintenance\"}]}}");

		Assert.Equal("42", DATAPOOL.root.dataver);
		Assert.Equal(2, DATAPOOL.root.sd_chara.Length);
		Assert.Equal(250, DATAPOOL.root.sd_chara[12].def_hp);
		Assert.Equal("potion", DATAPOOL.root.sd_item[1001].gra_id);
		Assert.Equal(2, DATAPOOL.root.sd_result_code.Length);
		Assert.Null(DATAPOOL.root.sd_gacha);
	}

	[Fact]
	public void LoadStaticDataWithoutAKeyedTableThrows()
	{
		// NetworkController.GetStaticData deletes a cache that fails here and downloads the data again.
		Assert.ThrowsAny<Exception>(() => jsonrpc_client.loadStaticData("{\"result\":{\"dataver\":\"1\",\"sd_chara\":[]}}"));
	}
}

using System.Linq;
using System.Reflection;
using EVVELIA;
using GameServerStandIn;
using UnityEngine;
using Xunit;

// The header's sort moves a list's cells to their new places; show lists a screen's buttons in the tree's order, so the
// session tests see each cell's sorted value but not where it stands.
public class ListScreenTests
{
	[Fact]
	public void CharacterListSortMovesTheCellsAndEachKeepsItsCharacter()
	{
		GameServer server = GameServer.Start(ServerTests.FreePort(), ServerTests.Seed);
		try {
			NetworkController nc = ServerTests.Scene(server.RpcUrl);
			ServerTests.Call(nc.GetUserData);
			ServerTests.Call(nc.GetStaticData);
			new GameObject("ScreenController").AddComponent<ScreenController>();
			typeof(RootController).GetField("root_", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			dd_DataCommon.root._sortID = MainStatus.SORT.GET;

			GameObject go = (GameObject)Object.Instantiate(Resources.Load<GameObject>("screen/character_list_screen"));
			CharacterListScreen screen = go.GetComponent<CharacterListScreen>();
			screen.InitializeScreen();
			screen.CreateScreen();

			Transform grid = screen._parentList.transform;
			Transform[] cells = Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i)).ToArray();
			// The characters' ids in the order their cells stand, row by row.
			string Order() => string.Join(",", cells.OrderBy(t => -Mathf.Round(t.localPosition.y)).ThenBy(t => t.localPosition.x)
				.Select(t => t.GetComponent<dd_Character>().GetCharaData().id));
			// Acquisition order puts the newest first; the HP sort the strongest.
			Assert.Equal("5,4,3,2,1", Order());
			dd_DataCommon.root._sortID = MainStatus.SORT.HP;
			screen.OnReleaseSortDialgChara(null, "setscreen");
			Assert.Equal("1,4,5,3,2", Order());
			Assert.Equal(new[] { "item_000", "item_001", "item_002", "item_003", "item_004" }, cells.Select(t => t.name));
		} finally {
			server.Stop();
		}
	}
}

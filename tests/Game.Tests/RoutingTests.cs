using System;
using System.Reflection;
using EVVELIA;
using statickvm;
using UnityEngine;
using Xunit;

public class RoutingTests
{
	[Fact]
	public void EveryScreenNameResolvesToItsEntry()
	{
		foreach (SCREEN_ID id in Enum.GetValues(typeof(SCREEN_ID)))
		{
			Assert.Equal(id, dd_DataMoveScreen.GetScreenID(id.ToString()));
			Assert.Equal(id, ScreenInvoke.IDMAP[id].enum_id);
		}
		// A battle prefab name the button controller knows, and the sort buttons of a list.
		Assert.Equal("screen_quest_battle", ScreenInvoke.IDMAP[dd_DataMoveScreen.GetScreenID("MAZE_SCREEN")].prefab_name);
		Assert.Equal(4, ScreenInvoke.IDMAP[dd_DataMoveScreen.GetScreenID("WEAPON_LIST_SCREEN")].top_right_type);
	}

	[Fact]
	public void UnknownScreenNameResolvesToNoScreen()
	{
		// A server error whose moveScreen names no screen leaves the player where he is.
		Assert.Equal(SCREEN_ID.SCREEN_NULL, dd_DataMoveScreen.GetScreenID("CHARGE_SELECT_DIALOG"));
		Assert.False(ScreenInvoke.IDMAP[SCREEN_ID.SCREEN_NULL].use_wipe);
	}

	[Fact]
	public void EscapeDialogFillsTheCrystalPriceIntoItsText()
	{
		EngineLoop.Reset();
		LocalStore.useSE = false;
		GameObject controller = new GameObject("DialogController");
		DialogController dialogs = controller.AddComponent<DialogController>();
		dialogs._dialogBg = new GameObject("bg");
		new GameObject("SoundController").AddComponent<SoundController>();
		typeof(RootController).GetField("root_", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		DATAPOOL.root.pc = new pc { real_money_point = 12 };

		GameObject go = new GameObject("DUNGEON_ESCAPE_DIALOG:0");
		new GameObject("Anchor").transform.parent = go.transform;
		DialogDungeonEscape dialog = go.AddComponent<DialogDungeonEscape>();
		dialog._labelTitle = new GameObject("Title").AddComponent<UILabel>();
		dialog._labelText = new GameObject("Text").AddComponent<UILabel>();
		dialog._numCrystal = new GameObject("Crystal").AddComponent<dd_Number>();
		dialog._numCrystal.numBase = new GameObject("glyph");
		dialog._numCrystal.numBase.AddComponent<UISprite>();

		dialog.CreateScreen(0, null, null);

		Assert.Equal("Escape", dialog._labelTitle.text);
		Assert.Equal("Use 5 crystals to escape?", dialog._labelText.text);
	}

	[Fact]
	public void PlaceholdersAreReplacedWherePresent()
	{
		ReplaceTable[] table = { new ReplaceTable("$ORB_NUM$", "30"), new ReplaceTable("$ITEM_NAME$", "Potion") };

		Assert.Equal("Exchange 30 orbs for Potion?",
			ReplaceTable.Apply(CDialogData.IDMAP[CDIALOG_ID.EXCHANGE_CONFIRM].message_eng, table));
		Assert.Equal("Exchange", ReplaceTable.Apply(CDialogData.IDMAP[CDIALOG_ID.EXCHANGE_CONFIRM].title_eng, table));
	}

	static void SetCharacterData()
	{
		DATAPOOL.root.sd_chara = new kvm_chara { { 11, new staticdata.chara {
			ID = 11, max_lvlimit = 11, def_hp = 100, max_hp = 200, def_spd = 10, max_spd = 20,
			def_atk = 50, max_atk = 150, def_def = 30, max_def = 40 } } };
		DATAPOOL.root.sd_charatype = new[] { new staticdata.charatype {
			ID = 2, correction_hp = 1100, correction_spd = 1000, correction_atk = 1000, correction_def = 1000 } };
	}

	[Fact]
	public void CharacterStatsFollowLevelTypeAndRunes()
	{
		SetCharacterData();
		chara_t chara = new chara_t { chara_id = 11, level = 6, type = 2, m_hp = 7, m_spd = 1, m_atk = 2, m_def = 3 };

		// hp, spd, atk, def: halfway from def_* to max_*, hp corrected by 1100/1000.
		Assert.Equal(new[] { 165, 15, 100, 35 }, DataCharacter.root.CalcBaseParams(chara));
		Assert.Equal(new[] { 172, 16, 102, 38 }, DataCharacter.root.CalcParamsWithRune(chara, -1, -1));
		Assert.Equal(new[] { 110, 10, 50, 30 }, DataCharacter.root.CalcBaseParams(chara, 1));
		Assert.Equal(new[] { 227, 21, 152, 43 }, DataCharacter.root.CalcParamsWithRune(chara, 11, -1));
	}
}

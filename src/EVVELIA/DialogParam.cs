/*
 * Maps each dialog id to how it is opened. IDMAP is built once, as a static dictionary filled
 * through the constructor, which stores the id, prefab name and backdrop alpha and always sets
 * load_from_resource to true. Most entries share BG_ALPHA, and two use 0.0. For example,
 * OPTION_SETTING_DIALOG maps to prefab "DialogOptionSetting", matching the DialogOptionSetting
 * class, with alpha 0.5. Anything reading the table gets null for DIALOG_NULL and must handle that
 * before touching the fields.
 */
using System.Collections.Generic;

namespace EVVELIA
{
	/// <summary>
	/// How each dialog is opened: its prefab (named after its script) and the alpha of the dark
	/// backdrop behind it. DIALOG_NULL has no entry value, so DialogController reports it.
	/// </summary>
	public class DialogParam
	{
		/// <summary>
		/// Repeats the dictionary key. Every entry in IDMAP passes the same id to the constructor
		/// as it uses for its key, so an entry can be identified from the value alone.
		/// </summary>
		public DIALOG_ID	enum_id;
		/// <summary>
		/// Looked up by this exact string, not derived from the id. Several names differ from their
		/// id's wording: OPEN_BUIDLING_BY_STORY_DIALOG uses "DialogBuildingLockByStory", and
		/// BREAKTHROUGH_BONUS_DIALOG uses "breakthroughDialog". Renaming a prefab therefore means
		/// editing its entry here.
		/// </summary>
		public string		prefab_name;
		/// <summary>
		/// The constructor has no parameter for this and sets it true. Every entry in the table is
		/// therefore true unless other code changes the public field afterwards.
		/// </summary>
		public bool			load_from_resource;
		/// <summary>
		/// The values used in the table are BG_ALPHA (0.5) and 0.0. The two 0.0 entries are the
		/// prologue plea and the scenario player, which draw their own mask.
		/// </summary>
		public float		bg_alpha;

		/// <summary>
		/// The shared backdrop alpha. Changing it changes every entry except the two that pass 0.0
		/// directly.
		/// </summary>
		const float BG_ALPHA = 0.5f;

		/// <summary>
		/// Stores each argument as given, with no checks. A null or empty prefab name, or an alpha
		/// outside 0 to 1, passes straight into the table.
		/// </summary>
		public DialogParam( DIALOG_ID id, string prefab, float alpha )
		{
			enum_id = id;
			prefab_name = prefab;
			// Always true. This is the only place the constructor sets the flag.
			load_from_resource = true;
			bg_alpha = alpha;
		}

		/// <summary>
		/// The collection initializer runs when the class is first used. A duplicate key would
		/// throw ArgumentException there, surfacing as a TypeInitializationException on first
		/// access to DialogParam. A DIALOG_ID with no entry makes the indexer throw
		/// KeyNotFoundException, while DIALOG_NULL returns null because it is present with a null
		/// value. A new dialog therefore needs both its enum value and a line here.
		/// </summary>
		public static Dictionary<DIALOG_ID, DialogParam> IDMAP = new Dictionary<DIALOG_ID, DialogParam>()
		{
			{ DIALOG_ID.DIALOG_NULL, null },
			{ DIALOG_ID.DIALOG_COMMON, new DialogParam( DIALOG_ID.DIALOG_COMMON, "DialogCommon", BG_ALPHA ) },
			{ DIALOG_ID.DIALOG_WEBVIEW, new DialogParam( DIALOG_ID.DIALOG_WEBVIEW, "WebViewDialog", BG_ALPHA ) },
			{ DIALOG_ID.ARENA_RULE_DIALOG, new DialogParam( DIALOG_ID.ARENA_RULE_DIALOG, "DialogArenaRule", BG_ALPHA ) },
			{ DIALOG_ID.ARENA_REWARD_CONFIRM_DIALOG, new DialogParam( DIALOG_ID.ARENA_REWARD_CONFIRM_DIALOG, "DialogArenaRewardConfirm", BG_ALPHA ) },
			{ DIALOG_ID.CHARACTER_EQUIP_RECOMMEND_DIALOG, new DialogParam( DIALOG_ID.CHARACTER_EQUIP_RECOMMEND_DIALOG, "DialogCharacterEquipRecommend", BG_ALPHA ) },
			{ DIALOG_ID.CHARACTER_DELETE_CONFIRM_DIALOG, new DialogParam( DIALOG_ID.CHARACTER_DELETE_CONFIRM_DIALOG, "CharacterDeleteConfirmDialog", BG_ALPHA ) },
			{ DIALOG_ID.SORT_DIALOG, new DialogParam( DIALOG_ID.SORT_DIALOG, "DialogSort", BG_ALPHA ) },
			{ DIALOG_ID.WEAPON_DELETE_CONFIRM_DIALG, new DialogParam( DIALOG_ID.WEAPON_DELETE_CONFIRM_DIALG, "WeaponDeleteComfirmDialog", BG_ALPHA ) },
			{ DIALOG_ID.WEAPON_DETAIL, new DialogParam( DIALOG_ID.WEAPON_DETAIL, "DialogWeaponDetail", BG_ALPHA ) },
			{ DIALOG_ID.MATERIAL_DETAIL, new DialogParam( DIALOG_ID.MATERIAL_DETAIL, "DialogMaterialDetail", BG_ALPHA ) },
			{ DIALOG_ID.STAGE_SELECT_USE_ITEM_WARNING_DIALOG, new DialogParam( DIALOG_ID.STAGE_SELECT_USE_ITEM_WARNING_DIALOG, "DialogStageSelectUseItemWarning", BG_ALPHA ) },
			{ DIALOG_ID.CHARGE_AP_CONFIRM_DIALOG, new DialogParam( DIALOG_ID.CHARGE_AP_CONFIRM_DIALOG, "DialogChargeApConfirm", BG_ALPHA ) },
			{ DIALOG_ID.CHARACTER_FORMATION_RECOMMEND_DIALOG, new DialogParam( DIALOG_ID.CHARACTER_FORMATION_RECOMMEND_DIALOG, "DialogCharacterFormationRecommend", BG_ALPHA ) },
			{ DIALOG_ID.FRIEND_PARAM_BUTTON_3, new DialogParam( DIALOG_ID.FRIEND_PARAM_BUTTON_3, "DialogFriendParamButton3", BG_ALPHA ) },
			{ DIALOG_ID.FRIEND_PARAM_BUTTON_2, new DialogParam( DIALOG_ID.FRIEND_PARAM_BUTTON_2, "DialogFriendParamButton2", BG_ALPHA ) },
			{ DIALOG_ID.SHOP_CHECK_AGE, new DialogParam( DIALOG_ID.SHOP_CHECK_AGE, "DialogShopCheckAge", BG_ALPHA ) },
			{ DIALOG_ID.DEBUG_NETWORK_CHANGE, new DialogParam( DIALOG_ID.DEBUG_NETWORK_CHANGE, "DebugNetworkChangeDaialog", BG_ALPHA ) },
			{ DIALOG_ID.GIMMICK_S_DIALOG, new DialogParam( DIALOG_ID.GIMMICK_S_DIALOG, "DialogGimmickS", BG_ALPHA ) },
			{ DIALOG_ID.GIMMICK_L_DIALOG, new DialogParam( DIALOG_ID.GIMMICK_L_DIALOG, "DialogGimmickL", BG_ALPHA ) },
			{ DIALOG_ID.GIMMICK_GET_ITEM_DIALOG, new DialogParam( DIALOG_ID.GIMMICK_GET_ITEM_DIALOG, "DialogGimmickItemGet", BG_ALPHA ) },
			{ DIALOG_ID.ITEM_UP_DOWN_DIALOG, new DialogParam( DIALOG_ID.ITEM_UP_DOWN_DIALOG, "DialogItemUpDown", BG_ALPHA ) },
			{ DIALOG_ID.OPEN_BUILDING_DIALOG, new DialogParam( DIALOG_ID.OPEN_BUILDING_DIALOG, "DialogOpenBuilding", BG_ALPHA ) },
			{ DIALOG_ID.ITEM_OVER_DIALOG, new DialogParam( DIALOG_ID.ITEM_OVER_DIALOG, "DialogItemOver", BG_ALPHA ) },
			{ DIALOG_ID.MIX_CHECK_DIALOG, new DialogParam( DIALOG_ID.MIX_CHECK_DIALOG, "DialogMixCheck", BG_ALPHA ) },
			{ DIALOG_ID.MIX_FINISH_DIALOG, new DialogParam( DIALOG_ID.MIX_FINISH_DIALOG, "DialogMixFinish", BG_ALPHA ) },
			{ DIALOG_ID.POWER_UP_ITEM_CONSUME_DIALOG, new DialogParam( DIALOG_ID.POWER_UP_ITEM_CONSUME_DIALOG, "PowerUpItemConsumeDialog", BG_ALPHA ) },
			{ DIALOG_ID.DEBUG_BERSERK_SETTING_DIALOG, new DialogParam( DIALOG_ID.DEBUG_BERSERK_SETTING_DIALOG, "DebugBerserkSettingDialog", BG_ALPHA ) },
			{ DIALOG_ID.UPGRADE_CHECK_DIALOG, new DialogParam( DIALOG_ID.UPGRADE_CHECK_DIALOG, "DialogUpgradeCheck", BG_ALPHA ) },
			{ DIALOG_ID.DEBUG_DUNGEON_SETTING_DIALOG, new DialogParam( DIALOG_ID.DEBUG_DUNGEON_SETTING_DIALOG, "DebugDungeonSettingDialog", BG_ALPHA ) },
			{ DIALOG_ID.DUNGEON_CONTINUE, new DialogParam( DIALOG_ID.DUNGEON_CONTINUE, "DialogDungeonContinue", BG_ALPHA ) },
			{ DIALOG_ID.SHORT_CHARGE_DIALOG, new DialogParam( DIALOG_ID.SHORT_CHARGE_DIALOG, "DialogShortCharge", BG_ALPHA ) },
			{ DIALOG_ID.CHARGE_SELECT_DIALOG, new DialogParam( DIALOG_ID.CHARGE_SELECT_DIALOG, "DialogChargeSelect", BG_ALPHA ) },
			{ DIALOG_ID.DUNGEON_MENU_DIALOG, new DialogParam( DIALOG_ID.DUNGEON_MENU_DIALOG, "DialogDungeonMenu", BG_ALPHA ) },
			// The prologue plea and the scenario player bring their own full screen mask.
			{ DIALOG_ID.PROLOGUE_HELP_WORLD_DIALOG, new DialogParam( DIALOG_ID.PROLOGUE_HELP_WORLD_DIALOG, "PrologueHelpWorldDialog", 0.0f ) },
			{ DIALOG_ID.SCENARIO_PLAYER_DIALOG, new DialogParam( DIALOG_ID.SCENARIO_PLAYER_DIALOG, "DialogScenarioPlayer", 0.0f ) },
			{ DIALOG_ID.DIALOG_TERMS, new DialogParam( DIALOG_ID.DIALOG_TERMS, "DialogTerms", BG_ALPHA ) },
			{ DIALOG_ID.DIALOG_MODELCHANGE, new DialogParam( DIALOG_ID.DIALOG_MODELCHANGE, "DialogModelChange", BG_ALPHA ) },
			{ DIALOG_ID.TUTORIAL_GYRO_DIALOG, new DialogParam( DIALOG_ID.TUTORIAL_GYRO_DIALOG, "DialogTutorialGyro", BG_ALPHA ) },
			{ DIALOG_ID.OPTION_SETTING_DIALOG, new DialogParam( DIALOG_ID.OPTION_SETTING_DIALOG, "DialogOptionSetting", BG_ALPHA ) },
			{ DIALOG_ID.FILL_UP_KNAPSACK_DIALOG, new DialogParam( DIALOG_ID.FILL_UP_KNAPSACK_DIALOG, "DialogFillUpKnapsack", BG_ALPHA ) },
			{ DIALOG_ID.TUTORIAL_COMMON_DIALOG, new DialogParam( DIALOG_ID.TUTORIAL_COMMON_DIALOG, "DialogTutorial", BG_ALPHA ) },
			{ DIALOG_ID.ITEM_SELL_CONFIRM_DIALOG, new DialogParam( DIALOG_ID.ITEM_SELL_CONFIRM_DIALOG, "ItemSellConfirmDialog", BG_ALPHA ) },
			{ DIALOG_ID.INPUT_COMMENT_DIALOG, new DialogParam( DIALOG_ID.INPUT_COMMENT_DIALOG, "DialogInputComment", BG_ALPHA ) },
			{ DIALOG_ID.ITEM_SHOP_CONFIRM_DIALG, new DialogParam( DIALOG_ID.ITEM_SHOP_CONFIRM_DIALG, "ItemShopConfirmDialog", BG_ALPHA ) },
			{ DIALOG_ID.DEBUG_ATTACK_TIMING_SETTING_DIALOG, new DialogParam( DIALOG_ID.DEBUG_ATTACK_TIMING_SETTING_DIALOG, "DebugAttackTimingSettingDialog", BG_ALPHA ) },
			{ DIALOG_ID.OPEN_BUIDLING_BY_STORY_DIALOG, new DialogParam( DIALOG_ID.OPEN_BUIDLING_BY_STORY_DIALOG, "DialogBuildingLockByStory", BG_ALPHA ) },
			{ DIALOG_ID.WEAPON_REPAIR_CONFIRM_DIALOG, new DialogParam( DIALOG_ID.WEAPON_REPAIR_CONFIRM_DIALOG, "WeaponRepairConfirmDialog", BG_ALPHA ) },
			{ DIALOG_ID.ARENA_TOTAL_REWARD_DIALOG, new DialogParam( DIALOG_ID.ARENA_TOTAL_REWARD_DIALOG, "DialogArenaTotalReward", BG_ALPHA ) },
			{ DIALOG_ID.CHANGE_PLAYER_NAME_DIALOG, new DialogParam( DIALOG_ID.CHANGE_PLAYER_NAME_DIALOG, "DialogChangePlayerName", BG_ALPHA ) },
			{ DIALOG_ID.PLAYER_LEVEL_UP_DIALOG, new DialogParam( DIALOG_ID.PLAYER_LEVEL_UP_DIALOG, "DialogPlayerLevelUp", BG_ALPHA ) },
			{ DIALOG_ID.CONGRATULATIIONS_DIALOG, new DialogParam( DIALOG_ID.CONGRATULATIIONS_DIALOG, "DialogCongratulations", BG_ALPHA ) },
			{ DIALOG_ID.MUGEN_MISSION_DIALOG, new DialogParam( DIALOG_ID.MUGEN_MISSION_DIALOG, "Dialog_mugen_mission", BG_ALPHA ) },
			{ DIALOG_ID.ODEUM_DIALOG, new DialogParam( DIALOG_ID.ODEUM_DIALOG, "DialogOdeum", BG_ALPHA ) },
			{ DIALOG_ID.RETURN_POINT_DIALOG, new DialogParam( DIALOG_ID.RETURN_POINT_DIALOG, "DialogReturnPoint", BG_ALPHA ) },
			{ DIALOG_ID.BREAKTHROUGH_BONUS_DIALOG, new DialogParam( DIALOG_ID.BREAKTHROUGH_BONUS_DIALOG, "breakthroughDialog", BG_ALPHA ) },
			{ DIALOG_ID.MUGEN_CLEAR_DIALOG, new DialogParam( DIALOG_ID.MUGEN_CLEAR_DIALOG, "DialogMugenClear", BG_ALPHA ) },
			{ DIALOG_ID.NEXT_UPDATE_DIALOG, new DialogParam( DIALOG_ID.NEXT_UPDATE_DIALOG, "DialogNextUpdate", BG_ALPHA ) },
			{ DIALOG_ID.DEBUG_COMBO_SETTING_DIALOG, new DialogParam( DIALOG_ID.DEBUG_COMBO_SETTING_DIALOG, "DebugComboSettingDialog", BG_ALPHA ) },
			{ DIALOG_ID.DUNGEON_ESCAPE_DIALOG, new DialogParam( DIALOG_ID.DUNGEON_ESCAPE_DIALOG, "DialogDungeonEscape", BG_ALPHA ) },
		};
	}
}

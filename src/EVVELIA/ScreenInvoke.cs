/*
 * Builds a fixed lookup from each screen id to the settings used when that screen opens. The
 * static constructor makes one ScreenInvoke per row of a literal table and adds each to IDMAP,
 * keyed by its enum_id. Every row goes through the single constructor, which copies its eleven
 * arguments into the public fields and sets load_from_resource to true and wipe_type to 1 for
 * every row. The map is complete before any code can read IDMAP, and nothing in this type changes
 * an entry afterwards.
 */
using System.Collections.Generic;

namespace EVVELIA
{
	/// <summary>
	/// How ScreenController opens each screen: the prefab (loaded from Resources "screen/", then
	/// "screen_temp/", then a downloaded bundle), the background, the title sprite, the ticker
	/// (mainstatus_message: -2 and -99 keep it, -1 clears it, 0 shows the server tickers of the
	/// kind mainstatus_message_event picks, 0 "mypage", 1 "dungeon", 2 "gacha"; above 0 a
	/// client text id), the buttons in the top right (see ScreenController.SetTopRight) and which
	/// parts of the header show. Every SCREEN_ID has an entry, SCREEN_NULL too, because the
	/// first screen change reads the entry of the screen before it.
	/// </summary>
	public class ScreenInvoke
	{
		/// <summary>
		/// Key of the entry in IDMAP; a second row with the same id would make the static
		/// constructor throw, because Dictionary.Add rejects a duplicate key.
		/// </summary>
		public SCREEN_ID	enum_id;
		/// <summary>
		/// Used exactly as written. Many names are the id in lower case, but rows such as
		/// LOGINBONUS_SCREEN, REQUESTCOMPLETE_SCREEN and REQUESDETAIL_SCREEN spell it differently,
		/// so the name cannot be derived from the id.
		/// </summary>
		public string		prefab_name;
		public bool			load_from_resource;
		/// <summary>
		/// False only for SCREEN_NULL; every other row passes true as its last argument.
		/// </summary>
		public bool			use_wipe;
		public int			wipe_type;
		/// <summary>
		/// Empty in rows that show no background, such as the battle and effect screens, MAP_SCREEN
		/// and TOP_SCREEN.
		/// </summary>
		public string		bg_name;
		/// <summary>
		/// TOWN_TOP_SCREEN is the one row that has a background but an empty title sprite.
		/// </summary>
		public string		board_name;
		/// <summary>
		/// The table only uses 0, -1, -2 and -99, so no row here asks for a client text id. Every
		/// row with -1 also has an empty background and title.
		/// </summary>
		public int			mainstatus_message;
		/// <summary>
		/// Rows on dungeon_bg_01 pass 1 and rows on gacha_bg_01 pass 2. Every other row passes 0,
		/// including rows whose message is not 0.
		/// </summary>
		public int			mainstatus_message_event;
		/// <summary>
		/// The table uses 0, 1, 2, 4, 5, 6 and 7, and every row whose message is -1 passes 0.
		/// </summary>
		public int			top_right_type;
		/// <summary>
		/// Can be true without the main status, as in the debug rows and CREDITS_SCREEN, which show
		/// only a back button.
		/// </summary>
		public bool			use_back_button;
		/// <summary>
		/// Some rows show the status but not the menu, such as QUEST_RESULT_SCREEN,
		/// QUEST_FRIEND_REQUEST_SCREEN, ARENA_REWARD_SCREEN, the two gacha result screens and
		/// REQUESTCOMPLETE_SCREEN. No row in the table shows the menu without the status.
		/// </summary>
		public bool			use_main_status;
		public bool			use_main_menu;

		/// <summary>
		/// The argument order follows the column comment in the static constructor, not the field
		/// order. wipe comes last, although use_wipe is set right after prefab_name.
		/// </summary>
		public ScreenInvoke( SCREEN_ID id, string prefab, string bg, string board,
							 int message, int messageEvent, int topRight,
							 bool backButton, bool mainStatus, bool mainMenu, bool wipe )
		{
			enum_id = id;
			prefab_name = prefab;
			// Not an argument, so every entry built by this constructor starts with true.
			load_from_resource = true;
			use_wipe = wipe;
			// The shared wipe of the scene.
			wipe_type = 1;
			bg_name = bg;
			board_name = board;
			mainstatus_message = message;
			mainstatus_message_event = messageEvent;
			top_right_type = topRight;
			use_back_button = backButton;
			use_main_status = mainStatus;
			use_main_menu = mainMenu;
		}

		/// <summary>
		/// Filled only by the static constructor. Reading an id that has no row through the indexer
		/// throws KeyNotFoundException; TryGetValue returns false instead.
		/// </summary>
		public static Dictionary<SCREEN_ID, ScreenInvoke> IDMAP = new Dictionary<SCREEN_ID, ScreenInvoke>();

		/// <summary>
		/// Runs once, before the first use of IDMAP. If it throws, for example on a duplicate id,
		/// every later access to the type throws TypeInitializationException.
		/// </summary>
		static ScreenInvoke()
		{
			// id, prefab, bg, board, message, message event, top right, back button, main status,
			// main menu, wipe
			ScreenInvoke[] table = {
			new ScreenInvoke( SCREEN_ID.SCREEN_NULL, "", "", "", -1, 0, 0, false, false, false, false ),
			new ScreenInvoke( SCREEN_ID.MAZE_SCREEN, "screen_quest_battle", "", "", -1, 0, 0, false, false, false, true ),
			new ScreenInvoke( SCREEN_ID.QUEST_SELECT_SCREEN, "quest_select_screen", "dungeon_bg_01", "title_dungeon_01", 0, 1, 0, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.QUEST_FRIEND_SELECT_SCREEN, "quest_friend_select_screen", "dungeon_bg_01", "title_dungeon_02", 0, 1, 6, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.QUEST_PARTY_SELECT_SCREEN, "quest_party_select_screen", "dungeon_bg_01", "title_dungeon_03", 0, 1, 5, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.QUEST_RESULT_SCREEN, "quest_result_screen", "", "", -1, 0, 0, false, true, false, true ),
			new ScreenInvoke( SCREEN_ID.QUEST_FRIEND_REQUEST_SCREEN, "quest_friend_request_screen", "dungeon_bg_01", "title_dungeon_04", 0, 1, 0, false, true, false, true ),
			new ScreenInvoke( SCREEN_ID.QUEST_KNAPSACK_ITEM_SET_SCREEN, "quest_knapsack_item_set_screen", "dungeon_bg_01", "title_dungeon_05", 0, 1, 0, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.QUEST_KNAPSACK_ITEM_SELECT_SCREEN, "quest_knapsack_item_select_screen", "dungeon_bg_01", "title_dungeon_06", 0, 1, 0, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.CHARACTER_FORMATAION_SCREEN, "character_formation_screen", "chara_bg_01", "title_chara_01", -99, 0, 5, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.CHARACTER_FORMATAION_CHANGE_SCREEN, "character_formation_change_screen", "chara_bg_01", "title_chara_02", -2, 0, 1, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.CHARACTER_MIX_BASE_SCREEN, "character_mix_base_screen", "chara_bg_01", "title_chara_03", 0, 0, 1, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.CHARACTER_MIX_MATERIAL_SCREEN, "character_mix_material_screen", "chara_bg_01", "title_chara_04", 0, 0, 1, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.CHARACTER_MIX_CONFIRM_SCREEN, "character_mix_confirm_screen", "chara_bg_01", "title_chara_05", 0, 0, 0, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.CHARACTER_MIX_EFFECT_SCREEN, "character_mix_effect_screen", "", "", -1, 0, 0, false, false, false, true ),
			new ScreenInvoke( SCREEN_ID.CHARACTER_EVOLUTION_SELECT_SCREEN, "character_evolution_select_screen", "chara_bg_01", "title_chara_06", 0, 0, 1, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.CHARACTER_EVOLUTION_CONFIRM_SCREEN, "character_evolution_confirm_screen", "chara_bg_01", "title_chara_07", 0, 0, 0, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.CHARACTER_EVOLUTION_EFFECT_SCREEN, "character_evolution_effect_screen", "", "", -1, 0, 0, false, false, false, true ),
			new ScreenInvoke( SCREEN_ID.CHARACTER_EQUIP_SCREEN, "character_equip_screen", "chara_bg_01", "title_chara_08", 0, 0, 1, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.CHARACTER_DETAIL_SCREEN, "character_detail_screen", "chara_bg_01", "title_chara_09", -2, 0, 0, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.CHARACTER_EQUIP_CHANGE_SCREEN, "character_equip_change_screen", "chara_bg_01", "title_chara_10", -2, 0, 4, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.CHARACTER_DELETE_SELECT_SCREEN, "character_delete_select_screen", "chara_bg_01", "title_chara_11", 0, 0, 1, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.CHARACTER_LEVEL_UP_SCREEN, "character_level_up_screen", "chara_bg_01", "title_chara_12", 0, 0, 0, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.ARENA_SCREEN, "arena_screen", "arena_bg_01", "title_arena_01", 0, 0, 2, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.ARENA_SELECT_RIVAL_SCREEN, "arena_select_rival_screen", "arena_bg_01", "title_arena_02", 0, 0, 2, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.ARENA_BATTLE_SCREEN, "arena_battle_screen", "", "", -1, 0, 0, false, false, false, true ),
			new ScreenInvoke( SCREEN_ID.ARENA_RESULT_SCREEN, "arena_result_screen", "", "", -1, 0, 0, false, false, false, true ),
			new ScreenInvoke( SCREEN_ID.ARENA_REWARD_SCREEN, "arena_reward_screen", "arena_bg_01", "title_arena_03", 0, 0, 0, true, true, false, true ),
			new ScreenInvoke( SCREEN_ID.GACHA_SCREEN, "gacha_screen", "gacha_bg_01", "title_gacha_01", 0, 2, 0, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.GACHA_BREAKER_SCREEN, "gacha_breaker_screen", "gacha_bg_01", "title_gacha_02", 0, 2, 0, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.GACHA_FRIEND_SCREEN, "gacha_friend_screen", "gacha_bg_01", "title_gacha_03", 0, 2, 0, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.GACHA_BREAKER_RESULT_SCREEN, "gacha_breaker_result_screen", "gacha_bg_01", "title_gacha_04", 0, 2, 0, false, true, false, true ),
			new ScreenInvoke( SCREEN_ID.GACHA_FRIEND_RESULT_SCREEN, "gacha_friend_result_screen", "gacha_bg_01", "title_gacha_05", 0, 2, 0, false, true, false, true ),
			new ScreenInvoke( SCREEN_ID.GACHA_BREAKER_EFFECT_SCREEN, "gacha_breaker_effect_screen", "", "", -1, 0, 0, false, false, false, true ),
			new ScreenInvoke( SCREEN_ID.GACHA_FRIEND_EFFECT_SCREEN, "gacha_friend_effect_screen", "", "", -1, 0, 0, false, false, false, true ),
			new ScreenInvoke( SCREEN_ID.GACHA_LINE_UP_SCREEN, "gacha_line_up_screen", "gacha_bg_01", "title_gacha_06", 0, 2, 0, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.WEAPON_LIST_SCREEN, "weapon_list_screen", "town_bg_01", "title_weapon_02", 0, 0, 4, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.WEAPON_EVOLUTION_SELECT_SCREEN, "weapon_evolution_select_screen", "town_bg_01", "title_weapon_03", 0, 0, 4, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.WEAPON_EVOLUTION_CONFIRM_SCREEN, "weapon_evolution_confirm_screen", "town_bg_01", "title_weapon_04", 0, 0, 0, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.WEAPON_EVOLUTION_EFFECT_SCREEN, "weapon_evolution_effect_screen", "", "", -1, 0, 0, false, false, false, true ),
			new ScreenInvoke( SCREEN_ID.WEAPON_SELL_SCREEN, "weapon_sell_screen", "town_bg_01", "title_weapon_05", 0, 0, 4, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.TOP_SCREEN, "top_screen", "", "", -1, 0, 0, false, false, false, true ),
			new ScreenInvoke( SCREEN_ID.SHOP_CHARGE_LIST_SCREEN, "shop_charge_list_screen", "town_bg_01", "title_shop_01", 0, 0, 0, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.FRIEND_SCREEN, "friend_screen", "town_bg_01", "title_friend_01", 0, 0, 6, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.BOOK_SCREEN, "book_screen", "town_bg_01", "title_book_01", 0, 0, 0, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.EXCHANGE_SCREEN, "exchange_screen", "town_bg_01", "title_exchange_01", 0, 0, 0, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.PRESENT_SCREEN, "present_screen", "town_bg_01", "title_present_01", 0, 0, 0, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.PRESENT_LOG_SCREEN, "present_log_screen", "town_bg_01", "title_present_02", 0, 0, 0, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.MAINTENANCE_SCREEN, "maintenance_screen", "", "", -1, 0, 0, false, false, false, true ),
			new ScreenInvoke( SCREEN_ID.MUGEN_MAIN_SCREEN, "mugen_main_screen", "dungeon_bg_01", "title_dungeon_mugen_02", 0, 1, 7, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.MUGEN_RESULT_SCREEN, "mugen_result_screen", "", "", -1, 0, 0, false, false, false, true ),
			new ScreenInvoke( SCREEN_ID.MUGEN_FLOOR_RESULT_SCREEN, "mugen_floor_result_screen", "", "", -1, 0, 0, false, false, false, true ),
			new ScreenInvoke( SCREEN_ID.SERIAL_SCREEN, "serial_screen", "town_bg_01", "title_serial_01", 0, 0, 0, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.POWER_UP_CHARACTER_SELECT_SCREEN, "power_up_character_select_screen", "chara_bg_01", "title_chara_13", 0, 0, 1, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.POWER_UP_ITEM_SELECT_SCREEN, "power_up_item_select_screen", "chara_bg_01", "title_chara_14", 0, 0, 0, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.MAP_SCREEN, "map_screen", "", "", 0, 0, 0, false, true, true, true ),
			new ScreenInvoke( SCREEN_ID.ITEM_MIXING_SCREEN, "item_mixing_screen", "town_bg_01", "title_mix_01", 0, 0, 0, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.ITEM_MIXING_DETAIL_SCREEN, "item_mixing_detail_screen", "town_bg_01", "title_mix_02", 0, 0, 0, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.BUILDING_UPGRADE_SCREEN, "building_upgrade_screen", "town_bg_01", "title_town_01", 0, 0, 0, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.TOWN_TOP_SCREEN, "town_top_screen", "town_bg_01", "", 0, 0, 0, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.MISSION_SCREEN, "mission_screen", "town_bg_01", "title_mission_01", 0, 0, 0, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.LOGINBONUS_SCREEN, "LoginBonus_Screen", "", "", -1, 0, 0, false, false, false, true ),
			new ScreenInvoke( SCREEN_ID.PROLOGUE_SCREEN, "prologue_screen", "", "", -1, 0, 0, false, false, false, true ),
			new ScreenInvoke( SCREEN_ID.CHARACTER_SELECT_SCREEN, "character_select_screen", "", "", -1, 0, 0, false, false, false, true ),
			new ScreenInvoke( SCREEN_ID.DEBUG_CHARACTERLIST, "debug_characterlist_screen", "", "", -1, 0, 0, true, false, false, true ),
			new ScreenInvoke( SCREEN_ID.DEBUG_EFFECTVIEWER, "debug_effectviewer_screen", "", "", -1, 0, 0, true, false, false, true ),
			new ScreenInvoke( SCREEN_ID.MODELCHANGE_SCREEN, "modelchange_screen", "town_bg_01", "title_modelchange_01", 0, 0, 0, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.CREDITS_SCREEN, "credits_screen", "", "", -1, 0, 0, true, false, false, true ),
			new ScreenInvoke( SCREEN_ID.ENDING_SCREEN, "ending_screen", "", "", -1, 0, 0, false, false, false, true ),
			new ScreenInvoke( SCREEN_ID.OPTION_SETTING_SCREEN, "option_setting_screen", "town_bg_01", "title_option_01", 0, 0, 0, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.REQUESTLIST_SCREEN, "requestlist_screen", "town_bg_01", "title_request_01", 0, 0, 0, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.REQUESDETAIL_SCREEN, "request_detail_screen", "town_bg_01", "title_request_02", 0, 0, 0, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.REQUESTCOMPLETE_SCREEN, "Screen_RequestComplete", "", "", -1, 0, 0, false, true, false, true ),
			new ScreenInvoke( SCREEN_ID.DOWNLOAD_SCREEN, "download_screen", "", "", -1, 0, 0, false, false, false, true ),
			new ScreenInvoke( SCREEN_ID.NAME_ENTRY_SCREEN, "name_entry_screen", "", "", -1, 0, 0, false, false, false, true ),
			new ScreenInvoke( SCREEN_ID.INPUT_INVITE_CODE_SCREEN, "input_invite_code_screen", "", "", -1, 0, 0, false, false, false, true ),
			new ScreenInvoke( SCREEN_ID.GACHA_BOX_SCREEN, "gacha_box_screen", "gacha_bg_01", "title_gacha_07", 0, 2, 0, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.GACHA_STEP_UP_SCREEN, "gacha_step_up_screen", "gacha_bg_01", "title_gacha_08", 0, 2, 0, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.CHARACTER_LIST_SCREEN, "character_list_screen", "chara_bg_01", "title_chara_15", 0, 0, 1, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.CHARACTER_EVOLUTION_MATERIAL_SCREEN, "character_evolution_material_screen", "chara_bg_01", "title_chara_16", 0, 0, 1, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.ITEM_SHOP_SCREEN, "item_shop_screen", "town_bg_01", "title_shop_02", 0, 0, 0, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.WEAPON_REPAIR_SCREEN, "weapon_repair_screen", "town_bg_01", "title_weapon_06", 0, 0, 4, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.ARENA_RANKING_SCREEN, "arena_ranking_screen", "arena_bg_01", "title_arena_04", 0, 0, 2, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.INFORMATION_SCREEN, "information_screen", "town_bg_01", "title_information_01", 0, 0, 0, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.MUGEN_RANKING_SCREEN, "mugen_ranking_screen", "dungeon_bg_01", "title_dungeon_mugen_05", 0, 1, 0, true, true, true, true ),
			new ScreenInvoke( SCREEN_ID.DEBUG_CHECK_DIALOG_SCREEN, "debug_check_dialog_screen", "", "", -1, 0, 0, true, false, false, true ),
			};
			// Rows are added in table order. The order does not affect lookups, but a repeated id
			// ends the loop at that row, and the rows after it are never added.
			foreach( ScreenInvoke si in table )
			{
				// For example, the QUEST_PARTY_SELECT_SCREEN row stores prefab
				// quest_party_select_screen on dungeon_bg_01 with title_dungeon_03. It has message
				// 0 with event 1, which selects the dungeon tickers, and top-right code 5. The
				// back button, status and menu are all shown, and the wipe is on.
				IDMAP.Add( si.enum_id, si );
			}
		}
	}
}

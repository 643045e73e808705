/*
 * Declares the shared vocabulary of the EVVELIA namespace. It defines integer-backed enums that
 * name common dialogs, dialog kinds, screens, count categories and the twelve CljType value kinds.
 * It also defines callback delegates for dialogs and store events, and the IKVMAccess key/value
 * contract. No enum member carries an explicit value, so each enum numbers its members from zero
 * in declaration order, and any stored or compared integer depends on that order. The UnityEngine
 * import supplies GameObject for the DialogAction signature.
 */
using UnityEngine;

namespace EVVELIA
{
    /// <summary>
    /// Members take values 0 through 94 by position: NETWORK_ERROR is 0, COMMON_DEFAULT is 3 and
    /// ARENA_JOIN_FAILED is 4. Inserting, removing or reordering a member shifts every later
    /// number, so new entries belong at the end wherever these values are persisted or compared as
    /// integers.
    /// </summary>
    public enum CDIALOG_ID
    {
        NETWORK_ERROR,
        SERVER_ERROR_CLOSE,
        MONEY_SHORTAGE,
        COMMON_DEFAULT,
        ARENA_JOIN_FAILED,
        ARENA_JOIN_CONFIRM,
        TICKET_SHORTAGE,
        SHUFFLE_TICKET_SHORTAGE,
        USE_SHUFFLE_TICKET_CONFIRM,
        CHARACTER_DELETE_CONFIRM,
        CHARACTER_NAME_CONFIRMATION,
        FRIEND_DELETE_CONFIRM,
        FRIEND_DELETE,
        FRIEND_REQUEST,
        FRIEND_SEARCH_EMPTY,
        FRIEND_REQUEST_ACCEPT,
        FRIEND_REQUEST_DELETE,
        FRIEND_REQUEST_MAX,
        SHOP_BUY_CANCEL,
        SHOP_CONRIRM_CHILD,
        AP_FULL_ERROR,
        AP_FULL,
        AP_CHARGE_CHECK,
        EXCHANGE_CONFIRM,
        EXCHANGE_ITEM_GET,
        SERIAL_OK,
        SERIAL_NG,
        REWARD_GET,
        CRYSTAL_SHORTAGE,
        BUILD_INSTANT_CHECK,
        MIX_INSTANT_CHECK,
        MIX_BUY_START_CHECK,
        BREAKER_OVER,
        CAUTION_CLEAN_CACHE,
        CAUTION_CLEAN_CACHE_ALL,
        RESTORE_CLOUD_USER_DATA,
        DUNGEON_RETIRE,
        DUNGEON_RESUME_CHECK,
        CHARACTER_SELECT_CONFIRM,
        APPLICATION_QUIT,
        CHECK_MODELCHANGE,
        COMPLETE_MODELCHANGE,
        CHECK_SNS,
        REQUESTDELETECHECK,
        REQUESTGETCHECK,
        DEBUG_COMMON_DIALOG,
        MUGEN_ESCAPE_CHECK,
        MUGEN_PORTAL_CHECK,
        GACHA_RESET_CONFIRM,
        GACHA_RESET_CHECK,
        MUGEN_ITEM_OVER,
        MUGEN_ITEM_DELETE_CONFIRM,
        LOCK_ARENA,
        DUNGEON_CONTINUE_CONFIRM,
        DUNGEON_RETIRE_CONFIRM,
        MUGEN_ESCAPE_CHECK_CONFIRM,
        WEAPON_REPAIR_COMPLETE,
        BP_FULL,
        BP_CHARGE_CHECK,
        ARENA_NOT_START,
        ARENA_NOT_JOIN,
        APP_VERSION_UP,
        CHANGE_PLAYER_NAME_CONFIRMATION,
        BAKCUP_CONFIRMATION,
        BAKCUP_ANDROID_WARNING,
        BAKCUP_IOS_WARNING,
        FRIEND_REQUEST_PLAYER_MAX,
        COMMON_NETWORK_ERROR,
        BREAKER_LV_MAX,
        SPECIAL_FLOOR_DIALOG,
        MISSION_CLEARED_DIALOG,
        BAKCUP_CONFIRMATION_IOS,
        BAKCUP_CONFIRMATION_ANDROID,
        CAUTION_OVER_MERGE,
        TRANSFER_NEED_LOGIN_IOS,
        TRANSFER_NEED_LOGIN_ANDROID,
        TRANSFER_CONFIRM,
        TRANSFER_COMPLETE,
        TRANSFER_NULL_IOS,
        TRANSFER_NULL_ANDROID,
        BACKUP_COMPLETE,
        SERVICES_ACCOUNT_ERROR,
        TRANSFER_CODE_NG,
        REQUEST_TIME_ALREADY_OVER,
        BP_FULL_ERROR,
        CRAFTING_TIME_ALREADY_OVER,
        BUILDING_TIME_ALREADY_OVER,
        UNEQUIP_ALL_WEAPON,
        UNEQUIP_ALL_WEAPON_CHECK,
        RESUME_PURCHASE,
        DELETE_RESUME_QUEST,
        ARENA_NEED_FORMATION,
        GYROSCOPE_CONFIRM,
        DATA_CACHE_CLEAR,
        DATA_CACHE_CLEAR_COMPLETE,
    }

    /// <summary>
    /// Seven categories numbered 0 to 6, from ETERNAL_CLEARFLOOR at 0 to ETERNAL_WEAPON at 6. The
    /// same append-only rule applies if the numbers are stored.
    /// </summary>
    public enum COUNT_TYPE
    {
        ETERNAL_CLEARFLOOR,
        ETERNAL_WALK,
        ETERNAL_BEAT_ENEMY,
        ETERNAL_FLOOR_ONCE,
        ETERNAL_USE_ITEM,
        ETERNAL_USE_SKILL,
        ETERNAL_WEAPON,
    }

    /// <summary>
    /// Twelve value kinds, SYMBOL at 0 through NULL at 11. NULL is the last member, not the zero
    /// value, so default(CljType) and an unassigned CljType field are SYMBOL, not NULL.
    /// </summary>
    public enum CljType
    {
        SYMBOL,
        KEYWORD,
        CHAR,
        DOUBLE,
        NUMBER,
        STRING,
        BOOL,
        LIST,
        VECTOR,
        MAP,
        SET,
        NULL,
    }

    /// <summary>
    /// DIALOG_NULL is 0, so default(DIALOG_ID) and any unassigned DIALOG_ID field equal
    /// DIALOG_NULL. The other 59 members follow, from DIALOG_COMMON at 1 up to
    /// DUNGEON_ESCAPE_DIALOG at 59.
    /// </summary>
    public enum DIALOG_ID
    {
        DIALOG_NULL,
        DIALOG_COMMON,
        DIALOG_WEBVIEW,
        ARENA_RULE_DIALOG,
        ARENA_REWARD_CONFIRM_DIALOG,
        CHARACTER_EQUIP_RECOMMEND_DIALOG,
        CHARACTER_DELETE_CONFIRM_DIALOG,
        SORT_DIALOG,
        WEAPON_DELETE_CONFIRM_DIALG,
        WEAPON_DETAIL,
        MATERIAL_DETAIL,
        STAGE_SELECT_USE_ITEM_WARNING_DIALOG,
        CHARGE_AP_CONFIRM_DIALOG,
        CHARACTER_FORMATION_RECOMMEND_DIALOG,
        FRIEND_PARAM_BUTTON_3,
        FRIEND_PARAM_BUTTON_2,
        SHOP_CHECK_AGE,
        DEBUG_NETWORK_CHANGE,
        GIMMICK_S_DIALOG,
        GIMMICK_L_DIALOG,
        GIMMICK_GET_ITEM_DIALOG,
        ITEM_UP_DOWN_DIALOG,
        OPEN_BUILDING_DIALOG,
        ITEM_OVER_DIALOG,
        MIX_CHECK_DIALOG,
        MIX_FINISH_DIALOG,
        POWER_UP_ITEM_CONSUME_DIALOG,
        DEBUG_BERSERK_SETTING_DIALOG,
        UPGRADE_CHECK_DIALOG,
        DEBUG_DUNGEON_SETTING_DIALOG,
        DUNGEON_CONTINUE,
        SHORT_CHARGE_DIALOG,
        CHARGE_SELECT_DIALOG,
        DUNGEON_MENU_DIALOG,
        PROLOGUE_HELP_WORLD_DIALOG,
        SCENARIO_PLAYER_DIALOG,
        DIALOG_TERMS,
        DIALOG_MODELCHANGE,
        TUTORIAL_GYRO_DIALOG,
        OPTION_SETTING_DIALOG,
        FILL_UP_KNAPSACK_DIALOG,
        TUTORIAL_COMMON_DIALOG,
        ITEM_SELL_CONFIRM_DIALOG,
        INPUT_COMMENT_DIALOG,
        ITEM_SHOP_CONFIRM_DIALG,
        DEBUG_ATTACK_TIMING_SETTING_DIALOG,
        OPEN_BUIDLING_BY_STORY_DIALOG,
        WEAPON_REPAIR_CONFIRM_DIALOG,
        ARENA_TOTAL_REWARD_DIALOG,
        CHANGE_PLAYER_NAME_DIALOG,
        PLAYER_LEVEL_UP_DIALOG,
        CONGRATULATIIONS_DIALOG,
        MUGEN_MISSION_DIALOG,
        ODEUM_DIALOG,
        RETURN_POINT_DIALOG,
        BREAKTHROUGH_BONUS_DIALOG,
        MUGEN_CLEAR_DIALOG,
        NEXT_UPDATE_DIALOG,
        DEBUG_COMBO_SETTING_DIALOG,
        DUNGEON_ESCAPE_DIALOG,
    }

    /// <summary>
    /// Callback given a GameObject and a string message, and any void method taking (GameObject,
    /// string) can be assigned. When several handlers are combined, invoking the delegate runs each
    /// one in the order they were added.
    /// </summary>
    public delegate void DialogAction(GameObject dialog, string message);

    /// <summary>
    /// Implementers store and return IDataPool values addressed by an int key through SetValue and
    /// GetValue. They report a name string through KeyName and a System.Type through ValueType. The
    /// interface itself sets no rule for absent keys or null values.
    /// </summary>
    public interface IKVMAccess
    {
        string KeyName();
        System.Type ValueType();
        void SetValue(int key, IDataPool val);
        IDataPool GetValue(int key);
    }

    /// <summary>
    /// Carries one bool, isSuccess, so a handler learns only whether loading succeeded and receives
    /// no error detail.
    /// </summary>
    public delegate void OnLoadStore(bool isSuccess);

    /// <summary>
    /// Parameterless, so it passes no product or result to its handlers.
    /// </summary>
    public delegate void OnPurchaseEnd();

    /// <summary>
    /// Receives the product name as a string on each call.
    /// </summary>
    public delegate void OnRestoreUnfinishedTransaction(string productName);

    /// <summary>
    /// Parameterless callback with no amount attached.
    /// </summary>
    public delegate void OnUpdateMoney();

    /// <summary>
    /// SCREEN_NULL is 0 and therefore the default value. The remaining 85 screens run from
    /// MAZE_SCREEN at 1 to DEBUG_CHECK_DIALOG_SCREEN at 85, and each number depends on declaration
    /// order.
    /// </summary>
    public enum SCREEN_ID
    {
        SCREEN_NULL,
        MAZE_SCREEN,
        QUEST_SELECT_SCREEN,
        QUEST_FRIEND_SELECT_SCREEN,
        QUEST_PARTY_SELECT_SCREEN,
        QUEST_RESULT_SCREEN,
        QUEST_FRIEND_REQUEST_SCREEN,
        QUEST_KNAPSACK_ITEM_SET_SCREEN,
        QUEST_KNAPSACK_ITEM_SELECT_SCREEN,
        CHARACTER_FORMATAION_SCREEN,
        CHARACTER_FORMATAION_CHANGE_SCREEN,
        CHARACTER_MIX_BASE_SCREEN,
        CHARACTER_MIX_MATERIAL_SCREEN,
        CHARACTER_MIX_CONFIRM_SCREEN,
        CHARACTER_MIX_EFFECT_SCREEN,
        CHARACTER_EVOLUTION_SELECT_SCREEN,
        CHARACTER_EVOLUTION_CONFIRM_SCREEN,
        CHARACTER_EVOLUTION_EFFECT_SCREEN,
        CHARACTER_EQUIP_SCREEN,
        CHARACTER_DETAIL_SCREEN,
        CHARACTER_EQUIP_CHANGE_SCREEN,
        CHARACTER_DELETE_SELECT_SCREEN,
        CHARACTER_LEVEL_UP_SCREEN,
        ARENA_SCREEN,
        ARENA_SELECT_RIVAL_SCREEN,
        ARENA_BATTLE_SCREEN,
        ARENA_RESULT_SCREEN,
        ARENA_REWARD_SCREEN,
        GACHA_SCREEN,
        GACHA_BREAKER_SCREEN,
        GACHA_FRIEND_SCREEN,
        GACHA_BREAKER_RESULT_SCREEN,
        GACHA_FRIEND_RESULT_SCREEN,
        GACHA_BREAKER_EFFECT_SCREEN,
        GACHA_FRIEND_EFFECT_SCREEN,
        GACHA_LINE_UP_SCREEN,
        WEAPON_LIST_SCREEN,
        WEAPON_EVOLUTION_SELECT_SCREEN,
        WEAPON_EVOLUTION_CONFIRM_SCREEN,
        WEAPON_EVOLUTION_EFFECT_SCREEN,
        WEAPON_SELL_SCREEN,
        TOP_SCREEN,
        SHOP_CHARGE_LIST_SCREEN,
        FRIEND_SCREEN,
        BOOK_SCREEN,
        EXCHANGE_SCREEN,
        PRESENT_SCREEN,
        PRESENT_LOG_SCREEN,
        MAINTENANCE_SCREEN,
        MUGEN_MAIN_SCREEN,
        MUGEN_RESULT_SCREEN,
        MUGEN_FLOOR_RESULT_SCREEN,
        SERIAL_SCREEN,
        POWER_UP_CHARACTER_SELECT_SCREEN,
        POWER_UP_ITEM_SELECT_SCREEN,
        MAP_SCREEN,
        ITEM_MIXING_SCREEN,
        ITEM_MIXING_DETAIL_SCREEN,
        BUILDING_UPGRADE_SCREEN,
        TOWN_TOP_SCREEN,
        MISSION_SCREEN,
        LOGINBONUS_SCREEN,
        PROLOGUE_SCREEN,
        CHARACTER_SELECT_SCREEN,
        DEBUG_CHARACTERLIST,
        DEBUG_EFFECTVIEWER,
        MODELCHANGE_SCREEN,
        CREDITS_SCREEN,
        ENDING_SCREEN,
        OPTION_SETTING_SCREEN,
        REQUESTLIST_SCREEN,
        REQUESDETAIL_SCREEN,
        REQUESTCOMPLETE_SCREEN,
        DOWNLOAD_SCREEN,
        NAME_ENTRY_SCREEN,
        INPUT_INVITE_CODE_SCREEN,
        GACHA_BOX_SCREEN,
        GACHA_STEP_UP_SCREEN,
        CHARACTER_LIST_SCREEN,
        CHARACTER_EVOLUTION_MATERIAL_SCREEN,
        ITEM_SHOP_SCREEN,
        WEAPON_REPAIR_SCREEN,
        ARENA_RANKING_SCREEN,
        INFORMATION_SCREEN,
        MUGEN_RANKING_SCREEN,
        DEBUG_CHECK_DIALOG_SCREEN,
    }
}

/*
 * Holds one fixed set of dialog definitions: the static constructor builds each entry through the
 * Notice and Ask shorthands or the full constructor, then files it in IDMAP under its own id. The
 * constructor derives each button's background from whether its sprite is empty, so the table only
 * picks label sprites. IDMAP is filled once, when the class is first used, and is the lookup from
 * id to entry.
 */
using System.Collections.Generic;

namespace EVVELIA
{
	/// <summary>
	/// Texts and buttons of the common dialogs (DialogCommon). The message and title may hold
	/// "$KEY$" placeholders that the caller fills through DialogCommon.IdWithReplacer. A button
	/// sprite of "" hides that button; the sprite also names the button for the listener (see
	/// DialogCommon.GetButtonName). The left button is the affirmative one.
	/// </summary>
	public class CDialogData
	{
		/// <summary>
		/// Key under which the static constructor files this entry in IDMAP.
		/// </summary>
		public CDIALOG_ID	enum_id;
		/// <summary>
		/// Placeholder-only entries such as SERVER_ERROR_CLOSE and CHECK_SNS keep "$TITLE$" and
		/// "$MESSAGE$" here, so all their text comes from the caller.
		/// </summary>
		public string		title_eng;
		public string		message_eng;
		/// <summary>
		/// Label sprites of the left, centre and right buttons; an empty string here also empties
		/// the matching background below.
		/// </summary>
		public string		button_L;
		public string		button_C;
		public string		button_R;
		/// <summary>
		/// Background sprite per button, set only by the constructor: the left one gets BG_YES,
		/// centre and right get BG_NO, and an empty button gets an empty background.
		/// </summary>
		public string		button_L_color;
		public string		button_C_color;
		public string		button_R_color;

		/// <summary>
		/// YES or RECOVERY go on the left button, NO on the right, and CLOSE in the centre of a
		/// notice.
		/// </summary>
		const string YES		= "button_moji_01_yes";
		const string NO			= "button_moji_01_no";
		const string RECOVERY	= "button_moji_01_recovery";
		const string CLOSE		= "button_moji_03_close";
		/// <summary>
		/// Orange for the affirmative left button, blue for both the centre and the right.
		/// </summary>
		const string BG_YES		= "button_orange_01";
		const string BG_NO		= "button_blue_01";

		/// <summary>
		/// Backgrounds come from comparing each sprite with string.Empty, so a null sprite is not
		/// treated as hidden and still gets one; buttonC = CLOSE gives button_C_color = BG_NO.
		/// </summary>
		public CDialogData( CDIALOG_ID id, string title, string message,
							string buttonL, string buttonC, string buttonR )
		{
			// All six texts are stored as given; no placeholder is filled in here.
			enum_id = id;
			title_eng = title;
			message_eng = message;
			button_L = buttonL;
			button_C = buttonC;
			button_R = buttonR;
			// Ask passes YES, empty, NO, which gives an orange left button, no centre and a blue
			// right one.
			button_L_color = ( buttonL == string.Empty ) ? string.Empty : BG_YES;
			// Centre and right share BG_NO, so a notice's close button and a question's no button
			// look alike.
			button_C_color = ( buttonC == string.Empty ) ? string.Empty : BG_NO;
			button_R_color = ( buttonR == string.Empty ) ? string.Empty : BG_NO;
		}

		// A notice closed with one button, and a question answered yes or no.
		static CDialogData Notice( CDIALOG_ID id, string title, string message )
		{
			// A notice shows only the centre button, CLOSE on BG_NO; its left and right stay
			// hidden.
			return new CDialogData( id, title, message, string.Empty, CLOSE, string.Empty );
		}
		static CDialogData Ask( CDIALOG_ID id, string title, string message )
		{
			// The affirmative answer lands on the orange left button and the centre stays hidden.
			return new CDialogData( id, title, message, YES, string.Empty, NO );
		}

		/// <summary>
		/// Filled by the static constructor below; any outside read of IDMAP first runs that
		/// constructor, so a lookup finds every entry already in place.
		/// </summary>
		public static Dictionary<CDIALOG_ID, CDialogData> IDMAP = new Dictionary<CDIALOG_ID, CDialogData>();

		/// <summary>
		/// Runs once, before the first use of the class, and builds the whole table before filing
		/// it.
		/// </summary>
		static CDialogData()
		{
			// Most entries use Notice or Ask; AP_CHARGE_CHECK and BP_CHARGE_CHECK call the
			// constructor directly to put RECOVERY instead of YES on the left, still with NO on
			// the right. Table order is only the order of insertion and means nothing to lookups.
			CDialogData[] table = {
				Notice( CDIALOG_ID.NETWORK_ERROR, "Network error", "Could not connect to the server." ),
				Notice( CDIALOG_ID.SERVER_ERROR_CLOSE, "$TITLE$", "$MESSAGE$" ),
				Notice( CDIALOG_ID.MONEY_SHORTAGE, "Not enough gold", "You do not have enough gold." ),
				Notice( CDIALOG_ID.COMMON_DEFAULT, "Notice", "" ),
				Notice( CDIALOG_ID.ARENA_JOIN_FAILED, "Arena", "Could not join the arena." ),
				Ask( CDIALOG_ID.ARENA_JOIN_CONFIRM, "Arena", "Join the arena?" ),
				Notice( CDIALOG_ID.TICKET_SHORTAGE, "Not enough tickets", "You do not have enough tickets." ),
				Notice( CDIALOG_ID.SHUFFLE_TICKET_SHORTAGE, "Not enough tickets", "You have no $ITEM_NAME$ left." ),
				Ask( CDIALOG_ID.USE_SHUFFLE_TICKET_CONFIRM, "Change rivals", "Use one $ITEM_NAME$ to change your rivals?" ),
				Ask( CDIALOG_ID.CHARACTER_DELETE_CONFIRM, "Sell", "Sell the selected characters?" ),
				Ask( CDIALOG_ID.CHARACTER_NAME_CONFIRMATION, "Name", "Use this name?" ),
				Ask( CDIALOG_ID.FRIEND_DELETE_CONFIRM, "Friends", "Remove this player from your friends?" ),
				Notice( CDIALOG_ID.FRIEND_DELETE, "Friends", "The friend was removed." ),
				Notice( CDIALOG_ID.FRIEND_REQUEST, "Friends", "Your friend request was sent." ),
				Notice( CDIALOG_ID.FRIEND_SEARCH_EMPTY, "Friends", "No player was found." ),
				Notice( CDIALOG_ID.FRIEND_REQUEST_ACCEPT, "Friends", "You are now friends." ),
				Notice( CDIALOG_ID.FRIEND_REQUEST_DELETE, "Friends", "The friend request was declined." ),
				Notice( CDIALOG_ID.FRIEND_REQUEST_MAX, "Friends", "You cannot send more friend requests." ),
				Notice( CDIALOG_ID.SHOP_BUY_CANCEL, "Shop", "The purchase was cancelled." ),
				Ask( CDIALOG_ID.SHOP_CONRIRM_CHILD, "Shop", "Purchases by minors need a parent's permission.\nDo you have it?" ),
				Notice( CDIALOG_ID.AP_FULL_ERROR, "AP", "Your AP is already full." ),
				Notice( CDIALOG_ID.AP_FULL, "AP", "Your AP was fully recovered." ),
				new CDialogData( CDIALOG_ID.AP_CHARGE_CHECK, "Not enough AP", "Use $CRYSTAL$ crystals to recover your AP?", RECOVERY, string.Empty, NO ),
				Ask( CDIALOG_ID.EXCHANGE_CONFIRM, "Exchange", "Exchange $ORB_NUM$ orbs for $ITEM_NAME$?" ),
				Notice( CDIALOG_ID.EXCHANGE_ITEM_GET, "Received", "The items were sent to your gift box." ),
				Notice( CDIALOG_ID.SERIAL_OK, "Serial code", "The serial code was accepted." ),
				Notice( CDIALOG_ID.SERIAL_NG, "Serial code", "The serial code is not valid." ),
				Notice( CDIALOG_ID.REWARD_GET, "Reward", "The reward was sent to your gift box." ),
				Ask( CDIALOG_ID.CRYSTAL_SHORTAGE, "Not enough crystals", "You do not have enough crystals.\nBuy crystals?" ),
				Ask( CDIALOG_ID.BUILD_INSTANT_CHECK, "Build now", "Use $CRYSTAL$ crystals to finish $TITLE$ now?" ),
				Ask( CDIALOG_ID.MIX_INSTANT_CHECK, "Finish now", "Use $CRYSTAL$ crystals to finish $TITLE$ now?" ),
				Ask( CDIALOG_ID.MIX_BUY_START_CHECK, "Craft", "Use $CRYSTAL$ crystals to craft $TITLE$?" ),
				Notice( CDIALOG_ID.BREAKER_OVER, "Full", "You cannot hold more characters." ),
				Ask( CDIALOG_ID.CAUTION_CLEAN_CACHE, "Clear cache", "Clear the downloaded data?" ),
				Ask( CDIALOG_ID.CAUTION_CLEAN_CACHE_ALL, "Clear cache", "Clear all downloaded data?" ),
				Ask( CDIALOG_ID.RESTORE_CLOUD_USER_DATA, "Restore", "Restore your saved data?" ),
				Ask( CDIALOG_ID.DUNGEON_RETIRE, "Retire", "Give up this quest?" ),
				Ask( CDIALOG_ID.DUNGEON_RESUME_CHECK, "Resume", "A quest is in progress.\nResume it?" ),
				Ask( CDIALOG_ID.CHARACTER_SELECT_CONFIRM, "Partner", "Choose $BREAKER_NAME$ as your partner?" ),
				Ask( CDIALOG_ID.APPLICATION_QUIT, "Quit", "Quit the game?" ),
				Ask( CDIALOG_ID.CHECK_MODELCHANGE, "Transfer", "Transfer your data to this device?" ),
				Notice( CDIALOG_ID.COMPLETE_MODELCHANGE, "Transfer", "The transfer is complete." ),
				Ask( CDIALOG_ID.CHECK_SNS, "$TITLE$", "$MESSAGE$" ),
				Ask( CDIALOG_ID.REQUESTDELETECHECK, "Request", "Cancel this request?" ),
				Ask( CDIALOG_ID.REQUESTGETCHECK, "Request", "Use $CRYSTAL$ crystals to finish this request now?" ),
				Notice( CDIALOG_ID.DEBUG_COMMON_DIALOG, "Debug", "Debug dialog." ),
				Ask( CDIALOG_ID.MUGEN_ESCAPE_CHECK, "Escape", "Use $CRYSTAL$ crystals to escape?" ),
				Ask( CDIALOG_ID.MUGEN_PORTAL_CHECK, "Portal", "Go through the portal?" ),
				Ask( CDIALOG_ID.GACHA_RESET_CONFIRM, "Reset", "Reset the box?" ),
				Notice( CDIALOG_ID.GACHA_RESET_CHECK, "Reset", "The box was reset." ),
				Notice( CDIALOG_ID.MUGEN_ITEM_OVER, "Knapsack full", "Your knapsack is full.\nDiscard some items." ),
				Ask( CDIALOG_ID.MUGEN_ITEM_DELETE_CONFIRM, "Discard", "Discard this item?" ),
				Notice( CDIALOG_ID.LOCK_ARENA, "Arena", "The arena is not open yet." ),
				Ask( CDIALOG_ID.DUNGEON_CONTINUE_CONFIRM, "Continue", "Use crystals to continue?" ),
				Ask( CDIALOG_ID.DUNGEON_RETIRE_CONFIRM, "Retire", "Items found in this quest will be lost.\nRetire anyway?" ),
				Ask( CDIALOG_ID.MUGEN_ESCAPE_CHECK_CONFIRM, "Escape", "Escape from the dungeon?" ),
				Notice( CDIALOG_ID.WEAPON_REPAIR_COMPLETE, "Repair", "The weapons were repaired." ),
				Notice( CDIALOG_ID.BP_FULL, "BP", "Your BP was fully recovered." ),
				new CDialogData( CDIALOG_ID.BP_CHARGE_CHECK, "Not enough BP", "Use $CRYSTAL$ crystals to recover your BP?", RECOVERY, string.Empty, NO ),
				Notice( CDIALOG_ID.ARENA_NOT_START, "Arena", "The arena has not started yet." ),
				Notice( CDIALOG_ID.ARENA_NOT_JOIN, "Arena", "You have not joined the arena." ),
				Notice( CDIALOG_ID.APP_VERSION_UP, "Update", "A new version is available.\nPlease update the app." ),
				Ask( CDIALOG_ID.CHANGE_PLAYER_NAME_CONFIRMATION, "Name", "Change your name?" ),
				Ask( CDIALOG_ID.BAKCUP_CONFIRMATION, "Backup", "Back up your data?" ),
				Notice( CDIALOG_ID.BAKCUP_ANDROID_WARNING, "Backup", "Sign in to Google Play to back up your data." ),
				Notice( CDIALOG_ID.BAKCUP_IOS_WARNING, "Backup", "Sign in to Game Center to back up your data." ),
				Notice( CDIALOG_ID.FRIEND_REQUEST_PLAYER_MAX, "Friends", "This player cannot take more friend requests." ),
				Notice( CDIALOG_ID.COMMON_NETWORK_ERROR, "Network error", "Could not connect to the server." ),
				Notice( CDIALOG_ID.BREAKER_LV_MAX, "Max level", "This character is at its max level.\nAwaken it to raise the limit." ),
				Notice( CDIALOG_ID.SPECIAL_FLOOR_DIALOG, "Lucky floor", "You found a lucky floor!" ),
				Notice( CDIALOG_ID.MISSION_CLEARED_DIALOG, "Mission cleared", "You cleared the mission \"$MISSION$\"." ),
				Ask( CDIALOG_ID.BAKCUP_CONFIRMATION_IOS, "Backup", "Back up your data to iCloud?" ),
				Ask( CDIALOG_ID.BAKCUP_CONFIRMATION_ANDROID, "Backup", "Back up your data to Google Play?" ),
				Notice( CDIALOG_ID.CAUTION_OVER_MERGE, "Caution", "Some experience will be lost at the max level.\nPress merge again to go ahead." ),
				Ask( CDIALOG_ID.TRANSFER_NEED_LOGIN_IOS, "Transfer", "Sign in to Game Center to transfer your data?" ),
				Ask( CDIALOG_ID.TRANSFER_NEED_LOGIN_ANDROID, "Transfer", "Sign in to Google Play to transfer your data?" ),
				Ask( CDIALOG_ID.TRANSFER_CONFIRM, "Transfer", "Transfer the data of $NAME$ (level $LEVEL$) to this device?" ),
				Notice( CDIALOG_ID.TRANSFER_COMPLETE, "Transfer", "The transfer is complete." ),
				Notice( CDIALOG_ID.TRANSFER_NULL_IOS, "Transfer", "No saved data was found." ),
				Notice( CDIALOG_ID.TRANSFER_NULL_ANDROID, "Transfer", "No saved data was found." ),
				Notice( CDIALOG_ID.BACKUP_COMPLETE, "Backup", "The backup is complete." ),
				Notice( CDIALOG_ID.SERVICES_ACCOUNT_ERROR, "Account", "Could not sign in to the service." ),
				Notice( CDIALOG_ID.TRANSFER_CODE_NG, "Transfer", "The code or password is wrong." ),
				Notice( CDIALOG_ID.REQUEST_TIME_ALREADY_OVER, "Request", "The request is already finished." ),
				Notice( CDIALOG_ID.BP_FULL_ERROR, "BP", "Your BP is already full." ),
				Notice( CDIALOG_ID.CRAFTING_TIME_ALREADY_OVER, "Craft", "The crafting is already finished." ),
				Notice( CDIALOG_ID.BUILDING_TIME_ALREADY_OVER, "Build", "The building is already finished." ),
				Ask( CDIALOG_ID.UNEQUIP_ALL_WEAPON, "Unequip", "Unequip all weapons from every character?" ),
				Notice( CDIALOG_ID.UNEQUIP_ALL_WEAPON_CHECK, "Unequip", "All weapons were unequipped." ),
				Notice( CDIALOG_ID.RESUME_PURCHASE, "Purchase", "An unfinished purchase was completed." ),
				Ask( CDIALOG_ID.DELETE_RESUME_QUEST, "Quest", "The quest in progress cannot be resumed.\nGive it up?" ),
				Notice( CDIALOG_ID.ARENA_NEED_FORMATION, "Arena", "Set up your arena party first." ),
				Ask( CDIALOG_ID.GYROSCOPE_CONFIRM, "Gyro", "Use the gyro to look around?" ),
				Ask( CDIALOG_ID.DATA_CACHE_CLEAR, "Clear data", "Clear the cached data?" ),
				Notice( CDIALOG_ID.DATA_CACHE_CLEAR_COMPLETE, "Clear data", "The cached data was cleared." ),
			};
			// Keys come from the entries themselves, so an id added to the table needs no separate
			// registration.
			foreach( CDialogData data in table )
			{
				// Dictionary.Add rather than the indexer: a repeated id throws ArgumentException
				// here, which fails the static constructor, so the class cannot be used at all;
				// each id may appear only once.
				IDMAP.Add( data.enum_id, data );
			}
		}
	}
}

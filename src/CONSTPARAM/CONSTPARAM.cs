/*
 * Holds the program's shared constant tables, the DATAPOOL data holder and a set of plain record
 * classes that all implement IDataPool. DATAPOOL exposes one static instance, root, whose public
 * fields carry player, session, master-data and screen state. Its protected dumpchild walks any
 * IDataPool by reflection, writing primitive and string fields to the Unity log and recursing into
 * nested pools, arrays and keyed collections, with exceptions caught per subtree. ap_column turns
 * a base count, a server timestamp and an interval into a value that rises over time, correcting
 * the local clock with one offset shared by every instance.
 */
using CONSTPARAM;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using EVVELIA;
using staticdata;
using statickvm;

namespace CONSTPARAM
{
/// <summary>
/// Each result code is a string whose value is the constant's name in lower case, so a code is
/// matched by string equality rather than by number.
/// </summary>
public class DEF_RESULT_CODE
{
public const string
	RC_NORMAL="rc_normal"
	,RC_DEFAULT_NETWORK_ERROR="rc_default_network_error"
	,RC_NOT_PLAYERNAME="rc_not_playername"
	,RC_ITEM_MAX_AP="rc_item_max_ap"
	,RC_ITEM_NOT_CONSUME="rc_item_not_consume"
	,RC_FRIEND_REQUEST_NOT_FIND="rc_friend_request_not_find"
	,RC_FRIEND_MAX="rc_friend_max"
	,RC_FRIEND_NOT_ENTRY="rc_friend_not_entry"
	,RC_FRIEND_DELETE_NOT_FIND="rc_friend_delete_not_find"
	,RC_SHOP_ITEM_MAX="rc_shop_item_max"
	,RC_SHOP_CANCEL="rc_shop_cancel"
	,RC_SHOP_END="rc_shop_end"
	,RC_SHOP_NOT_OPEN="rc_shop_not_open"
	,RC_SHOP_LIMIT_COUNT="rc_shop_limit_count"
	,RC_FRIEND_SEARCH_NOT_FOUND="rc_friend_search_not_found"
	,RC_FRIEND_REQUEST_MAX="rc_friend_request_max"
	,RC_MAINTENANCE="rc_maintenance"
	,RC_ITEM_NOT_ENOUGH="rc_item_not_enough"
	,RC_APP_VER_UP="rc_app_ver_up"
	,RC_DATA_VER_UP="rc_data_ver_up"
	,RC_INVALID_PLAYERNAME="rc_invalid_playername"
	,RC_ARENA_CLOSED="rc_arena_closed"
	,RC_BP_REQUIRED="rc_bp_required"
	,RC_PRESENT_ITEM_OVER_ONE="rc_present_item_over_one"
	,RC_PRESENT_ITEM_OVER_ALL="rc_present_item_over_all"
	,RC_PRESENT_ITEM_OVER_TIME="rc_present_item_over_time"
	,RC_SHUFFLETICKET_REQUIRED="rc_shuffleticket_required"
	,RC_CRYSTAL_BUY_OVER_LIMIT="rc_crystal_buy_over_limit"
	,RC_CRYSTAL_BUY_REDUCED_FUNCTIONALITY="rc_crystal_buy_reduced_functionality"
	,RC_CRYSTAL_BUY_CANCEL="rc_crystal_buy_cancel"
	,RC_SUMMON_CLOSED="rc_summon_closed"
	,RC_SUMMON_CANCEL="rc_summon_cancel"
	,RC_SUMMON_SNS_OVER_LIMIT="rc_summon_sns_over_limit"
	,RC_SUMMON_CRYSTAL_UPDATE="rc_summon_crystal_update"
	,RC_SUMMON_BREAKER_OVER="rc_summon_breaker_over"
	,RC_PARTY_BREAKER_UPDATE="rc_party_breaker_update"
	,RC_ENHANCE_BREAKER_UPDATE="rc_enhance_breaker_update"
	,RC_ENHANCE_GOLD_REQUIRED="rc_enhance_gold_required"
	,RC_EVOLUTION_BREAKER_UPDATE="rc_evolution_breaker_update"
	,RC_EVOLUTION_ITEM_UPDATE="rc_evolution_item_update"
	,RC_ARMORY_WEAPONS_UPDATE="rc_armory_weapons_update"
	,RC_ARMORY_BREAKER_UPDATE="rc_armory_breaker_update"
	,RC_REMOVE_BREAKER_UPDATE="rc_remove_breaker_update"
	,RC_RUNES_BREAKER_UPDATE="rc_runes_breaker_update"
	,RC_RUNES_ITEM_UPDATE="rc_runes_item_update"
	,RC_BUILDING_BUILDINGS_UPDATE="rc_building_buildings_update"
	,RC_BUILDING_ITEM_UPDATE="rc_building_item_update"
	,RC_BUILDING_CRYSTAL_UPDATE="rc_building_crystal_update"
	,RC_BANNER_CLOSED="rc_banner_closed"
	,RC_BANNER_NOT_FIND="rc_banner_not_find"
	,RC_DUNGEON_SELECT_CLOSED="rc_dungeon_select_closed"
	,RC_DUNGEON_SELECT_ITEM_UPDATE="rc_dungeon_select_item_update"
	,RC_DUNGEON_SELECT_NOT_FIND="rc_dungeon_select_not_find"
	,RC_DUNGEON_CHEST_OPEN="rc_dungeon_chest_open"
	,RC_DUNGEON_CHEST_OPEN_CRYSTAL="rc_dungeon_chest_open_crystal"
	,RC_DUNGEON_BATTLE_CONTINUE="rc_dungeon_battle_continue"
	,RC_ORB_ORBS_UPDATE="rc_orb_orbs_update"
	,RC_ORB_LIST_UPDATE="rc_orb_list_update"
	,RC_ORB_REQUIRED="rc_orb_required"
	,RC_SERIAL_NOT_FIND="rc_serial_not_find"
	,RC_SERIAL_ALREADY="rc_serial_already"
	,RC_SERIAL_CLOSED="rc_serial_closed"
	,RC_SESSION_BROKEN="rc_session_broken"
	,RC_NAME_NG_CHAR="rc_name_ng_char"
	,RC_NAME_NG_WORD="rc_name_ng_word"
	,RC_NAME_NG_LENGTH="rc_name_ng_length"
	,RC_PRESENT_DELETED="rc_present_deleted";
};

/// <summary>
/// friend_max here and DEF_friend.friend_max both hold 30 but are separate constants, so changing
/// one leaves the other, and any code reading it, unchanged.
/// </summary>
public class DEF_default
{
public const int
	last_normal_quest_id=1216
	,arena_open_quest_id=1024
	,arena_open_level=4
	,arena_battle_max_turn=30
	,dungeon_id_mugen_tutorial=8000
	,material_max=0
	,weapon_max=0
	,card_max=0
	,storage_max=10
	,coin_max=99999999
	,ap_max=50
	,bp_max=3
	,arena_max=5
	,crystal_max=9999
	,orb_max=99999999
	,friend_max=30
	,arena_point_max=99999
	,continue_crystal=5
	,dungeon_escape_price=5
	,knapsack_stack=1
	,order_reload_price=3
	,order_reload_time=28800
	,item_buy_multiply=5
	,endless_clear_point=1000000
	,endless_max_floor=99
	,instant_finish_per_crystal=100
	,item_id_max=1000
	,card_mix_base_coin=30; //カード素材合成の基準費用
};

public class DEF_dungeon_type
{
public const int
	single_floor=0
	,multi_floor=8001;
};

/// <summary>
/// Numbering has gaps: 1 to 18, then 50, 60, 70 and 80, then the dungeon items from 100 to 105. C#
/// does not reject two constants with the same value, so a new item type must be given a number not
/// already used here.
/// </summary>
public class DEF_item_type
{
public const int
	crystal_paid=1
	,crystal_free=2
	,coin=3
	,orb=4
	,maseki_hp=5
	,maseki_atk=6
	,maseki_def=7
	,maseki_spd=8
	,quest_key=9
	,storage_chara=10
	,storage_weapon=11
	,storage_material=12
	,storage_knapsack=13
	,friend_point=14
	,recover_ap=15
	,recover_bp=16
	,shuffle_ticket=17
	,arena_gacya=18
	,material_storage=50
	,material_evolution=60
	,material_weapon=70
	,material_item=80

	// DungeonItem
	,dungeon_pick=100
	,recover_hp=101
	,recover_skill=102
	,recover_buff=103
	,shorten_skill_turn=104
	,recover_boost=105;	// boost resource
}; // end class item_type

public class DEF_upgrade_type
{
public const int
	 mix_shorten=1
	,limit_slot=2
	,limit_knapsack=3
	,limit_warehouse=4
	,limit_barracks=5
	,limit_armory=6
	,limit_evolution=7
	,limit_request=8
	,limit_market=9
	,limit_search=10
	;

}

/// <summary>
/// Values start at 1, so an int field left at its default of 0 matches no attribute; the same holds
/// for DEF_chara_type and DEF_job below.
/// </summary>
public class DEF_attribution
{
public const int
	 fire	= 1
	,water	= 2
	,earth	= 3
	,thunder= 4
	,wind	= 5
	,light	= 6
	,dark	= 7;
};


public class DEF_chara_type
{
public const int
	 protector	= 1
	,fighter	= 2
	,guardian	= 3
	,sorcerer	= 4
	,resister	= 5
	,speedster	= 6
	,elite		= 7;
};

/// <summary>
/// Unlike most tables here this one starts at 0, so an unassigned int such as chara_t.immutable
/// reads as mutable.
/// </summary>
public class DEF_chara_immutable
{
public const int
	 mutable		= 0
	,guest_immutable= 1
	,friend_immutable= 2
	,helper_immutable=3;
	 
}

/// <summary>
/// refresh (-1) lies outside the state range. type_max is one more than silence (7), so a loop from
/// petrify up to but excluding type_max visits exactly the seven states 1 to 7.
/// </summary>
public class DEF_buff
{
public const int
	 refresh		= -1
	,petrify		= 1
	,numb			= 2
	,curse			= 3
	,poison			= 4
	,confusion		= 5
	,sleep			= 6
	,silence		= 7
	,type_max		= 8
	;
}

public class DEF_status
{
public const int
	 ap_recovery_time=300
	,bp_recovery_time=3600;
}

public class DEF_eventtype
{
public const int
closed		=0
,open		=1
,expup		=2
,coinup		=3
,ap			=4
;
};


public class DEF_extension_type
{
public const int
	 chara		= 1
	,weapon		= 2
	,material	= 3
	,storage	= 4;
};


public class DEF_skill_effect_type
{
public const int
	 awake_wildcard		= 1
	,money_multiply		= 2
	,player_exp_multiply= 3
	,chara_exp_multiply	= 4
	,trap_ignore		= 5;
	 
};


public class DEF_dungeon_end
{
public const int
	 fail			= 0
	,success		= 1
	,crystal		= 2
	;
	 
};


public class DEF_friend
{
public const int
	 friend_request_max=30
	,friend_max=30;
}

public class DEF_present
{
public const int
	 present_max		= 99
	,present_log_max	= 200;
}

public class DEF_job
{
public const int
	 sword	= 1
	,spear	= 2
	,hitting= 3
	,bow	= 4
	,cane	= 5;
};


public class DEF_loginbonus_type
{
public const int
	normal		=1
	,special	=2
	,comeback	=3
	;
}




public class DEF_gimmick_type
{
public const int
	 altar			= 1
	,spring			= 2
	,damage_floor	= 3
	,treasure		= 4
	,key_treasure	= 5
	,enemy			= 6
	;
}

public class DEF_battle
{
public const int
	 berserk_time	= 120
	,berserk_damage	= 60
	;
}

/// <summary>
/// Values are not in declaration order: stonecutter (12) and other2 (13) are listed after Armory
/// (17). Each number from 1 to 21 is used exactly once, so the next free value is 22.
/// </summary>
public class DEF_building_type
{
public const int
	 dungeon	= 1 // ダンジョン
	,inifinity	= 2 // 限界への挑戦
	,arena		= 3 // 闘技場
	,gate		= 4 // 門
	
	//オナベリ第二の街
	,warehouse	= 5 // 倉庫
	,herbalist	= 6 // 薬草店
	,barracks	= 7 // 兵舎
	,canteen	= 8 // 食堂
	,chapel		= 9 // 礼拝堂
	,itemshop	= 10 // 消費アイテムショップ
	,goldsmith	= 11 // 宝石店
	,blacksmith	= 14 // 鍛冶屋
	,port		= 15 // 港
	,alchemist	= 16 // 錬金術
	
	//ワカヒメの街
	,Armory		= 17 // 武具店
	,stonecutter= 12 // 石切屋
	
	,other2		= 13 // その他2
	,other3		= 18 // その他3

	//ガチャ用	
	,gacha		= 19

	// アイテム管理
	,knapsack	= 20 // アイテム管理
	,submenu	= 21 // 順次街画面内に追加するサブメニュー
	;
}

public class DEF_mission_reward
{
public const int
	 not_available		= 0
	,available_first	= 1
	,available			= 2
	;
}

/// <summary>
/// Types run from 1 to 36 without gaps, so a new mission type would take 37.
/// </summary>
public class DEF_MISSION_TYPE
{
public const int
	 LOGIN_COUNT			= 1
	,FRIENDGACHA_COUNT		= 2
	,LVUP_PLAYER			= 3
	,FLAG_END_DUNGEON		= 4
	,DUNGEON_CLEARCOUNT		= 5
	,TRAINING_CHARACTER		= 6
	,EVOLUTION_CHARACTER	= 7
	,ADD_FRIEND				= 8
	,FLAG_GO_ORBSHOP		= 9
	,CHARACTERZUKAN_COUNT	= 10
	,WEAPONZUKAN_COUNT		= 11
	,USE_SHUFFLETICKET		= 12
	,WEAPON_EVOLUTION		= 13
	,SEARCH_COUNT			= 14
	,GET_CHARACTER			= 15
	,GET_WEAPON				= 16
	,GET_MATERIAL			= 17
	,ETERNAL_CLEARFLOOR		= 18
	,ETERNAL_POINT			= 19
	,ARENAGACHA_COUNT		= 20
	,AWAKE_CHARACTER		= 21
	,USE_RUNE				= 22
	,WEAPON_EQUIPMENT		= 23
	,BUILD_BUILDING			= 24
	,UPGRADE_BUILDING		= 25
	,FLAG_END_STORY			= 26
	,ARENA_WIN				= 27
	,ARENA_STREAK			= 28
	,ETERNAL_WALK			= 29
	,ETERNAL_BEAT_ENEMY		= 30
	,ETERNAL_FLOOR_ONCE		= 31
	,ETERNAL_USE_ITEM		= 32
	,ETERNAL_USE_SKILL		= 33
	,ETERNAL_WEAPON			= 34
	,WEEKDAY_DUNGEON		= 35
	,USEITEM_DUNGEON		= 36
	;
}

public class DEF_object_text
{
public const int
	 altar_check							= 1
	,altar_result_hp_repair					= 2
	,altar_result_skill_repair				= 3
	,altar_result_item_get					= 4
	,altar_result_battle					= 5
	,altar_result_abnormal_state			= 6
	,altar_result_monstar_appear			= 7
	,altar_once_more						= 8
	,altar_end								= 9
	,spring_check							= 10
	,spring_result_hp_repair				= 11
	,spring_result_skill_repair				= 12
	,spring_result_state_repair				= 13
	,spring_result_abnormal_state			= 14
	,spring_end								= 15
	,treasure_check							= 16
	,treasure_get_item						= 17
	,treasure_end							= 18
	,key_treasure_check						= 19
	,key_treasure_result_get_item			= 20
	,key_treasure_result_bomb				= 21
	,key_treasure_result_abnormal_state		= 22
	,key_treasure_result_alert				= 23
	,key_treasure_end						= 24
	;
}

public class DEF_object_type
{
public const int
	 recover_hp			= 1
	,recover_skill		= 2
	,item				= 3
	,enemy				= 4
	,stone				= 5
	,paralyze			= 6
	,curse				= 7
	,poison				= 8
	,floor_enemy		= 9
	,recover_state		= 10
	,damage				= 11
	,damage_loop		= 12
	,treasure_locked	= 13
	,enemy_move			= 14
	,enemy_notmove		= 15
	,treasure_unlocked	= 16
	,deadly_poison		= 17
	;
}

public class DEF_ORDER_TYPE
{
public const int
	 DELIVERY	= 1
	,HUNT		= 2
	;
}




}


/// <summary>
/// UNITY3D向けのXmlデータ保持クラス
/// Transactionは含まない
/// </summary>
public class DATAPOOL : IDataPool
{

	/// <summary>
	/// root is created once, when the class is first used, and cannot be reassigned, but every
	/// public field on it can be overwritten by any code holding the reference.
	/// </summary>
	public static readonly DATAPOOL root = new DATAPOOL();
	static public string protocol_version = "2154:b47f5409bd002a0606246e460a8f2bacd1a214bc";
	public string appver;
	public string dataver;
	public string sid;
	public string uid;
	public string name;
	public string help_url;
	public pc pc;
	public present_t[] present;
	public present_log_t[] present_log;
	public transfer_t transfer;
	public news_t[] news;
	public ticker_t[] ticker;
	public banner_t[] banner;
	public mission_t[] mission;
	public item_t[] mission_items;
	public friend_bonus_t friend_bonus;
	public login_bonus_t[] login_bonus; 
	public tuple_stringa_inta invite_bonus;
	
	public deck_t[] deck;
	public deck_t[] arenadeck;
	public int current_time;
	public kvm_chara_t chara;
	public quest_available_t[] quest_available;
	public quest_helper_t[] quest_helper;
	public enemy_t dungeon_boss;
	public enemy_t[] dungeon_enemy;
	public object_t[] dungeon_object;
	public int[] item;
	public weapon_t[] weapon;
	public tuple_inta_inta quest_history;
	public tuple_stringa_inta result_items;
	public quest_map_t quest_map;
	public mission_t endless_mission;
	public search[] search_available;
	public search_state_t search_state;
	public serial[] serial_available;
	public int serial_accepted;
	public gacha_info_t gacha_info;
	public gacha_lineup_t gacha_lineup;
	public gacha_result_t gacha_result;
	public shop_t[] shop;
	public extension[] extension;
	public string card_flag;
	public string weapon_flag;
	public string material_flag;
	public exchange[] exchange;
	public quest_helper_t[] friend_request;
	public quest_helper_t[] friend;
	public arena arena;
	public arena_battle_list_t[] arena_battle_list;
	public arena_result arena_result;
	public btl_request_data_t btl_request_data;
	public string uuid;
	public charge_t[] charge;
	public quest_helper_t[] friend_find;
	public string message;
	public quest_state_t quest_state;
	public mugen_lobby_t mugen_lobby;
	public mugen_player_t[] mugen_friend;
	public mugen_player_t[] mugen_recent;
	public int[] mission_availables;
	public achievement_t[] achievement;
	public achievement_t leaderboard_endless;
	public string itunes_store_url;
	public string google_play_store_url;
	public int smartbeat_active;
	public int[] chara_deleted;
	public map_obj quest_open_object;    //ダンジョン出入り口　座標・向き
	public int quest_continue_id;
	public receipt_t receipt;    //購入記録
	public town_building_t[] town_building;
	public town_object_t[] town_object;
	public town_object_t[] town_ad_list;
	public town_ads_t town_ads;
	public town_order_t[] town_order;
	public dungeon_progress_t dungeon_progress;
	public string tutorial_scenario;
	public int tutorial_scenario_id;
	public mypage_t mypage;
	public endless_rank_t endless_rank;
	public int endless_current_rank; //大暴走順位取得
	public mission_t eternal_mission;
	
	public int present_increase; //パネルボタン点滅用
    public int quest_ongoing;    //酒場フェードの制御に利用。ここに0以外が設定されていれば、酒場から迷宮に移動したフェードにする。進行データが無い場合（例えば、限界への挑戦、終わりなき迷宮）は0となる
	public item_t[] mix_accept;
	public string result_code;
	public kvm_chara sd_chara;
	public gacha[] sd_gacha;
	public kvm_enemy sd_enemy;
	public expchara[] sd_expchara;
	public kvm_item sd_item;
	public result_code[] sd_result_code;
	public skill[] sd_skill;
	public skillfix[] sd_skillfix;
	public kvm_weapon sd_weapon;
	public dungeon[] sd_dungeon;
	public expplayer[] sd_expplayer;
	public shop[] sd_shop;
	public localNotification[] sd_localNotification;
	public battlegauge[] sd_battlegauge;
	public dungeonObjectText[] sd_dungeonobject_text;
	public SkillEffectPrefab[] sd_SkillEffectPrefab;
	public kvm_buff sd_buff;
	public kvm_itemmix sd_itemmix;
	public building[] sd_building;
	public buildingupmessage[] sd_buildingupmessage;
	public crystal[] sd_crystal;
	public tutorialcharaselect[] sd_tutorialcharaselect;
	public clientText[] sd_clientText;
	public tips[] sd_tips;
	public charatype[] sd_charatype;
	public battleAttackPattern[] sd_battleAttackPattern;
	public item2endless[] sd_item2endless;
	public mission[] sd_mission;
	public exchange[] sd_exchange;
	public kvm_buffResistance sd_buffResistance;

	public transfer_info_t transfer_info;
	
	public static void dump()
	{
	}
	
	
	///<summary>
	/// データプールの中身を全て出力する
	///</summary>
	protected static  void dumpchild(IDataPool parent, string rootname)
	{
		// Exceptions from this subtree are caught here and logged with the subtree's path. The
		// rest of this pool's fields are skipped, but the caller, which reached this pool through
		// dumpchild, carries on with its own next field.
		try
		{
			__dumpchild(parent,rootname);
		}
		catch(Exception ex)
		{
			Debug.LogWarning("aborted "+rootname+" by "+ex.ToString());
		}
	}
	protected static  void __dumpchild(IDataPool parent, string rootname)
	{
		// A null parent returns quietly. Non-IDataPool objects that reach the last branch below
		// also end here, since 'as IDataPool' yields null for them.
		if(parent==null)return;
		// GetFields() with no flags returns public instance and static fields alike, which is why
		// static ones such as root, protocol_version and ap_column._clockdiff are skipped below;
		// private and protected fields are never visited.
		var fields = parent.GetType().GetFields();
		foreach(var i in fields)
		{
			var value = i.GetValue(parent);
			if(i.IsStatic)
				continue;
			if(value == null)
				continue;
			
			// IsPrimitive covers int, long, bool, float and similar types, but not enums, decimal
			// or other structs. Those fall through to the last branch and are walked only if they
			// implement IDataPool.
			if(i.FieldType.IsPrimitive || i.FieldType == typeof(string) )
			{
				Debug.Log(rootname+"."+i.Name+"="+value);
			}
			else if(i.FieldType == typeof(array_string_int))
			{
				array_string_int o = value as array_string_int;
				// Entries print as path.field[key]=value; for example, key abc with value 3 logs
				// pool.map[abc]=3.
				foreach(string j in o.Keys)
				{
					Debug.Log(rootname+"."+i.Name+"["+j+"]="+o[j] );
				}
			}
			
			else if(i.FieldType == typeof(array_int_string))
			{
				array_int_string o = value as array_int_string;
				foreach(int j in o.Keys)
				{
					Debug.Log(rootname+"."+i.Name+"["+j+"]="+o[j] );
				}
			}
			else if( value as IKVMAccess!=null)
			{
				// This branch tests the runtime value, not the declared field type. It then treats
				// the value as an IDictionary with int keys whose entries are IDataPool, so a key
				// or entry of another type throws, which ends the dump of the current pool at the
				// enclosing dumpchild.
				IDictionary d = value as IDictionary;
				foreach( int j in d.Keys)
				{
					var od = (IDataPool)d[j];
					dumpchild(od,rootname+"."+i.Name+"."+j);
				}
			}
			else if( i.FieldType.IsArray)
			{
				System.Array d = value as System.Array;
				// Empty arrays log nothing, not even the field name.
				if(d.Length == 0)
					continue;
				
				for( int j = 0 ; j < d.Length ;j++)
				{
					var od = d.GetValue(j);
					if( od.GetType().IsPrimitive)
					{
						Debug.Log(rootname+"."+i.Name+"["+j+"]="+od);
					}
					else if(od as IDataPool !=null)
					{
						dumpchild(od as IDataPool,rootname+"."+i.Name+"["+j+"]");
					}
					else
					{
						// Strings and other elements that are neither primitive nor IDataPool land
						// here and are logged through their ToString.
						Debug.Log(rootname+"."+i.Name+"["+j+"]="+od);
					}
				}
			}
			else
			{
				// Every remaining reference field is walked as a nested pool under the path
				// rootname.fieldname; objects that are not IDataPool stop at the null check at the
				// start of __dumpchild.
				dumpchild(value as IDataPool,rootname+"."+i.Name);
			}
			
		}
	}
}



/// <summary>
/// current rises by one for each interval of seconds of estimated server time since Time, starting
/// from Base and clamped to 0..maximum. A Time of 0 holds the value at Base, still clamped.
/// </summary>
public class ap_column : IDataPool
{
	public int Base;
	public long Time;
	public int offset;
	public int interval;
	public int maximum;
	/// <summary>
	/// Captured once per instance at construction, as local wall-clock seconds since 1970 from
	/// DateTime.Now. Because _natural reads the clock the same way, the time-zone offset cancels
	/// when the two are subtracted.
	/// </summary>
	public readonly long localtime = (long)DateTime.Now.Subtract(new DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds;
	/// <summary>
	/// Shared by every ap_column. The first instance whose clockdiff is read fixes it as that
	/// instance's svtm minus its construction-time localtime, and later instances reuse the value.
	/// Zero doubles as "not yet computed", so a true difference of exactly 0 is recomputed on each
	/// read, using the reading instance's svtm.
	/// </summary>
	public static long _clockdiff = 0;
	protected long clockdiff{
		get{
			if(_clockdiff == 0)
			{
				_clockdiff = svtm - localtime;
			}
			return _clockdiff;
		}
	}
	/// <summary>
	/// Example: with maximum 50, a _natural of 53 reads as 50 and a _natural of -2 reads as 0.
	/// </summary>
	public int current{
		get{
			int i = _natural;
			if( i < 0 ) return 0;
			if( i >= maximum ) return maximum;
			return i;
		}
	}
	public long svtm;
	
	/// <summary>
	/// Not clamped, so it can exceed maximum; callers wanting the bounded value use current.
	/// interval must be nonzero, because the integer division throws DivideByZeroException on 0.
	/// The division truncates toward zero, so a Time up to one interval in the future still yields
	/// Base.
	/// </summary>
	public  int _natural {
		get{
			if( Time == 0 )
			{
				return Base;
			}
			var dt = DateTime.Now.Subtract(new DateTime(1970, 1, 1, 0, 0, 0));
			long localtm = (long)dt.TotalSeconds;
			
			// サーバ時刻 換算
			long tm = localtm - Time + clockdiff;


			// tm equals local seconds since construction plus svtm minus Time, an estimate of
			// server seconds since Time. Example, with this instance having set the shared offset:
			// svtm=10000, Time=9400 and 300 s passed locally gives tm=900; with Base=10 and
			// interval=300 the result is 13.
			return Base + ((int)tm)/interval;			
		}
	}
}


public class transfer_t : IDataPool
{
	public string code;
	public string password;
}


public class transfer_info_t : IDataPool
{
	public string id;
	public string name;
	public int level;
	public int last_login_time;
	public string uuid;
}

public class mypage_t : IDataPool
{
	public int friend_request;
	public int present_received;
	public int mission_available;
	public int login_bonus_available;
}

public class dungeon_progress_t : IDataPool
{
	public int friend_ranking;
	public int new_score;
	public int new_floor;
	public int floor;
	public int score;
	public int score_sum;
}


public class item_t : IDataPool
{
	public string item_id;
	public int num;
}

public class chara_t : IDataPool
{
	public int			id;
	public int 			chara_id;
	public int			level;
	public int			exp;
	public int	awake;
	public int[]		equip;
	public int hp;
	public int atk;
	public int def;
	public int mag;
	public int res;
	public int spd;
	public int fav;
	public int type;
	public int m_hp;
	public int m_atk;
	public int m_def;
	public int m_spd;
	public int immutable;
}

public class charge_t : IDataPool
{
	public crystal data;
	public int available;
}

public class weapon_t : IDataPool
{
	public int id;
	public int weapon_id;
	public int fav;
	public int broken;
}


public class rnd_seed_t:IDataPool
{
	public int[] seeds;
}


public class btl_char_t : IDataPool
{
	public int char_id;
	public int attribute;
	public int type;
	public int hp;
	public int maxhp;
	public int atk;
	public int def;
	public int mag;
	public int res;
	public int spd;
	public int[] skill;
	public int awake;
	public int level;
}


public class btl_formation_t : IDataPool
{
	public int type_t;
	public int[] slot;
	public string[] opt_item_id;
	public int[] opt_item_num;
	public int[] opt_item_seq;
}

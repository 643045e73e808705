/*
 * Master row for one dungeon stage. It holds the map id, talk and bgm numbers, boss table and boss
 * ratio values, ceiling, floor, wall and pillar asset names, enemy tables and counts, rewards,
 * entry costs and limits, sequence fields and names. Its asset, bgm and boss fields share names
 * with quest_map_t fields.
 */
using UnityEngine;
 
namespace staticdata
{
	public class dungeon : IDataPool 
	{
		public int ID;
		public int attribute;//!< 値の比較に利用する属性タイプ
		public int			bgm;//!< サウンドトラック
		/// <summary>
		/// Talk values are ints here, while quest_map_t keeps its scenario keys as strings.
		/// </summary>
		public int			boss_after_talk;
		public int			boss_before_talk;
		public int			boss_bgm;//!< ボス用BGM 
		/// <summary>
		/// Pairs with boss_multiplyer; denominator and multiplyer below form the other pair.
		/// </summary>
		public int			boss_denominator;
		public int			boss_effect;
		public int			boss_multiplyer;
		public int			bosstblid;
		public int			bossvalue;
		public string 		ceiling_normal;
		public string 	ceiling_prefab;
		public string 	ceiling_texture;
		public int 		consumeap;
		public int 		debug_flg;
		public int 		denominator;
		public int	 	dungeon_id;
		public int 		dungeon_type;
		public string 	dungeonname;
		public string 	dungeonname_eng;
		/// <summary>
		/// enemy_move, enemy_num and enemy_table are three int arrays declared side by side.
		/// </summary>
		public int []		enemy_move;
		public int []		enemy_num;
		public int []		enemy_table;
		public int 		enemylevel;
		public int 		enemylevel_lower;
		public string 	floor_normal;
		public string 	floor_prefab;
		public string 	floor_texture;
		public int 		floor_type;
		public int 		getcharaexp;
		public int 		getmoney;
		public int 		getplayerexp;
		public int []		helper_chara_id;
		public int 		helper_update;
		public int 		invisible_flg;
		public string 	item_id;
		public int 		limited;
		/// <summary>
		/// A single string here, whereas endlessdungeon keeps an array of map ids.
		/// </summary>
		public string			 	mapid;
		public int 		mission_type;
		public int 		multiplyer;
		public int []		objectid;
		public string 	pillar_normal;
		public string 	pillar_prefab;
		public string 	pillar_texture;
		public int 		player_lv;
		/// <summary>
		/// portals and treasureid are int arrays, unlike the single item_id string.
		/// </summary>
		public int []					portals;
		public int 		price;
		public string 			recommend_item_id;
		public int 		seq;
		public int 		seq_need;
		public int 		stage;
		public string 	stagename;
		public string 	stagename_eng;
		public int 		start_talk;
		public int		talk_loop_flg;
		public string		text;
		public string		text_eng;
		public int []					treasureid;
		public int 		type;
		public string 					use_item;
		public string 	wall_normal;
		public string 	wall_prefab;
		public string 	wall_texture;
	}
}

using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Master row for one endless dungeon floor. It holds the floor number and score, dungeon group
	/// and id, point counts for chests, enemies and objects, enemy and boss tables, asset names for
	/// ceiling, floor, wall and pillar, portal item tables, bgm and talk numbers. Many of its names
	/// match staticdata.dungeon and quest_map_t.
	/// </summary>
	public class endlessdungeon : IDataPool 
	{
		public int ID;
		public int 		bgm;
		public int 		boss_after_talk;
		public int 		boss_before_talk;
		public int 		boss_bgm;
		public int 		boss_denominator;
		public int 		boss_effect;
		public int 		boss_multiplyer;
		public int 		bosstblid;
		public int 		bossvalue;
		public string 	ceiling_normal;
		public string 	ceiling_prefab;
		public string 	ceiling_texture;
		/// <summary>
		/// Chest, enemy and object point counts are three separate ints.
		/// </summary>
		public int 		chest_point_num;
		public int 		denominator;
		public int 		dungeon_group;
		public int 		dungeon_id;
		public int 		enemy_num_rand;
		public int 		enemy_point_num;
		public int 		enemy_score_correction;
		public int []		enemy_table;
		public int 		enemylevel;
		public int 		enemylevel_lower;
		public int 		floor;
		public string 	floor_normal;
		public string 	floor_prefab;
		/// <summary>
		/// floor_score, enemy_score_correction and is_lucky share names with quest_map_t fields.
		/// </summary>
		public int 		floor_score;
		public string 	floor_texture;
		public int 		floor_type;
		public int 		is_lucky;
		/// <summary>
		/// An array of map ids, unlike the single mapid in staticdata.dungeon.
		/// </summary>
		public string []		mapid;
		public int 		multiplyer;
		public int 		object_point_num;
		public int []		objectid;
		public string 	pillar_normal;
		public string 	pillar_prefab;
		public string 	pillar_texture;
		public int 		portal;
		public int 		portal_breaker_table;//!< ポータルブレイカーのアイテムの出現率テーブル
		public int 		portal_item_table;//!< ポータルを踏んだ後の報酬アイテムの出現率テーブルID
		/// <summary>
		/// A string array kept next to the single recommend_item_id.
		/// </summary>
		public string []	 	recommend_item;
		public string 	recommend_item_id;
		public int 		start_talk;
		public int 		talk_loop_flg;
		/// <summary>
		/// Shares its name with quest_map_t.texture.
		/// </summary>
		public string 	texture;
		public int []		treasureid;
		public string 	wall_normal;
		public string 	wall_prefab;
		public string 	wall_texture;
	}
}

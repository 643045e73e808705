/*
 * Defines one building level: graphics, capacity limits, build and mix timing, material list,
 * unlock money and player level, texts in two languages, and type fields.
 */
using UnityEngine;
 
namespace staticdata
{
	public class building : IDataPool 
	{
		public int ID;
		public string []			building_gra;//!< 建物イメージと演出に必要な要素。
		public int 					canteen_limit;
		public int 					chara_id;//!< 建物に対して紐づいてるキャラ
		public int 					chara_limit;//!< 建設可能なペットの最大数
		public int 					finish_time;
		public int 					free_build;//!< ヘルパーによる無料建設フラグ
		public int 					item_mix_time_rate;
		public int 					knapsack_limit;//!< 道具建設上限
		public int 					lv;
		public int 					lv_limit_flg;///!< 建設できるレベルに上限が存在するフラグ
		/// <summary>
		/// Each entry is a building_material record holding an id with a num count.
		/// </summary>
		public building_material [] 	material;
		public string 				name;
		public string 				name_eng;
		public int 					player_lv;
		public int 					release_money;
		public int 					role;
		public int					seal_flg;
		public int					slot_num;
		/// <summary>
		/// text_eng below holds the English counterpart of these strings.
		/// </summary>
		public string []				text;
		public string []				text_eng;
		public int 					type;
		public int 					upgrade_type;
		public int 					warehouse_limit;//!< 建設するアイテムの最大数
		public int 					weapon_limit;//!< 建設するウェポンの最大数
	}
}

/*
 * Master definition of one character: skills, default and max values for six stats, level limits,
 * evolution target and materials, sell prices, and display texts with _eng copies.
 */
using UnityEngine;

namespace staticdata
{
	public class chara : IDataPool 
	{
		public int ID;
		/// <summary>
		/// Single skill value kept alongside the active_skill array below.
		/// </summary>
		public int			a_skill;
		public int []		active_skill;
		public int 			attack_spd;
		public int 			attribute;
		public int 			awake_limit;
		public int 			buffResistance;
		public int 			card_exp;
		public int 			card_type;
		/// <summary>
		/// Each def_ stat has a max_ counterpart further down.
		/// </summary>
		public int 			def_atk;
		public int 			def_def;
		public int 			def_hp;
		public int 			def_lvlimit;//!< 初期上限
		public int 			def_mag;
		public int 			def_res;
		public int			def_spd;
		/// <summary>
		/// A single int, while multiplyer below is an array.
		/// </summary>
		public int 			denominator;
		public int			evolution_chara_id;//!< 進化先のキャラクターID
		public string []		evolution_item_id;//!< 進化に使用するアイテムID
		public int [] 			evolution_item_num;//!< 進化に使用するアイテムの数。idと同じ長さが使われる前提
		public int 			evolution_limit;//!< 進化上限
		public int []		gacha_group;
		public int 			gold_chest_flg;//!< パンドラ対象フラグ
		public string 		gra_id;
		public int 			job;
		public int 			l_skill;
		public int []		leader_skill;
		/// <summary>
		/// max_atk through max_spd mirror def_atk through def_spd.
		/// </summary>
		public int 			max_atk;
		public int 			max_def;
		public int 			max_hp;
		public int 			max_lvlimit;//!< 最大上限
		public int 			max_mag;
		public int 			max_res;
		public int 			max_spd;
		public int 			mix_only_flag;//!< 1:合成専用ペット
		public string []		move_text;
		public string [] 		move_text_eng;
		public int []			multiplyer;
		/// <summary>
		/// name, title, start_text and move_text are string arrays, unlike the single text and
		/// skilltext.
		/// </summary>
		public string [] 		name;
		public string [] 		name_eng;
		public int 			rarity;
		public int 			sell_money;//!< 売却
		public int 			sell_orb;//!< 身代わりオーブを使って売却する発動条件を満たしたときの値段　設定がなければ、sell_money
		public int 			sex;
		public string 		skilltext;
		public string 		skilltext_eng;
		public string [] 		start_text;
		public string []		start_text_eng;
		public string 		text;
		public string 		text_eng;
		public string [] 		title;
		public string [] 		title_eng;
		public int 			up_lvlimit;//!< UP上限(進化により増える。
		public int 			zukan;//!< 図鑑IDへ種類を固有に識別するためのIDを格納する
	}
}

using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Master definition of one enemy: combat stats, attack turn timing, skills, drop data, graphic
	/// and shadow scaling, names, and the switch_enemy_id and switch_hp pair used to change form.
	/// </summary>
	public class enemy : IDataPool 
	{
		public int ID;
		public int 		a_skill;
		public int 		atk;
		public int 		attackturn;
		public int 		attribute;
		public int 		buffResistance;
		public int 		def;
		public int 		defeat_score;
		public int 		denominator;
		public string []		drop_chest_item;//!< 宝箱になったときにドロップするアイテム。
		public string 	dropitemid;
		public int 		gra_direction;
		public string 	gra_id;
		/// <summary>
		/// The shadow size and the body size are each stored as a multiplyer and denominator pair
		/// of ints.
		/// </summary>
		public int 		gra_shadow_size_denominator;
		public int 		gra_shadow_size_multiplyer;
		public int 		gra_size_denominator;
		public int 		gra_size_multiplyer;
		public int 		hp;
		public int []		item_value;
		public int 		job;
		public int 		mag;
		public int 		multiplyer;
		public string 	name;
		public string 	name_eng;
		public int 		preemptive_skill;
		public int 		res;
		public int 		spd;
		/// <summary>
		/// Pairs with start_attack_turn_randstart on the next line.
		/// </summary>
		public int		start_attack_turn_randend;
		public int 		start_attack_turn_randstart;
		public int		switch_enemy_id;//!< HPを下回った場合変わるid モンスターの見た目を変えるのに使う、変化するターンの計算にこのidで変化する画像のHPは計算しない
		public int		switch_hp;//!< 変化するための閾値
		public int 		value;
		public int 			winning_rate;
	}
}

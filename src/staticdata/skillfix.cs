/*
 * Defines the fixed part of a skill: names and texts, graphics and effects, wait turns for normal,
 * enemy and arena use, HP thresholds, use limit, se value, berserk gauge gain and a leader-only
 * flag.
 */
using UnityEngine;
 
namespace staticdata
{
	public class skillfix : IDataPool 
	{
		public int ID;
		public int 		add_berserk_gauge;
		public int []		hpop;
		public int []		hprhs;
		public int 		leader_skill_flg;//!< リーダスキルにしか有効でないフラグ
		public int 		limitnum;
		public int 		se;
		public int 		skill_effect_gra_type;
		public int 		skill_view_type;
		public int []		skilleffect;
		public int []		skillgra;
		public string 	skillname;
		public string 	skillname_eng;
		public int 		skilltype;
		/// <summary>
		/// A single int kept separate from the skillgra array above.
		/// </summary>
		public int 		skllgra;
		public string 	text;
		public string 	text_eng;
		public int []		usehpthreashold;
		public int 		wait_turn_enemy_skill;
		public int 		waitturn;
		public int 		waitturn_arena;
	}
}

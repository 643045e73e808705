/*
 * Defines one arena's entry rules and display data: allowed attributes, jobs and rarities, awake
 * limit, player counts, names, schedule id and the uniq_only flag.
 */
using UnityEngine;
 
namespace staticdata
{
	public class arena : IDataPool 
	{
		public int ID;
		public int 		arena_class;
		public int [] 		attribute;
		public int 		awake_max;
		public int 		group_player_num;
		public int [] 		job;
		public int 		line_player_num;
		public string 	name;
		public string 	name_eng;
		public int 		priority;
		public int []		rarity;//!< 上記の条件に加えて必要なレアリティ。
		public int 		schedule_id;
		public string 	text;
		public int 		uniq_only;
	}
}

using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Defines an exchange offer: time window, item and count, orb_num, limit, player level
	/// requirement, priority and recommend flag.
	/// </summary>
	public class exchange : IDataPool 
	{
		public int ID;
		public long 		begin;
		public long 		end;
		public string	item_id;
		public int 		limit_num;
		public string 	name;
		public string 	name_eng;
		public int 		num;
		public int 		orb_num;
		public int 		player_lv;
		public int 		priority;             
		public int 		recommend_flg;
	}
}

using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Links an arena_id and a minimum grade rank to reward item ids and counts.
	/// </summary>
	public class arena_reward : IDataPool 
	{
		public int ID;
		public int 		arena_id;
		public int 		grade_min_rank;
		public string []	 	item_id;
		public int []		 	item_num;
	}
}

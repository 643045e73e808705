using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Gives one battle reward item and count for an arena, with a rate.
	/// </summary>
	public class arenabattlereward : IDataPool 
	{
		public int ID;
		public int 		arena_id;
		public string 	item_id;
		public int 		item_num;
		public int 		rate;
	}
}

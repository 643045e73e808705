using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Gives an item and count tied to an arena point value.
	/// </summary>
	public class arenapointreward : IDataPool 
	{
		public int ID;
		public int 		arena_point;
		public string 	item_id;
		public int 		item_num;
	}
}

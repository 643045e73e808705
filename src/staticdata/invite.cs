using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Gives the item id, names and count tied to an invite_num value.
	/// </summary>
	public class invite : IDataPool 
	{
		public int ID;
		public int 		invite_num;
		public string 	item_id;
		public string 	item_name;
		public string 	item_name_eng;
		public int 		item_num;
	}
}

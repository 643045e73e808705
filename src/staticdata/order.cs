using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Defines one order: requesting chara, delivery item, kind and random count, type, and title,
	/// message and result texts with _eng copies.
	/// </summary>
	public class order : IDataPool 
	{
		public int ID;
		public int 		chara_id;
		public int 		delivery_item_id;
		public int 		delivery_kind;
		public int 		delivery_num_rand;
		public string 	message;
		public string 	message_eng;
		public string 	message_result;
		public string 	message_result_eng;
		public string 	message_title;
		public string 	message_title_eng;
		public int 		type;
	}
}

using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Defines one serial campaign: time window, item reward arrays, max acceptable count, banner
	/// id, names and message texts.
	/// </summary>
	public class serial : IDataPool 
	{
		public int ID;
		public string 	banner_id;
		public long 		begin;
		public long 		end;
		public string [] item_id;
		public int []		item_num;
		public int 		max_acceptable;
		public string 	message;
		public string 	message_eng;
		public string 	name;
		public string 	name_eng;
	}
}

using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Holds a message text, its English copy, a graphic id and a type.
	/// </summary>
	public class buildingupmessage : IDataPool 
	{
		public int ID;
		public string 	gra_id;
		public string 	text;
		public string 	text_eng;
		public int 		type;
	}
}

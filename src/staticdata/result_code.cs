using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Maps a string result ID to a title, message, button, target screen and names, with _eng
	/// copies.
	/// </summary>
	public class result_code : IDataPool 
	{
		public string ID;
		public string 	button;
		public string 	message;
		public string 	message_eng;
		public string 	moveScreen;
		public string 	name;
		public string 	name_eng;
		public string 	title;
		public string 	title_eng;
	}
}

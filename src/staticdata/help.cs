using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Holds a help title, subtitle and message, each with an _eng field.
	/// </summary>
	public class help : IDataPool 
	{
		public int ID;
		public string 	message;
		public string 	message_eng;
		public string 	subtitle;
		public string 	subtitle_eng;
		public string 	title;
		public string 	title_eng;
	}
}

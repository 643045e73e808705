using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Holds one client message and title, each with an _eng counterpart.
	/// </summary>
	public class clientText : IDataPool 
	{
		public int ID;
		public string 	message;
		public string 	message_eng;
		public string 	title;
		public string 	title_eng;
	}
}

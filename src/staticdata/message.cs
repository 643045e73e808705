using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Maps a string ID to a text and its English copy.
	/// </summary>
	public class message : IDataPool 
	{
		public string ID;
		public string 	text;
		public string 	text_eng;
	}
}

/*
 * Holds one tip's title and text with _eng copies and a chara_id.
 */
using UnityEngine;
 
namespace staticdata
{
	public class tips : IDataPool 
	{
		public int ID;
		public int 		chara_id;
		public string 	text;
		public string 	text_eng;
		public string 	title;
		public string 	title_eng;
	}
}

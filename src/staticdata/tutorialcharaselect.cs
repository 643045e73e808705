/*
 * Holds a chara_id, a flag, and speech and text strings with _eng copies.
 */
using UnityEngine;

namespace staticdata
{
	public class tutorialcharaselect : IDataPool 
	{
		public int ID;
		public int 		chara_id;
		public int 		flg;
		public string 	speech;
		public string 	speech_eng;
		public string 	text;
		public string 	text_eng;
	}
}

using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Holds a news text and its English copy, with a long begin and end window and a priority.
	/// </summary>
	public class news : IDataPool 
	{
		public int ID;
		public long 		begin;
		public long 		end;
		public int 		priority;
		public string 	text;
		public string 	text_eng;
	}
}

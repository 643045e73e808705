using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Defines one search: time window, duration, exp and money rewards, table and table_num
	/// arrays, graphic, names and priority.
	/// </summary>
	public class search : IDataPool 
	{
		public int ID;
		public long 		begin;
		public long 		end;
		public int 		getcharaexp;
		public int 		getmoney;
		public string 	gra_id;
		public string 	name;
		public string 	name_eng;
		public int 		priority;
		public int []		table;
		public int []		table_num;
		public int 		time;
	}
}

/*
 * Static banner row: a long begin and end window, enable flag, priority and tag, display strings,
 * link and condition, graphic id and names.
 */
using UnityEngine;
 
namespace staticdata
{
	public class banner : IDataPool 
	{
		public int ID;
		public long 			begin;
		public string []		display;
		public int 			enable_flag;
		public long 			end;
		public string 		gra_id;
		public string 		link;
		public int 			linkcondition;
		public string 		memo;
		public string 		name;
		public string 		name_eng;
		public int 			priority;
		public int 			tag;
	}
}

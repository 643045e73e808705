/*
 * Has the same fields as shop_t plus _eng text copies, but begin and end are long here where
 * shop_t uses int.
 */
using UnityEngine;
 
namespace staticdata
{
	public class shop : IDataPool 
	{
		public int ID;
		public long 		begin;
		public string 	confirm_text;
		public string 	confirm_text_eng;
		public long 		end;
		public string 	item_id;
		public string 	name;
		public string 	name_eng;
		public string 	ng_text;
		public string 	ng_text_eng;
		public int 		num;
		public string 	ok_text;
		public string 	ok_text_eng;
		public int 		price;
	}
}

using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Defines one gacha: sale window, enable flag, group, three price and table sets, bonus item
	/// sets, graphics, limits, loop and mission count, and the item it uses.
	/// </summary>
	public class gacha : IDataPool 
	{
		public int ID;
		public long 		begin;
		/// <summary>
		/// bonus, bonus_num, price, table and table_num each come in numbered 1 to 3 sets that
		/// share the same suffix.
		/// </summary>
		public string[]	bonus1;
		public string[] bonus2;
		public string[]	bonus3;
		public int[]		bonus_num1;
		public int[]		bonus_num2;
		public int[]		bonus_num3;
		public int 		enable_flag;
		public long 		end;
		public string []		gra_id;
		public int 		group;
		public int []		item_type;		
		public int 		limit_num;
		public int 		loop;
		public int 		mission_count;
		public string 	name;
		public string 	name_eng;
		public int 		price1;
		public int 		price2;
		public int 		price3;
		public int 		priority;
		public int []		table1;
		public int []		table2;
		public int []		table3;
		public int []		table_num1;
		public int []		table_num2;
		public int []		table_num3;
		public int 		type;
		public string 			use_item;	
	}
}

using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Defines a dungeon object: graphic, text ids, result text array, phenomenon and value arrays,
	/// multiplyer and denominator arrays, and limits.
	/// </summary>
	public class dungeonobject : IDataPool 
	{
		public int ID;
		public int 					action_score;
		public int []					denominator;
		public int 					gimmick_type;
		public int 					keyitem;
		public int 					limit_num;///!< 取れるのが一個だけだったら宝箱が初めて表示された時にバレないので、そのための調整パラメータ
		public int []					multiplyer;
		public string 				objectgra;
		public int 					objecttext_again;
		/// <summary>
		/// These three text ids share names with text_check, text_again and text_dryup in
		/// map_export_attribute_t.
		/// </summary>
		public int 					objecttext_check;
		public int 					objecttext_dryup;
		public int []					objecttext_result;
		public int []					phenomenon;
		public int []					phenomenon_value;
	}
}

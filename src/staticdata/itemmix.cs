using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Defines one mix recipe: output item, level, materials, finish time, priority and type.
	/// </summary>
	public class itemmix : IDataPool 
	{
		public int ID;
		public int 		finish_time;
		public string 	item_id;
		public int 		lv;
		public itemmix_material[] 		material;
		public int 		priority;
		public int 		type;///!< アイテム合成か建物を合成か//!< 0:素材合成1:施設合成
	}
}

/*
 * Defines a preset deck by chara_id and chara_lv arrays with a preset id and name.
 */
using UnityEngine;

namespace staticdata
{
	public class testdeck : IDataPool 
	{
		public int ID;
		public int []		chara_id;
		public int []		chara_lv;
		public int 		preset_id;
		public string 	preset_name;
	}
}

using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Holds per-type corrections for attack, defense, hp and speed, plus a name.
	/// </summary>
	public class charatype : IDataPool 
	{
		public int ID;
		public int 		correction_atk;
		public int 		correction_def;
		public int 		correction_hp;
		public int 		correction_spd;
		public string 	name;
	}
}

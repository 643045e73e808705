using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Lists chara ids with level and rate arrays for one table ID.
	/// </summary>
	public class gachatable : IDataPool 
	{
		public int ID;
		public string []	chara_id;
		public int []		level;
		public int []		rate;
	}
}

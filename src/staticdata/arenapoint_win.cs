using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Also holds just a point value for each ID.
	/// </summary>
	public class arenapoint_win : IDataPool 
	{
		public int ID;
		public int 		point;
	}
}

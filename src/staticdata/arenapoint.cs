using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Maps a ranking and a ranking difference to a point value.
	/// </summary>
	public class arenapoint : IDataPool 
	{
		public int ID;
		public int 		point;
		public int 		ranking;
		public int 		ranking_diff;
	}
}

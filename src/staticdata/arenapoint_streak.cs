using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Stores only a point value against its ID, with no other fields.
	/// </summary>
	public class arenapoint_streak : IDataPool 
	{
		public int ID;
		public int 		point;
	}
}

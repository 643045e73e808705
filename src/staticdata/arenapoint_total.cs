using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Like the streak table, holds one point value per ID.
	/// </summary>
	public class arenapoint_total : IDataPool 
	{
		public int ID;
		public int 		point;
	}
}

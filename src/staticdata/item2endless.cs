using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Keyed by a string ID, it lists dungeon ids and floors as two int arrays.
	/// </summary>
	public class item2endless : IDataPool 
	{
		public string ID;
		public int []		 dungeon_id;
		public int []		 floor;
	}
}

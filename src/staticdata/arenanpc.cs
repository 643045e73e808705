using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Defines an arena NPC by its deck array, level and names.
	/// </summary>
	public class arenanpc : IDataPool 
	{
		public int ID;
		public int []		deck;
		public int 		level;
		public string 	name;
		public string 	name_eng;
	}
}

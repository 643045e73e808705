using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Maps an ID to a screen name and its prefab name.
	/// </summary>
	public class screendata : IDataPool 
	{
		public int ID;
		public string 	prefab_name;
		public string 	screen_name;
	}
}

using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Holds a limit value together with a name and name_eng.
	/// </summary>
	public class chargelimit : IDataPool 
	{
		public int ID;
		public int 		limit;
		public string 	name;
		public string 	name_eng;
	}
}

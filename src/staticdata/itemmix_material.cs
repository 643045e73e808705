using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Pairs a material id with a num count; itemmix holds an array of these.
	/// </summary>
	public class itemmix_material : IDataPool 
	{
		public int		id;
		public int 		num;
	}
}

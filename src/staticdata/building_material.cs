using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Pairs a material id with a num count.
	/// </summary>
	public class building_material : IDataPool 
	{
		public int		id;
		public int 		num;
	}
}

using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Holds a character exp value against each ID.
	/// </summary>
	public class expchara : IDataPool 
	{
		public int ID;
		public int 		exp;
	}
}

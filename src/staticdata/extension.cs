using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Defines an extension step: increase, level, material and num arrays, money and type.
	/// </summary>
	public class extension : IDataPool 
	{
		public int ID;
		public int 		increase;
		public int 		level;
		public int []		material;
		public int 		money;
		public int []		num;
		public int 		type;
	}
}

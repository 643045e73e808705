using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Holds an attack pattern array stored with attribute and job values and a multiplyer and
	/// denominator pair.
	/// </summary>
	public class battleAttackPattern : IDataPool 
	{
		public int ID;
		public int 		attribute;
		public int 		denominator;
		public int 		job;
		public int 		multiplyer;
		public int []		pattern;
		public string 	testMessage;
	}
}

/*
 * Lists the buff type codes kept under one ID.
 */
using UnityEngine;
 
namespace staticdata
{
	public class buffResistance : IDataPool 
	{
		public int ID;
		public int []		type;
	}
}

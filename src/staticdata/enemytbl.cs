using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Lists enemy ids with denominator and multiplyer arrays and a fix_party_flg.
	/// </summary>
	public class enemytbl : IDataPool 
	{
		public int ID;
		public int []		denominator;
		public int []		enemyid;
		public int 		fix_party_flg;
		public int []		multiplyer;
	}
}

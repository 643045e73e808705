using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Has the same three arrays as gachatable, as a separate type.
	/// </summary>
	public class gachatable2 : IDataPool 
	{
		public int ID;
		public string []	chara_id;
		public int []		level;
		public int []		rate;
	}
}

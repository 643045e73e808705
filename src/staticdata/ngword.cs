using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Holds one NG word string and its English variant.
	/// </summary>
	public class ngword : IDataPool 
	{
		public int ID;
		public string 	ngWord;
		public string 	ngWord_eng;
	}
}

using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Defines one local notification: title and text with _eng copies, a type and two values.
	/// </summary>
	public class localNotification : IDataPool 
	{
		public int ID;
		public string 	text;
		public string 	text_eng;
		public string	title;
		public string 	title_eng;
		public int 		type;
		public int 		value;//!< タイプがギフトならアイテムID
		public int 		value2;//!< タイプがギフトなら個数
	}
}

using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Describes an object dialog: title and message with _eng copies, three buttons (C, L, R) each
	/// with a color string, a graphic id, object type and size.
	/// </summary>
	public class dungeonObjectText : IDataPool 
	{
		public int ID;
		public string 	button_C;
		public string 	button_C_color;
		public string 	button_L;
		public string 	button_L_color;
		public string 	button_R;
		public string 	button_R_color;
		public string 	graID;
		public string 	message;
		public string 	message_eng;
		public int 	objectType;
		public int 	size;
		public string 	title;
		public string 	title_eng;
	}
}

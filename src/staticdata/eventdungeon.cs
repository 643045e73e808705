using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Ties an event ID to a dungeon_id, a long begin and end window, event types and names.
	/// </summary>
	public class eventdungeon : IDataPool 
	{
		public int ID;//!< イベントID
		public long begin;
		public int 		dungeon_id;
		public long 		end;
		public int []	event_type;
		public string 	name;
		public string 	name_eng;
	}
}

using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Per-ID player data: exp cap, deck and friend limits, item rewards and a screen_transition
	/// value.
	/// </summary>
	public class expplayer : IDataPool 
	{
		public int ID;
		public int 		deck_num;
		public int 		exp;//!< 経験値上限
		public int 		friend_max;
		public string [] 		item_id;
		public int [] 		item_num;
		public int 		screen_transition;
	}
}

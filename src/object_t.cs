using UnityEngine;

/// <summary>
/// Dungeon object kind and effect, stored as raw codes.
/// </summary>
public class object_t : IDataPool
{
	//! 1:fix,2:random 100:end 3:heal,4:scroll,5:item 4 or 5
	public int type;
	//! 0:alert。1:item get
	public int effect;
	
	/// <summary>
	/// Used only when effect is an item pickup.
	/// </summary>
	public int item_id;
	public int item_num;
}

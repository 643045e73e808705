/*
 * Item dialog answer: whether an item was used, and its id.
 */
namespace DD {
	public delegate void UseItemCallback( bool isUse, int itemId );
}

/*
 * Holds the ids of the next enemies and their drop ids as two arrays.
 */
using UnityEngine;

public class enemy_t : IDataPool
{
	//! 次に戦う敵のID
	public int[]		id;
	//! アイテムドロップ用のID(相対位置で固定なので、拡張するなら-1とか&が必要になると思われ。
	public int[]		drop;
}

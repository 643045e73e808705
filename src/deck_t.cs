/*
 * Stores one deck: its id, member array, leader and friend values.
 */
using UnityEngine;

public class deck_t : IDataPool
{
	public int		deck_id;				//!< 変更サーバAPIにデッキIDは必要なはず・・・
	public int[]	deck;					//!< 編成
	public int		leader;
	public int		friend;
}

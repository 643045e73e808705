/*
 * Holds one floor number with the item ids tied to it.
 */
using UnityEngine;

public class mugen_floor_t : IDataPool
{
	//! 現在のスコアで挑戦できるフロア
	public int			floor;
	//! 現在のスコアで得られるアイテム
	public string[]		item;
}

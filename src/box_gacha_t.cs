/*
 * Holds box gacha special and rarity counters as int arrays; no behavior.
 */
using UnityEngine;

public class box_gacha_t : IDataPool
{
	//! 各リストの大きさが同じでないとデータミス
	public int[]			special_ids;
	public int[]			special_nums;
	public int[]			special_rest;
	//! レアリティ排出テーブル
	public int[]			rarity_nums;
	public int[]			rarity_rest;
}

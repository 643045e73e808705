/*
 * Pairs an id with a count; nothing else is stored.
 */
using UnityEngine;

//! 工房で商品リストを構成する時に利用する構造体
public class mix_t : IDataPool
{
	public int id;
	public int num;
};

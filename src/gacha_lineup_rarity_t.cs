/*
 * Lists item ids for one rarity, with the rate kept as a string.
 */
using UnityEngine;

public class gacha_lineup_rarity_t : IDataPool
{
	public int			rarity;
	public string[]		items;
	
	public string		rate;
}

using UnityEngine;

/// <summary>
/// Holds an ID and its lineup split into per-rarity lists.
/// </summary>
public class gacha_lineup_t : IDataPool
{
	public int				ID;
	public gacha_lineup_rarity_t[]	list;
}

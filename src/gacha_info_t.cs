/*
 * Holds the array of gacha groups and nothing else.
 */
using UnityEngine;

public class gacha_info_t : IDataPool
{
	public gacha_group_t[]	groups;
}

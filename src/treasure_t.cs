/*
 * Holds one treasure's item, treasure type and object graphic number.
 */
using UnityEngine;

public class treasure_t : IDataPool
{
	public item_t	item;
	public int		treasuretype;
	public int		objectgra;
}

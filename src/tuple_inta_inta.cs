/*
 * Holds two int arrays, ids and values, declared as a pair.
 */
using UnityEngine;

public class tuple_inta_inta : IDataPool
{
	public int[]		ids;
	public int[]		values;
}

/*
 * Holds one search's id and its begin and end times.
 */
using UnityEngine;

public class search_state_t : IDataPool
{
	public int		id;
	public int		begin;
	public int		end;
}

/*
 * Holds the current step number and a message; gacha_group_t keeps one of these.
 */
using UnityEngine;

public class stepup_t : IDataPool
{
	//! 現在のステップ
	public int				current_step;
	public string			message;
}

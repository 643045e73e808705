using UnityEngine;

/// <summary>
/// Holds string ids and int values as two arrays; gacha_result_t uses it for its bonus.
/// </summary>
public class tuple_stringa_inta : IDataPool
{
	public string[]		ids;
	public int[]		values;
}

/*
 * Carries one gacha draw result: item and chara ids, new_items, the used item and count, and a
 * bonus tuple.
 */
using UnityEngine;

public class gacha_result_t : IDataPool
{
	public int				ID;
	public string			type;
	public string[]			items;
	public int[]			chara_id;
	public int[]			new_items;
	
	public string			use_item;
	public int				use_num;
	
	public tuple_stringa_inta	bonus;
}

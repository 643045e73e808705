/*
 * Holds one placed map object's id, type, value, item fields, text id and action score.
 */
using UnityEngine;


public class map_obj : IDataPool
{
	public int id;
	public int type;
	public int value;
	public string item_id;
	public int item_num;
	public int item_seq;
	public int text;
	public int action_score;
}

/*
 * Records one present history entry: creation time, item id and count, and display text.
 */
using UnityEngine;

public class present_log_t : IDataPool
{
	public int create_time;		//! プレゼントの作成時刻(unixTime)
	
	public string item_id;			//! アイテム情報．物品以外dummy:0
	public int item_num;			//! 数量．物品以外dummy:0
	public string message;			//! 表示文
}

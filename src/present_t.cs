using UnityEngine;

public class present_t : IDataPool
{
	/// <summary>
	/// long because the ID only has to be unique while the present is valid.
	/// </summary>
	public long id;				//! プレゼントのID(有効期限内で一意への番号を使用)
	public int create_time;		//! プレゼントの作成時刻(unixTime)
	public int expire_time;		//! プレゼントの有効期限(unixTime)
	
	/// <summary>
	/// Non-item presents carry placeholder values, so check chara_type before reading the item
	/// fields.
	/// </summary>
	public string item_id;			//! アイテム情報．物品以外dummy:0
	public int item_num;			//! 数量．物品以外dummy:0
	/// <summary>
	/// 0 for anything that is not an item.
	/// </summary>
	public int chara_type;			//! 物品以外は0
	public string message;			//! 表示文
}

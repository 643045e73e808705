using UnityEngine;

/// <summary>
/// One gacha on sale within the begin to end window.
/// </summary>
public class gacha_t : IDataPool
{
	//! ガチャID
	public int			ID;
	//! まとめてガチャID
	public int			group;
	//! 開始日時
	public int			begin;
	//! 終了日時
	public int			end;
	//! 商品名
	public string		name;
	//! ガチャの種類（通常、フレンド、アイテム）
	public int			type;
	//! 価格.
	public int			price;
	//! 利用アイテム.
	public string		use_item;
	
	//! ガチャ演出ID
	public int[]		gra_id;
}

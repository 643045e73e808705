using UnityEngine;

/// <summary>
/// Shop product with its sale window and the texts for each purchase state.
/// </summary>
public class shop_t : IDataPool
{
	public int			ID;				//!< 商品ID．店ごとにユニーク．
	public int			price;			//!< 購入価格．
	public int			num;			//!< 商品数量．
	public string		item_id;		//!< アイテムID．
	public string		name;			//!< 商品名．
	public int			begin;			//!< 開始日時．UnixTime
	public int			end;			//!< 終了日時．UnixTime
	public string		ng_text;		//!< 購入不可能なときのテキスト
	public string		ok_text;		//!< 購入可能な時のテキスト
	public string		confirm_text;	//!< 購入する時のアラートのテキスト
}

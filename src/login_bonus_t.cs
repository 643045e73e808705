using UnityEngine;

/// <summary>
/// Login bonus state as the server sees it, with dates as strings so the client clock plays no
/// part.
/// </summary>
public class login_bonus_t : IDataPool
{
	//! サーバが認識している今日の日付
	//! YYYY-MM-DD
	public string today;
	//! サーバが認識している明日の日付
	//! YYYY-MM-DD
	public string tomorrow;
	//! プレゼントの内容
	public item_t	item;
	//! 28日分の報酬
	public item_t[]	sheet;
	//! 現在何日目(1~28)
	public int item_index;
	//! 期間限定用タイプ
	public int type;
	
	/// <summary>
	/// Character given on top of the daily item.
	/// </summary>
	public int chara_id;
}

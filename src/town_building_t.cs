using UnityEngine;

/// <summary>
/// Town building state, including workshop and store lineups.
/// </summary>
public class town_building_t : IDataPool
{
	//! 建物ID
	public int id;
	//! 次レベル用ID
	public int next_id;
	//! 施設タイプ
	public int type;
	//! 施設レベル
	public int level;
	//! 開放済みか
	public int open_time;
	//! 合成配列
	public mix_t[] mix;
	//! 時間
	public int mix_begin;
	//! 工房商品リスト
	public item_t[] store_lineup;
	//! 無限回廊の商品リスト
	public item_t[] infinity_lineup;
	//! リフレッシュ時間
	public int store_refresh_time;
};

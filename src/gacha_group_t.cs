/*
 * Groups gacha_t entries with one box and one step-up record, a type value and a graphic id.
 */
using UnityEngine;

public class gacha_group_t : IDataPool
{
	//! グループに登録されたガチャリスト(まとめてガチャ)
	public gacha_t[]		list;
	//! 専用管理構造体(ポインタ設定してもいいけど、わかりやすく一対一対応で書いておく
	public box_gacha_t		box;
	//! 専用管理構造体(ポインタ設定してもいいけど、わかりやすく一対一対応で書いておく
	public stepup_t			stepup;
	public int				type;
	public string			gra_id;
}

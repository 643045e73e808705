using UnityEngine;

/// <summary>
/// Helper player shown when choosing a friend for a quest.
/// </summary>
public class quest_helper_t : IDataPool
{
	public string	id;				//!< 誰かを一意に指定するID
	public int		level;			//!< レベル
	public string	name;			//!< 表示名
	/// <summary>
	/// Used to show when the helper was last active.
	/// </summary>
	public int		time;			//!< 最後にログインした時刻
	
	public chara_t	chara;			//!< helperが持つペットゲスト
	public int[] 	equip;			//!< 装備したアイテム
	
	/// <summary>
	/// Only 1 has a meaning; treat any other value as not in a quest.
	/// </summary>
	public int		state;			//!< 1:クエスト挑戦中　それ以外は未定義
	public int		point;			//!< クエスト挑戦更新時にサーバから支給されたポイント
}

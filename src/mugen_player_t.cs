/*
 * Describes one player entry: user id, leader chara, name, floor, score, level and message.
 */
using UnityEngine;

public class mugen_player_t : IDataPool
{
	//! プレイヤーのユーザID
	public string			id;
	//! プレイヤーをリーダーとするデッキのリーダー
	public chara_t			leader_chara;
	//! プレイヤーホームのプレイヤー名
	public string			name;
	public int				floor;
	public int				score;
	public int				level;
	public string			message;
}

/*
 * Holds invite counts and the invite bonus points as three integers.
 */
using UnityEngine;

public class friend_bonus_t : IDataPool
{
	//! 招待できるプレイヤー数
	public int friend_num;
	//! すでに招待してくれたプレイヤー数
	public int guest_num;
	//! 招待ボーナス
	public int point;
}

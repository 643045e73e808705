/*
 * Holds the available floor entries plus the floor and score reached.
 */
using UnityEngine;

public class mugen_lobby_t : IDataPool
{
	//! mugen_floor_tを取り出して、scoreとの比較でリザルト取り出す。
	public mugen_floor_t[] available_floors;

	//! 到達階層
	public int				floor;
	//! 到達スコア
	public int				score;
}

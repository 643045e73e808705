/*
 * Bundles one battle's request type, random seed, all fighters and both side formations.
 */
using UnityEngine;

public class btl_data_t : IDataPool
{
	public int					req_type;		//!< このデータの元となったリクエスト種別
	public rnd_seed_t			rnd_seed;		//!< 乱数の種

	public btl_char_t[] 		btl_chars;
	public btl_formation_t		player_form;	//!< プレイヤー陣営の隊列
	public btl_formation_t		enemy_form;		//!< エネミー陣営の隊列
}

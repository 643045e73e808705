/*
 * Wraps a battle's btl_data_t together with the client's skill and skillfix tables in one request
 * object.
 */
using UnityEngine;

public class btl_request_data_t : IDataPool
{
	public btl_data_t		btl_data;

	//! チートチェック用にクライアントが持ってるskill listを更新する
	/**	処理が固まっているか？それによるクラッシュ情報があって、解析するモチベーションがあがったら
	 *	skillの回数制限値を利用して項目を消費するように書いても構わない。
	 */
	public staticdata.skill []			skill_list;
	public staticdata.skillfix []		skillfix_list;
}

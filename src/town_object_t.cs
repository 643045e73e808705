using UnityEngine;

//! オブジェクトエリア
public class town_object_t : IDataPool
{
	//! 広告ID
	public int id;
	//! 拡張景品の使用状態。 1: 利用済み。
	public int ad_flag;
	//! 0:未取得、1:取得済み
	public int used_flag;
	//! 配置アイテム
	public string item_id;
	//! アイテム個数
	public int item_num;
};

using UnityEngine;

// 依頼
public class town_order_t : IDataPool
{
	//! 掲示板に表示されている依頼のコード
	public int		id;
	//! クリア条件の要求アイテム数
	public item_t[]	need_items;
	//! 依頼経験値報酬
	public int		reward_exp;
	//! GOLD報酬
	public int		reward_money;
	//! フレンドポイント報酬
	public int		reward_fp;

	//! message
	public string message;
	//! message_title
	public string message_title;
	//! 依頼再取得リロード時間
	public int reload;
	//! 依頼タイプ
	public int type;
	//! message_result
	public string message_result;
	//! 依頼の契約を承ってくれるキャラ
	public int chara_id;
	//! データID　任意
	public int data_id;
};

/*
 * Plain data containers for arena screens, with no methods. arena wraps a list of arena_t events
 * plus top and self ranking rows. arena_t carries one event's period, reward tables, stat and
 * point bonus settings, and the item used as the event coin. arena_battle_list_t is the one
 * ranking row type, shared by both arena rankings and all three lists in endless_rank_t.
 * arena_result holds the point breakdown and two reward lists built from arrays that sit side by
 * side.
 */
using UnityEngine;

public class arena : IDataPool
{
	public arena_t[]	list;
	
	/// <summary>
	/// countdown_mode and countdown_time sit on the container, not inside each arena_t entry.
	/// </summary>
	public int countdown_mode;
	public int countdown_time;
	
	//! 上位の敵ランキング。対戦相手を決めるためのキャラは取り出す
	public arena_battle_list_t[]		ranking_top;
	//! 自分のランキング、表示名などを取り出すのと自分どうし戦を避けるために利用する
	public arena_battle_list_t[]		ranking_self;
	
}

public class arena_t : IDataPool
{
	public int ID;
	public string name;
	//! 開催期間。開催してない場合は参加できないようにする
	public int start_time;
	public int end_time;
	
	/// <summary>
	/// Kept as an int rather than a bool, like the other flags in these types.
	/// </summary>
	public int is_joined;
	
	//! 次に習得できるランクの最小値
	public int[] grade_min_rank;
	//! 次に習得できるランク達成時にもらえる報酬
	public arena_reward_t[] reward_disp_list;
	//! トータル次に習得できるランク達成時にもらえる報酬
	public arena_reward_t[] total_reward_disp_list;

	//! 体力攻撃力アップ対象ジョブ
	public int[]		paramup_job;
	//! 体力攻撃力アップ対象属性
	public int[]		paramup_attr;
	//! 体力攻撃力アップタイプ
	public int[]		paramup_type;
	//! 体力攻撃力アップ倍率
	public int			paramup_rate;
	//! 獲得戦績ポイントアップ属性
	public int[]		pointup;
	//! 獲得戦績ポイント倍率
	public int			pointup_rate;
	//! 獲得戦績ポイントペットID
	public int[]		pointup_chara;
	//! 獲得戦績ポイント倍率
	public int[]		pointup_chara_rate;
	
	public string gra_id;

	//! 身代わりオーブとしてはこのidのアイテムをイベント用に使うことに成る
	public int			coin_item_id;
};

//! 各戦績ごとに配列がが揃ってることを要求
public class arena_reward_t : IDataPool
{
	public int			grade_min_rank;
	public string[]		item_id;
	/// <summary>
	/// Companion count array to item_id above.
	/// </summary>
	public int[]		item_num;
}

/// <summary>
/// One ranking row: identity, level, display chara, and per-battle outcome, points and score.
/// </summary>
public class arena_battle_list_t : IDataPool
{
	//! プレイヤーID、強さ計算に使うjson or xmlをGroup単位で返さないと通信結果を取り出すために
	//! 設計が冗長になってしまう
	public string				id;
	//! レベル
	public int					level;
	//! プレイヤー名、リストに使ってる
	public string				name;
	
	//! 表示するカードのデータ、リストに使ってる
	public chara_t				chara;

	//! このプレイヤーの順位など
	public int					arena_rank;
	//! このプレイヤーに勝ったかどうか
	public int					is_win;
	//! 戦ったかどうか。y->0,n->1
	public int					is_battled;
	//! 対戦ポイント。アリーナリザルトUIに必要
	public int					point;
	//! 対戦ポイント計算に使ったアリーナデッキ全体のアタッカー合計値
	public int					total_atk;
	//! 対戦ポイント計算に使ったアリーナデッキ全体のヒットポイント合計値
	public int					total_hp;
	//! 対戦に使った疑似スコア
	public int					score;
	//! 対戦前の順位
	public int					rank_before;
};

public class endless_rank_t : IDataPool
{
	/// <summary>
	/// Score, floor and treasure rankings all reuse the arena row type, so each row also carries
	/// the arena-only fields.
	/// </summary>
	public arena_battle_list_t[]		score_rank;
	public arena_battle_list_t[]		floor_rank;
	public arena_battle_list_t[]		treasure_rank;
}

// アリーナ(LB)の優勝報酬
public class arena_result : IDataPool
{
	// ベースランキングポイント
	public int[] base_point;
	// ベースランキングポイントアップ
	public int[] base_pointup;
	
	/// <summary>
	/// The bonus parts and combo_bonus_rate are only stored here; this type does not combine them
	/// into total_point.
	/// </summary>
	public int streak_win_bonus;
	public int total_win_bonus;
	public int win_bonus;
	public int combo_bonus_rate;
	
	// 獲得ポイント
	public int total_point;

	// 優勝報酬
	public string[] reward_item_id;
	/// <summary>
	/// Count array that goes with reward_item_id.
	/// </summary>
	public int[] reward_item_num;

	// ポイント報酬
	public string[] point_reward_item_id;
	/// <summary>
	/// point_reward_item_id, point_reward_item_num and point_reward_point are three arrays declared
	/// as a group.
	/// </summary>
	public int[] point_reward_item_num;
	public int[] point_reward_point;
}

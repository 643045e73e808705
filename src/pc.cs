using UnityEngine;

//! プレイヤーデータ
public class pc : IDataPool
{
	public string		name;				//! プレイヤー名
	/// <summary>
	/// ap_time and bp_time are the times of the last regen tick; elapsed time is counted from here.
	/// </summary>
	public int			ap_time;			//! APを最後に増やした時間
	public int			bp_time;			//! BPを最後に増やした時間
	public int			ap_max;				//! APの最大値
	/// <summary>
	/// Total equals free plus paid; keep the three fields consistent when any one changes.
	/// </summary>
	public int			real_money_point;	//! 所持リアルマネー数(無料＋有料
	public int			real_money_point_free;//! 所持リアルマネー数(無料
	public int			real_money_point_cost;//! 所持リアルマネー数(有料
	public int			coin;				//! 所持コイン数
	/// <summary>
	/// Shop points, a currency separate from coin.
	/// </summary>
	public int			shop_point;
	public int			level;				//! プレイヤーのレベル
	public int			exp;				//! プレイヤーの経験値
	/// <summary>
	/// Mission reward count.
	/// </summary>
	public int			mission_reward;
	public int			chara_num_max;		//! 所持できるキャラクターの最大数。UIでのみ使う
	public int			weapon_num_max;		//! 同じく武器
	public int			material_num_max;	//! 同じく備品
	public int			friend_num_max;		//! 同じくフレンド
	public int			storage_num_max;	//! 同じく倉庫
	
	//! 現在の編成デッキ番号
	//! 負数はサーバーにはデータが送られていない事を示す。
	public int			current_deck;
	
	//! フレンドポイント
	public int			friendship_point;
	//! フレンド申請受付数-受け取り数
	public int			friend_request_num;
	
	//! アリーナプレイ中の場合0以上これが開催ID(idは0から始まる)
	public int		arena_id;
	/// <summary>
	/// Losses in the current arena.
	/// </summary>
	public int		arena_lose;
	//! アリーナポイント
	public int 		arena_point;
	//! アリーナ順位
	public int		arena_rank;
	//! アリーナ勝利回数(オールタイム)
	public int		arena_win;
	//! アリーナ連勝数
	public int		arena_streak_win;
	//! アリーナトータル勝利数
	public int		arena_total_win;
	
	//! 獲得した古いアリーナID。
	public int		last_arena_id;
	//! 獲得した古いアリーナポイント
	public int		last_arena_point;
	//! 獲得した古いアリーナランキング。
	public int		last_arena_rank;
	
	//! アリーナチケット所持上限枚数
	public int		arena_ticket_max;
	//! アリーナチケット所持枚数
	public int		arena_ticket_num;
	//! シャッフルチケット所持上限枚数
	public int		shuffle_ticket_max;
	//! シャッフルチケット所持枚数
	public int		shuffle_ticket_num;
	
	//! 残り挑戦可能回数
	public int		arena_left_battle;
	/// <summary>
	/// Combo timer for arena wins.
	/// </summary>
	public int		arena_combo_time;
	
	//! チュートリアル進行状況
	public int			progress;
	//! チュートリアル進行状況をHTTP送信したか。
	//! チュートリアル中のみ0、チュートリアルクリア時に値1000とする。
	//! 以後、HTTP送信を行うたびに1ずつ足して999を超えないようにする。
	public int			tutorial;
	//! 2013/9/10 以降でスキップしたチュートリアル
	public int			tutorial2;

	//! サーバとのID受け渡し用文字列
	public string		invite_code;
	
	//! フレンド紹介で新規アカウントを作成した人の数
	public int				visitors_num;
}

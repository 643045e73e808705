using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Defines one mission: time window, daily and initial flags, reward arrays, target and rank,
	/// achievement strings, progress rules, names and type.
	/// </summary>
	public class mission : IDataPool 
	{
		public int ID;
		/// <summary>
		/// achievement_a and achievement_i share suffixes with the a and i fields of achievement_t.
		/// </summary>
		public string 	achievement_a;
		public string 	achievement_i;
		public long 		begin;
		public int 		daily;
		public long 		end;
		public int 		initial;
		public string 	[]item_id;
		public int 		[]item_num;
		public string 	name;
		public string 	name_eng;
		public int 		next;//!< デイリー項目は、nextが設定されると毎日リセットされる。kvsに送信されるroutineの他、treasureは、routineのチェックをスルーして、available送信データが作成される場合がある。
		public int 		progress;///!< リザルトを完了した時：緊急クエスト以外＝＞条件が全て満たされた場合だけ1加算、近日実装するライフクエストは、リザルトで123を受け取ったら毎回1プラス。それ以外帰り＝＞条件が満たされなくても１加算。
		public int 		progress_bool;///!< 1なら以下の項目を特定キーにしてTRUEでもカウント増やす
		public int 		rank;
		public int 		seq;//!< mugenのアカウント不正チェック用
		public int 		story_clear_flg;
		public int 		target;
		public string 	text;
		public string 	text_eng;
		/// <summary>
		/// A string here; mission_t wraps a whole row of this type in its data field.
		/// </summary>
		public string 	type;
	}
}

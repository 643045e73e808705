using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Defines one login bonus: time window, item id and count arrays, texts, names, a reward
	/// chara, comeback_num, next and type.
	/// </summary>
	public class loginbonus : IDataPool 
	{
		public int ID;
		public long 		begin;
		public int 		chara_id;//!< 指定日数消費したらもらえるペット
		public int 		comeback_num;//!< 報酬を更新する間隔の日数最小値
		public long 		end;
		/// <summary>
		/// item_id and item_num sit side by side as the reward arrays.
		/// </summary>
		public string 	[]item_id;
		public int 		[]item_num;
		public string 	name;
		public string 	name_eng;
		public int 		next;//!< 指定日数消費後報酬を変えたい場合　次回と今回のデータのIDを格納する
		public string 	[] text;
		public string 	[] text_eng;
		public int 		type;//!< 一回目普通 二回目復帰
	}
}

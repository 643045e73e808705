using UnityEngine;

namespace staticdata
{
	/// <summary>
	/// Master definition of one item: type, graphic, names and texts, building link, possession
	/// limit, prices, money, fp and exp rewards, and conversion, chest and order flags.
	/// </summary>
	public class item : IDataPool 
	{
		public int ID;
		public int [] 		buff_recover;
		/// <summary>
		/// building_lv and building_type are kept as a pair.
		/// </summary>
		public int 		building_lv;
		public int 		building_type;
		public int 		convert_item_flg;//!< 交換アイテムフラグ 1:されたあと消滅、2:されたあと残る
		public int 		convert_score;//!< 交換アイテムで獲得するスコア
		public int 		gold_chest_flg;//!< パンドラアイテム
		public string 	gra_id;
		public int 		knapsack;//!< アイテム制限用カウンタ設定用
		public int 		max_possessions;
		public string 	name;
		public string	name_eng;
		public int 		order_lv;//!< レベル依頼対象flg レベル依頼モード実装時は代替要素
		public int 		point;
		public int 		real_money;
		public int 		reward_fp;
		public int 		reward_money;
		public int 		reward_player_exp;
		public int 		sell_money;
		public string 	text;
		public string	text_eng;
		public int 		type;
		public int 		zukan;
	}
}

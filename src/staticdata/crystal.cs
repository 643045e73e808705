using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Defines one purchasable crystal product: sale window, platform and product id, real price,
	/// sale value, and the cost, free and campaign rates.
	/// </summary>
	public class crystal : IDataPool 
	{
		public int ID;
		public long 		begin;
		public long 		end;
		public string 	gra_id;
		public string 	name;
		public string 	name_eng;
		public string 	platform;
		public string 	product_id;
		public int 		rate_cost;
		public int 		rate_free;
		public int		rate_free_campaign;//!< フリー比率キャンペーン実施中レート
		public int 		realprice;
		public int 		sale;
	}
}

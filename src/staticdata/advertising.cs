/*
 * Holds ad settings: counts, per-network rates, an interval, and free and paid item id arrays with
 * their count arrays.
 */
using UnityEngine;
 
namespace staticdata
{
	public class advertising : IDataPool 
	{
		public int ID;
		public int 		advertising_num;
		public int 		chartboost_rate;
		public string [] 	free_item_id;
		public int []		free_item_num;
		public int 		interval;
		public string [] 	pay_item_id;
		public int []		pay_item_num;
		public int 		present_num;
		public int 		tapjoy_rate;
		public int 		vungle_rate;
	}
}

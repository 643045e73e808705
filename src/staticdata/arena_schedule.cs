using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Holds the start, end and calc times of one schedule as long values.
	/// </summary>
	public class arena_schedule : IDataPool 
	{
		public int ID;
		public long calc_time;
		public long end_time;
		public long start_time;
	}
}

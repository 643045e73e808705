using UnityEngine;

namespace staticdata
{
	/// <summary>
	/// Skill master row.
	/// </summary>
	public class skill : IDataPool 
	{
		public int ID;
		public int 		apply_for;//!< 他の効果のかかり方を制御する
		public int []		attribute;
		public int 		buff;
		public int 		buffAddPower;
		public int []		cattr;
		public int []		cjob;
		/// <summary>
		/// Used with multiplyer as a ratio.
		/// </summary>
		public int 		denominator;
		public int 		effect_type;
		public int 		effectturncount;
		/// <summary>
		/// Decides whether the target can be chosen regardless of formation order.
		/// </summary>
		public int 		isDirect;//!< 編成順を考えずに対象選択していいのか
		public int []		job;
		public int 		multiplyer;
		public int 		param;
		/// <summary>
		/// Random range from randstart to randend.
		/// </summary>
		public int 		randend;
		public int 		randstart;
		public int 		target;
		public int 		use_cond;
		public int 		useconst;
		public int 		usemultiply;
		public int 		userandom;
		public int 		value;
		public int 		victim_type;
	}
}

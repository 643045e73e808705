using UnityEngine;

namespace staticdata
{
	/// <summary>
	/// Skill master row.
	/// </summary>
	public class skill : IDataPool 
	{
		/// <summary>
		/// Codes of target.
		/// </summary>
		public enum _TARGET_
		{
			SELF = 0,
			SELECTED = 1,
			SELECTED_SIDE = 2,
			RANDOM = 3,
			SELF_FOR_ATTACK = 4,
			SELF_FOR_CURE = 5,
			ALL = 6,
			HIGHEST_ATTACK = 7,
			FIELD = 8,
		}
		/// <summary>
		/// Codes of victim_type: PLAYER aims a selected-target skill at one character.
		/// </summary>
		public enum _VICTIMTYPE_
		{
			SIDE = 0,
			PLAYER = 1,
		}
		/// <summary>
		/// job[] holds DEF_chara_type codes and attribute[] DEF_attribution codes; 0 is no condition.
		/// </summary>
		public enum _CATE_
		{
			NONE = 0,
		}
		public enum _ATT_
		{
			NONE = 0,
		}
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

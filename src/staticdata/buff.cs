using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Defines one buff: eleven detail values, effect and graphic ids, priority, turn count, type
	/// and value.
	/// </summary>
	public class buff : IDataPool 
	{
		public int ID;
		public int 		detail1;
		/// <summary>
		/// Declared in string order, so detail10 and detail11 sit between detail1 and detail2; the
		/// numbers, not the positions, tell them apart.
		/// </summary>
		public int 		detail10;
		public int 		detail11;
		public int 		detail2;
		public int 		detail3;
		public int 		detail4;
		public int 		detail5;
		public int 		detail6;
		public int 		detail7;
		public int 		detail8;
		public int 		detail9;
		public string 	effect_id;
		public string 	gra_id;
		public int 		priority;
		public int 		turn_count;//!< 0なら永続、それ以外なら無効化消費。ターン数をカウントしながらオーブ消費したり無効化消費したりする。
		public int 		type;
		public int 		value;
	}
}

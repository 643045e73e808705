using UnityEngine;
 
namespace staticdata
{
	/// <summary>
	/// Holds gauge tuning values: charge, pendulum, rate, rps and timer.
	/// </summary>
	public class battlegauge : IDataPool 
	{
		public int ID;
		public int 		charge;
		public int 		pendulum;
		public int 		rate;
		public int 		rps;//!< 割り当てられたキャラが上の効果を満たした状態でのゲージ増加量。
		public int 		timer;
	}
}

namespace DDBattle
{
	/// <summary>
	/// A skill effect put on a character. It lives invoked.effectturncount life-cycle ticks
	/// (one tick per round, at the round's passive-skill check); 0 lasts until the next tick,
	/// like 1. Its instant part (heal, damage, status, counters, gauge) fires once:
	/// after the first ConsumeTime the entry counts as used, and the instant hooks skip it.
	/// </summary>
	public class AffectedSkill
	{
		public readonly staticdata.skill invoked;

		private int _restTime;
		private bool _used;

		public AffectedSkill(staticdata.skill s)
		{
			invoked = s;
			_restTime = s.effectturncount;
			_used = false;
		}

		public bool isOver
		{
			get { return _restTime <= 0; }
		}

		public bool isOnceTimeUse()
		{
			return _used;
		}

		public void ConsumeTime()
		{
			_used = true;
			_restTime--;
		}
	}
}

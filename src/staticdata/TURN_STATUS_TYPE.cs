namespace staticdata
{
	/// <summary>
	/// Kinds of turn status (buff.type). DAMAGE is the stone status, DEF_buff.petrify, which the
	/// enemy view shows greyed and frozen.
	/// </summary>
	public enum TURN_STATUS_TYPE
	{
		DAMAGE = 1,
	}
}

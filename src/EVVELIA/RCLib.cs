namespace EVVELIA
{
	/// <summary>
	/// Result codes of the server replies.
	/// </summary>
	public class RCLib
	{
		public const string RC_NORMAL = CONSTPARAM.DEF_RESULT_CODE.RC_NORMAL;
	}
}

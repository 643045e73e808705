namespace EVVELIA
{
	/// <summary>
	/// Values of quest_helper_t.state: 0 is a guest, who is not a friend.
	/// </summary>
	public class FRIEND_STATE_TYPE
	{
		public const int NONE = 0;
	}
}

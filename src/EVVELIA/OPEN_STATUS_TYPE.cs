namespace EVVELIA
{
	/// <summary>
	/// Values of LocalStore.isOpenArena: 0 until the arena is unlocked, then 1.
	/// </summary>
	public enum OPEN_STATUS_TYPE
	{
		CLOSE = 0,
	}
}

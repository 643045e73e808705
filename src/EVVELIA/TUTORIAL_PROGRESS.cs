namespace EVVELIA
{
	/// <summary>
	/// Values of pc.progress.
	/// </summary>
	public enum TUTORIAL_PROGRESS
	{
		FREAST,
	}
}

namespace EVVELIA
{
	/// <summary>
	/// Main menu button indexes for MainStatus.SetMainMenuSelected.
	/// </summary>
	public class ULTIMATE_INDEX
	{
		public const int EXCHANGE = 5;
	}
}

namespace EVVELIA
{
	public class UIMainMenuItem
	{
		/// <summary>
		/// Main menu button indexes for MainStatus.SetMainMenuSelected; the gacha screens select 4.
		/// </summary>
		public enum eType
		{
			GACHA = 4,
		}
	}
}

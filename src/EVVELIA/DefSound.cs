namespace EVVELIA
{
	public class DefSound
	{
		/// <summary>
		/// SE ids of the town map.
		/// </summary>
		public class SE
		{
			public const int UI			= 2;
			public const int UI_NIGHT	= 16;
		}
	}
}

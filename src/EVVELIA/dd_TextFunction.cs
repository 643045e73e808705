namespace EVVELIA
{
	/// <summary>
	/// Texts for the server's unix times.
	/// </summary>
	public class dd_TextFunction
	{
		private static readonly System.DateTime UNIX_EPOCH = new System.DateTime( 1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc );

		/// <summary>
		/// The local date and time of a unix time, e.g. "2015/04/01 12:00".
		/// </summary>
		public static string GetDate( long unixTime )
		{
			return UNIX_EPOCH.AddSeconds( unixTime ).ToLocalTime().ToString( "yyyy/MM/dd HH:mm" );
		}

		/// <summary>
		/// The period from begin to end, e.g. "2015/04/01 12:00 - 2015/04/30 23:59".
		/// </summary>
		public static string GetTerm( long begin, long end )
		{
			return GetDate( begin ) + " - " + GetDate( end );
		}
	}
}

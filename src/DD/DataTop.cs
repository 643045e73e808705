using EVVELIA;

namespace DD
{
	/// <summary>
	/// State of the title and download flow.
	/// </summary>
	public class DataTop
	{
		public static readonly DataTop root = new DataTop();

		private int _helpWorldNumber;

		/// <summary>
		/// Which asset packs the next download fetches (see DownloadManager.GetDownloadStep); kept
		/// in LocalStore so that it lasts between runs.
		/// </summary>
		public int downloadstep
		{
			get { return LocalStore.downloadstep; }
			set { LocalStore.downloadstep = value; }
		}

		/// <summary>
		/// The prologue help message to show next. Each call moves on to the next message; the last
		/// one repeats.
		/// </summary>
		public int GetHelpWorldNumber()
		{
			int number = _helpWorldNumber;
			if( _helpWorldNumber < TextDataTopScreen._HELP_WORLD_MESSAGES.Length - 1 )
			{
				_helpWorldNumber++;
			}
			return number;
		}

		public void ResetHelpWorldNumber()
		{
			_helpWorldNumber = 0;
		}
	}
}

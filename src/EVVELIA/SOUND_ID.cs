namespace EVVELIA
{
	/// <summary>
	/// Sound ids: SE ids (indexes of SoundController.SE_NAME_) and, for the JNG_ names passed to
	/// PlayJINGLE, jingle numbers.
	/// </summary>
	public class SOUND_ID
	{
		public const int PUSHBUTTON_SWITCH_SE	= 2;
		public const int PUSHBUTTON_SWITCH_SE_2	= 4;
		public const int JNG_LEVEL_UP			= 2;
		public const int JNG_NUMPARAM			= 9;
	}
}

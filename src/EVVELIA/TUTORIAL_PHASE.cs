namespace EVVELIA
{
	/// <summary>
	/// The party editing tutorial phases (TutorialController.PHASE_EDIT_PARTY_00 and _01), in
	/// which the formation screen is opened.
	/// </summary>
	public class TUTORIAL_PHASE
	{
		public const int DECKEDIT1 = TutorialController.PHASE_EDIT_PARTY_00;
		public const int DECKEDIT2 = TutorialController.PHASE_EDIT_PARTY_01;
	}
}

namespace EVVELIA
{
	/// <summary>
	/// The mission tutorial phases: the mission screen is opened in TutorialController
	/// .PHASE_MISSION_00 and shown again after the reward in PHASE_MISSION_01.
	/// </summary>
	public class TUTORIALPHASE
	{
		public const int MISSION		= TutorialController.PHASE_MISSION_00;
		public const int MISSIONCOMP	= TutorialController.PHASE_MISSION_01;
	}
}

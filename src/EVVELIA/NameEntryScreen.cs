using UnityEngine;

namespace EVVELIA
{
	/// <summary>
	/// Tutorial name entry (PHASE_NAME_ENTRY): the player types a name and confirms it; the name
	/// goes to the server, the tutorial step 2400 is saved and the download screen takes the
	/// tutorial on to the missions.
	/// </summary>
	public class NameEntryScreen : ScreenBase
	{
		public UIInput _inputName;

		private string _name;

		public void ButtonClicked( string btnname )
		{
			switch( btnname )
			{
			case "Button_Ok":
				_name = _inputName.value;
				if( string.IsNullOrEmpty( _name ) )
				{
					return;
				}
				RootController.root.dialogController.SetDialog( DIALOG_ID.DIALOG_COMMON, OnConfirmName, CDIALOG_ID.CHARACTER_NAME_CONFIRMATION );
				break;
			}
		}

		private void OnConfirmName( GameObject go, string buttonname )
		{
			RootController.root.dialogController.ReleaseDialog( go );
			if( buttonname == "Button_Yes" )
			{
				// A refused name (rc_name_ng_*) is shown by NetworkController; the screen stays.
				RootController.root.networkController.ChangeName( _name, OnChangeName );
			}
		}

		private void OnChangeName( string result )
		{
			if( result != "rc_normal" )
			{
				return;
			}
			RootController.root.networkController.SaveTutorialStep( TutorialController.PHASE_NAME_ENTRY_99, OnSaveTutorialStep, true );
		}

		private void OnSaveTutorialStep( string result )
		{
			if( result != "rc_normal" )
			{
				return;
			}
			RootController.root.screenController.SetScreen( SCREEN_ID.DOWNLOAD_SCREEN );
		}
	}
}

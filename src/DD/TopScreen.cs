using UnityEngine;

using EVVELIA;

namespace DD
{
	/// <summary>
	/// The title. Start checks for maintenance, makes the account on a new install (after the
	/// terms), opens the session, loads the player and goes on by tutorial phase: the prologue, or
	/// the download screen, which leads on to the town. The transfer dialog brings an account
	/// from another device.
	/// </summary>
	public class TopScreen : ScreenBase
	{
		private string _uuid;

		public void ButtonClicked( string btnname )
		{
			switch( btnname )
			{
			case "Button_Start":
				RootController.root.networkController.CheckMaintenance( OnCheckMaintenance );
				break;
			case "Button_ModelChange":
				RootController.root.dialogController.SetDialog( DIALOG_ID.DIALOG_MODELCHANGE, null );
				break;
			case "Button_Back":
				RootController.root.dialogController.SetDialog( DIALOG_ID.DIALOG_COMMON, OnApplicationQuit, CDIALOG_ID.APPLICATION_QUIT );
				break;
			}
		}

		private void OnApplicationQuit( GameObject go, string buttonname )
		{
			RootController.root.dialogController.ReleaseDialog( go );
			if( buttonname == "Button_Yes" )
			{
				Application.Quit();
			}
		}

		private void OnCheckMaintenance( string result )
		{
			// Maintenance and errors are shown by NetworkController itself.
			if( result != "rc_normal" )
			{
				return;
			}
			if( LocalStore.createdUser && !string.IsNullOrEmpty( LocalStore.uniqueUserId ) )
			{
				RootController.root.networkController.CreateSession( OnCreateSession );
			}
			else
			{
				// The dialog closes itself on Accept, so the listener must not release it.
				RootController.root.dialogController.SetDialog( DIALOG_ID.DIALOG_TERMS, OnCloseTerms );
			}
		}

		private void OnCloseTerms( GameObject go, string result )
		{
			_uuid = LocalStore.GetNewUniqueUserId();
			// The name is chosen later (name entry) and the leader at character select.
			RootController.root.networkController.CreateUserData( _uuid, DATAPOOL.root.name, string.Empty, 0, OnCreateUserData );
		}

		private void OnCreateUserData( string result )
		{
			if( result != "rc_normal" )
			{
				return;
			}
			LocalStore.uniqueUserId = _uuid;
			LocalStore.createdUser = true;
			RootController.root.networkController.CreateSession( OnCreateSession );
		}

		private void OnCreateSession( string result )
		{
			if( result != "rc_normal" )
			{
				return;
			}
			RootController.root.networkController.Login( OnLogin );
		}

		private void OnLogin( string result )
		{
			if( result != "rc_normal" )
			{
				return;
			}
			int phase = DATAPOOL.root.pc.tutorial;
			if( phase < 30 )
			{
				phase = phase * 100;
			}

			if( phase < 200 )
			{
				RootController.root.networkController.GetStaticDataForTutorial( OnGetStaticDataForTutorial );
				return;
			}

			// The step the tutorial itself would have written by this phase.
			if( phase <= 210 )
			{
				DataTop.root.downloadstep = 1;
			}
			else if( phase < 1500 )
			{
				DataTop.root.downloadstep = 2;
			}
			else
			{
				DataTop.root.downloadstep = 0;
			}
			VGDownloader.DownloadManager.InitDictionaries();
			RootController.root.screenController.SetScreen( SCREEN_ID.DOWNLOAD_SCREEN );
		}

		private void OnGetStaticDataForTutorial( string result )
		{
			if( result != "rc_normal" )
			{
				return;
			}
			DataTop.root.downloadstep = 1;
			VGDownloader.DownloadManager.InitDictionaries();
			RootController.root.tutorialController.SetPhase( 100 );
			RootController.root.tutorialController.UpdateTutorial();
		}
	}
}

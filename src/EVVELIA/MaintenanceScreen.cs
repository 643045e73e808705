/*
 * Maintenance screen with an empty title and the server's message; Back or Close return to the top
 * screen.
 */
using UnityEngine;

namespace EVVELIA
{
	public class MaintenanceScreen : ScreenBase
	{
		public UILabel _labeltitle = null;
		public UILabel _labelmessage = null;
		
		public override void CreateScreen()
		{
			_labeltitle.text = string.Empty;
			_labelmessage.text = DATAPOOL.root.message;
			base.CreateScreen();
		}
		
		public void ButtonClicked( string btnname)
		{
			switch( btnname ){
				case "Button_Back":
				case "Button_Close":
					RootController.root.screenController.SetScreen( SCREEN_ID.TOP_SCREEN );
				break;
			}
		}
	}
}

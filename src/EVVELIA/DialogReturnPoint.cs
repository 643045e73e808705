using UnityEngine;

namespace EVVELIA
{
	/// <summary>
	/// Asked after the battle before a portal: go back through the portal (Button_Return) or on to the next floor
	/// (Button_Next). The dialog closes itself and tells its listener the button.
	/// </summary>
	public class DialogReturnPoint : DialogBase
	{
		protected override void ButtonClicked( string buttonname )
		{
			switch( buttonname )
			{
			case "Button_Return":
			case "Button_Next":
				_listenerResultMessage = buttonname;
				RootController.root.dialogController.ReleaseDialog( this.gameObject );
				break;
			}
		}
	}
}

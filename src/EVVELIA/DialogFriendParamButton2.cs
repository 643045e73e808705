/*
 * Variant of the friend detail dialog that keeps only closing and sending a friend request, and
 * replaces the base button handling entirely.
 */
using UnityEngine;

namespace EVVELIA
{
	public class DialogFriendParamButton2 : DialogFriendParamButton3
    {		
		protected override void ButtonClicked ( string buttonname )
		{
			Debug.Log( "buttonname = " + buttonname );

			switch ( buttonname )
			{
			case "Button_Back" :
			case "Button_Close" :
				RootController.root.dialogController.ReleaseDialog(gameObject);
				break;

			case "Button_Request" :
				// On success the request-sent notice opens with no listener, then this dialog
				// releases itself; on failure the result is only logged and the dialog stays open.
				RootController.root.networkController.SendRequest(_friendData.id, OnAcceptFriend);
				break;
			}
		}

		void OnAcceptFriend(string result)
		{
			if (result != "rc_normal") {
				Debug.Log("OnAcceptFriend error = " + result);
				return;
			}

			RootController.root.dialogController.SetDialog( DIALOG_ID.DIALOG_COMMON, null, CDIALOG_ID.FRIEND_REQUEST );
			RootController.root.dialogController.ReleaseDialog(gameObject);
		}
    }
}

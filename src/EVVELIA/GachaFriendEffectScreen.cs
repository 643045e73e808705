/*
 * Friend effect screen whose only behaviour is moving to the friend result screen when
 * "Button_Next" is pressed.
 */
using UnityEngine;

namespace EVVELIA
{
	public class GachaFriendEffectScreen : ScreenBase
	{
		/**
		 * ボタン押下時の処理
		 **/
		public void ButtonClicked( string btnname ){
			
			Debug.Log( btnname );
			switch( btnname ){
				case "Button_Next":
				RootController.root.screenController.SetScreen( SCREEN_ID.GACHA_FRIEND_RESULT_SCREEN );
				break;
			}
		}
	}
}

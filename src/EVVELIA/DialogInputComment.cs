/*
 * Dialog that receives button clicks but acts on none, Button_Accept included.
 */
using UnityEngine;

namespace EVVELIA
{
	public class DialogInputComment : DialogBase
	{
		public DialogInputComment ()
		{
		}

		// ボタンクリック
		protected override void ButtonClicked (string buttonname)
		{
			switch (buttonname) {
			case "Button_Accept":
				break;
			default:
				break;
			}
		}

	}

}

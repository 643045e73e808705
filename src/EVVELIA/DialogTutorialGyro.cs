/*
 * Shows tutorial text entry 58 in a title and a message label, then closes the dialog on either
 * the back or the close button.
 */
using UnityEngine;

namespace EVVELIA
{
public class DialogTutorialGyro : DialogBase
{
	public UILabel _labelTitle;
	public UILabel _labelText;

	public override void CreateScreen(int id, DialogAction listener, object option)
	{
		staticdata.clientText cl = dd_DataPool. root.GetSDClientTextData( 58 );

		_labelTitle.text = cl.title;
		_labelText.text = cl.message;

		base.CreateScreen(id, listener, option);
	}

	/// <summary>
	/// buttonname
	/// </summary>
	/// <param name="buttonname"></param>
	protected override void ButtonClicked(string buttonname)
	{
		Debug.Log( "buttonname = " + buttonname );

		switch(buttonname)
		{
		// Any other button name falls through and is ignored.
		case "Button_Back":
		case "Button_Close":
			RootController.root.dialogController.ReleaseDialog(gameObject);
			break;
		}
	}

}
}

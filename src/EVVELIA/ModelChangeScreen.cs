using UnityEngine;

namespace EVVELIA
{
	/// <summary>
	/// Shows the transfer code and password (Transfer/index, Transfer/update) that move this player's data to
	/// another device through DialogModelChange.
	/// </summary>
	public class ModelChangeScreen : ScreenBase
	{
		public UILabel _labelCode;
		public UILabel _labelPassword;

		public override void CreateScreen()
		{
			_labelCode.text = DATAPOOL.root.transfer.code;
			_labelPassword.text = DATAPOOL.root.transfer.password;

			base.CreateScreen();
		}

		public void ButtonClicked(string btnname)
		{
			switch (btnname)
			{
			case "Button_Back":
				// The sub menu under it puts its title back in OnPopScreen.
				RootController.root.screenController.PopScreen();
				break;
			}
		}
	}
}

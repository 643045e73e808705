using UnityEngine;

namespace EVVELIA
{
	/// <summary>
	/// The options that matter in the maze (BGM, sound effects, gyro turning), opened from the dungeon menu with no
	/// listener, so it closes itself.
	/// </summary>
	public class DialogOptionSetting : DialogBase
	{
		public UILabel _labelBGM;
		public UILabel _labelSE;
		public UILabel _labelGyro;

		public override void CreateScreen(int id, DialogAction listener, object option)
		{
			UpdateLabels();

			base.CreateScreen(id, listener, option);
		}

		protected override void ButtonClicked(string buttonname)
		{
			switch (buttonname)
			{
			case "Button_Back":
			case "Button_Close":
				RootController.root.dialogController.ReleaseDialog(gameObject);
				return;
			}
			OptionSettingScreen.SwitchSetting(buttonname);
			UpdateLabels();
		}

		private void UpdateLabels()
		{
			_labelBGM.text = OptionSettingScreen.OnOff(LocalStore.useBGM);
			_labelSE.text = OptionSettingScreen.OnOff(LocalStore.useSE);
			_labelGyro.text = OptionSettingScreen.OnOff(LocalStore.useGyroTurn);
		}
	}
}

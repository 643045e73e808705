using UnityEngine;

namespace EVVELIA
{
	/// <summary>
	/// The options: BGM, sound effects, push notifications, gyro turning in the maze and the arena battle speed,
	/// kept in PlayerPrefs through LocalStore. A tap on a setting's button switches it; DialogOptionSetting switches
	/// the same way.
	/// </summary>
	public class OptionSettingScreen : ScreenBase
	{
		public UILabel _labelBGM;
		public UILabel _labelSE;
		public UILabel _labelPush;
		public UILabel _labelGyro;
		public UILabel _labelArenaSpeed;

		public override void CreateScreen()
		{
			UpdateLabels();

			base.CreateScreen();
		}

		public void ButtonClicked(string btnname)
		{
			switch (btnname)
			{
			case "Button_Back":
				RootController.root.screenController.PopScreen();
				return;
			}
			SwitchSetting(btnname);
			UpdateLabels();
		}

		private void UpdateLabels()
		{
			_labelBGM.text = OnOff(LocalStore.useBGM);
			_labelSE.text = OnOff(LocalStore.useSE);
			_labelPush.text = OnOff(LocalStore.useNotification);
			_labelGyro.text = OnOff(LocalStore.useGyroTurn);
			_labelArenaSpeed.text = "x" + LocalStore.ArenaSpeed;
		}

		public static string OnOff(bool on)
		{
			return on ? "ON" : "OFF";
		}

		/// <summary>
		/// Switches the setting of the button; other names change nothing. Turning BGM on plays the track that the
		/// screen asked for while it was off.
		/// </summary>
		public static void SwitchSetting(string btnname)
		{
			switch (btnname)
			{
			case "Button_BGM":
				LocalStore.useBGM = !LocalStore.useBGM;
				RootController.root.soundController.SetBgmMute(!LocalStore.useBGM);
				if (LocalStore.useBGM)
				{
					RootController.root.soundController.PlayBGMForOption();
				}
				break;
			case "Button_SE":
				LocalStore.useSE = !LocalStore.useSE;
				break;
			case "Button_Push":
				LocalStore.useNotification = !LocalStore.useNotification;
				break;
			case "Button_Gyro":
				LocalStore.useGyroTurn = !LocalStore.useGyroTurn;
				break;
			case "Button_ArenaSpeed":
				LocalStore.ArenaSpeed = LocalStore.ArenaSpeed == 1 ? 2 : 1;
				break;
			}
		}
	}
}

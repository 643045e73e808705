/*
 * Debug dialog that steps three static battle timing values on DD.BattleScript up or down by 0.01
 * per button press and shows each current value in its own label. The labels are filled when the
 * screen is created and refreshed after every click.
 */
namespace EVVELIA
{
	public class DebugAttackTimingSettingDialog : DialogBase 
	{
		public UILabel _labelFrontBehind;
		public UILabel _labelUpDown;
		public UILabel _labelAngleOfView;
		
		public override void CreateScreen(int id, DialogAction listener,object option)
		{
			// Filled before base.CreateScreen so the dialog opens showing the live values.
			UpdateLabel();
			base.CreateScreen(id,listener,option);
		}


		protected override void OnCloseScreen()
		{
			RootController.root.dialogController.OnCloseScreen(gameObject);
		}

		protected override void ButtonClicked(string buttonname)
		{
			UnityEngine.Debug.Log("buttonname = " + buttonname);

			switch(buttonname)
			{
			// The steps have no bounds, so repeated presses can take a value below zero.
			case "Button_Up1":
				DD.BattleScript._CHECK_TIME_RANGE += 0.01f;
				break;
			case "Button_Down1":
				DD.BattleScript._CHECK_TIME_RANGE -= 0.01f;
				break;
			case "Button_Up2":
				DD.BattleScript._FAST_ATTACK_RATIO_UPPER += 0.01f;
				break;
			case "Button_Down2":
				DD.BattleScript._FAST_ATTACK_RATIO_UPPER -= 0.01f;
				break;
			case "Button_Up3":
				DD.BattleScript._SLOW_ATTACK_RATIO_UPPER += 0.01f;
				break;
			case "Button_Down3":
				DD.BattleScript._SLOW_ATTACK_RATIO_UPPER -= 0.01f;
				break;
			case "Button_Close":
			case "Button_Back":
				RootController.root.dialogController.ReleaseDialog(gameObject);
				break;
			}
			// Runs after every button, including Close and Back.
			UpdateLabel();
		}
		private void UpdateLabel()
		{
			_labelFrontBehind.text	= DD.BattleScript._CHECK_TIME_RANGE.ToString();
			_labelUpDown.text		= DD.BattleScript._FAST_ATTACK_RATIO_UPPER.ToString();
			_labelAngleOfView.text	= DD.BattleScript._SLOW_ATTACK_RATIO_UPPER.ToString();
		}
	}
}

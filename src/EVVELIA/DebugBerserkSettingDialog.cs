/*
 * Debug dialog for tuning static berserk values on DD.PlayerRoll: four float fields are stepped by
 * FRAME_CLOSE within guards, and one boolean is toggled, with the labels redrawn after each click.
 * The attack-count and damage labels are written once when the screen opens and are not refreshed
 * by later clicks.
 */
namespace EVVELIA
{
	public class DebugBerserkSettingDialog : DialogBase 
	{
		public UILabel _labelPow;
		public UILabel _labelTime;
		public UILabel _labelBTime;
		public UILabel _labelBuff;
		public UILabel _labelFlag;
		public UILabel _labelDamageNum;
		public UILabel _labelAttackNum;
		
		public override void CreateScreen(int id, DialogAction listener,object option)
		{
			UpdateLabel();
			// Shows the sum of the power-mode and time-mode attack counts.
			_labelAttackNum.text = (DD.PlayerRoll._berserkPowerAttackCount+DD.PlayerRoll._berserkTimeAttackCount).ToString();
			_labelDamageNum.text = DD.PlayerRoll._berserkDamageAll.ToString();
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
			case "Button_UpOnePow":
				// The guard tests the value before the step, so a value can pass 10.0 or drop
				// below 0.2 by up to one FRAME_CLOSE step. Increases stop once it reaches 10.0,
				// and decreases stop once it is 0.2 or less.
				if( DD.PlayerRoll._berserkAttackPowerInterbal < 10.0f ){
					DD.PlayerRoll._berserkAttackPowerInterbal += FRAME_CLOSE;
				}
				break;
			case "Button_DownOnePow":
				if( DD.PlayerRoll._berserkAttackPowerInterbal > 0.2f ){
					DD.PlayerRoll._berserkAttackPowerInterbal -= FRAME_CLOSE;
				}
				break;
			case "Button_UpOneTime":
				if( DD.PlayerRoll._berserkAttackTimeInterbal < 10.0f ){
					DD.PlayerRoll._berserkAttackTimeInterbal += FRAME_CLOSE;
				}
				break;
			case "Button_DownOneTime":
				if( DD.PlayerRoll._berserkAttackTimeInterbal > 0.2f ){
					DD.PlayerRoll._berserkAttackTimeInterbal -= FRAME_CLOSE;
				}
				break;
			case "Button_UpOneBTime":
				if( DD.PlayerRoll._BERSERK_TIME < 10.0f ){
					DD.PlayerRoll._BERSERK_TIME += FRAME_CLOSE;
				}
				break;
			case "Button_DownOneBTime":
				if( DD.PlayerRoll._BERSERK_TIME > 0.2f ){
					DD.PlayerRoll._BERSERK_TIME -= FRAME_CLOSE;
				}
				break;
			case "Button_UpOneBuff":
				if( DD.PlayerRoll._berserkDamageBuff < 10.0f ){
					DD.PlayerRoll._berserkDamageBuff += FRAME_CLOSE;
				}
				break;
			case "Button_DownOneBuff":
				if( DD.PlayerRoll._berserkDamageBuff > 0.2f ){
					DD.PlayerRoll._berserkDamageBuff -= FRAME_CLOSE;
				}
				break;
			case "Button_TimeFlag":
				// Each press flips the one-attack timing flag.
				DD.PlayerRoll._berserkAttackTimingOneAttack = !DD.PlayerRoll._berserkAttackTimingOneAttack;
				break;

			case "Button_Close":
				// Only Close releases this dialog; no Back case exists here.
				RootController.root.dialogController.ReleaseDialog(gameObject);
				break;
			}
			UpdateLabel();
		}
		private void UpdateLabel()
		{
			_labelPow.text	= DD.PlayerRoll._berserkAttackPowerInterbal.ToString();
			_labelTime.text	= DD.PlayerRoll._berserkAttackTimeInterbal.ToString();
			_labelBTime.text= DD.PlayerRoll._BERSERK_TIME.ToString();
			_labelBuff.text	= DD.PlayerRoll._berserkDamageBuff.ToString();
			// bool.ToString shows "True" or "False".
			_labelFlag.text	= DD.PlayerRoll._berserkAttackTimingOneAttack.ToString();
		}
	}
}

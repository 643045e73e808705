/*
 * Offers to continue a dungeon run. The dialog shows the player's crystal balance and client text
 * 10 with $num$ set to 5. Yes opens a confirmation only when real_money_point is at least 5, and
 * otherwise opens a charge dialog. Confirming sends ContinueDungeon with the battle result ID and
 * the continue count, and a successful reply reports "continue" to the listener. No reports
 * "gameover" and closes the dialog.
 */
using UnityEngine;

namespace EVVELIA
{
	public class DialogDungeonContinue : DialogBase
	{
		public dd_Number _numCrystal;
		public UILabel _labelTitle;
		public UILabel _labelText;

		public DialogDungeonContinue ()
		{
		}

		public override void CreateScreen (int id, DialogAction listener, object option)
		{
			this._numCrystal.UpdateNumber(DATAPOOL.root.pc.real_money_point.ToString(), dd_Number.NumberColor.BASECOLOR, false);
			this._numCrystal.UpdateDepth (15);
			staticdata.clientText sdlabel = dd_DataPool.root.GetSDClientTextData(10);
			this._labelTitle.text = sdlabel.title;
			this._labelText.text = sdlabel.message.Replace("$num$", 5.ToString());
			base.CreateScreen(id, listener, option);
		}

		// ボタンクリック
		protected override void ButtonClicked (string buttonname)
		{
			Debug.Log("buttonname = " + buttonname);
			switch (buttonname) {
			case "Button_Yes":
				if (DATAPOOL.root.pc.real_money_point >= 5)
					RootController.root.dialogController.SetDialog (DIALOG_ID.DIALOG_COMMON, new DialogAction (ContinueConfirm), CDIALOG_ID.DUNGEON_CONTINUE_CONFIRM);
				else
					RootController.root.dialogController.SetDialog (DIALOG_ID.SHORT_CHARGE_DIALOG, null);
				break;
			case "Button_No":
				this._listener (base.gameObject, "gameover");
				RootController.root.dialogController.ReleaseDialog (base.gameObject);
				break;
			case "Button_Back":
				// わざとnop
				break;
			default:
				break;
			}
		}

		// コンティニュー確認
		private void ContinueConfirm(GameObject dialog, string message)
		{
			// The confirmation is released first, so either answer closes it.
			RootController.root.dialogController.ReleaseDialog (dialog);
			switch (message) {
			case "Button_Yes":
				// The count is sent before it is incremented; the increment waits for a successful
				// reply.
				RootController.root.networkController.ContinueDungeon (DATAPOOL.root.quest_map.battle_result_id, DataDungeon.root._saveStartData._continueCount, OnContinueDungeon);
				break;
			case "Button_No":
				// わざとnop
				break;
			default:
				break;
			}
		}

		// コンティニュー通信後
		private void OnContinueDungeon(string result)
		{
			// エラー処理
			if (result != "rc_normal") {
				// On an error code the dialog stays open and the listener is not called.
				Debug.Log ("OnContinueDungeon error = " + result);
				return;
			}

			// 後処理
			if (DataDungeon.root._saveStartData._continueCount == DATAPOOL.root.quest_continue_id) {
				DataDungeon.root._saveStartData._continueCount++;
			} else {
				Debug.LogError("Continue Count = " + result);
				return;
			}
			this._listener (base.gameObject, "continue");
			RootController.root.dialogController.ReleaseDialog(base.gameObject);
		}

	}

}

/*
 * Shows the in-dungeon menu and routes its buttons to sub-dialogs. Retire needs two confirmations
 * before the listener gets "retire". Escape opens the escape dialog, then needs at least 5
 * crystals and a confirmation before "escape" is sent. Back closes the menu and sends "close".
 */
using UnityEngine;
using System;

namespace EVVELIA
{
	public class DialogDungeonMenu : DialogBase
	{
		public GameObject _goFloor;
		public dd_Number _numFloor;
		public UILabel _labelDungeon;
		public GameObject _goButtonEscape;
		public GameObject _goButtonBack;

		public DialogDungeonMenu ()
		{
		}

		public override void CreateScreen (int id, DialogAction listener, object option)
		{
			// Floor -1 hides the escape button and shows the stage name as is. Otherwise the
			// escape button is shown, Back moves to y -182, and $num$ in the stage name becomes
			// the floor, e.g. floor 3 puts "3" there.
			if (DataDungeon.root._saveStartData._floor == -1)
			{
				this._goButtonEscape.SetActive(false);
				this._goFloor.SetActive(false);
				this._labelDungeon.text = DataDungeon.root._saveStartData._SelectedDungeon._sdDungeon.stagename;
			}
			else
			{
				this._goButtonEscape.SetActive(true);
				this._goButtonBack.transform.localPosition = new Vector3(0f, -182f, 0f);
				// The floor number object is hidden in both branches; the floor appears only in
				// the label.
				this._goFloor.SetActive(false);
				string formatStr = DataDungeon.root._saveStartData._SelectedDungeon._sdDungeon.stagename;
				this._labelDungeon.text = formatStr.Replace("$num$", DataDungeon.root._saveStartData._floor.ToString());
			}
			base.CreateScreen(id, listener, option);
		}

		// ボタンクリック
		protected override void ButtonClicked (string buttonname)
		{
			Debug.Log("buttonname = " + buttonname);
			switch (buttonname) {
			case "Button_Retire":
				RootController.root.dialogController.SetDialog (DIALOG_ID.DIALOG_COMMON, new DialogAction (OnRetire), CDIALOG_ID.DUNGEON_RETIRE);
				break;
			case "Button_Option":
				RootController.root.dialogController.SetDialog (DIALOG_ID.OPTION_SETTING_DIALOG, null);
				break;
			case "Button_Escape":
				RootController.root.dialogController.SetDialog (DIALOG_ID.DUNGEON_ESCAPE_DIALOG, new DialogAction (OnEscape));
				break;
			case "Button_Back":
				// The menu is released before the listener hears "close".
				RootController.root.dialogController.ReleaseDialog (base.gameObject);
				this._listener (base.gameObject, "close");
				break;
			default:
				break;
			}
		}

		// リタイア確認
		private void OnRetire(GameObject go, string param)
		{
			switch (param) {
			case "Button_Yes":
				RootController.root.dialogController.SetDialog (DIALOG_ID.DIALOG_COMMON, new DialogAction (RetireConfirm), CDIALOG_ID.DUNGEON_RETIRE_CONFIRM);
				break;
			case "Button_No":
			case "Button_Back":
				RootController.root.dialogController.ReleaseDialog (go);
				break;
			default:
				break;
			}
		}

		// リタイア確認
		private void RetireConfirm(GameObject dialog, string message)
		{
			// The confirmation is released before the switch, so both answers close it.
			RootController.root.dialogController.ReleaseDialog (dialog);
			switch (message) {
			case "Button_Yes":
				this._listener (base.gameObject, "retire");
				break;
			case "Button_No":
				// わざとnop
				break;
			default:
				break;
			}
		}

		// エスケープ確認
		private void OnEscape(GameObject go, string param)
		{
			switch (param) {
			case "Button_Yes":
				// The balance is checked only after the escape dialog answers Yes, not when the
				// menu button is pressed.
				if (DATAPOOL.root.pc.real_money_point >= 5)
					RootController.root.dialogController.SetDialog (DIALOG_ID.DIALOG_COMMON, new DialogAction (EscapeConfirm), CDIALOG_ID.MUGEN_ESCAPE_CHECK_CONFIRM);
				else
					RootController.root.dialogController.SetDialog (DIALOG_ID.SHORT_CHARGE_DIALOG, null);
				break;
			case "Button_No":
			case "Button_Back":
				RootController.root.dialogController.ReleaseDialog (go);
				break;
			default:
				break;
			}
		}

		// エスケープ確認
		private void EscapeConfirm(GameObject dialog, string message)
		{
			RootController.root.dialogController.ReleaseDialog (dialog);
			switch (message) {
			case "Button_Yes":
				this._listener (base.gameObject, "escape");
				break;
			case "Button_No":
				// わざとnop
				break;
			default:
				break;
			}
		}

	}

}

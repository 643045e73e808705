/*
 * Shows the crystal balance and the English title and message of the MUGEN_ESCAPE_CHECK entry,
 * with $CRYSTAL$ replaced by 5. Every button name is passed to the listener unchanged, so the
 * opener decides what each means.
 */
using UnityEngine;

namespace EVVELIA
{
	public class DialogDungeonEscape : DialogBase
	{
		public dd_Number _numCrystal;
		public UILabel _labelTitle;
		public UILabel _labelText;

		public DialogDungeonEscape ()
		{
		}

		public override void CreateScreen (int id, DialogAction listener, object option)
		{
			this._numCrystal.UpdateNumber(DATAPOOL.root.pc.real_money_point.ToString(), dd_Number.NumberColor.BASECOLOR, false);
			this._numCrystal.UpdateDepth (15);

			CDialogData ddata = CDialogData.IDMAP [CDIALOG_ID.MUGEN_ESCAPE_CHECK];
			string message = ddata.message_eng;
			string title = ddata.title_eng;
			string num = 5.ToString ();
			ReplaceTable[] table = new ReplaceTable[] {
				new ReplaceTable ("$CRYSTAL$", num)
			};
			message = ReplaceTable.Apply (message, table);
			this._labelTitle.text = title;
			this._labelText.text = message;

			base.CreateScreen(id, listener, option);
		}

		protected override void ButtonClicked (string buttonname)
		{
			// Nothing is released here; the opener must close this dialog.
			this._listener (base.gameObject, buttonname);
		}
	}
}

/*
 * Shows one cumulative reward at index _totalPointRewardNum. On close it advances the index and
 * opens itself again while the index stays below _totalPointRewardMax, so pending rewards appear
 * one dialog at a time.
 */
namespace EVVELIA
{
	using UnityEngine;
	
	// アリーナ累計報酬の演出
	public class DialogArenaTotalReward : DialogBase
	{
		public GameObject _prefabArenaSmallReward;
		public GameObject _goRewardPos;
		public UILabel _labelTitle;
		public UILabel _labelText;

		override public void CreateScreen(int id, DialogAction listener, object option)
		{
            GameObject go = NGUITools.AddChild(_goRewardPos, _prefabArenaSmallReward);
			ArenaRewardSmall script = go.GetComponent<ArenaRewardSmall> ();
			int i = DataArena.root._totalPointRewardNum;
			script.SetRewardData (DataArena.root._arenaTotalRewardId[i], DataArena.root._arenaTotalRewardNum[i], false);

			staticdata.clientText sdText = dd_DataPool.root.GetSDClientTextData (123);
			_labelTitle.text = sdText.title;
			string text = sdText.message;
			// The $point$ token in client text 123 is replaced with the point total for this
			// reward.
			text = text.Replace ("$point$", DataArena.root._arenaTotalRewardPoint[i].ToString ());
			_labelText.text = text;

			base.CreateScreen (id, listener, option);
		}

		protected override void ButtonClicked(string buttonname)
		{
			Debug.Log ("buttonname = " + buttonname);

			switch (buttonname) {
			case "Button_Close":
				RootController.root.dialogController.ReleaseDialog (this.gameObject);
				// For example, starting at index 0 with max 3, the dialog shows indexes 0, 1 and
				// 2. The next dialog reads the index as increased here.
				DataArena.root._totalPointRewardNum++;
				if (DataArena.root._totalPointRewardMax > DataArena.root._totalPointRewardNum)
				{
					RootController.root.dialogController.SetDialog(DIALOG_ID.ARENA_TOTAL_REWARD_DIALOG, null);
				}
				break;
			}
		}
	}
}

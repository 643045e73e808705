/*
 * Opens differently by tutorial phase: phases 0, 100 and 110 show the help-world dialog, and phase
 * 200 fades in the background and starts the tutorial quest. A Yes answer saves step 120, fetches
 * select data for the characters of scenario 200042, saves step 130 and moves to the next
 * tutorial. A No answer saves step 110 unless the server already holds it, then returns to the
 * prologue screen. In phase 200 the quest list fetch leads to dungeon 1011 being started, the
 * local quest and knapsack data being stored, and a switch to the maze screen. Each callback stops
 * at the first result other than "rc_normal".
 */
using UnityEngine;
using EVVELIA;
using staticdata;
using DD;
using System.Collections.Generic;

namespace EVVELIA
{
	public class PrologueHelpWorldScreen : ScreenBase
	{
		public GameObject _gobg;

		/// <summary>
		/// Used as the deck index in StartQuest and in the local quest and knapsack data.
		/// </summary>
		private int currentIndex;

		/// <summary>
		/// 生成時の処理.
		/// </summary>
		public override void CreateScreen()
		{
			base.CreateScreen();
		}

		public override void OnOpenScreen()
		{
			int phase = RootController.root.tutorialController.GetPhase();
			// Any other phase shows neither the dialog nor the quest start.
			switch (phase) {
			case 0:
			case 100:
			case 110:
				RootController.root.dialogController.SetDialog(DIALOG_ID.PROLOGUE_HELP_WORLD_DIALOG, OnHelpRespond);
				break;
			case 200:
				_gobg.SetActive(true);
				// Fades the background to opaque white over 1s while the quest list loads.
				TweenColor tweenColor = TweenColor.Begin(_gobg, 1.0f, new Color (1.0f, 1.0f, 1.0f, 1.0f));
				RootController.root.networkController.GetQuestList (OnGetQuestList);
				break;
			}


			base.OnOpenScreen();
		}

		public override void OnFinishScreen()
		{
			base.OnFinishScreen();
		}

		/// <summary>
		/// ボタンが押されたので処理をここにかく。
		/// </summary>
		/// <param name="btnname">Btnname.</param>
		public void ButtonClicked(string btnname)
		{
			Debug.Log(btnname);
			switch (btnname)
			{
				case "Button_Back":
					// なにもしない
				break;
			}
		}

		public override void OnCloseScreen()
		{
			base.OnCloseScreen();
		}

		/// <summary>
		/// ダイアログの応答
		/// </summary>
		/// <param name="message">Message.</param>
		public void OnHelpRespond(GameObject dialog, string message)
		{
			switch (message)
			{
			case "Button_Yes":
				RootController.root.networkController.SaveTutorialStep(120, OnSaveTutorialStep, true);
				break;
			case "Button_No":
				// Saves step 110 only if the server is not already at 110; otherwise goes straight
				// to the prologue screen.
				if (RootController.root.tutorialController.GetServerTutorialPhase() != 110) {
					RootController.root.networkController.SaveTutorialStep(110, OnSaveTutorialStep2, true);
				} else {
					RootController.root.screenController.SetScreen(SCREEN_ID.PROLOGUE_SCREEN);
				}
				break;
			}
		}

		private void OnSaveTutorialStep(string result)
		{
			if (result != "rc_normal") {
				Debug.Log("OnSaveTutorialStep error = " + result);
				return;
			}

			// Requests select data for the character list of scenario 200042.
			int[] list = RootController.root.tutorialController.GetScenarioCharacterList(200042);

			RootController.root.networkController.GetChacterSelectData (list, OnGetChacterSelectData);
		}

		private void OnGetChacterSelectData(string result)
		{
			if (result != "rc_normal") {
				Debug.Log ("OnGetChacterSelectData error = " + result);
				return;
			}
			// Step 130 is saved only after the character data has arrived.
			RootController.root.networkController.SaveTutorialStep(130, ToSelectCharacter, true);
		}

		private void ToSelectCharacter(string result){
			if (result != "rc_normal") {
				Debug.Log("ToSelectCharacter error = " + result);
				return;
			}

			RootController.root.tutorialController.NextTutorial("");
		}

		private void OnSaveTutorialStep2(string result)
		{
			if (result != "rc_normal") {
				Debug.Log("OnSaveTutorialStep2 error = " + result);
				return;
			}
			RootController.root.screenController.SetScreen(SCREEN_ID.PROLOGUE_SCREEN);
		}

		//次はストーリーの取得

		private void OnGetQuestList(string result)
		{
			if (result != "rc_normal") {
				Debug.Log("OnGetQuestList error = " + result);
				return;
			}
			SetQuestData();
		}

		private void SetQuestData()
		{
			// The list for dungeon 1011 must have at least one entry; an empty list makes
			// dungeonList[0] throw.
			List<DungeonDataSet> dungeonList = dd_DataPool.root.GetDungeonDataList(1011);
			
			// Sets the start floor to -1 and the first dungeon entry before the server call.
			DataDungeon.root._saveStartData._floor = -1; 
			DataDungeon.root._saveStartData._SelectedDungeon = dungeonList[0];
			
			RootController.root.networkController.StartQuest (
				1011,
				"",
				currentIndex,
				-1,
				DataKnapsack.root.GetKnapsackList().ToArray (),
				OnStartTutorialQuest
			);
		}

		//ストーリーの開始処理
		private void OnStartTutorialQuest(string result){
			if (result != "rc_normal") {
				Debug.Log("OnStartTutorialQuest error = " + result);
				return;
			}
			// Sets up the AP recovery notification using the locally stored preference.
			DDLocalNotification.root.SetAPRecovery(LocalStore.useNotification); 
			
			
			// The screen switch comes after the deck and knapsack data are stored; the start-data
			// cache is then saved, the progress data is reset and saved, and the start data is
			// reloaded from its cache.
			DataDungeon.root.SetQuestBeforeData (currentIndex);
			DataDungeon.root._saveStartData._selectedDeckID = currentIndex;
			
			DataDungeon.root.SetQuestBeforeData (currentIndex);
			DataKnapsack.root.SetDungeonStart (currentIndex);
			DataKnapsack.root.SaveKnapsackLocal ();
			
			RootController.root.screenController.SetScreen (SCREEN_ID.MAZE_SCREEN);
			
			DataDungeon.root.SaveStartQuestDataCacheFile ();
			DataDungeon.root.InitDataProgressDungeonData ();
			DataDungeon.root.SaveProgressQuestDataCacheFile ();
			
			DataDungeon.root.LoadStartQuestDataCacheFile ();
		}
	}
}

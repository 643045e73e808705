/*
 * Shows asset download progress, then runs a chain of network callbacks that decides where the
 * player goes next. OnFinishScreen stores the download manager and sets _downloading, so Update
 * polls progress every frame. When the download finishes, the chain may save a tutorial step, then
 * fetches user data and, if a model change is pending, the mission index. It then picks an ad type
 * and fetches static data. The tutorial phase then routes to the tutorial, a tutorial quest,
 * quest-resume dialogs, or login bonus and push registration, which ends in a screen change. Most
 * callbacks stop the chain on any result other than "rc_normal" and lower the network mask that
 * CreateScreen raised.
 */
using UnityEngine;
using System.Collections;

using System;

using EVVELIA;

namespace DD
{
	public class ScreenDownload : ScreenBase
	{
		public UIProgressBar _progressbar;
		public UILabel _percentage;
		public UILabel _filecount;
		
		/// <summary>
		/// Assigned when polling starts; Update dereferences it only while _downloading is true.
		/// </summary>
		private DownloadManager _dm;
		/// <summary>
		/// Gates polling in Update and is cleared on completion or error, so the follow-up chain or
		/// error dialog starts only once.
		/// </summary>
		private bool _downloading = false;
		/// <summary>
		/// Set only by OnGetTutorialMission; OnRegisterPush reads it to choose a tutorial phase
		/// instead of a screen.
		/// </summary>
		private bool _isTutorial = false;
		/// <summary>
		/// Passed as the index for the tutorial quest start and its saved data; nothing in this
		/// class changes it from 0.
		/// </summary>
		private int currentIndex = 0;

		/// <summary>
		/// Raises the network mask for the whole sequence and resets the display to 0% before the
		/// base class builds the screen.
		/// </summary>
		public override void CreateScreen()
		{
			RootController.root.networkController.SetNetworkMask(true);
			_progressbar.value = 0.0f;
			_percentage.text = 0.0f.ToString("P1");
			_filecount.text = "--";
			base.CreateScreen();
		}
		
		/// <summary>
		/// Polling begins only after the base finish step, so Update never reads _dm before it is
		/// assigned.
		/// </summary>
		public override void OnFinishScreen()
		{
			base.OnFinishScreen();
			
			_dm = VGDownloader.DownloadManager;
			_downloading = true;

		}
		
		/// <summary>
		/// Does the same as OnFinishScreen, but raises the mask first and waits 0.1 seconds.
		/// </summary>
		IEnumerator StartSequence()
		{
			RootController.root.networkController.SetNetworkMask(true);

			yield return new WaitForSeconds(0.1f);

			_dm = VGDownloader.DownloadManager;
			_downloading = true;
		}
		
		void Update()
		{
			if (_downloading) {
				// Scales progress by 0.99 so the bar stops at 99% while downloading; for example,
				// Progress 1.0 gives 0.99, shown as 99.0%. Full 100% is set only in
				// OnGetStaticData.
				var progval = _dm.Progress * 99.0f / 100.0f;
				_progressbar.value = progval;
				_percentage.text = progval.ToString("P1");
				// Shows the remaining count plus one, so 0 remaining files reads "1".
				_filecount.text = (_dm.restFileCount + 1).ToString();

				// Completion is checked before the error string, so a finished download ignores
				// any leftover error.
				if (_dm.isDone) {
					_downloading = false;

					// A downloadstep of 1 saves tutorial step 210 before fetching user data; any
					// other value fetches user data directly.
					int step = DataTop.root.downloadstep;
					switch (step) {
					case 1:
						// ステップ更新
						RootController.root.networkController.SaveTutorialStep(210, OnSaveTutorialStep, true);
						break;

					default:
						RootController.root.networkController.GetUserData(OnGetUserData);
						break;
					}
				}else if (!string.IsNullOrEmpty(_dm.ErrorStr)) {
					Debug.Log("_dm.ErrorStr:"+_dm.ErrorStr);
					// Clears the mask count and hides the mask before showing the error dialog,
					// whose buttons all lead back to the top screen.
					RootController.root.networkController.ResetMaskCount();
					RootController.root.networkController.SetNetworkMask(false);
					_downloading = false;
					RootController.root.dialogController.SetDialog( DIALOG_ID.DIALOG_COMMON, OnServerError,
						new DialogCommon.IdWithReplacer(CDIALOG_ID.COMMON_NETWORK_ERROR));
				}
			}
		}

		private void OnServerError(GameObject go, string buttonname)
		{
			RootController.root.dialogController.ReleaseDialog(go);
			RootController.root.screenController.SetScreen(SCREEN_ID.TOP_SCREEN);
		}
		
		private void OnSaveTutorialStep(string result)
		{
			Debug.Log("OnSaveTutorialStep");
			if (!CheckResult(result, "OnSaveTutorialStep")) {
				return;
			}
			RootController.root.networkController.GetUserData(OnGetUserData);
		}
		
		private void OnGetUserData(string result)
		{
			Debug.Log("OnGetUserData");
			if (!CheckResult(result, "OnGetUserData")) {
				return;
			}
			// Either branch ends in OnModelChangeFinish; the mission index is fetched first only
			// when a model change is flagged.
			if (LocalStore.modelchange) {
				RootController.root.networkController.MissionIndex(OnModelChange);
				return;
			}
			OnModelChangeFinish();
		}

		private void OnModelChange(string result)
		{
			if (!CheckResult(result, "OnModelChange")) {
				return;
			}
			RootController.root.tutorialController.UpdateModelChangeSpot();
			// The flag is cleared and saved only after a successful request, so a failure leaves
			// it set.
			LocalStore.modelchange = false;
			LocalStore.Save();
			OnModelChangeFinish();
		}
		
		void OnModelChangeFinish()
		{
			bool useSB = DATAPOOL.root.smartbeat_active != 0;
			Debug.Log("USE SMART BEAT:" + useSB);
			LocalStore.UseSmartBeat = useSB;

			dd_DataCommon.root.isViewOdeum = true;

			// チャートブーストとタップジョイの抽選
			dd_DataCommon.root.useadtype = 99;
			town_ads_t adRate = DATAPOOL.root.town_ads;
			if (adRate != null) {
				// The roll is an integer from 0 up to randMax exclusive. With tapjoy_rate 30 and
				// chartboost_rate 70, rolls 0–29 pick type 3 and rolls 30–99 pick type 1.
				int randMax = adRate.tapjoy_rate + adRate.chartboost_rate;
				int ret = UnityEngine.Random.Range(0, randMax);
				if (ret < adRate.tapjoy_rate) { dd_DataCommon.root.useadtype = 3; }
				else { dd_DataCommon.root.useadtype = 1; }

				switch (dd_DataCommon.root.useadtype) {
				case 1:
					RootController.root.adcontroller.ChartboostInitialize();
					break;
				case 2:
					RootController.root.adcontroller.VungleInitialize();
					break;
				case 3:
					RootController.root.adcontroller.TapjoyInitialize();
					break;
				}
			}

			// Static data comes last; its callback makes all routing decisions.
			RootController.root.networkController.GetStaticData(OnGetStaticData);
		}
		
		private void OnGetStaticData(string result)
		{
			// The bar is forced to 100% and the count to 0 before the result check, so they read
			// complete even when the request failed.
			_progressbar.value = 1f;
			_percentage.text = 1.0f.ToString("P1");
			_filecount.text = 0.ToString();
			
			// メモリ開放処理
			System.GC.Collect();
			// The second Collect reclaims objects whose finalizers ran during the wait.
			System.GC.WaitForPendingFinalizers();
			System.GC.Collect();
			
			Debug.Log("OnGetStaticData");
			if (!CheckResult(result, "OnGetStaticData")) {
				return;
			}

			int phase = DATAPOOL.root.pc.tutorial;

			Debug.Log("------ tutorial phase:[ " + phase + " ]");

			// phaseの値を変換する
			if (phase < 30)
			{
				phase = phase * 100;
			}

			// Listed phases collapse to one value per group; unlisted phases keep their value and
			// still reach SetPhase below.
			if (phase != 9999) {
				switch(phase){
				case 0:
				case 100:
				case 110:
				case 120:
				case 130:
				case 140:
					phase = 100;
					break;

				case 200:
				case 210:
				case 300:
				case 400:
				case 410:
				case 420:
				case 500:
				case 600:
				case 700:
				case 800:
				case 900:
					// Level above 1 jumps to 1500. Otherwise phase 300 starts the tutorial quest
					// through GetQuestList, SetQuestData and StartQuest, returning early so the
					// mask stays up.
					if (DATAPOOL.root.pc != null && DATAPOOL.root.pc.level > 1)
					{
						phase = 1500;
					}
					else
					{
						phase = 300;

						RootController.root.tutorialController.SetPhase(phase);
						RootController.root.networkController.GetQuestList(OnGetQuestList);
						return;
					}
					break;

				case 1000:
				case 1100:
				case 1200:
				case 1300:
				case 1400:
				case 1500:
				case 1600:
				case 1700:
				case 1800:
					phase = 1500;
					break;
				case 1900:
				case 2000:
					phase = 1900;
					break;
				case 2100:
				case 2200:
					phase = 2100;
					break;

				case 2300:
					// Needs mypage data; when it is missing, OnGetTownIndex sets phase 2300 after
					// fetching the town index.
					if (DATAPOOL.root.mypage == null) {
						RootController.root.networkController.GetTownIndex(OnGetTownIndex);
						return;
					}
					phase = 2300;
					break;
				case 2400:
				case 2410:
				case 2500:
				case 2600:
					phase = 2500;
					// Continues in OnGetTutorialMission, where OnRegisterPush later picks 2500 or
					// 2700 from mission 9999's completion.
					RootController.root.networkController.MissionIndex(OnGetTutorialMission);
					return;
				}

				// Common ending for every case that breaks out of the switch.
				RootController.root.networkController.SetNetworkMask(false);
				RootController.root.tutorialController.SetPhase(phase);
				RootController.root.tutorialController.UpdateTutorial();
				return;
			}

			RootController.root.tutorialController.SetPhase(9999);
			int mugenTutorial = LocalStore.GetMugenTutorial();
			// A stored value from 1 to 9 is reset to 1 and the quest caches are cleared before the
			// login bonus. For example, 5 becomes 1, which later sends OnRegisterPush to the map
			// screen.
			if (0 < mugenTutorial && mugenTutorial < 10) {
				LocalStore.SetMugenTutorial(1);
				DataDungeon.root.DeleteAllQuestDataCache();
				RootController.root.networkController.GetLoginBonus(OnGetLoginBonus);
				return;
			}
			ResumeCheckQuestData();
		}
		
		private void OnGetTownIndex(string result)
		{
			if (!CheckResult(result, "OnGetTownIndex")) {
				return;
			}
			RootController.root.networkController.SetNetworkMask(false);
			RootController.root.tutorialController.SetPhase(2300);
			RootController.root.tutorialController.UpdateTutorial();
		}
		
		private void OnGetTutorialMission(string result)
		{
			if (!CheckResult(result, "OnGetTutorialMission")) {
				return;
			}
			_isTutorial = true;
			// Passes "rc_normal" directly, so OnGetLoginBonus's check passes without a request.
			OnGetLoginBonus("rc_normal");
		}

		void ResumeCheckQuestData()
		{
			// A non-negative quest_ongoing with a start cache file offers to resume; without the
			// file, the caches are deleted and the player is asked about giving the quest up. A
			// negative value clears the caches and goes on to the login bonus.
			if (DATAPOOL.root.quest_ongoing >= 0) {
				if ( DataDungeon.root.CheckQuestDataCacheFile(DataDungeon.START_DUNGEON_DATA_CACHE_NAME)) {
					RootController.root.networkController.SetNetworkMask(false);
					RootController.root.dialogController.SetDialog( DIALOG_ID.DIALOG_COMMON, OnResumeQuestCheck,
						CDIALOG_ID.DUNGEON_RESUME_CHECK);
				}
				else {
					DataDungeon.root.DeleteAllQuestDataCache();
					RootController.root.networkController.SetNetworkMask(false);
					RootController.root.dialogController.SetDialog( DIALOG_ID.DIALOG_COMMON, OnQuestGoingCheck,
						CDIALOG_ID.DELETE_RESUME_QUEST);
				}
			}
			else {
				DataDungeon.root.DeleteAllQuestDataCache();
				RootController.root.networkController.GetLoginBonus(OnGetLoginBonus);
			}
		}

		/// <summary>
		/// Yes loads the start cache, then the progress cache, and enters the maze. No deletes the
		/// caches and releases the quest on the server. Any other button only closes the dialog.
		/// </summary>
		private void OnResumeQuestCheck(GameObject go, string param)
		{
			RootController.root.dialogController.ReleaseDialog(go);
			switch (param){
				case "Button_Yes":
					
					// A start cache that fails to load is treated as a missing one: the quest can only be given up.
					try{
						DataDungeon.root.LoadStartQuestDataCacheFile();
					}catch(Exception e){
						Debug.LogError("OnResumeQuestCheck Load Error = " + e.Message);
						DataDungeon.root.DeleteAllQuestDataCache();
						RootController.root.dialogController.SetDialog( DIALOG_ID.DIALOG_COMMON, OnQuestGoingCheck,
							CDIALOG_ID.DELETE_RESUME_QUEST);
						break;
					}

					DataDungeon.root.LoadProgressQuestDataCacheFile();
					RootController.root.screenController.SetScreen(SCREEN_ID.MAZE_SCREEN);
					break;

				case "Button_No":
					DataDungeon.root.DeleteAllQuestDataCache();
					RootController.root.networkController.ReleaseQuest(OnReleaseQuestGoing);
					break;
			}
		}

		/// <summary>
		/// Yes releases the quest and continues to the login bonus; No or Back return to the top
		/// screen.
		/// </summary>
		private void OnQuestGoingCheck(GameObject go, string param)
		{
			RootController.root.dialogController.ReleaseDialog(go);
			switch (param) {
			case "Button_Yes":
				RootController.root.networkController.ReleaseQuest(OnReleaseQuestGoing);
				break;
			case "Button_No":
			case "Button_Back":
				RootController.root.screenController.SetScreen(SCREEN_ID.TOP_SCREEN);
				break;
			}
		}

		private void OnReleaseQuestGoing(string result)
		{
			if (!CheckResult(result, "OnReleaseQuestGoing")) {
				return;
			}
			RootController.root.networkController.GetLoginBonus(OnGetLoginBonus);
		}
		
		/// <summary>
		/// Notifications are cleared first and re-registered only when enabled; push registration
		/// follows either way.
		/// </summary>
		private void OnGetLoginBonus(string result)
		{
			Debug.Log("OnGetLoginBonus");
			if (!CheckResult(result, "OnGetLoginBonus")) {
				return;
			}
			
			// ローカル通知の再設定
			LocalNotificationManager.root.ClearAllLocalNotification();
			if (LocalStore.useNotification) {
				DDLocalNotification.root.SetReturnLogin(LocalStore.useNotification);
				DDLocalNotification.root.SetAPRecovery(LocalStore.useNotification);
			}
			
			DDLocalNotification.root.RegisterPush(OnRegisterPush);
		}
		
		/// <summary>
		/// Lowers the mask whatever the result is. A tutorial goes to 2500 if mission 9999 is
		/// complete, else 2700. Otherwise the login bonus screen shows if any bonus exists; if
		/// none, the map shows when the stored value is 1, else the information screen.
		/// </summary>
		private void OnRegisterPush(string result)
		{
			RootController.root.networkController.SetNetworkMask(false);

			if (_isTutorial) {
				if (dd_DataPool.root.CheckMissionComplete(9999)){
					RootController.root.tutorialController.SetPhase(2500);
					RootController.root.tutorialController.UpdateTutorial();
				}else{
					RootController.root.tutorialController.SetPhase(2700);
					RootController.root.tutorialController.UpdateTutorial();
				}
			} else {
				if (DATAPOOL.root.login_bonus != null && DATAPOOL.root.login_bonus.Length > 0) {
					RootController.root.screenController.SetScreen(SCREEN_ID.LOGINBONUS_SCREEN);
				} else {
					if (LocalStore.GetMugenTutorial() == 1) {
						RootController.root.screenController.SetScreen(SCREEN_ID.MAP_SCREEN);
					} else {
						RootController.root.screenController.SetScreen(SCREEN_ID.INFORMATION_SCREEN);
					}
				}
			}
		}

		/// <summary>
		/// Any value other than "rc_normal", null included, hides the mask, logs and returns false;
		/// the caller then returns, so no screen change happens.
		/// </summary>
		private bool CheckResult(string result, string functionname = "")
		{
			if (result != "rc_normal") {
				RootController.root.networkController.SetNetworkMask(false);
				Debug.Log(functionname + " :" + result);
				return false;
			}
			return true;
		}

		private void OnGetQuestList(string result)
		{
			if (result != "rc_normal") {
				RootController.root.networkController.SetNetworkMask(false);
				Debug.Log("OnGetQuestList error = " + result);
				return;
			}

			SetQuestData();

		}

		/// <summary>
		/// Turns off gyro turning and prepares start data for dungeon 1011 at floor -1, using its
		/// first list entry. It then starts the quest with the current knapsack contents.
		/// </summary>
		private void SetQuestData()
		{
			Debug.Log("GyroOff");
			LocalStore.useGyroTurn = false;
			
			var dungeonDataList = dd_DataPool.root.GetDungeonDataList(1011);
			DataDungeon.root._saveStartData._floor = -1;
			DataDungeon.root._saveStartData._SelectedDungeon = dungeonDataList[0];

			RootController.root.networkController.StartQuest( 1011, string.Empty, currentIndex, -1, DataKnapsack.root.GetKnapsackList().ToArray(), OnStartTutorialQuest);
		}

		/// <summary>
		/// Records pre-quest data, the deck index and the knapsack state, then switches to the
		/// maze. After that it writes the start cache, initializes and saves the progress cache,
		/// and reloads the start cache.
		/// </summary>
		private void OnStartTutorialQuest(string result)
		{
			if (result != "rc_normal") {
				RootController.root.networkController.SetNetworkMask(false);
				Debug.Log("OnStartTutorialQuest error = " + result);
				return;
			}

			RootController.root.adcontroller.AFTutorialMid();

			DataDungeon.root.SetQuestBeforeData(currentIndex);

			DataDungeon.root._saveStartData._selectedDeckID = currentIndex;
			DataDungeon.root.SetQuestBeforeData(currentIndex);

			DataKnapsack.root.SetDungeonStart(currentIndex);
			DataKnapsack.root.SaveKnapsackLocal();
			
			RootController.root.networkController.SetNetworkMask(false);
			RootController.root.screenController.SetScreen(SCREEN_ID.MAZE_SCREEN);

			DataDungeon.root.SaveStartQuestDataCacheFile();

			DataDungeon.root.InitDataProgressDungeonData();
			DataDungeon.root.SaveProgressQuestDataCacheFile();

			DataDungeon.root.LoadStartQuestDataCacheFile();
		}	
	}
}

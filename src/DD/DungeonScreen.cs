/*
 * Drives one dungeon run on screen. It builds a maze floor from the current quest map and restores
 * the party deck from saved progress. It then streams the needed character and enemy textures
 * before the screen is allowed to finish opening. Loading is a callback chain: party images, then
 * scenario-character images, then enemy images; only the last stage calls the base CreateScreen,
 * or on later floors raises the next-floor-ready flag instead. The maze builder calls back here to
 * start battles, open knapsack, skill and gimmick dialogs, and report the goal, which leads to the
 * goal scenario, item-overflow checks and either the final result request or the next-floor
 * request. Each frame, Update turns presses into turns, U-turns and camera drags while no battle
 * or scripted action holds the maze.
 */
using UnityEngine;
using EVVELIA;
using staticdata;
using DDBattle;
using LWF;
using DDDebug;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace DD
{
	/// <summary>
	/// Awake registers this screen as the maze builder's encounter handler, and BattleStart hands
	/// it to the BattleScript, so most public methods here are entry points those objects call back
	/// into.
	/// </summary>
	public class DungeonScreen : ScreenBase , IMazeEncount
	{
		/// <summary>
		/// Read by CheckForSwipe. With 1, dragging right turns right for both short and long
		/// presses, and the horizontal camera delta has its sign flipped. Any other value reverses
		/// both turns and flips the vertical camera delta instead.
		/// </summary>
		public static int _MOVE_SWIPE_DIRECTION = 1;			//	狭い画面で移動不便であればこっちをアクティブに

		/// <summary>
		/// Result string passed to the goal and boss-background continuations when the quest map
		/// has no scenario to play, in place of the scenario player's "ScenarioEnd".
		/// </summary>
		private const string	_NOT_SCENARIO			= "Not_Scenario";
		/// <summary>
		/// Raw pixel threshold for a short swipe and for starting a camera drag, and also the clamp
		/// applied to the scaled vertical drag.
		/// </summary>
		private const float		_MOVE_LENGTH			= 40f;
		/// <summary>
		/// Seconds a press must last before its release counts as a long-press turn rather than a
		/// swipe.
		/// </summary>
		private const float		_LONG_PRESS_TIME		= 0.3f;

		private enum _STATE
		{
			DUNGEON ,
			KNAPSACK ,
			SKILL
		}
		
		private _STATE					_state;
		public GameObject				_goMazeBuilder;
		private DD.MazeBuilder			_mazeBuilder;
		public DD.PlayerBottomInfo		_bottomInfo;
		public DD.PlayerRoll			_slotPanel;
		public GameObject				_topPanel;
		public DD.EnemyStage			_enemyStage;
		/// <summary>
		/// Seeded once in Awake and shared by player-deck and enemy-deck creation, so every battle
		/// on this screen draws from the same sequence.
		/// </summary>
		public EVVELIA.XorShiftRnd			_mazeBattleRnd;
		public GameObject[]				_goItemWindowHide;
		public GameObject				_goDungeonKnapsack;
		public DungeonKnapsack			_dungeonKnapsack;
		public GameObject				_scenarioPlayerPrefab;
		public GameObject				_scenarioPlayerSmallPrefab;
		public PlayerCameraMove			_playserCamera;
		private ScenarioPlayerSmall		_scenarioPlayerSmall;
		/// <summary>
		/// Built only on the first SetDungeon call and kept across floors; LoadCharaData reapplies
		/// saved progress to it on each floor.
		/// </summary>
		private BattleDeckParam			_deck;
		/// <summary>
		/// Recorded by DidGoalIn and read after the goal scenario: it decides the goal type, and a
		/// portal use forces the run to end.
		/// </summary>
		private bool					_isGoal;
		private bool					_usePortal;
		public GameObject				_lwfObjectParent;
		public GameObject				_lwfObjectPrefab;
		private UILWFObject				_lwfObject;
		private dd_EventPlayer			_lwfPlayer;
		private System.Action<string>	_bossBattleStart;
		public BattleActionCount		_actiionCount;
		private bool					_fineshOpenScreen;
		public GameObject				_prefabBossBg;
		private GameObject				_goBossBg;
		public AnimationEffectManager	_animEffectManager;
		public GameObject				_goMugenButton;
		/// <summary>
		/// Each image stage keeps a wanted list, a list of names already requested, a completion
		/// counter and a finished flag; each stage's start method clears all four.
		/// </summary>
		private bool					_assetLoadPartyImage;
		private bool					_assetLoadScenarioImage;
		private bool					_assetLoadEnemyImage;
		private int						_assetDownloadPartyImageNum;
		private int						_assetDownloadScenarioImageNum;
		private int						_assetDownloadEnamyImageNum;
		private List<string>			_assetPartyCharaGraIDList;
		private List<string>			_assetPartyCharaGraIDEndList;
		private List<string>			_assetScenarioCharaGraIDList;
		private List<string>			_assetScenarioCharaGraIDEndList;
		private List<string>			_assetEnemyGraIDList;
		private List<string>			_assetEnemyGraIDEndList;
		/// <summary>
		/// Raised by any failed download; CheckDownloadAssetEndAll reports false while it is set.
		/// </summary>
		private bool					_isError;
		/// <summary>
		/// Set by EndFloor when the run continues. It makes the end of the enemy-image stage raise
		/// _nextFloorReady instead of calling the base CreateScreen; only CreateScreen resets it.
		/// </summary>
		private bool					_nextFloor;
		private BattleDeckParam			currentEnemy;
		private int						_fixIdx;
		/// <summary>
		/// Stored by PlayBeforeBossScenario and called by ChangeBossBG once the boss background is
		/// in place.
		/// </summary>
		private System.Action<string>	_listenerBeforeBossScenarioEnd;
		private int						_goalType;	// 0:failed , 1:achieved
		private UseItemCallback			_UseItemCallback;
		private SkillRequestCallback	_SkillRequestCallback;
		private IDungeonDataControle	_idc;
		/// <summary>
		/// After any Open*Dialog call for a dungeon object, at most one of these three is non-null,
		/// because each call clears all of them first; OnZoomEnd dispatches on whichever one is
		/// set.
		/// </summary>
		private UseAltarFuncCallback	_cbAltar;
		private UseMagicalSpringCallback	_cbSpring;
		private TresureBoxCallback		_cbTresure;
		private System.Action<string>	_openBox;
		/// <summary>
		/// Swipe state for the press in progress, kept between frames by CheckForSwipe and reset by
		/// ClearForSwipe.
		/// </summary>
		private  bool				_pressed;
		private  float				_pressTime;
		private  Vector3			_lastmousepos;
		private  bool				_cameraMoveFlag;


		void Awake()
		{
			// Falls back to a child named MazeBuilder when the inspector field is empty.
			if (_goMazeBuilder == null) {
				_goMazeBuilder = this.transform.Find("MazeBuilder").gameObject;
			}
			if (_goMazeBuilder != null) {
				_mazeBuilder = _goMazeBuilder.GetComponent<MazeBuilder>();
			}
			if (_mazeBuilder == null) {
				Debug.LogError("Mazebuilder doesn't exists");
			}
			_mazeBuilder.SetMazeEncount(this);

			// Unity's integer Random.Range excludes the upper bound, so the seed lies in [0,
			// 999999] and is drawn again on each Awake.
			_mazeBattleRnd = new XorShiftRnd(UnityEngine.Random.Range(0, 1000000));

			this._goDungeonKnapsack.SetActive(false);
			this._lwfPlayer = new dd_EventPlayer();


			this._actiionCount.Initialize();
			this._state = _STATE.DUNGEON;
		}

		/// <summary>
		/// Plays the boss warning animation before the boss fight. The LWF object is created here,
		/// OnLoadLWF starts it once it has loaded, and OnWarningEnd tears it down and reports "end"
		/// to the stored listener.
		/// </summary>
		public void StartBossBattle(System.Action<string> listener)
		{
			this._bossBattleStart = listener;
			this._lwfObject = NGUITools.AddChild(this._lwfObjectParent, this._lwfObjectPrefab).GetComponent<UILWFObject>();
			this._lwfObject.gameObject.SetActive(true);
			this._lwfPlayer.InitializeDun(this._lwfObject, "finalbattle", new System.Action<string>(OnLoadLWF));
		}

		private void OnLoadLWF(string result)
		{
			// Starts the loaded animation with OnWarningEnd as its completion callback.
			this._lwfPlayer.Play(new System.Action<string>(OnWarningEnd), "_play", new string[] {"finish"}, new bool[1]);
		}

		private void OnWarningEnd(string result)
		{
			// The overlay is hidden, destroyed and cleared before the listener runs, so the boss
			// battle starts with it gone.
			this._lwfObject.gameObject.SetActive(false);
			DestroyObject(this._lwfObject.gameObject);
			this._lwfObject = null;
			this._bossBattleStart("end");
		}

		public override Transform contentsRoot
		{
			get{
				// Uses the first Camera component that GetComponentInChildren finds on this object
				// or below it; without one, reading the transform throws NullReferenceException.
				Camera camera = base.gameObject.GetComponentInChildren<Camera>();
				return camera.transform;
			}
		}

		/// <summary>
		/// Does not call the base CreateScreen itself. It sets up the maze and deck and starts the
		/// download chain; OnDownloadEnemyImages calls base.CreateScreen once all three image
		/// stages finish. Gyro movement stays off until OnFinishScreen.
		/// </summary>
		public override void CreateScreen()
		{
			this._isError = false;
			this._fineshOpenScreen = false;
			this._mazeBuilder._gyro_move_active = false;
			SetDungeon();
			this._nextFloor = false;

			DownloadOnDemandPartyImages(this._slotPanel.GetDeck().decks);

			DataDungeon.root._canMenuButtonOn = true;
		}

// ----------------------------------------------------------------------------------------------------------
		private void DownloadOnDemandPartyImages(BattleCharacterParam[] bcp)
		{
			Debug.Log("----- DownloadOnDemandPartyImages");
			if (_assetPartyCharaGraIDList == null) {
				_assetPartyCharaGraIDList = new List<string>();
			} else {
				_assetPartyCharaGraIDList.Clear();
			}
			if (_assetPartyCharaGraIDEndList == null) {
				_assetPartyCharaGraIDEndList = new List<string>();
			} else {
				_assetPartyCharaGraIDEndList.Clear();
			}
			_assetDownloadPartyImageNum = 0;
			_assetLoadPartyImage = false;

			if (bcp != null) {
				for (int count = 0; count < bcp.Length; count++) {
					staticdata.chara chara = dd_DataPool.root.GetSDCharaData(bcp[count].charData.char_id);
					_assetPartyCharaGraIDList.Add("battle_chara_S" + chara.gra_id);
					_assetPartyCharaGraIDList.Add("chara" + chara.gra_id);
					_assetPartyCharaGraIDList.Add("chara" + chara.gra_id + "_mask");
				}
			}

			// With nothing to fetch, for example a null or empty deck, the completion handler sees
			// an empty list and moves straight on to the scenario stage.
			if (_assetPartyCharaGraIDList.Count == 0) {
				OnDownloadPartyImages();
				return;
			}
			DownloadCharacterTexture(0);
			DownloadCharacterTexture(1);
			DownloadCharacterTexture(2);
		}

		/// <summary>
		/// A name already requested, such as two members sharing a gra_id, counts as finished at
		/// once, so the batch counter still reaches its multiple of three. A failed load raises the
		/// network error and never reports completion, so the chain stops there.
		/// </summary>
		private void DownloadCharacterTexture(int index) {
			string name = this._assetPartyCharaGraIDList[index];

			if (!_assetPartyCharaGraIDEndList.Contains(name)) {
				_assetPartyCharaGraIDEndList.Add(name);
			} else {
				OnDownloadPartyImages();
				return;
			}

			EVVELIA.VGAssetBundleOnDemandLoader.GetTextureLoader(name, (Func<Texture2D> texture) => {
				if (texture != null) {
					OnDownloadPartyImages();
				} else {
					SetNetworkError();
				}
			});
		}

		private void SetNetworkError()
		{
			this._isError = true;
			staticdata.clientText sdClientText = dd_DataPool.root.GetSDClientTextData(190);
			RootController.root.networkController.SetNetworkErrorMessage(sdClientText.title, sdClientText.message);
		}

		/// <summary>
		/// Worked example with two members (six names): batch 0..2 finishes and the counter reaches
		/// 3, and since 3 &lt; 6, batch 3..5 starts. At 6 the counter is no longer below the count,
		/// so the stage is marked loaded. A call that leaves the counter off a multiple of three
		/// returns early to wait for the rest of its batch.
		/// </summary>
		private void OnDownloadPartyImages()
		{
			if (_assetPartyCharaGraIDList.Count > 0) {
				_assetDownloadPartyImageNum += 1;
				if (_assetDownloadPartyImageNum % 3 != 0) {
					return;
				}
				if (_assetDownloadPartyImageNum < _assetPartyCharaGraIDList.Count) {
					int index = _assetDownloadPartyImageNum;
					DownloadCharacterTexture(index);
					DownloadCharacterTexture(index + 1);
					DownloadCharacterTexture(index + 2);
					return;
				}
			}
			_assetLoadPartyImage = true;
			// Collects, waits for pending finalizers, then collects again to free what they
			// released, before the next stage loads more textures.
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
			System.GC.Collect();
			DownloadOnDemandScenarioCharacterImages();
		}
// ----------------------------------------------------------------------------------------------------------
		private void DownloadOnDemandScenarioCharacterImages()
		{
			Debug.Log("----- DownloadOnDemandScenarioCharacterImages");
			if (_assetScenarioCharaGraIDList == null) {
				_assetScenarioCharaGraIDList = new List<string>();
			} else {
				_assetScenarioCharaGraIDList.Clear();
			}
			if (_assetScenarioCharaGraIDEndList == null) {
				_assetScenarioCharaGraIDEndList = new List<string>();
			} else {
				_assetScenarioCharaGraIDEndList.Clear();
			}
			_assetDownloadScenarioImageNum = 0;
			_assetLoadScenarioImage = false;

			quest_map_t quest_map = DATAPOOL.root.quest_map;
			string[] scenarios = new string[] { quest_map.scenario_start , quest_map.scenario_boss_before , quest_map.scenario_boss_after };
			for (int index = 0 ; index < scenarios.Length ; index++) {
				if (string.IsNullOrEmpty(scenarios[index])) {
					continue;
				}
				ScenarioParser scenarioParser = new ScenarioParser(scenarios[index]);
				int[] ids = scenarioParser.GetCharaIdList();
				foreach (int id in ids) {
					staticdata.chara sdChara = dd_DataPool.root.GetSDCharaData(id);
					if (sdChara == null) {
						continue;
					}
					string asset = "chara" + sdChara.gra_id;
					// Only the base name is checked and the mask is added alongside it, so the
					// list always holds whole pairs and its count is even.
					if (!_assetScenarioCharaGraIDList.Contains(asset)) {
						_assetScenarioCharaGraIDList.Add(asset);
						_assetScenarioCharaGraIDList.Add(asset + "_mask");
					}

				}
			}
			if (_assetScenarioCharaGraIDList.Count == 0) {
				OnDownloadScenarioCharacterImages();
				return;
			}
			DownloadScenarioCharacterTexture(0);
			DownloadScenarioCharacterTexture(1);
		}


		/// <summary>
		/// Same rules as DownloadCharacterTexture: a repeated name completes at once, and a failure
		/// stops the chain with a network error.
		/// </summary>
		private void DownloadScenarioCharacterTexture(int index) {
			string name = this._assetScenarioCharaGraIDList[index];

			if (!_assetScenarioCharaGraIDEndList.Contains(name)) {
				_assetScenarioCharaGraIDEndList.Add(name);
			} else {
				OnDownloadScenarioCharacterImages();
				return;
			}

			EVVELIA.VGAssetBundleOnDemandLoader.GetTextureLoader(name, (Func<Texture2D> texture) => {
				if (texture != null) {
					OnDownloadScenarioCharacterImages();
				} else {
					SetNetworkError();
				}
			});
		}

		/// <summary>
		/// Same batching as the party stage with a batch size of two; for example, four names
		/// finish when the counter reaches 4. Finishing this stage starts the enemy stage.
		/// </summary>
		private void OnDownloadScenarioCharacterImages()
		{
			if (_assetScenarioCharaGraIDList.Count > 0) {
				_assetDownloadScenarioImageNum += 1;
				if (_assetDownloadScenarioImageNum % 2 != 0) {
					return;
				}
				if (_assetDownloadScenarioImageNum < _assetScenarioCharaGraIDList.Count) {
					int index = _assetDownloadScenarioImageNum;
					DownloadScenarioCharacterTexture(index);
					DownloadScenarioCharacterTexture(index + 1);
					return;
				}
			}
			_assetLoadScenarioImage = true;
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
			System.GC.Collect();
			DownloadOnDemandEnemyImages();
		}

		/// <summary>
		/// Scenario portraits that are also on the party list are kept, so party characters keep
		/// their textures between floors.
		/// </summary>
		private void ReleaseScenarioCharacterImages()
		{
			foreach (string assetData in _assetScenarioCharaGraIDList) {
				if (!_assetPartyCharaGraIDList.Contains(assetData)) {
					VGDownloader.DownloadManager.ReleaseOnDemandData(assetData);
				}
			}
		}
// ----------------------------------------------------------------------------------------------------------
		private void DownloadOnDemandEnemyImages()
		{
			Debug.Log("----- DownloadOnDemandEnemyImages");
			if (_assetEnemyGraIDList == null) {
				_assetEnemyGraIDList = new List<string>();
			} else {
				_assetEnemyGraIDList.Clear();
			}
			if (_assetEnemyGraIDEndList == null) {
				_assetEnemyGraIDEndList = new List<string>();
			} else {
				_assetEnemyGraIDEndList.Clear();
			}
			_assetDownloadEnamyImageNum = 0;
			_assetLoadEnemyImage = false;

			quest_map_t quest_map = DATAPOOL.root.quest_map;

			foreach (btl_char_t btlChara in quest_map.enemies) {
				staticdata.enemy sdEnemy = dd_DataPool.root.GetSDEnemyData(btlChara.char_id);
				if (sdEnemy == null) {
					continue;
				}
				if (!_assetEnemyGraIDList.Contains(sdEnemy.gra_id)) {
					_assetEnemyGraIDList.Add(sdEnemy.gra_id);
				}
			}

			if (_assetEnemyGraIDList.Count == 0) {
				OnDownloadEnemyImages();
				return;
			}
			DownloadEnemyImage(0);
		}

		private void DownloadEnemyImage(int index) {
			string name = this._assetEnemyGraIDList[index];

			if (!_assetEnemyGraIDEndList.Contains(name)) {
				_assetEnemyGraIDEndList.Add(name);
			} else {
				OnDownloadEnemyImages();
				return;
			}

			VGDownloader.DownloadManager.OndemandLoad(name, (AssetBundle ab) => {
				if (ab != null) {
					OnDownloadEnemyImages();
				} else {
					this._isError = true;
					staticdata.clientText sdClientText = dd_DataPool.root.GetSDClientTextData(190);
					RootController.root.networkController.SetNetworkErrorMessage(sdClientText.title, sdClientText.message);
				}
			});
		}

		/// <summary>
		/// Each completion requests the next index until the counter reaches the count; for
		/// example, three enemies finish on the third completion. This ends the chain: on the first
		/// floor it lets base screen creation proceed, and on later floors it flags the next floor
		/// as ready.
		/// </summary>
		private void OnDownloadEnemyImages()
		{
			if (_assetEnemyGraIDList.Count > 0) {
				_assetDownloadEnamyImageNum += 1;
				if (_assetDownloadEnamyImageNum < _assetEnemyGraIDList.Count) {
					int index = _assetDownloadEnamyImageNum;
					DownloadEnemyImage(index);
					return;
				}
			}
			_assetLoadEnemyImage = true;
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
			System.GC.Collect();
			if (!_nextFloor) {
				base.CreateScreen();
			} else {
				DataDungeon.root._nextFloorReady = true;
			}
		}

		/// <summary>
		/// Releases every enemy asset listed for the current map; the list keeps its names until
		/// the next enemy stage clears it.
		/// </summary>
		public void ReleaseEnemyImages()
		{
			foreach (string assetData in _assetEnemyGraIDList) {
				VGDownloader.DownloadManager.ReleaseOnDemandData(assetData);
			}
		}

		/// <summary>
		/// True only when no download failed and all three stages have marked themselves loaded.
		/// </summary>
		private bool CheckDownloadAssetEndAll()
		{
			if (_isError) {
				return false;
			}
			if (_assetLoadPartyImage && _assetLoadScenarioImage && _assetLoadEnemyImage) {
				return true;
			}
			return false;
		}
// ----------------------------------------------------------------------------------------------------------


		private void SetDungeon()
		{
			quest_map_t quest_map = DATAPOOL.root.quest_map;

			if (quest_map == null) {
				Debug.LogError("Fatal error , Map data does not exists");
			}
			EVVELIA.RootController.root.soundController.PlayBGM(quest_map.bgm);
			this._mazeBuilder.SetupMap(quest_map);

			if (_deck == null) {
				this._deck = BattleDeckParam.MakePlayerSide(quest_map, this._mazeBattleRnd, false);
			}
			this._slotPanel.SetDeck(_deck);
			LoadCharaData();

			// The bottom bar shows the HP held at deck index 0, read after LoadCharaData so that a
			// saved HP value is reflected.
			this._bottomInfo.currentHP = this._deck.GetHP(0);
			this._bottomInfo.maxHP = this._deck.GetMaxHP(0);
			this._bottomInfo.ForceUpdateHP();

			this._slotPanel.SetReadyForBattle(null);

			this._mazeBuilder.UpdateCharaData(true);

			// CloseFloorResult turns the button back on after a floor result.
			if (DataDungeon.root._saveStartData._floor == -1) {
				this._goMugenButton.SetActive(false);
			}
		}

		/// <summary>
		/// Releases the maze lock set in IfNeededCreateDialogs when the mission dialog closes.
		/// </summary>
		private void OnSpecialFloorDialog(GameObject go, string param)
		{
			this._mazeBuilder.SetInAction(false, false);
		}
		/// <summary>
		/// Replaces the closing dialog with the congratulations dialog.
		/// </summary>
		private void OnMissionClearDialog(GameObject go, string param)
		{
			RootController.root.dialogController.ReleaseDialog(go);
			RootController.root.dialogController.SetDialog(DIALOG_ID.CONGRATULATIIONS_DIALOG, null);
		}

		/// <summary>
		/// A value of -1 for HP or berserk gauge means nothing was saved, and the deck keeps its
		/// own value. The saved status and skill arrays are read at the same positions as
		/// AllMember, so they need at least as many entries as the party has members.
		/// </summary>
		private void LoadCharaData()
		{
			
			if (DataDungeon.root._saveProgressData._hp != -1) {
				this._deck.SetForceHP(DataDungeon.root._saveProgressData._hp);
			}
 
			List<DDBattle.BattleCharacterParam> list = this._deck.AllMember();
			int length = list.Count;

			if (DataDungeon.root._saveProgressData._badStatus != null) {
				for (int index = 0; index < length; ++index) {
					if (DataDungeon.root._saveProgressData._badStatus[index] != null) {
						list[index].badStatus = DataDungeon.root._saveProgressData._badStatus[index];
					}
					// The timer is copied even when the status entry is null, so a member with no
					// saved status still gets its saved time.
					list[index].badStatusTime = DataDungeon.root._saveProgressData._badStatusTime[index];
				}
			}
			if (DataDungeon.root._saveProgressData._skillCount != null) {
				for (int index = 0; index < length; ++index) {
					// Guarded only by _skillCount; _skillTurn is read alongside it and has to be
					// filled whenever _skillCount is.
					list[index].SetActiveSkillCount(DataDungeon.root._saveProgressData._skillTurn[index]);
					list[index].skillLimit = DataDungeon.root._saveProgressData._skillCount[index];
					
				}
			}
			// The gauge is reset first, so an unsaved value (-1) leaves it at its initial state.
			this._slotPanel._berserkMain.Init();
			if (DataDungeon.root._saveProgressData._berserkGauge != -1) {
				this._slotPanel.BerserkGaugeValue = DataDungeon.root._saveProgressData._berserkGauge;
			}

			this._slotPanel.UpdateVisual();
		}

		/// <summary>
		/// Registered as the next-floor listener in SetNextFloor. It clears the saved
		/// _wellKnownBits so they do not carry onto the new map, rebuilds the floor, and leaves the
		/// maze locked until CloseFloorResult releases it.
		/// </summary>
		public void StartNextFloor(string result = "")
		{
			this._mazeBuilder.PurgeMazeObjects();
			DataDungeon.root._saveProgressData._wellKnownBits = null;
			SetDungeon();
			this._mazeBuilder.SetInAction(true, true);
			DataDungeon.root._canMenuButtonOn = true;
		}

		/// <summary>
		/// Registered as the floor-result close listener. It unlocks the maze and may then show the
		/// lucky-floor dialog, which locks it again until dismissed.
		/// </summary>
		private void CloseFloorResult(string result = "")
		{
			this._goMugenButton.SetActive(true);
			this._mazeBuilder.SetInAction(false, false);
			ViewLuckyFloor();
		}

		/// <summary>
		/// During tutorial phase 300 or spot tutorial 10, the screen opens without the start
		/// scenario, start chatter or mission dialog. Otherwise the start scenario plays first if
		/// the map has one, and its end leads to a random party line.
		/// </summary>
		public override void OnOpenScreen()
		{
			this._animEffectManager.InitLoadEffect();
	
			if (RootController.root.tutorialController.GetPhase() == 300) {
				RootController.root.tutorialController.NextTutorial(string.Empty);
				base.OnOpenScreen();
				return;
			}
			if (RootController.root.tutorialController.GetSpotTutorial() == 10) {
				base.OnOpenScreen();
				return;
			}

			if (DATAPOOL.root.quest_map.scenario_start != null && DATAPOOL.root.quest_map.scenario_start != string.Empty) {
				this.SetScenarioData(DATAPOOL.root.quest_map.scenario_start, new Action<string>(SetStartCharaMessage));
			} else {
				this.SetStartCharaMessage (string.Empty);
			}
			// Runs right after the scenario is set up, not from its end callback.
			IfNeededCreateDialogs();

			DataDungeon.root._mmManager.SetEternalMissionData(0);
			base.OnOpenScreen();
		}

		private void IfNeededCreateDialogs()
		{
			// Runs only when the start floor is not -1 and mission data exists. The first type-18
			// mission whose achieved value is not 1 is shown in a dialog, and the maze stays
			// locked until OnSpecialFloorDialog unlocks it.
			if (DataDungeon.root._saveStartData._floor != -1 && DATAPOOL.root.mission != null) {
				mission_t[] mugenMissions;
				mission_t specialfloor;
				mugenMissions = DATAPOOL.root.mission.Where (x => x.type == 18).ToArray ();
				specialfloor = mugenMissions.Where (x => x.achieved != 1).FirstOrDefault ();

				if (specialfloor != null) {
					this._mazeBuilder.SetInAction(true, false);
					dd_DataCommon.root.floorMission = specialfloor;
					RootController.root.dialogController.SetDialog(DIALOG_ID.MUGEN_MISSION_DIALOG, OnSpecialFloorDialog);
				}
			}
		}

		private void ViewLuckyFloor()
		{
			// Locks the maze while the dialog is up; its close handler releases the dialog and
			// unlocks the maze.
			if (DATAPOOL.root.quest_map.is_lucky == 1) {
				this._mazeBuilder.SetInAction (true, false);
				RootController.root.dialogController.SetDialog (DIALOG_ID.DIALOG_COMMON, (GameObject go, string param) => {
					RootController.root.dialogController.ReleaseDialog(go);
					this._mazeBuilder.SetInAction(false, false);
				}, (object) CDIALOG_ID.SPECIAL_FLOOR_DIALOG);
			}
		}

		/// <summary>
		/// Re-enables gyro movement and, through _fineshOpenScreen, allows swipe handling from now
		/// on.
		/// </summary>
		public override void OnFinishScreen()
		{
			this._mazeBuilder._gyro_move_active = true;
			this._fineshOpenScreen = true;
			base.OnFinishScreen();
		}

		public override void OnCloseScreen()
		{
			base.OnCloseScreen();
			this._mazeBuilder.PurgeMazeObjects();
		}

		/// <summary>
		/// Releases the maze lock held during the start scenario. It then picks a random party
		/// member whose start_text has a non-empty first line, and a random line of that member.
		/// Integer Random.Range excludes the upper bound, so both indices stay in range. With no
		/// such member, nothing is shown.
		/// </summary>
		private void SetStartCharaMessage(string result)
		{
			this._mazeBuilder.SetInAction(false, false);
			BattleCharacterParam[] member = this._slotPanel.GetDeck().decks;
			List<staticdata.chara> useScenarioId = new List<staticdata.chara>();
			for(int count = 0;count < member.Length;count++) {
				staticdata.chara sdChara = dd_DataPool.root.GetSDCharaData(member[count].charData.char_id);
				if (sdChara == null) {
					continue;
				}
				if (sdChara.start_text != null && sdChara.start_text[0] != string.Empty) {
					useScenarioId.Add(sdChara);
				}
			}
			if (useScenarioId.Count != 0) {
				staticdata.chara m_sdOtherChara = useScenarioId[UnityEngine.Random.Range(0, useScenarioId.Count)];
				SetScenarioSmallData(m_sdOtherChara, m_sdOtherChara.start_text[UnityEngine.Random.Range(0, m_sdOtherChara.start_text.Length)]);
			}
		}

		/// <summary>
		/// Called from Update when the maze builder raises its talk flag. A nonzero AddTalk result
		/// takes the first queued line from talkList, shows it for character 151700 and removes it,
		/// so talkList has to hold an entry then. Otherwise a random member's random move_text line
		/// is used, if any member has one.
		/// </summary>
		private void SetMoveCharaMessage(string result)
		{
			BattleCharacterParam[] member = this._slotPanel.GetDeck().decks;
			List<staticdata.chara> useScenarioId = new List<staticdata.chara>();
			int flgTalk = DataDungeon.root._mmManager.AddTalk();

			for(int count = 0;count < member.Length;count++) {
				staticdata.chara sdChara = dd_DataPool.root.GetSDCharaData(member[count].charData.char_id);
				if (sdChara == null) {
					continue;
				}
				if (sdChara.move_text != null && sdChara.move_text[0] != string.Empty) {
					useScenarioId.Add(sdChara);
				}
			}
			staticdata.chara m_sdOtherChara;
			if (flgTalk != 0) {
				m_sdOtherChara = dd_DataPool.root.GetSDCharaData(151700);
				string talk = dd_DataCommon.root.talkList[0];
				SetScenarioSmallData(m_sdOtherChara, talk);	
				dd_DataCommon.root.talkList.RemoveAt(0);
			} else {
				if (useScenarioId.Count != 0) {
					m_sdOtherChara = useScenarioId[UnityEngine.Random.Range(0, useScenarioId.Count)];
					SetScenarioSmallData( m_sdOtherChara , m_sdOtherChara.move_text[UnityEngine.Random.Range(0, m_sdOtherChara.move_text.Length)] );
				}
			}
		}
		
		#region IMazeEncount implementation

		/// <summary>
		/// Falls back to BattleDebug's sample map when no quest map is loaded. The encounter id
		/// wraps over the map's formations; for example, id 7 with three formations picks index 1.
		/// The same index builds the enemy deck and selects the returned formation.
		/// </summary>
		public btl_formation_t PrepareForBattle(int id)
		{
			DestroyScenarioPlayerSmall ();
			quest_map_t quest_map = BattleDebug.sampleQuestMap;
			if (DATAPOOL.root != null && DATAPOOL.root.quest_map != null) {
				quest_map = DATAPOOL.root.quest_map;
			}
			_fixIdx = id % quest_map.enemy_form.Length;
			this.currentEnemy = BattleDeckParam.MakeEnemySide(quest_map, _fixIdx, this._mazeBattleRnd, false);
			this._enemyStage.SetDeck(currentEnemy);
			return quest_map.enemy_form[_fixIdx];
		}

		public void BattleStart (BattleDoneCallback cb)
		{
			quest_map_t quest_map = DATAPOOL.root.quest_map;
			// Tells the battle whether the player stands on the goal cell; the same BattleScript
			// gets this screen back as its handler.
			bool isGoal = this._mazeBuilder.CheckGoalCell();
			this.gameObject.GetComponent<BattleScript> ().SetUp (this._slotPanel, this._enemyStage, cb, isGoal, quest_map.boss_effect , this);
		}

		/// <summary>
		/// Stores the outcome, then plays the post-boss scenario, if the map has one, before
		/// DoGoal.
		/// </summary>
		public void DidGoalIn(bool isGoalIn, string[] gotItemIds, bool usePortal)
		{
			this._isGoal = isGoalIn;
			this._usePortal = usePortal;
			AfterScenario();
		}

		public void StartDeleteBossBg()
		{
			// The fade runs only when a boss background exists.
			if (this._goBossBg != null) {
				StartCoroutine("DeleteBossBg");
			}
		}

		/// <summary>
		/// Does the fade out effect
		/// BossBGの消滅を実施
		/// </summary>
		private IEnumerator DeleteBossBg()
		{
			// Subtracts 0.1 alpha per frame, so a fully opaque background fades over about ten
			// frames before it is destroyed and the field cleared.
			Color deleteAlphaColor = new Color(0f , 0f , 0f , 0.1f);
			while (this._goBossBg.renderer.material.color.a > 0f) {
				this._goBossBg.renderer.material.color -= deleteAlphaColor;
				yield return null;
			}
			UnityEngine.Object.DestroyObject(this._goBossBg);
			this._goBossBg = null;
		}

		#endregion

// ------------------------------------------------------------------
		private void AfterScenario()
		{
			// DoGoal runs either after the post-boss scenario ends or at once with _NOT_SCENARIO.
			if (DATAPOOL.root.quest_map.scenario_boss_after != null && DATAPOOL.root.quest_map.scenario_boss_after != string.Empty) {
				this.SetScenarioData(DATAPOOL.root.quest_map.scenario_boss_after, new System.Action<string>(DoGoal));
			} else {
				DoGoal(_NOT_SCENARIO);
			}
		}

		/// <summary>
		/// Plays the pre-boss scenario, then ChangeBossBG, which adds the boss background and
		/// passes the scenario result on to the listener.
		/// </summary>
		public void PlayBeforeBossScenario(System.Action<string> listener)
		{
			this._listenerBeforeBossScenarioEnd = listener;
			if (DATAPOOL.root.quest_map.scenario_boss_before != null && DATAPOOL.root.quest_map.scenario_boss_before != string.Empty) {
				this.SetScenarioData(DATAPOOL.root.quest_map.scenario_boss_before, new System.Action<string>(ChangeBossBG));
			} else {
				ChangeBossBG(_NOT_SCENARIO);
			}
		}

		public void ChangeBossBG(string result)
		{
			quest_map_t quest_map = DATAPOOL.root.quest_map;
			// A boss_effect of 0 means no background; the listener is called either way.
			if (quest_map.boss_effect != 0) {
				this._goBossBg = UnityEngine.Object.Instantiate(this._prefabBossBg) as GameObject;
				// Parented to the player camera 0.4 units ahead with reset rotation and scale, so
				// it moves with the view; DeleteBossBg later fades it out.
				this._goBossBg.transform.parent = this._playserCamera._goPlayerCamera.transform;
				this._goBossBg.transform.localPosition = new Vector3(0.0f , 0.0f , 0.4f) ;
				this._goBossBg.transform.localRotation = Quaternion.Euler(Vector3.zero);
				this._goBossBg.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			}
			this._listenerBeforeBossScenarioEnd(result);
		}

		/// <summary>
		/// An achieved goal with an over-full knapsack first goes through the item-delete loop; a
		/// failed goal ends the floor without that check.
		/// </summary>
		private void DoGoal(string result)
		{
			this._goalType = 0;		// Failed
			if (this._isGoal) {
				this._goalType = 1;	// Achieved
			}
			DestroyScenarioPlayerSmall ();

			if (DataKnapsack.root.CheckItemOver() && this._goalType == 1) {
				RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, OnItemOverDialog, (object) CDIALOG_ID.MUGEN_ITEM_OVER);

			} else {
				EndFloor();
			}
		}

		/// <summary>
		/// Opens the knapsack in delete mode. EndItemDelete runs when it closes and repeats the
		/// warning until the knapsack fits.
		/// </summary>
		private void OnItemOverDialog(GameObject go, string buttonname)
		{
			RootController.root.dialogController.ReleaseDialog(go);
			this.OpenItemDialog(null, EndItemDelete, DungeonKnapsack.TYPE.ITEM_DELETE);
		}

		private void EndItemDelete(bool isUse, int just_stub_itemId)
		{
			if (DataKnapsack.root.CheckItemOver()) {
				RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, OnItemOverDialog, (object) CDIALOG_ID.MUGEN_ITEM_OVER);
			} else {
				EndFloor();
			}
		}

		/// <summary>
		/// Ends the run with a quest result request when the start floor is -1, a portal was used,
		/// the goal failed, or the start map is the last one. Otherwise it banks the floor score
		/// and asks the server for the next floor. Both requests carry knapsack gains and
		/// deletions, equipment, the summed score and mission counters.
		/// </summary>
		private void EndFloor()
		{
			ReleaseEnemyImages();

			DataDungeon.root._mmManager.addParam(COUNT_TYPE.ETERNAL_CLEARFLOOR, DATAPOOL.root.quest_map.floor);

			if (DataDungeon.root._saveStartData._floor == -1
			    || this._usePortal
			    || this._goalType == 0
			    || DataDungeon.root._saveStartData._questMap.is_last == 1) {
				DataDungeon.root._saveProgressData._mugenMission = null;
				
				RootController.root.networkController.SendQuestResult(
					DATAPOOL.root.quest_map.battle_result_id, this._goalType,
					DataKnapsack.root.GetItemCharaGetList(),
					DataKnapsack.root.GetItemDeleteList(),
					DataKnapsack.root.GetWeaponGetList(),
					DataKnapsack.root.GetWeaponDeleteList(),
					DataKnapsack.root.GetEquipList(),
					DataDungeon.root._dungeonScore.GetSumScore() ,
					string.Empty ,
					DataDungeon.root._dungeonScore.GetScoreList() ,
					DataDungeon.root._mmManager.SendValue() ,
					new System.Action<string>(OnServerResponse)
					);
			} else {
				DataDungeon.root._dungeonScore.AddFloorScore(DATAPOOL.root.quest_map.floor_score);
				// Set before the request so that the image chain, restarted later by SetNextFloor,
				// ends by raising _nextFloorReady instead of recreating the screen.
				_nextFloor = true;
				ReleaseScenarioCharacterImages();
				ReleaseEnemyImages();
				// Lowered here; OnDownloadEnemyImages raises it again once the next floor's images
				// are in.
				DataDungeon.root._nextFloorReady = false;
				RootController.root.networkController.NextFloor(
					DATAPOOL.root.quest_map.battle_result_id, 
					this._goalType,
					DataKnapsack.root.GetItemCharaGetList(),
					DataKnapsack.root.GetItemDeleteList(),
					DataKnapsack.root.GetWeaponGetList(),
					DataKnapsack.root.GetWeaponDeleteList(),
					DataKnapsack.root.GetEquipList(),
					DataDungeon.root._dungeonScore.GetSumScore(),
					DataDungeon.root._dungeonScore.GetScoreList() ,
					DataDungeon.root._mmManager.SendValue() ,
					new System.Action<string>(OnNextFloor)
					);
			}
		}

		/// <summary>
		/// A result other than "rc_normal" is only logged, and the screen stays as it is. On
		/// success the quest caches and knapsack are cleared before the screen changes. Dungeon
		/// 1216 with an available status of 0 or less goes to the ending screen. A start floor
		/// other than -1 goes to the clear or game-over result, or to the map during spot tutorial
		/// 11. A start floor of -1 goes to the quest result screen.
		/// </summary>
		public void OnServerResponse(string result)
		{
			if (result != "rc_normal") {
				Debug.Log("OnServerResponse error = " + result);
				return;
			}
			DataDungeon.root.DeleteAllQuestDataCache();
			DataKnapsack.root.ClearDataKnapsack();
			if (DataDungeon.root._saveStartData._SelectedDungeon._sdDungeon.ID == 1216 && DataDungeon.root._saveStartData._SelectedDungeon._available.status <= 0) {
				dd_DataCommon.root._endingmode = true;
				RootController.root.screenController.SetScreen(SCREEN_ID.ENDING_SCREEN);
			} else {
				if (DataDungeon.root._saveStartData._floor != -1) {
					if(RootController.root.tutorialController.GetSpotTutorial() == 11){
						RootController.root.screenController.SetScreen(SCREEN_ID.MAP_SCREEN);
					}else{
						if (_goalType == 1) {
							ScreenMugenResult.SetType(ScreenMugenResult._TYPE.CLEAR);
						} else {
							ScreenMugenResult.SetType(ScreenMugenResult._TYPE.GAMEOVER);
						}
						RootController.root.screenController.SetScreen(SCREEN_ID.MUGEN_RESULT_SCREEN);
					}
				} else {
					RootController.root.screenController.SetScreen(SCREEN_ID.QUEST_RESULT_SCREEN);
				}
			}
		}

		public void PurgeMazeObjects()
		{
			this._mazeBuilder.PurgeMazeObjects();
		}

		public void CloseAttributeIcon()
		{
			this._mazeBuilder.CloseAttributeIcon();
		}

		/// <summary>
		/// Non-normal results are only logged. On success it records the current map and floor in
		/// the start data, saves the start and progress caches, and resets per-floor flags and
		/// talk. It then shows portal bonuses or goes straight to SetNextFloor.
		/// </summary>
		private void OnNextFloor(string result)
		{
			if (result != "rc_normal") {
				Debug.Log("OnNextFloor error = " + result);
				return;
			}

			this._goMugenButton.SetActive(false);
			DataKnapsack.root.SetDungeonStart(DataDungeon.root._saveStartData._selectedDeckID);
			DataDungeon.root._saveStartData._questMap = DATAPOOL.root.quest_map;
			DataDungeon.root._saveStartData._floor = DATAPOOL.root.quest_map.floor;
			DataDungeon.root._mmManager.addParam(COUNT_TYPE.ETERNAL_FLOOR_ONCE, 1);

			DataDungeon.root.SaveStartQuestDataCacheFile();

			DataDungeon.root.NextFloorProgressDungeonData();
            DataDungeon.root.SaveProgressQuestDataCacheFile();
			DataDungeon.root._lastBattle = false;
			DataDungeon.root._mmManager.TalkDelete();
			DataDungeon.root._mmManager.SetEternalMissionData(1);

			// Entry 0 is shown now and entry 1 after its OK button, so a non-empty portal_bonus
			// needs at least two entries.
			if (DATAPOOL.root.quest_map.portal_bonus.Length != 0) {
				map_obj portal_bonus = DATAPOOL.root.quest_map.portal_bonus[0];
				dd_DataCommon.root.rewardData = portal_bonus;
				RootController.root.dialogController.SetDialog(DIALOG_ID.BREAKTHROUGH_BONUS_DIALOG, OnBreakThroughDialog);
			} else {
				SetNextFloor();
			}
		}

		private void OnBreakThroughDialog(GameObject go, string param)
		{
			// Only Button_Ok advances; any other button parameter leaves the flow where it is.
			switch (param) {
			case "Button_Ok":
				map_obj portal_bonus = DATAPOOL.root.quest_map.portal_bonus[1];
				dd_DataCommon.root.rewardData = portal_bonus;
				RootController.root.dialogController.SetDialog(DIALOG_ID.BREAKTHROUGH_BONUS_DIALOG, OnMugenResultDialog);
				break;
			}
		}

		/// <summary>
		/// Saves progress again, then runs the same item-overflow loop as the goal before the floor
		/// result.
		/// </summary>
		private void OnMugenResultDialog(GameObject go, string param)
		{
			switch (param) {
			case "Button_Ok":
				DataDungeon.root.SaveProgressQuestDataCacheFile();
				if(DataKnapsack.root.CheckItemOver()){
					RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, OnNextFloorItemOverDialog, (object) CDIALOG_ID.MUGEN_ITEM_OVER);
				}else{
					SetNextFloor();
				}
				break;
			}

		}

		private void OnNextFloorItemOverDialog(GameObject go, string buttonname)
		{
			RootController.root.dialogController.ReleaseDialog(go);
			this.OpenItemDialog(null, EndNextFloorItemDelete, DungeonKnapsack.TYPE.ITEM_DELETE);
		}

		private void EndNextFloorItemDelete(bool isUse, int just_stub_itemId)
		{
			if (DataKnapsack.root.CheckItemOver()) {
				RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, OnNextFloorItemOverDialog, (object) CDIALOG_ID.MUGEN_ITEM_OVER);
			} else {
				SetNextFloor();
			}
		}

		/// <summary>
		/// Pushes the floor result screen over this one and registers StartNextFloor and
		/// CloseFloorResult as its listeners. The download chain restarts from the scenario stage;
		/// party textures stay loaded because the release step skipped them.
		/// </summary>
		private void SetNextFloor()
		{
			RootController.root.screenController.PushScreen(SCREEN_ID.MUGEN_FLOOR_RESULT_SCREEN);
			this._mazeBuilder.BattleIsOver();
			DataDungeon.root._nextFloorListener = new System.Action<string>(StartNextFloor);
			DataDungeon.root._closeFloorResultListener = new System.Action<string>(CloseFloorResult);

			DownloadOnDemandScenarioCharacterImages();
		}

		#region IDungeonDataControle implementation

		/// <summary>
		/// Hides the listed HUD objects and the touch guide while the knapsack is open.
		/// EndItemDialog restores the HUD and reports (true, 0) to the callback, so callers cannot
		/// tell from it what was chosen.
		/// </summary>
		public void OpenItemDialog (IDungeonDataControle idc, UseItemCallback cb , DungeonKnapsack.TYPE type)
		{
			this.DestroyScenarioPlayerSmall();
			// DungeonKnapsack._type is static and is set before Initialize and Open read the
			// panel.
			DungeonKnapsack._type = type;
			this._dungeonKnapsack.Initialize();
			this._UseItemCallback = cb;
			SetItemWindow(true);
			this._mazeBuilder._touchGuide.NotUse();
			this._mazeBuilder._touchGuide.gameObject.SetActive(false);
			this._dungeonKnapsack.Open(this.EndItemDialog, this._slotPanel, idc);
			this._state = _STATE.KNAPSACK;
		}

		private void EndItemDialog(string result)
		{
			this.SetItemWindow(false);
			this._UseItemCallback.Invoke(true , 0);
		}

		private void SetItemWindow(bool active)
		{
			_goDungeonKnapsack.SetActive(active);

			bool visible_flg = !active;

			foreach (GameObject hide in _goItemWindowHide) {
				hide.SetActive(visible_flg);
			}
		}

		public void ButtonClicked(string btnname)
		{
			// Knapsack buttons are ignored when the start floor is -1 or while a battle is
			// running.
			if (DataDungeon.root._saveStartData._floor == -1) {
				return;
			}
			if (this._mazeBuilder.CheckBattleMode()) {
				return;
			}
			this._dungeonKnapsack.ButtonClicked(btnname);
		}

		/// <summary>
		/// Uses the same knapsack panel in skill mode, but unlike OpenItemDialog leaves the HUD
		/// objects and touch guide as they are. EndSkillDialog hides the panel and reports true.
		/// </summary>
		public void OpenSkillDialog (IDungeonDataControle idc, SkillRequestCallback cb)
		{
			this._SkillRequestCallback = cb;
			this.DestroyScenarioPlayerSmall();
			DungeonKnapsack._type = DungeonKnapsack.TYPE.DUNGEON_SKILL_USE;
			this._dungeonKnapsack.Initialize();
			this._goDungeonKnapsack.SetActive(true);
			this._dungeonKnapsack.Open(this.EndSkillDialog, this._slotPanel, idc);
			this._state = _STATE.SKILL;
		}

		private void EndSkillDialog(string result)
		{
			this._goDungeonKnapsack.SetActive(false);
			this._SkillRequestCallback(true);
		}

		// ------------------------------------------
		public void OpenAltarDialog(IDungeonDataControle idc, UseAltarFuncCallback cb)
		{
			this.DestroyScenarioPlayerSmall();
			this.ResetDungeonObjectCallback();
			this._idc = idc;
			this._cbAltar = cb;
			this.ZoomDungeonObject();
		}

		public void OpenMagicalSpringDialog(IDungeonDataControle idc, UseMagicalSpringCallback cb)
		{
			this.DestroyScenarioPlayerSmall();
			this.ResetDungeonObjectCallback();
			this._idc = idc;
			this._cbSpring = cb;
			this.ZoomDungeonObject();
		}

		public void OpenTresureBoxDialog (IDungeonDataControle idc, int dungeonTresureId , TresureBoxCallback cb, System.Action<string>openBox)
		{
			this.DestroyScenarioPlayerSmall();
			this.ResetDungeonObjectCallback();
			this._idc = idc;
			this._cbTresure = cb;
			this._openBox = openBox;
			this.ZoomDungeonObject();
		}

		private void ResetDungeonObjectCallback()
		{
			this._cbAltar = null;
			this._cbSpring = null;
			this._cbTresure = null;
		}

		private void ZoomDungeonObject()
		{
			// Passive skills are checked before the zoom; ZoomOutDungeonObject consumes the
			// affected skill afterwards.
			this._slotPanel.GetDeck().CheckAndInvokePassiveSkills(null);
			this._playserCamera.ZoomDungeonObject(new EventDelegate.Callback(this.OnZoomEnd));
		}

		public void ResetPlayerCamera()
		{
			this._playserCamera.ResetPlayerCamera();
		}

		private void OnZoomEnd()
		{
			// Checks altar, then spring, then treasure. For a treasure box, int.Parse throws
			// FormatException unless the attribute's gra string holds an integer.
			if (this._cbAltar != null) {
				RootController.root.gimmickController.SetGimmickDialog(this._idc.getNextAttribute().text_check , this._idc , this._cbAltar );
			} else if (this._cbSpring != null) {
				RootController.root.gimmickController.SetGimmickDialog(this._idc.getNextAttribute().text_check , this._idc , this._cbSpring);
			} else if (this._cbTresure != null) {
				RootController.root.gimmickController.SetGimmickDialog(this._idc.getNextAttribute().text_check , this._idc , this._cbTresure , this._openBox, this._idc.getNextAttribute().keyitem , int.Parse(this._idc.getNextAttribute().gra));
			} else {
				Debug.LogError("OnZoomEnd : What Check Dungeon Object");
			}
		}

		public void ZoomOutDungeonObject(System.Action<string> listener)
		{
			// The deck consumes the affected skill only after the zoom-out finishes; then the
			// listener receives the camera's result.
			this._playserCamera.ZoomOutDungeonObject(new System.Action<string>((string result) => {
				this._slotPanel.GetDeck().ConsumeAffectedSkill();

				// DialogEnd
				listener(result);
			}));
		}

		public void ShakePlayerCamera(float shakePower , int shakeCountMax = 10)
		{
			this._playserCamera.ShakePlayerCamera(shakePower , shakeCountMax);
		}

		#endregion


		/// <summary>
		/// Plays a full scenario through the component on the prefab itself. The maze is locked,
		/// the minimap hidden, and any small speech bubble destroyed first. When the scenario ends,
		/// the player is released and gyro movement re-enabled; the minimap is reopened and
		/// "ScenarioEnd" sent only if a listener was given. The maze lock is left for the listener,
		/// such as SetStartCharaMessage, to release.
		/// </summary>
		private void SetScenarioData(string jsonData, Action<string> _listener = null)
		{
			this._mazeBuilder.SetInAction(true, true);
			this._mazeBuilder.HideMiniMap();
			if (this._scenarioPlayerSmall != null) {
				this._scenarioPlayerSmall.DestroyThis();
			}
			ScenarioPlayerForDungeon scenarioPlayer = this._scenarioPlayerPrefab.GetComponent<ScenarioPlayerForDungeon>();
			scenarioPlayer.SetScenario(jsonData);
			scenarioPlayer.SetDoneCallback(delegate(GameObject x)
			                               {
				scenarioPlayer.ReleaseScenarioPlayer();
				if (_listener != null) {
					this._mazeBuilder.OpenMiniMap();
					_listener.Invoke("ScenarioEnd");
				}
				this._mazeBuilder._gyro_move_active = true;
			});
		}

		private void SetScenarioSmallData(staticdata.chara sdChara, string text, Action<string> _listener = null)
		{
			// Only one small bubble exists at a time; a request made while one is showing is
			// dropped.
			if (this._scenarioPlayerSmall != null) {
				return;
			}

			GameObject go = UnityEngine.Object.Instantiate(this._scenarioPlayerSmallPrefab) as GameObject;
			this._scenarioPlayerSmall = go.GetComponent<ScenarioPlayerSmall>();

			Vector3 pos = new Vector3(193f, -430f, 0f);

			this._scenarioPlayerSmall.SetScenario(sdChara , text , pos , true);
			// The listener, if given, receives "ScenarioEnd" when the bubble finishes; the calls
			// in this class pass none.
			this._scenarioPlayerSmall.SetDoneCallback(delegate(GameObject x)
			                               {
				if (_listener != null) {
					_listener.Invoke("ScenarioEnd");
				}
			});
		}

		/// <summary>
		/// Does nothing when no bubble exists, and clears the field so the next
		/// SetScenarioSmallData can create one.
		/// </summary>
		public void DestroyScenarioPlayerSmall()
		{
			if (this._scenarioPlayerSmall != null) {
				this._scenarioPlayerSmall.DestroyThis();
				this._scenarioPlayerSmall = null;
			}
		}

// ---------------------------------------------スワイプ
		private void CheckForSwipe()
		{
			if (!_fineshOpenScreen) {
				return;
			}

			// A pending tutorial step moves forward once, advances the tutorial and skips input
			// handling for this frame.
			if (DataDungeon.root.tutorialMoveForward) {
				DataDungeon.root.tutorialMoveForward = false;
				this._mazeBuilder.ForwardClicked();
				RootController.root.tutorialController.NextTutorial(string.Empty);
				return;
			}
			this._mazeBuilder.CheckCanMoveForwardOnly();
			
			if (!_pressed) {
				if (Input.GetButton ("Fire1") || Input.GetButton ("Jump")) {
					_pressTime = 0.0f;
					_lastmousepos = Input.mousePosition;
					_pressed = true;
					_cameraMoveFlag = false;
				}
			} else {
				_pressTime += Time.deltaTime;
				Vector3 mousepos = Input.mousePosition;
				// Example with direction 1: dragging 200 px left gives move.x = 200 and movex =
				// 200 / 3.5 ≈ 57.1, negated to -57.1. A long press released there is below -45 and
				// turns left; a short one exceeds 40 and also turns left.
				Vector3 move = _lastmousepos - mousepos;

				float movex = move.x / 3.5f;
				float movey = move.y / 3.5f;
				
				float maxmove = DungeonScreen._MOVE_LENGTH;
				
				// Only the vertical delta is clamped, to ±40; the horizontal one is not.
				if (movey <= -maxmove) {
					movey = -maxmove;
				} else if (movey >= maxmove) {
					movey = maxmove;
				}
				
				if (DungeonScreen._MOVE_SWIPE_DIRECTION == 1) {
					movex *= -1;
				} else {
					movey *= -1;
				}
				
				if (!Input.GetButton ("Fire1") && !Input.GetButton ("Jump")) {
					_pressed = false;
					if(_pressTime > DungeonScreen._LONG_PRESS_TIME){
						_cameraMoveFlag = false;
						if (movex < -45f) {
							this._mazeBuilder.LeftClicked ();
						} else if (movex > 45f) {
							this._mazeBuilder.RightClicked ();
						} else {
							this._mazeBuilder.FaceForward ();
						}
						// Returns before the camera update, so the camera is not dragged on the
						// release frame of a long press.
						return;
					} else {
						// Horizontal drags take priority over vertical ones, and upward drags
						// (negative y) only face forward.
						if (move.x < -DungeonScreen._MOVE_LENGTH) {
							if (DungeonScreen._MOVE_SWIPE_DIRECTION == 1) {
								this._mazeBuilder.RightClicked ();
							} else {
								this._mazeBuilder.LeftClicked ();
							}
						} else if (move.x > DungeonScreen._MOVE_LENGTH) {
							if (DungeonScreen._MOVE_SWIPE_DIRECTION == 1) {
								this._mazeBuilder.LeftClicked ();
							} else {
								this._mazeBuilder.RightClicked ();
							}
						} else if (move.y > DungeonScreen._MOVE_LENGTH) {
							this._mazeBuilder.UTurnClicked ();
						} else {
							this._mazeBuilder.FaceForward ();
						}
					}
				}

				// Any raw displacement beyond 40 pixels on either axis starts camera dragging; the
				// current angle is saved only on the frame the drag starts.
				if (move.x > DungeonScreen._MOVE_LENGTH || move.x < -DungeonScreen._MOVE_LENGTH
				    || move.y > DungeonScreen._MOVE_LENGTH || move.y < -DungeonScreen._MOVE_LENGTH) {
					if(!_cameraMoveFlag){
						_cameraMoveFlag = true;
						this._mazeBuilder.SetTempNowCamaraAngle();
					}
				}
				// From then on, the scaled deltas are passed every frame while the flag stays set,
				// including the frame of a short release.
				if(_cameraMoveFlag){
					this._mazeBuilder.MoveCameraForSwipe(movex, movey);
				}
			}
		}

		/// <summary>
		/// Drops any press in progress. Update calls it every frame that a battle or scripted
		/// action holds the maze, so a press held across one does not fire on release.
		/// </summary>
		public void ClearForSwipe()
		{
			this._pressTime = 0.0f;
			this._pressed = false;
			this._cameraMoveFlag = false;
		}

		private void Update()
		{
			if (!this._mazeBuilder.CheckBattleMode() && !this._mazeBuilder.CheckInAction()) {
				CheckForSwipe ();
			} else {
				ClearForSwipe ();
			}


			// Movement chatter is skipped until the tutorial phase reads 9999.
			if (RootController.root.tutorialController.GetPhase() != 9999) {
				return;
			}
			// The flag is consumed even when a bubble is already showing; in that case the bubble
			// is dismissed instead of a new one starting.
			if (!this._mazeBuilder.CheckBattleMode() && this._mazeBuilder._isCharaTalk) {
				this._mazeBuilder._isCharaTalk = false;
				if (this._scenarioPlayerSmall == null) {
					SetMoveCharaMessage (string.Empty);
				} else {
					this._scenarioPlayerSmall.DestroyThis ();
				}
			}
		}

		public PlayerRoll GetPlayerData()
		{
			return this._slotPanel;
		}

		public bool CheckBattleMode()
		{
			// Reports false before the maze builder has been found.
			if (this._mazeBuilder != null) {
				return this._mazeBuilder.CheckBattleMode();
			}
			return false;
		}
	}
}

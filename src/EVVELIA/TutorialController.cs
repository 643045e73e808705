/*
 * Runs the scripted first-play tutorial and the later one-off "spot" tutorials as two step
 * machines on one Unity component. The main machine is keyed by _phase and _step: UpdateTutorial
 * builds the step table for the current phase and runs entry _step. That entry either acts and
 * returns, leaving the next advance to an event, or advances at once. Events reach it through
 * NextTutorial: button presses gated by CheckButton and _button, screen or dialog arrivals matched
 * in UpdateScreen, scenario-dialog ends, dd_Wait timers and server-save callbacks. Once _phase is
 * ENDOFTUTORIAL, CheckSpotTutorial can start a spot tutorial from LocalStore flags, which runs the
 * same way on _spot and _spotstep through UpdateSpotTutorial.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;


namespace EVVELIA
{

    /// <summary>
    /// Scene component that owns all tutorial state; its public GameObject fields are wired in the
    /// Unity inspector, and Start needs _arrow, _arrowTrace and _navigate to be set.
    /// </summary>
    public class TutorialController : MonoBehaviour
    {
        public const int OLD_TUTORIAL_PHASE = 30;

        /// <summary>
        /// Phase names the gacha screens test. GACHA_STEP is the phase in which the gacha screen
        /// lists only the tutorial gacha (DUMMY_GACHA_ID). No step sets the other two, so they
        /// take values that neither a phase nor the idle -1 takes.
        /// </summary>
        public class PHASE
        {
            public const int PLAY_TUTORIAL_GACHA_STEP = PHASE_GACHA_01;
            public const int PLAY_TUTORIAL_GACHA_TOP = -2;
            public const int PLAY_TUTORIAL_GACHA_TUTORIAL_TEXT = -3;
        }

        /// <summary>
        /// EVOLUTION_WAIT is the phase in which the tutorial points at a button of the town top
        /// list (Button_Organization), so that list must not scroll.
        /// </summary>
        public class TUTORIAL_PHASE
        {
            public const int EVOLUTION_WAIT = PHASE_EDIT_PARTY_00;
        }
        /// <summary>
        /// Main-tutorial phase numbers, spaced by 100 with sub-phases at steps of 10, in the order
        /// the flow passes through them. Only some have a step table in UpdateTutorial.
        /// PHASE_DUNGEON_02_01, 02_02, 04, 05, 06 and PHASE_LOGINBONUS appear only as
        /// SaveTutorialStep arguments, so they serve as checkpoints sent to the server inside a
        /// larger phase.
        /// </summary>
        public const int PHASE_PROLOGUE					= 0;
        public const int PHASE_PROLOGUE_00			 	= 100;
        public const int PHASE_PROLOGUE_01			 	= 110;
        public const int PHASE_DL_SELECT_CHARACTER   	= 120;
        public const int PHASE_SELECT_CHARACTER  	 	= 130;
        public const int PHASE_OPENING		     	 	= 140;
        public const int PHASE_DUNGEON_00			 	= 200;
        public const int PHASE_DL_STATICDATA         	= 210;
        public const int PHASE_DUNGEON_01			 	= 300;
        public const int PHASE_DUNGEON_02			 	= 400;
        public const int PHASE_DUNGEON_02_01         	= 410;
        public const int PHASE_DUNGEON_02_02         	= 420;
        public const int PHASE_DUNGEON_03			 	= 500;
        public const int PHASE_DUNGEON_04             	= 600;
        public const int PHASE_DUNGEON_05             	= 700;
        public const int PHASE_DUNGEON_06             	= 800;
        public const int PHASE_DUNGEON_07		     	= 900;
        public const int PHASE_DUNGEON_08            	= 1000;
        public const int PHASE_DUNGEON_09             	= 1100;
        public const int PHASE_DUNGEON_10             	= 1200;
        public const int PHASE_DUNGEON_11             	= 1300;
        public const int PHASE_DUNGEON_99             	= 1400;
        public const int PHASE_TOWN					 	= 1500;
        public const int PHASE_GACHA_00				 	= 1600;
        public const int PHASE_GACHA_01				 	= 1700;
        public const int PHASE_GACHA_02				 	= 1800;
        public const int PHASE_EDIT_PARTY_00		 	= 1900;
        public const int PHASE_EDIT_PARTY_01		 	= 2000;
        public const int PHASE_EVENT_00			     	= 2100;
        public const int PHASE_EVENT_01				 	= 2200;
        public const int PHASE_NAME_ENTRY			 	= 2300;
        public const int PHASE_NAME_ENTRY_99		 	= 2400;
        public const int PHASE_LOGINBONUS               = 2410;
        public const int PHASE_MISSION_00			 	= 2500;
        public const int PHASE_MISSION_01			 	= 2600;
        public const int PHASE_MISSION_02			 	= 2700;
        /// <summary>
        /// Same value as the private ENDOFTUTORIAL; MISSION_02's last step sets this phase and
        /// saves it to the server.
        /// </summary>
        public const int PHASE_ENDOFTUTORIAL		 	= 9999;
        /// <summary>
        /// Frame counts for the cursor blink in Update: at 0 both cursor parts hide, at 30 the
        /// first shows, at 60 both show, and after 90 the counter wraps. A full cycle is therefore
        /// 91 frames.
        /// </summary>
        const int _CURSOR_STEP_0					 	= 0;
        const int _CURSOR_STEP_1					 	= 30;
        const int _CURSOR_STEP_2					 	= 60;
        const int _CURSOR_STEP_3					 	= 90;
        /// <summary>
        /// When _phase holds this value the main tutorial is off: UpdateTutorial returns at once,
        /// CheckButton lets every press through unless a spot tutorial runs, and only then may
        /// CheckSpotTutorial start spot tutorials.
        /// </summary>
        const int ENDOFTUTORIAL						 	= 9999;
        public const int DUNGEON_ID                  	= 1011;
        public const int DUMMY_GACHA_ID              	= 1;

        const float NAVIPOS_TOP         				= 300f;
        const float NAVIPOS_CENTER         				= 0f;
        const float NAVIPOS_BOTTOM       				= -400f;

        const bool NAVIBUTTON_TRUE						= true;
        const bool NAVIBUTTON_FALSE						= false;

        const bool NAVIKEEP_TRUE						= true;
        const bool NAVIKEEP_FALSE						= false;

        /// <summary>
        /// The tutorial mission looked up in PHASE_MISSION_00 therefore has id 9999, the same
        /// number as the end phase.
        /// </summary>
        public const int TUTORIAL_MISSION_ID            = ENDOFTUTORIAL;

        /// <summary>
        /// Stress-burst phase numbers lie below the main phase range. None of them has a step table
        /// in UpdateTutorial; PlayTutorialMessage is the only method here that tests one of them.
        /// </summary>
        public const int PHASE_STRESS_BURST_ADV_1ST     = 28;
        public const int PHASE_STRESS_BURST_LESSON      = 29;
        public const int PHASE_STRESS_BURST_ADV_2ND     = 30;
        public const int STRESS_BURST_BONUS_MONEY       = 3000;

        /// <summary>
        /// _arrow is the pointer placed by the SetArrow*Position helpers. _arrowTrace is a second
        /// arrow animated along a path by SetArrowTrace. _navigate is the panel that
        /// ReleaseNavigate hides or slides out.
        /// </summary>
        public GameObject 	_arrow;
        public GameObject   _arrowbg;
        public GameObject   _arrowTrace;
        public GameObject 	_navigate;
        public GameObject 	_message;
        public GameObject _buttonnavigate;
        public GameObject 	_cursor;
        /// <summary>
        /// Update reads _pcursor[0] and _pcursor[1], so when the array is set it needs at least two
        /// elements.
        /// </summary>
        public GameObject[] _pcursor;

        /// <summary>
        /// Index into the current phase's step table. SetPhase resets it to 0, NextTutorial
        /// increments it and UpdateTutorial runs the entry it points at.
        /// </summary>
        int 	_step;
        /// <summary>
        /// Snapshot of phase, step and expected screen or dialog; UpdateScreenError rolls the
        /// tutorial back to it, and ReleaseLastScreen clears it.
        /// </summary>
        int 	_last_phase;
        int 	_last_nextphase;
        int 	_last_step;
        SCREEN_ID 	_last_screen;
        DIALOG_ID 	_last_dialog;

        /// <summary>
        /// The one button name the current step accepts. Empty lets every press through,
        /// "BUTTON_NG" blocks every press, and "MENU_XX" or "BUTTON_FRIEND_XX" accept any name with
        /// that prefix and are replaced by the name actually pressed.
        /// </summary>
        private string 	_button;
        /// <summary>
        /// True while _navigate slides out in ReleaseNavigate; CheckButton rejects every press
        /// during that time.
        /// </summary>
        private bool 	_move_flag;
        /// <summary>
        /// Frame counter for the cursor blink; CheckButton sets it back to 0 on each press, so the
        /// blink restarts from hidden.
        /// </summary>
        private int 	_counter;
        /// <summary>
        /// Keeps the trace-arrow tween chain going. NextTutorial clears it, so the next
        /// tween-finished callback stops instead of scheduling another move.
        /// </summary>
        private bool _traceArrowFalg        = false;

        /// <summary>
        /// Given through SetMazeBuilder; the dungeon phases call it without a null check, so it
        /// must be set before PHASE_DUNGEON_02 runs.
        /// </summary>
        DD.MazeBuilder _mazeBuilder;
        System.Action<string>   _listener;

        /// <summary>
        /// Screen or dialog name whose arrival advances the main tutorial through UpdateScreen.
        /// SetNextScreen and SetNextDialog keep only one of the two armed at a time, and a match
        /// clears it.
        /// </summary>
        SCREEN_ID               	_screen;
        string                  	_dialog;
        /// <summary>
        /// Filled every frame by Update while _unlockjob is a job id; Update watches for it to
        /// become null once _unlockjob is 0.
        /// </summary>
        GameObject              	_jobmap;

        /// <summary>
        /// When true, CheckButton refuses Button_Ok on the training, battle and arbeit result
        /// dialogs, even when _button is empty.
        /// </summary>
        bool                      	_lockresultbutton;
        /// <summary>
        /// Battle flags set by the dungeon steps and read by other code through
        /// CheckTutorialBattleKeep, CheckTutorialBattleNotAttack and CheckTutorialBoostMode.
        /// </summary>
        bool                        _tutorialBattleKeep;
        bool                        _tutorialBattleNotAttack;
        bool                        _tutorialeventboostmode;
        /// <summary>
        /// Button whose world position SetGlobalArrowPosition copies; set from outside through
        /// SetTargetButton.
        /// </summary>
        GameObject                  _targetbutton;

        /// <summary>
        /// Phase that PlayTutorialMessage restores when it is called during
        /// PHASE_STRESS_BURST_ADV_2ND.
        /// </summary>
        int                         laststressburstphase;

        public bool                 _powerstonetutorial = false;

        /// <summary>
        /// Spot tutorial ids. They select the case in UpdateSpotTutorial and are the keys for
        /// LocalStore.SetSpotTutorial and CheckSpotTutorial. SPOT_NONE in _spot means no spot
        /// tutorial is running.
        /// </summary>
        public const int SPOT_NONE  = 0;
        const int SPOT_FRIEND       = 1;
        const int SPOT_ENHANCE      = 2;
        const int SPOT_MATERIAL     = 3;
        const int SPOT_RUNE         = 4;
        const int SPOT_BUILDING     = 5;
        const int SPOT_ARENA        = 6;
        const int SPOT_ORDER        = 7;
        const int SPOT_OPENFORMATION = 8;
        const int SPOT_PORTAL       = 9;
        /// <summary>
        /// The stored mugen progress is compared with 0, 1 and 2 in CheckSpotTutorial, while the
        /// spot steps also store 4, 5 and SPOT_MUGEN_1 (10); only those three compared values start
        /// a spot there.
        /// </summary>
        public const int SPOT_MUGEN_1 = 10;
        public const int SPOT_MUGEN_2 = 11;
        public const int SPOT_MUGEN_3 = 12;
        public const int SPOT_MUGEN_4 = 13;
        public const int SPOT_MUGEN_5 = 14;
        /// <summary>
        /// Item types passed to GetItemDataList by CheckRune; owning any item of these types makes
        /// the rune spot eligible.
        /// </summary>
        public int[] RUNES_TYPE     = { 5,6,7,8 };
        /// <summary>
        /// Building type whose data decides the building spot tutorial; the building steps also
        /// target the map button "Button_Map_8".
        /// </summary>
        public const int SPOTBUILDING_TYPE          = 8;
        const int SPOTBUILDING_ORDER                = 8;
        /// <summary>
        /// Static item type that CheckMaterial counts as a material.
        /// </summary>
        int   MATERIAL_TYPE                         = 60;
        /// <summary>
        /// Quest whose clear, checked on the quest-select and map screens, makes the open-formation
        /// spot eligible.
        /// </summary>
        int   OPENFORMATION_QUESTID                 = 1115;
        /// <summary>
        /// Spot state mirroring _phase/_step. _spotdialog and _spotclosedialog are matched as
        /// substrings of the opened or closed dialog's name. _spotscreen is matched exactly. Each
        /// match advances _spotstep once and clears the target.
        /// </summary>
        int                         _spot           = 0;
        int                         _spotstep       = 0;
        string                      _spotdialog     = string.Empty;
        string                      _spotclosedialog = string.Empty;
        SCREEN_ID                   _spotscreen     = SCREEN_ID.SCREEN_NULL;
        /// <summary>
        /// Exposed through GetSpotDialogType and set just before each TUTORIAL_COMMON_DIALOG is
        /// opened, so it tells which text that dialog shows.
        /// </summary>
        int                         _spotdialogtype = 0;
        /// <summary>
        /// Player level the spot building needs, looked up once and cached; -1 means not yet found,
        /// and it is not reset afterwards.
        /// </summary>
        int                         _spotneedplv    = -1;
        /// <summary>
        /// Called at the end of every scenario dialog on both end paths. It is never cleared here,
        /// so once set it fires again after each later scenario until replaced.
        /// </summary>
        System.Action<string>       _OnEndScenarioCallBack;

        /// <summary>
        /// Start replaces this with -1, so the field value matters only before Start runs.
        /// </summary>
        int                         _phase          = ENDOFTUTORIAL;
        /// <summary>
        /// -1 means no job-unlock watch. A job id makes Update search for the job tree each frame,
        /// and 0 waits for that object to disappear.
        /// </summary>
        int                         _unlockjob      = -1;

        /// <summary>
        /// Local arrow positions for individual tutorial targets, in the 640x960 layout;
        /// SetArrowPosition uses them without the height correction.
        /// </summary>
        Vector2 POS_CHANGE_MAP                  = new Vector2(-240f, 315f);
        Vector2 POS_MAP_GACHA                   = new Vector2(-152f, 183f);
        Vector2 POS_GACHALIST                   = new Vector2(0f,  120f);
        Vector2 POS_GACHA                       = new Vector2(0f, -40f);
        Vector2 POS_GACHA_RESULT                = new Vector2(0f,-320f);

        Vector2 POS_DORMITORY                   = new Vector2(-160f, -420f);
        Vector2 POS_ORGANIZATION                = new Vector2(120f, 170f);
        Vector2 POS_RECOMMEND                   = new Vector2(189f, 157f);
        Vector2 POS_ATKSPECIALIZED              = new Vector2(-149f, -30f);

        Vector2 POS_DUNGEON                     = new Vector2(92f, 289f);

        /// <summary>
        /// Puts the controller in the idle phase -1: no step table matches it, CheckButton passes
        /// presses while _button is empty, and CheckSpotTutorial does nothing until the phase
        /// becomes ENDOFTUTORIAL.
        /// </summary>
        void Start()
        {
            _phase				 = -1;
            _step				 = 0;
            _button   			 = string.Empty;
            _arrow.SetActive(false);
            _arrowTrace.SetActive(false);
            _navigate.SetActive(false);
        }

        /// <summary>
        /// Toggles between idle and finished: -1 becomes 9999, and any other phase becomes -1 (for
        /// example 1700 becomes -1, and so does 9999).
        /// </summary>
        public void LocalMode()
        {
            if( _phase == -1 ) { 
                _phase = ENDOFTUTORIAL;
            }else{
                _phase = -1;
            }
            
        }

        /// <summary>
        /// Disarms every pending wait target and the spot selection and ends the flash fade-out.
        /// _phase, _step, _spotstep and _spotclosedialog stay as they were.
        /// </summary>
        public void ResetPhase()
        {
            _button       = string.Empty;
            _screen       = SCREEN_ID.SCREEN_NULL;
            _dialog       = string.Empty;
            _spot         = SPOT_NONE;
            _spotdialog   = string.Empty;
            _spotscreen   = SCREEN_ID.SCREEN_NULL;
            RootController.root.effectController.OnFinishFadeOutFlashScreen();
        }

        public int GetPhase() { return _phase; }
        public int GetStep() { return _step; }
        /// <summary>
        /// Returns the end-phase constant whatever _phase holds; GetPhase gives the live value.
        /// </summary>
        public int GetTutorialPhase() { return ENDOFTUTORIAL; }

        /// <summary>
        /// Phase stored on the player record; 0 when no player data is loaded yet.
        /// </summary>
        public int GetServerTutorialPhase()
        {
            if( DATAPOOL.root.pc == null ) { return 0; }
            return DATAPOOL.root.pc.tutorial;
        }

        /// <summary>
        /// Reports false regardless of state.
        /// </summary>
        public bool CheckTutorial() 
        {
            return false; 
        }

        /// <summary>
        /// Usual way the main tutorial advances. It stops any trace-arrow loop, moves to the next
        /// step and runs it. The result argument is ignored, so it can serve directly as a string
        /// callback. A phase's last step must change phase (SetPhase resets _step) or wait, because
        /// one more call would index past the step table.
        /// </summary>
        public void NextTutorial(string result = "")
        {
            _traceArrowFalg = false;
            _arrowTrace.SetActive(false);
            _step++;
            UpdateTutorial();
        }

        /// <summary>
        /// Only selects the phase and rewinds to step 0; nothing runs until UpdateTutorial is
        /// called, either directly or through OnSaveTutorialStep once the server accepts the save.
        /// </summary>
        public void SetPhase(int phase)
        {
            _phase = phase;
            _step  = 0;
            Debug.Log("phase:" + phase);
            if ( _phase == ENDOFTUTORIAL ) { return; }
        }

        /// <summary>
        /// Stores the current phase and step and the requested next phase in the _last_ fields;
        /// _phase and _step themselves are left unchanged.
        /// </summary>
        public void UpdatePhase(int nextphase, System.Action<string> listener = null)
        {
            if( listener == null ) { listener = OnUpdatePhase; }
            _last_phase     = _phase;
            _last_nextphase = nextphase;
            _last_step      = _step;
        }

        /// <summary>
        /// Advances only on "rc_normal"; any other result is logged and the tutorial stays on its
        /// current step.
        /// </summary>
        void OnUpdatePhase(string result)
        {
            if( result != "rc_normal" ) {
                Debug.Log("OnUpdatePhase error = " + result);
                return;
            }
            NextTutorial();
        }

        /// <summary>
        /// Re-runs the current step without incrementing, so that step's action (such as opening a
        /// screen) happens again.
        /// </summary>
        void OnUpdatePhaseError(string buttonname)
        {
            UpdateTutorial();
        }

        public void SetListener(System.Action<string> listener) { _listener = listener; }
        void            CallListener(string result = "")        { if(_listener!=null) { _listener(result); } }

        /// <summary>
        /// Runs step _step of the current phase. The first switch sets the main-menu tutorial mode
        /// for the phase; the second builds that phase's step table. Phases without a case leave
        /// callbacks null and nothing runs.
        /// </summary>
        public void UpdateTutorial()
        {
            if( _phase == ENDOFTUTORIAL ) { return; }
            Debug.Log("UpdateTutorial( phase:" + _phase + " step:" + _step + " )");

            // Passes a per-phase value to UpdateTutorialMainMenu before the step runs: 0 for town,
            // gacha entry, event and mission phases, 4 for the gacha phases, 1 for party editing.
            // Other phases leave the menu as it was.
            switch(_phase) {
                case PHASE_TOWN:
                case PHASE_GACHA_00:
                case PHASE_EVENT_00:
                case PHASE_MISSION_00:
                case PHASE_MISSION_01:
                case PHASE_MISSION_02:
                    RootController.root.mainStatus.UpdateTutorialMainMenu(0);
                    break;
                case PHASE_GACHA_01:
                case PHASE_GACHA_02:
                    RootController.root.mainStatus.UpdateTutorialMainMenu(4);
                    break;
                case PHASE_EDIT_PARTY_00:
                case PHASE_EDIT_PARTY_01:
                    RootController.root.mainStatus.UpdateTutorialMainMenu(1);
                    break;
            }

            // Each entry is one step, and the string argument is ignored. A step whose action ends
            // by calling NextTutorial, or GetTutorialScenarioData (which advances on load), flows
            // straight into the next entry. Other steps wait for an event.
            System.Action<string>[] callbacks = null;
            switch(_phase) {
                // Step 0 opens the prologue screen; step 1 runs on the next NextTutorial and hands
                // over to character selection.
                case PHASE_PROLOGUE_00: {
                    callbacks = new System.Action<string>[] {
                            _ => {
                                DD.DataTop.root.ResetHelpWorldNumber();
                                RootController.root.screenController.SetScreen(SCREEN_ID.PROLOGUE_SCREEN);
                              },
                            _ => {
                                SetPhase(PHASE_SELECT_CHARACTER);
                                UpdateTutorial();
                              }
                            };
                    }
                    break;
                // The empty second step means this phase does not move on by itself; the next
                // advance must come from outside code.
                case PHASE_SELECT_CHARACTER: {
                    callbacks = new System.Action<string>[] {
                            _ => {
                                RootController.root.screenController.SetScreen(SCREEN_ID.CHARACTER_SELECT_SCREEN);
                              },
                            _ => { }
                            };
                    }
                    break;
                case PHASE_DUNGEON_00: {
                    callbacks = new System.Action<string>[0];
                    }
                    break;
                // Step 0 is empty and waits for an outside advance. Step 1 saves a checkpoint and
                // loads a scenario, which advances at once to step 2. The scenario's end then runs
                // step 3. If the scenario asset fails to load, the flow stays on step 1.
                case PHASE_DUNGEON_01: {
                    callbacks = new System.Action<string>[] {
                            _ => { },
                            _ => {
                                RootController.root.networkController.SaveTutorialStep(PHASE_DUNGEON_01);
                                GetTutorialScenarioData(200042);
                              },
                            _ => {
                                PlayScenario();
                              },
                            _ => {
                                SetPhase(PHASE_DUNGEON_02);
                                UpdateTutorial();
                              }
                            };
                    }
                    break;
                // Scripted first dungeon. Scenario steps alternate with SetInAction(true/false) on
                // the maze builder, and SetWait steps resume through OnWaitFinish after the given
                // seconds. Checkpoints PHASE_DUNGEON_02_01 and 02_02 are saved on the way.
                case PHASE_DUNGEON_02: {
                    callbacks = new System.Action<string>[] {
                            _ => {
                                RootController.root.networkController.SaveTutorialStep(PHASE_DUNGEON_02);
                                DataDungeon.root.tutorialMoveForward = true;
                              },
                            _ => {
                                _mazeBuilder.SetTutorialNoHitCheck(true);
                              },
                            _ => {
                                // Sets the download step and reinitializes directly rather than
                                // through DoDownloadAssetBundle, so the reinit happens even when
                                // the step is already 2.
                                DD.DataTop.root.downloadstep = 2;
                                VGDownloader.DownloadManager.InitDictionaries();
                                _mazeBuilder.SetInAction(true, false);
                                GetTutorialScenarioData(200051);
                              },
                            _ => {
                                PlayScenario();
                              },
                            _ => {
                                _mazeBuilder.SetTutorialNoHitCheck(false);
                                _tutorialBattleNotAttack = true;
                                SetWait(3f);
                              },
                            _ => {
                                GetTutorialScenarioData(200052);
                              },
                            _ => {
                                PlayScenario();
                              },
                            _ => {
                                RootController.root.networkController.SaveTutorialStep(PHASE_DUNGEON_02_01);
                                _mazeBuilder.SetInAction(false, false);
                                _tutorialBattleNotAttack = false;
                                _tutorialBattleKeep      = true;
                                // Ten points in two rows (y -170 and -334) at x from -256 to 256
                                // in steps of 128: out along the top row and back along the
                                // bottom. On a 640x1136 screen GetBottomPositionToVector moves
                                // each down by 88, so -170 becomes -258.
                                List<Vector2> posList = new List<Vector2>();
                                posList.Add(GetBottomPositionToVector(-256f, -170f));
                                posList.Add(GetBottomPositionToVector(-128f, -170f));
                                posList.Add(GetBottomPositionToVector(   0f, -170f));
                                posList.Add(GetBottomPositionToVector( 128f, -170f));
                                posList.Add(GetBottomPositionToVector( 256f, -170f));
                                posList.Add(GetBottomPositionToVector( 256f, -334f));
                                posList.Add(GetBottomPositionToVector( 128f, -334f));
                                posList.Add(GetBottomPositionToVector(   0f, -334f));
                                posList.Add(GetBottomPositionToVector(-128f, -334f));
                                posList.Add(GetBottomPositionToVector(-256f, -334f));
                                SetArrowTrace(posList, 0.5f);
                              },
                            _ => {
                                _mazeBuilder.SetInAction(true, false);
                                GetTutorialScenarioData(200061);
                              },
                            _ => {
                                PlayScenario();
                              },
                            _ => {
                                RootController.root.networkController.SaveTutorialStep(PHASE_DUNGEON_02_02);
                                _tutorialBattleKeep = false;
                                _mazeBuilder.SetInAction(false, false);
                                // Seven copies of one point, so the trace arrow stays in place and
                                // only pulses in size. One cycle takes 0.01 s plus six 0.5 s moves
                                // plus the 0.5 s hold in TraceWait, about 3.5 s.
                                List<Vector2> posList = new List<Vector2>();
                                posList.Add(GetBottomPositionToVector(-256f, -170f));
                                posList.Add(GetBottomPositionToVector(-256f, -170f));
                                posList.Add(GetBottomPositionToVector(-256f, -170f));
                                posList.Add(GetBottomPositionToVector(-256f, -170f));
                                posList.Add(GetBottomPositionToVector(-256f, -170f));
                                posList.Add(GetBottomPositionToVector(-256f, -170f));
                                posList.Add(GetBottomPositionToVector(-256f, -170f));
                                SetArrowTrace(posList, 0.5f);
                              },
                            _ => {
                                _mazeBuilder.SetInAction(true, false);
                                GetTutorialScenarioData(200071);
                              },
                            _ => {
                                PlayScenario();
                              },
                            _ => {
                                SetWait(1f);
                              },
                            _ => {
                                GetTutorialScenarioData(200072);
                              },
                            _ => {
                                PlayScenario();
                              },
                            _ => {
                                _mazeBuilder.SetInAction(false, false);
                                SetPhase(PHASE_DUNGEON_03);
                                UpdateTutorial();
                              }
                            };
                    }
                    break;
                // Gyroscope choice followed by the scripted battle. SetTutorialDungenFinish can
                // jump this phase to step 18, the step that saves PHASE_DUNGEON_99.
                case PHASE_DUNGEON_03: {
                    callbacks = new System.Action<string>[] {
                            _ => {
                                RootController.root.networkController.SaveTutorialStep(PHASE_DUNGEON_03);
                                _mazeBuilder.SetInAction(false, false);
                              },
                            _ => {
                                _mazeBuilder.SetInAction(true, false);
                                // With a gyroscope, the dialog chain OnCloseGyroscope, then
                                // OnSelectGyroscope, advances to step 2. Without one, NextTutorial
                                // skips straight to step 2.
                                if( SystemInfo.supportsGyroscope ) {
                                    RootController.root.networkController.SaveTutorialStep(PHASE_DUNGEON_04);
                                    RootController.root.dialogController.SetDialog(DIALOG_ID.TUTORIAL_GYRO_DIALOG, OnCloseGyroscope);
                                    _button = string.Empty;
                                }else{
                                    NextTutorial();
                                }
                              },
                            _ => {
                                Debug.Log("Finish Gyro Tutorial");
                                _mazeBuilder.SetInAction(false, false);
                              },
                            _ => {
                                _mazeBuilder.SetInAction(true, false);
                                GetTutorialScenarioData(200101);
                              },
                            _ => {
                                PlayScenario();
                                _tutorialBattleKeep     = true;
                                _tutorialeventboostmode = true;
                              },
                            _ => {
                                _mazeBuilder.SetInAction(false, false);
                              },
                            _ => {
                                _mazeBuilder.SetInAction(true, false);
                                _tutorialBattleNotAttack = true;
                                SetWait(1f);
                              },
                            _ => {
                                RootController.root.networkController.SaveTutorialStep(PHASE_DUNGEON_05);
                                _tutorialBattleNotAttack = false;
                                GetTutorialScenarioData(200121);
                              },
                            _ => {
                                PlayScenario();
                              },
                            _ => {
                                _mazeBuilder.SetInAction(false, false);
                              },
                            _ => {
                                _tutorialBattleNotAttack = true;
                                SetWait(1f);
                              },
                            _ => {
                                _mazeBuilder.SetInAction(true, false);
                                GetTutorialScenarioData(200141);
                              },
                            _ => {
                                PlayScenario();
                              },
                            _ => {
                                SetArrowBottomPosition(0f, -70f, false, true);
                                SetWait(1f);
                              },
                            _ => {
                                ReleaseArrow();
                                GetTutorialScenarioData(200142);
                              },
                            _ => {
                                PlayScenario();
                              },
                            _ => {
                                RootController.root.networkController.SaveTutorialStep(PHASE_DUNGEON_06);
                                SetArrowBottomPosition(0f, -70f, false, true);
                                _tutorialBattleKeep      = false;
                                _tutorialBattleNotAttack = false;
                                _mazeBuilder.SetInAction(false, false);
                                RootController.root.effectController.SetTutorialBerserkEffect();
                              },
                            _ => {
                                _tutorialeventboostmode = false;
                              },
                            _ => {
                                // OnWaitFinish ignores its argument, so the save's reply advances
                                // to the next step whatever the result.
                                RootController.root.networkController.SaveTutorialStep(PHASE_DUNGEON_99, OnWaitFinish, true);
                              },
                            _ => {
                                // Enters PHASE_DUNGEON_99, whose only step is empty, and opens the
                                // download screen; the tutorial stays there until outside code
                                // moves it on.
                                LocalStore.downloadstep = 2;
                                SetPhase(PHASE_DUNGEON_99);
                                RootController.root.screenController.SetScreen(SCREEN_ID.DOWNLOAD_SCREEN);
                              }
                            };
                    }
                    break;
                case PHASE_DUNGEON_99: {
                    callbacks = new System.Action<string>[] {
                            _ => { }
                            };
                    }
                    break;
                // Step 0 locks map scrolling and opens the map but arms no screen, so step 1 needs
                // an outside advance. Step 3 waits for Button_MapToggle.
                case PHASE_TOWN: {
                    callbacks = new System.Action<string>[] {
                            _ => {
                                RootController.root.networkController.SaveTutorialStep(PHASE_TOWN);
                                dd_DataCommon.root._lockmapscroll = true;
                                RootController.root.screenController.SetScreen(SCREEN_ID.MAP_SCREEN);
                              },
                            _ => {
                                DoDownloadAssetBundle(0);
                                GetTutorialScenarioData(200161);
                              },
                            _ => {
                                PlayScenario();
                              },
                            _ => {
                                // Points at the button given through SetTargetButton; if none was
                                // given the arrow is not shown, but _button is still armed.
                                SetGlobalArrowPosition(0f);
                                _button = "Button_MapToggle";
                              },
                            _ => {
                                ReleaseArrow();
                                SetArrowPosition(POS_MAP_GACHA.x, POS_MAP_GACHA.y, 0f);
                                // CheckButton blocks outright only for the exact string
                                // "BUTTON_NG". "Button_NG" instead rejects every press whose name
                                // differs, and the 2 s timer moves on.
                                _button = "Button_NG";
                                SetWait(2f);
                              },
                            _ => {
                                SetPhase(PHASE_GACHA_00);
                                UpdateTutorial();
                              }
                            };
                    }
                    break;
                // Step 2 arms both a button and a screen. Pressing Button_Map_19 runs step 3,
                // which enters PHASE_GACHA_01 at its empty step 0. The still-armed GACHA_SCREEN
                // arrival then advances that phase to step 1.
                case PHASE_GACHA_00: {
                    callbacks = new System.Action<string>[] {
                            _ => {
                                RootController.root.networkController.SaveTutorialStep(PHASE_GACHA_00);
                                ReleaseArrow();
                                GetTutorialScenarioData(200171);
                              },
                            _ => {
                                _button = string.Empty;
                                PlayScenario();
                              },
                            _ => {
                                SetArrowPosition(POS_MAP_GACHA.x, POS_MAP_GACHA.y, 0f);
                                SetNextScreen(SCREEN_ID.GACHA_SCREEN);
                                _button = "Button_Map_19";
                              },
                            _ => {
                                SetPhase(PHASE_GACHA_01);
                                UpdateTutorial();
                              }
                            };
                    }
                    break;
                case PHASE_GACHA_01: {
                    callbacks = new System.Action<string>[] {
                            _ => { },
                            _ => {
                                RootController.root.networkController.SaveTutorialStep(PHASE_GACHA_01);
                                GetTutorialScenarioData(200181);
                              },
                            _ => {
                                PlayScenario();
                              },
                            _ => {
                                // The flipped y scale turns the arrow upside down; the y offset
                                // follows the top-anchored height correction.
                                SetArrowTopPosition(0f, -245f, false, true);
                                // The gacha screen's only entry in this phase (GachaScreen names its entries item_NN).
                                _button = "item_00";
                              },
                            _ => {
                                SetPhase(PHASE_GACHA_02);
                                UpdateTutorial();
                              }
                            };
                    }
                    break;
                // Step 3 arms and opens the gacha screen, so its arrival through UpdateScreen runs
                // step 4. Step 4 switches phase but lets the server save's reply run the new
                // phase's step 0 through OnSaveTutorialStep, so a failed save runs no step.
                case PHASE_GACHA_02: {
                    callbacks = new System.Action<string>[] {
                            _ => { },
                            _ => {
                                RootController.root.networkController.SaveTutorialStep(PHASE_GACHA_02);
                                GetTutorialScenarioData(200191);
                              },
                            _ => {
                                PlayScenario();
                              },
                            _ => {
                                SetNextScreen(SCREEN_ID.GACHA_SCREEN);
                                RootController.root.screenController.SetScreen(SCREEN_ID.GACHA_SCREEN);
                              },
                            _ => {
                                SetPhase(PHASE_EDIT_PARTY_00);
                                RootController.root.networkController.SaveTutorialStep(PHASE_EDIT_PARTY_00, OnSaveTutorialStep, true);
                              }
                            };
                    }
                    break;
                // Step 0 blocks all presses. If the download screen is still showing, it opens the
                // map and waits for that arrival; otherwise it advances at once. Step 1 waits for
                // MainMenuButton_01, step 2 for the town-top arrival, step 3 for
                // Button_Organization, step 4 for the formation screen.
                case PHASE_EDIT_PARTY_00: {
                    callbacks = new System.Action<string>[] {
                            _ => {
                                _button = "BUTTON_NG";
                                if( RootController.root.screenController.GetCurrentScreen() == SCREEN_ID.DOWNLOAD_SCREEN ) {
                                    SetNextScreen(SCREEN_ID.MAP_SCREEN);
                                    RootController.root.screenController.SetScreen(SCREEN_ID.MAP_SCREEN);
                                    return;
                                }
                                NextTutorial();
                              },
                            _ => {
                                DoDownloadAssetBundle(0);
                                SetArrowBottomPosition(POS_DORMITORY.x, POS_DORMITORY.y, false, true);
                                SetNextScreen(SCREEN_ID.TOWN_TOP_SCREEN);
                                _button = "MainMenuButton_01";
                              },
                            _ => { },
                            _ => {
                                SetArrowTopPosition(POS_ORGANIZATION.x, POS_ORGANIZATION.y, false, false);
                                SetNextScreen(SCREEN_ID.CHARACTER_FORMATAION_SCREEN);
                                _button = "Button_Organization";
                              },
                            _ => { },
                            _ => {
                                SetPhase(PHASE_EDIT_PARTY_01);
                                UpdateTutorial();
                              }
                            };
                    }
                    break;
                // Steps 4 and 8 block presses and only set "BUTTON_NG", so the advance past them
                // has to come from outside code. Step 9 saves PHASE_EVENT_00 early, and step 11
                // saves it again with OnSaveTutorialStep to start the next phase.
                case PHASE_EDIT_PARTY_01: {
                    callbacks = new System.Action<string>[] {
                            _ => { },
                            _ => {
                                GetTutorialScenarioData(200192);
                              },
                            _ => {
                                PlayScenario();
                              },
                            _ => {
                                SetArrowPosition(POS_RECOMMEND.x, POS_RECOMMEND.y, 0f);
                                _button = "Button_Recommend";
                              },
                            _ => {
                                _button = "BUTTON_NG";
                              },
                            _ => {
                                GetTutorialScenarioData(200193);
                              },
                            _ => {
                                PlayScenario();
                              },
                            _ => {
                                SetArrowPosition(POS_ATKSPECIALIZED.x, POS_ATKSPECIALIZED.y, 0f);
                                _button = "Button_Atk";
                              },
                            _ => {
                                _button = "BUTTON_NG";
                              },
                            _ => {
                                RootController.root.networkController.SaveTutorialStep(PHASE_EVENT_00);
                                _button = string.Empty;
                                GetTutorialScenarioData(200194);
                              },
                            _ => {
                                PlayScenario();
                              },
                            _ => {
                                SetPhase(PHASE_EVENT_00);
                                RootController.root.networkController.SaveTutorialStep(PHASE_EVENT_00, OnSaveTutorialStep, true);
                              }
                            };
                    }
                    break;
                case PHASE_EVENT_00: {
                    callbacks = new System.Action<string>[] {
                            _ => {
                                dd_DataCommon.root._lockmapscroll = true;
                                SetNextScreen(SCREEN_ID.MAP_SCREEN);
                                RootController.root.screenController.SetScreen(SCREEN_ID.MAP_SCREEN);
                              },
                            _ => {
                                DoDownloadAssetBundle(0);
                                GetTutorialScenarioData(200201);
                              },
                            _ => {
                                PlayScenario();
                              },
                            _ => {
                                SetPhase(PHASE_EVENT_01);
                                UpdateTutorial();
                              }
                            };
                    }
                    break;
                // Presses are blocked for the 2 s the arrow points at the dungeon, then the arrow
                // is hidden before the scenario.
                case PHASE_EVENT_01: {
                    callbacks = new System.Action<string>[] {
                            _ => {
                                SetArrowPosition(POS_DUNGEON.x, POS_DUNGEON.y, 0f);
                                _button = "BUTTON_NG";
                                SetWait(2f);
                              },
                            _ => {
                                _button = string.Empty;
                                ReleaseArrow();
                                GetTutorialScenarioData(200202);
                              },
                            _ => {
                                PlayScenario();
                              },
                            _ => {
                                SetPhase(PHASE_NAME_ENTRY);
                                RootController.root.networkController.SaveTutorialStep(PHASE_NAME_ENTRY, OnSaveTutorialStep, true);
                              }
                            };
                    }
                    break;
                // Flash sequence: the fade-in callback runs step 1, which unlocks map scrolling
                // and opens name entry. The armed NAME_ENTRY_SCREEN arrival runs step 2, whose
                // fade-in-finish callback runs step 3 to start the fade-out. No step here changes
                // the phase.
                case PHASE_NAME_ENTRY: {
                    callbacks = new System.Action<string>[] {
                            _ => {
                                _button = "BUTTON_NG";
                                SetNextScreen(SCREEN_ID.NAME_ENTRY_SCREEN);
                                RootController.root.effectController.SetFlashScreen();
                                RootController.root.effectController.FadeInFlashScreen(() => NextTutorial());
                              },
                            _ => {
                                dd_DataCommon.root._lockmapscroll = false;
                                RootController.root.screenController.SetScreen(SCREEN_ID.NAME_ENTRY_SCREEN);
                              },
                            _ => {
                                RootController.root.effectController.OnFinishFadeInFlashScreen(() => NextTutorial());
                              },
                            _ => {
                                _button = string.Empty;
                                RootController.root.effectController.OnFinishFadeOutFlashScreen();
                              },
                            _ => { },
                            _ => { },
                            _ => { }
                            };
                    }
                    break;
                // Step 0 saves the login-bonus checkpoint and, like PHASE_EDIT_PARTY_00, returns
                // to the map first if the download screen is showing. Step 1 advances only through
                // OnCloseDialog, so with no mission data it waits indefinitely.
                case PHASE_MISSION_00: {
                    callbacks = new System.Action<string>[] {
                            _ => {
                                RootController.root.networkController.SaveTutorialStep(PHASE_LOGINBONUS);
                                if( RootController.root.screenController.GetCurrentScreen() == SCREEN_ID.DOWNLOAD_SCREEN ) {
                                    SetNextScreen(SCREEN_ID.MAP_SCREEN);
                                    RootController.root.screenController.SetScreen(SCREEN_ID.MAP_SCREEN);
                                    return;
                                }
                                NextTutorial();
                              },
                            _ => {
                                mission_t mission = dd_DataPool.root.GetMissionT(TUTORIAL_MISSION_ID);
                                if( mission != null ) {
                                    ReplaceTable[] table = new ReplaceTable[] { new ReplaceTable("$MISSION$", mission.data.name) };
                                    RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, OnCloseDialog, new DialogCommon.IdWithReplacer(CDIALOG_ID.MISSION_CLEARED_DIALOG, table));
                                }
                              },
                            _ => {
                                RootController.root.networkController.SaveTutorialStep(PHASE_MISSION_00);
                                SetArrowBottomPosition(-145f, -150f, false, false);
                                _button = "Button_NG";
                                SetWait(1f);
                              },
                            _ => {
                                ReleaseArrow();
                                GetTutorialScenarioData(200301);
                              },
                            _ => {
                                PlayScenario();
                              },
                            _ => {
                                SetArrowBottomPosition(-145f, -150f, false, false);
                                _button = "Button_Mission";
                              },
                            _ => {
                                _button = "Button_NG";
                              },
                            _ => {
                                SetWait(1f);
                              },
                            _ => {
                                RootController.root.networkController.SaveTutorialStep(PHASE_MISSION_01);
                                GetTutorialScenarioData(200302);
                              },
                            _ => {
                                PlayScenario();
                              },
                            _ => {
                                mission_t mission = dd_DataPool.root.GetMissionT(TUTORIAL_MISSION_ID);
                                // Concatenating with string.Empty turns the mission type number
                                // into the expected button name; a type of 3 gives "3".
                                _button = string.Empty + mission.type;
                                SetArrowTopPosition(214f, 94f, false, false);
                              },
                            _ => {
                                SetPhase(PHASE_MISSION_01);
                                UpdateTutorial();
                              }
                            };
                    }
                    break;
                case PHASE_MISSION_01: {
                    callbacks = new System.Action<string>[] {
                            _ => { },
                            _ => {
                                GetTutorialScenarioData(200303);
                              },
                            _ => {
                                PlayScenario();
                              },
                            _ => {
                                _button = "Button_NG";
                                SetArrowTopPosition(0f, 94f, false, false);
                                SetWait(2f);
                              },
                            _ => {
                                _button = string.Empty;
                                ReleaseArrow();
                                GetTutorialScenarioData(200304);
                              },
                            _ => {
                                PlayScenario();
                              },
                            _ => {
                                SetPhase(PHASE_MISSION_02);
                                RootController.root.networkController.SaveTutorialStep(PHASE_MISSION_02, OnSaveTutorialStep, true);
                              }
                            };
                    }
                    break;
                // The last step ends the main tutorial. After the save succeeds,
                // OnSaveTutorialStep calls UpdateTutorial, which returns at once because the phase
                // is now ENDOFTUTORIAL.
                case PHASE_MISSION_02: {
                    callbacks = new System.Action<string>[] {
                            _ => {
                                SetNextScreen(SCREEN_ID.MAP_SCREEN);
                                RootController.root.screenController.SetScreen(SCREEN_ID.MAP_SCREEN);
                              },
                            _ => {
                                GetTutorialScenarioData(200305);
                              },
                            _ => {
                                PlayScenario();
                              },
                            _ => {
                                RootController.root.adcontroller.AFTutorial();
                                RootController.root.mainStatus.UpdateTutorialMainMenu(-1);
                                SetPhase(ENDOFTUTORIAL);
                                RootController.root.networkController.SaveTutorialStep(ENDOFTUTORIAL, OnSaveTutorialStep, true);
                              }
                            };
                    }
                    break;
            }

            // Runs the selected step with an ignored argument; an index past the end of the table
            // throws.
            if( callbacks != null ) { callbacks[_step](string.Empty); }
        }

        /// <summary>
        /// Adds a new dd_Wait component on each call, so overlapping waits each call NextTutorial
        /// once when they finish.
        /// </summary>
        public void SetWait(float sec) {
            dd_Wait wait = gameObject.AddComponent<dd_Wait>();
            wait.SetWait(sec, OnWaitFinish);
        }
        /// <summary>
        /// Arms _button with the label first, then sends ButtonClicked to the button controller
        /// with an empty sender and the label. DontRequireReceiver means no error is raised if
        /// nothing handles the message.
        /// </summary>
        public void SendButtonMessage(string buttonlabel) {
            _button = buttonlabel;
            var result = new string[] { "", buttonlabel };
            RootController.root.goButtonController.SendMessage("ButtonClicked", result, SendMessageOptions.DontRequireReceiver);
        }
        /// <summary>
        /// Reinitializes the downloader dictionaries only when the download step actually changes;
        /// calling it again with the same step does nothing.
        /// </summary>
        void DoDownloadAssetBundle(int step) {
            if( DD.DataTop.root.downloadstep != step ) {
                DD.DataTop.root.downloadstep = step;
                VGDownloader.DownloadManager.InitDictionaries();
            }
        }

        /// <summary>
        /// Skips the rest of the scripted battle by jumping PHASE_DUNGEON_03 to step 18, where
        /// PHASE_DUNGEON_99 is saved. Outside that phase, or at step 18 or later, it does nothing,
        /// so it never rewinds.
        /// </summary>
        public void SetTutorialDungenFinish()
        {
            if( _phase != PHASE_DUNGEON_03 ) { return; }
            if( _step >= 18 ) { return; }
            _step = 18;
            UpdateTutorial();
        }

        /// <summary>
        /// On success, runs the current step, which after SetPhase is step 0 of the new phase. Any
        /// other result leaves the tutorial waiting.
        /// </summary>
        void OnSaveTutorialStep(string result)
        {
            if( result != "rc_normal" ) { 
                return;
            }
            UpdateTutorial();
        }

        /// <summary>
        /// Ignores which button closed the gyro dialog and always follows it with the confirmation
        /// dialog.
        /// </summary>
        void OnCloseGyroscope(GameObject go, string button) {
            RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, OnSelectGyroscope, CDIALOG_ID.GYROSCOPE_CONFIRM);
        }

        /// <summary>
        /// Button_Back leaves the confirmation open and waits. Button_Yes stores gyro turning;
        /// Button_No or any other label leaves the stored setting as it was. Every non-Back answer
        /// closes all dialogs and advances.
        /// </summary>
        void OnSelectGyroscope(GameObject go, string buttonlabel)
        {
            if( buttonlabel == "Button_Back" ) { return; }
            RootController.root.dialogController.PurgeDialogs();

            switch(buttonlabel) {
            case "Button_Yes":
                LocalStore.useGyroTurn = true;
                break;
            case "Button_No":
                break;
            }

            NextTutorial();
        }

        /// <summary>
        /// Timer and save callback alike: the argument is ignored and the step advances.
        /// </summary>
        public virtual void OnWaitFinish(string result)
        {
            NextTutorial();
        }

        /// <summary>
        /// Releases the dialog before advancing, so the next step starts with it gone.
        /// </summary>
        void OnCloseDialog(GameObject go, string param)
        {
            RootController.root.dialogController.ReleaseDialog(go);
            NextTutorial();
        }

        /// <summary>
        /// With both _last_screen and _last_dialog cleared, UpdateScreenError does nothing.
        /// </summary>
        void ReleaseLastScreen() {
            _last_phase    = -1;
            _last_step     = -1;
            _last_screen   = SCREEN_ID.SCREEN_NULL;
            _last_dialog   = DIALOG_ID.DIALOG_NULL;
        }

        void SetLastScreen(SCREEN_ID screen) {
            _last_phase    = _phase;
            _last_step     = _step;
            _last_screen   = screen;
            _last_dialog   = DIALOG_ID.DIALOG_NULL;
        }

        void SetLastDialog(DIALOG_ID dialog) {
            _last_phase    = _phase;
            _last_step     = _step;
            _last_screen   = SCREEN_ID.SCREEN_NULL;
            _last_dialog   = dialog;
        }

        /// <summary>
        /// Called when a screen or dialog appears. The screen check comes first and the dialog is
        /// compared by exact name. SCREEN_NULL or an empty name never matches. Clearing the target
        /// on a match keeps a repeated arrival from advancing twice.
        /// </summary>
        public void UpdateScreen(SCREEN_ID screen = SCREEN_ID.SCREEN_NULL,string dialog = "")
        {
            if( screen != SCREEN_ID.SCREEN_NULL && screen == _screen ) { 
                _screen  = SCREEN_ID.SCREEN_NULL;
                NextTutorial();
                return; 
            }
            if( dialog != string.Empty && dialog == _dialog )       { 
                _dialog  = string.Empty;
                NextTutorial();
                return;
            }
        }

        /// <summary>
        /// Restores the snapshot phase and sets the step one below it, then re-arms the screen or
        /// dialog, so the next matching arrival advances back onto the snapshot step. Snapshot step
        /// 3 gives _step 2, and the arrival brings it to 3.
        /// </summary>
        public void UpdateScreenError()
        {
            if( _last_screen != SCREEN_ID.SCREEN_NULL ) {
                _phase = _last_phase;
                _step  = _last_step - 1;
                SetNextScreen(_last_screen);
                return;
            }
            if( _last_dialog != DIALOG_ID.DIALOG_NULL ) {
                _phase = _last_phase;
                _step  = _last_step - 1;
                SetNextDialog(_last_dialog);
                return;
            }
        }

        void SetNextScreen(SCREEN_ID screen) { _screen = screen; _dialog = string.Empty; }
        /// <summary>
        /// The dialog target is the enum member's name, the same form that UpdateScreen compares
        /// against.
        /// </summary>
        void SetNextDialog(DIALOG_ID dialog) { _screen = SCREEN_ID.SCREEN_NULL; _dialog = dialog.ToString(); }

        public SCREEN_ID GetNextScreen()
        {
            return _screen;
        }

        void SetArrowBg()
        {

        }

        /// <summary>
        /// Uses the target's world position, unlike the other helpers, which set local position.
        /// The scale is reset to 1, so no flip remains from an earlier placement.
        /// </summary>
        void SetGlobalArrowPosition(float angle = 0f)
        {
            if( _targetbutton == null ) { return; }
            SetArrowBg();
            float posx = _targetbutton.transform.position.x;
            float posy = _targetbutton.transform.position.y;
            _arrow.transform.position = new Vector3(posx,posy,0f);
            _arrow.transform.localRotation = Quaternion.Euler(0f, 0f, angle);
            _arrow.transform.localScale    = new Vector3(1f,1f,1f);
            _arrow.SetActive(true);
        }

        /// <summary>
        /// Local coordinates are used as given, without the screen-height correction.
        /// </summary>
        void SetArrowPosition(float posx,float posy, float angle = 0f)
        {
            SetArrowBg();
            _arrow.transform.localPosition = new Vector3(posx,posy,0f);
            _arrow.transform.localRotation = Quaternion.Euler(0f, 0f, angle);
            _arrow.transform.localScale    = new Vector3(1f,1f,1f);
            _arrow.SetActive(true);
        }

        /// <summary>
        /// For targets anchored to the top edge, the arrow moves up by half of how much the layout
        /// height exceeds 960. On a 640x1136 screen that is +88, so (0, -245) lands at (0, -157).
        /// Negative scale flips the arrow.
        /// </summary>
        void SetArrowTopPosition(float posx, float posy,bool isflipx = false,bool isflipy = false)
        {
            SetArrowBg();
            float height = GetLocalHeight();
            float diff  = height - 960f;
            float poscorrect =  diff /2f;
            _arrow.transform.localPosition = new Vector3(posx,posy + poscorrect, 0f);
            float flipx = isflipx ? -1f : 1f;
            float flipy = isflipy ? -1f : 1f;
            _arrow.transform.localScale    = new Vector3(flipx,flipy,1f);
            _arrow.SetActive(true);
        }

        /// <summary>
        /// Mirror of SetArrowTopPosition for bottom-anchored targets: on a 640x1136 screen (0, -70)
        /// lands at (0, -158).
        /// </summary>
        void SetArrowBottomPosition(float posx, float posy,bool isflipx = false,bool isflipy = false)
        {
            SetArrowBg();
            float height = GetLocalHeight();
            float diff  = height - 960f;
            float poscorrect =  diff /2f;

            _arrow.transform.localPosition = new Vector3(posx,posy - poscorrect, 0f);
            float flipx = isflipx ? -1f : 1f;
            float flipy = isflipy ? -1f : 1f;
            _arrow.transform.localScale    = new Vector3(flipx,flipy,1f);
            _arrow.SetActive(true);
        }

        public void ReleaseArrow()
        {
            _arrow.SetActive(false);
        }

        public void ReleaseArrowTrace()
        {
            _arrowTrace.SetActive(false);
        }

        /// <summary>
        /// A zero-length position tween moves the trace arrow to the point at once.
        /// </summary>
        void SetArrow2Position(float posx, float posy, float angle = 0f)
        {
            TweenPosition.Begin(_arrowTrace, 0.0f, new Vector3(posx,posy,0f));
            _arrowTrace.transform.localRotation = Quaternion.Euler(0f, 0f, angle);

            _arrowTrace.SetActive(true);
        }

        /// <summary>
        /// Same correction as SetArrowTopPosition, returned as a point for SetArrowTrace paths.
        /// </summary>
        Vector2 GetTopPositionToVector(float posx, float posy)
        {
            float height = GetLocalHeight();
            float diff  = height - 960f;
            float poscorrect =  diff /2f;
            return new Vector2(posx,posy + poscorrect);
        }

        Vector2 GetBottomPositionToVector(float posx, float posy)
        {
            float height = GetLocalHeight();
            float diff  = height - 960f;
            float poscorrect =  diff /2f;
            return new Vector2(posx,posy - poscorrect);
        }

        /// <summary>
        /// posList needs at least one point, because TraceLoop reads the first one immediately.
        /// </summary>
        void SetArrowTrace( List<Vector2> posList,float time = 0.5f)
        {
            _traceArrowFalg = true;
            _arrowTrace.SetActive(true);
            TraceLoop(posList, time);
        }

        /// <summary>
        /// Moves the trace arrow point by point, each move chained from the previous tween's
        /// finished callback rather than by recursion on the stack. Count 0 jumps in 0.01 s and
        /// shrinks the arrow to 0.8; later points take time1 each with ease-out. For ten points at
        /// 0.5 s one pass is 0.01 + 9 x 0.5 = 4.51 s.
        /// </summary>
        void TraceLoop(List<Vector2> posList,float time1,int count = 0)
        {
            if(count == 0 ) {
                TweenScale.Begin(_arrowTrace, 0.3f, new Vector3(0.8f, 0.8f, 0.8f)); 
            }
            Vector3 pos = new Vector3(posList[count].x, posList[count].y, 0f);
            float use_time = (count == 0 ) ? 0.01f : time1;
            TweenPosition tp = TweenPosition.Begin(_arrowTrace, use_time, pos);
            tp.method = UITweener.Method.EaseOut;
            VGEventDelegate.Set(tp.onFinished, delegate ()
                {
                    // Checked before each next move, so clearing _traceArrowFalg stops the chain
                    // after the tween in flight.
                    if(_traceArrowFalg ) {
                        count++;
                        if (count == posList.Count) {
                            TraceWait(posList,time1);
                        } else {
                            TraceLoop(posList, time1, count);
                        }
                    }
                }, true);
        }

        /// <summary>
        /// Holds at the last point by tweening 0.5 s to where the arrow already is, restores full
        /// scale, then restarts the path from the first point.
        /// </summary>
        void TraceWait(List<Vector2> posList, float time1)
        {
            int count = posList.Count - 1;
            Vector3 pos = new Vector3(posList[count].x, posList[count].y, 0f);
            float wait_time = 0.5f;
            TweenPosition tp = TweenPosition.Begin(_arrowTrace, wait_time, pos);
            tp.method = UITweener.Method.EaseOut;
            VGEventDelegate.Set(tp.onFinished, delegate ()
            {
                if (_traceArrowFalg) {
                    TraceLoop(posList, time1, 0); 
                }
            }, true);
            TweenScale.Begin(_arrowTrace, 0.3f, Vector3.one); 
        }

        /// <summary>
        /// Only hides the arrow; _traceArrowFalg stays set until NextTutorial clears it.
        /// </summary>
        public void InactiveArrowTrace()
        {
            _arrowTrace.SetActive(false);
        }

        void SetNavigationMessage(float posy, string[] message,bool usebutton = false,bool keep = false)
        {

        }

        /// <summary>
        /// With move, the panel slides to x -640 over 0.3 s and hides when the tween finishes;
        /// _move_flag blocks presses meanwhile. Without move it hides at once.
        /// </summary>
        void ReleaseNavigate( bool move = false )
        {
            _move_flag = false;
            if( move) {
                _move_flag = true;
                TweenPosition tp = TweenPosition.Begin(_navigate, 0.3f, new Vector3(-640f,_navigate.transform.localPosition.y,0f));
                tp.method = UITweener.Method.EaseOut;
                VGEventDelegate.Set(tp.onFinished, delegate() {
                    _navigate.SetActive(false);
                    _move_flag = false;
                }, true);
                return;
            }else {
                _navigate.SetActive(false);
            }
        }

        /// <summary>
        /// Loads Resources text "Tutorial/eng/scenario_&lt;id&gt;", parses it as JSON with MiniJSON
        /// and returns the character id list from ScenarioParser; returns null when the asset is
        /// missing.
        /// </summary>
        public int[] GetScenarioCharacterList(int scenarioId)
        {
            string path = "Tutorial/eng/scenario_" + scenarioId;
            TextAsset scenario_data = Resources.Load(path) as TextAsset;
            if(scenario_data == null || scenario_data.text == null ) { return null; }
            Dictionary<string,System.Object> data = Json.Deserialize(scenario_data.text) as Dictionary<string, System.Object>;
            ScenarioParser parser = new ScenarioParser(data);
            return parser.GetCharaIdList();
        }

        /// <summary>
        /// Places the scenario text where the scenario player dialog reads it, then advances
        /// whichever machine is running: the spot machine when _spot is set, otherwise the main
        /// one. A missing asset returns without advancing, leaving the flow on the current step.
        /// </summary>
        void GetTutorialScenarioData(int scenarioId)
        {
            string path = "Tutorial/eng/scenario_" + scenarioId;
            TextAsset scenario_data = Resources.Load(path) as TextAsset;
            if(scenario_data == null || scenario_data.text == null ) { return; }
            DataScenario.root.scenario_data = scenario_data.text;
            if( _spot != SPOT_NONE ) {
                _spotstep++;
                UpdateSpotTutorial();
            }else{
                NextTutorial();
            }
        }

        /// <summary>
        /// The normal path advances the tutorial when the scenario closes. The forced path only
        /// calls the listener, and storing it in _OnEndScenarioCallBack means it also fires after
        /// later normal scenarios.
        /// </summary>
        void PlayScenario(bool notNextTutorial = false, System.Action<string> listenr = null)
        {
            if( notNextTutorial == false ) {
                RootController.root.dialogController.SetDialog(DIALOG_ID.SCENARIO_PLAYER_DIALOG, OnScenarioEnd);
            }else{
                _OnEndScenarioCallBack = listenr;
                RootController.root.dialogController.SetDialog(DIALOG_ID.SCENARIO_PLAYER_DIALOG, OnScenarioEndForce);
            }
        }

        /// <summary>
        /// Closes the player, calls any stored end callback, then advances the spot or the main
        /// machine.
        /// </summary>
        void OnScenarioEnd(GameObject dialog, string message)
        {
            dialog.GetComponent<DialogBase>().CloseScreen();
            if( _OnEndScenarioCallBack != null ) {  _OnEndScenarioCallBack(string.Empty); }
            if( _spot != SPOT_NONE ) { 
                _spotstep++;
                UpdateSpotTutorial();
            }else{
                NextTutorial();
            }
        }

        void OnScenarioEndForce(GameObject dialog, string message)
        {
            dialog.GetComponent<DialogBase>().CloseScreen();
            if( _OnEndScenarioCallBack != null ) {  _OnEndScenarioCallBack(string.Empty); }
        }

        /// <summary>
        /// Plays a scenario outside the step machines: nothing advances, and only the listener
        /// hears the end. A missing asset means the listener is never called.
        /// </summary>
        public void ForceTutorialText(int scenarioId,System.Action<string> listener)
        {
            string path = "Tutorial/eng/scenario_" + scenarioId;
            TextAsset scenario_data = Resources.Load(path) as TextAsset;
            if(scenario_data == null || scenario_data.text == null ) { return; }
            DataScenario.root.scenario_data = scenario_data.text;
            PlayScenario(true,listener);
        }

        void OnEndPlayEvent(string result)
        {
            NextTutorial();
        }

        /// <summary>
        /// Decides whether a press may proceed; the order of checks matters. Presses are refused
        /// during a panel slide. All pass once both machines are idle. BUTTON_NG blocks everything,
        /// Button_Navigate advances, and the result-lock applies. Empty _button passes the rest.
        /// Long presses fail a specific target. A matching press advances the main step and returns
        /// true.
        /// </summary>
        public bool CheckButton(string buttonname,bool long_press,string objectname)
        {

            _counter = 0;
            if( _move_flag ) { return false; }
            if( _phase == ENDOFTUTORIAL && _spot == SPOT_NONE ) { return true; }

            if( _button == "BUTTON_NG" ) {return false; }

            // Button_Navigate advances the tutorial but is itself refused.
            if( buttonname == "Button_Navigate" ) {
                NextTutorial();
                return false;
            }

            if( _lockresultbutton && buttonname == "Button_Ok" ) {

                switch(objectname) {
                    case "DIALOG_TRAINING_RESULT":
                    case "DIALOG_BATTLE_RESULT":
                    case "DIALOG_ARBEIT_RESULT":
                        Debug.Log("---------- Result Button Locked ----------");
                        return false;
                }
            }

            if( _button == string.Empty ) { return true; }

            if( long_press ) { return false; }

            // A wildcard takes the pressed name, so "MENU_XX" with "MENU_03" pressed becomes
            // "MENU_03" and matches just below.
            if( _button == "MENU_XX" && buttonname.Contains("MENU_") ) {
                _button = buttonname;
            }

            if( _button == "BUTTON_FRIEND_XX" && buttonname.Contains("BUTTON_FRIEND_") ) {
                _button = buttonname;
            }

            if( _button == buttonname ) {
                switch(_button) {
                case "MainMenuButton_Shop":
                    break;
                case "MainMenuButton_Character":
                    break;
                case "MainMenuButton_Map":
                    break;
                default:
                    break;
                }

                // During a spot tutorial _phase is ENDOFTUTORIAL, so this NextTutorial only bumps
                // _step. The spot machine advances through the _spotscreen or _spotdialog that the
                // same step armed. _button is cleared afterwards only if the new step did not
                // choose another button.
                string tmp =_button;
                ReleaseNavigate();
                ReleaseArrow();
                NextTutorial();
                if( tmp == _button ) {
                    _button = string.Empty;
                }
                return true; 
            }
            return false;
        }

        /// <summary>
        /// Watches the job-unlock map and blinks the cursor. With a job id it searches each frame
        /// for the root object Map_JobTree. Once _unlockjob is 0 and that object is gone (Unity
        /// reports a destroyed object as null), it ends the watch and hides the arrow.
        /// </summary>
        void Update()
        {
            if( _unlockjob != -1 ) {
                if( _unlockjob != 0 ) {
                    _jobmap = GameObject.Find("/Map_JobTree");
                }else {
                    if( _jobmap == null ) {
                        _unlockjob = -1;
                        ReleaseArrow();
                    }
                }
            }

            if( _pcursor == null ) { return ; }
            // The blink runs only while the cursor is active, and restarts from hidden when it
            // shows again.
            if( _cursor.activeInHierarchy == false ) { _counter = 0 ; return; }
            if( _counter == 0 ) {
                _pcursor[0].SetActive(false);
                _pcursor[1].SetActive(false);
            }else if( _counter == _CURSOR_STEP_1 ) {
                _pcursor[0].SetActive(true);
                _pcursor[1].SetActive(false);
            }else if( _counter == _CURSOR_STEP_2 ) {
                _pcursor[0].SetActive(true);
                _pcursor[1].SetActive(true);
            }
            _counter++;
            if( _counter > _CURSOR_STEP_3 ) { _counter = 0; }
        }

        /// <summary>
        /// After 2 s re-enables the navigation button, shows the cursor and opens all presses by
        /// clearing _button.
        /// </summary>
        IEnumerator SetWait2Sec()
        {
            yield return new WaitForSeconds(2f);
            _buttonnavigate.GetComponent<UIButton>().isEnabled = true;
            _cursor.SetActive(true);
            _button         = string.Empty;
        }

        IEnumerator SetWaitForUnlockJob()
        {
            yield return new WaitForSeconds(2f);
            NextTutorial();
        }

        /// <summary>
        /// Start Update's job-tree watch by passing a job id; pass 0 to wait for the job tree to
        /// close.
        /// </summary>
        public void SetUnlockJob(int jobid)
        {
            _unlockjob = jobid;
        }

        public bool CheckNavigateButton()
        {
            return _navigate.activeInHierarchy;
        }

        public void UpdateTutorialMask()
        {

        }

        public void ReleaseTutorialMask()
        {

        }

        public int GetStressBurstStep()
        {
            return 0;
        }

        /// <summary>
        /// In PHASE_STRESS_BURST_ADV_2ND it restores the saved phase at step 0 and does not call
        /// the listener. In any other phase it calls the listener at once, which must then be
        /// non-null.
        /// </summary>
        public void PlayTutorialMessage(System.Action<string> listener)
        {
            switch(_phase) {
                case PHASE_STRESS_BURST_ADV_2ND:
                    SetPhase(laststressburstphase);
                    break;
                default:
                    listener(string.Empty);
                    break;
            }
        }

        /// <summary>
        /// Scale that fits a 640x960 layout on the screen: the smaller of the two axis ratios. A
        /// 1080x1920 screen gives 2 and 1.6875, so 1.6875.
        /// </summary>
        public float GetScreenRatio()
        {
            float ratioh = (float)Screen.height / 960f;
            float ratiow = (float)Screen.width / 640f;
            if( ratioh < ratiow ) {
                return ratioh;
            }
            return ratiow;
        }

        /// <summary>
        /// Screen height in layout units; 1080x1920 gives 1920 / 1.6875 = 1137. A zero ratio, as on
        /// a zero-sized screen, falls back to 1 to avoid dividing by zero.
        /// </summary>
        public int GetLocalHeight()
        {
            float ratio = GetScreenRatio();
            if( ratio == 0f ) { ratio = 1f; }
            float height     = (float)Screen.height/ratio;
            return (int)height;
        }

        int GetLocalWidth()
        {
            float ratio = GetScreenRatio();
            if( ratio == 0f ) { ratio = 1f; }
            float width = (float)Screen.width/ratio;
            return (int)width;
        }

        float GetScreenHeight()
        {
            return Screen.height;
        }

        public bool CheckTutorialBattleKeep() { return _tutorialBattleKeep; }
        public bool CheckTutorialBattleNotAttack() { return _tutorialBattleNotAttack; }
        public void SetTutorialBattleNotAttack(bool check) { _tutorialBattleNotAttack = check;}

        public bool CheckTutorialBoostMode() { return _tutorialeventboostmode; }

        public void SetMazeBuilder(DD.MazeBuilder mazeBuilder) { _mazeBuilder = mazeBuilder; }

        /// <summary>
        /// Writes 0 for the friend, enhance, material, rune and building spots, the opposite of the
        /// 1 each spot writes when it finishes. Arena, order, open-formation and portal keep their
        /// values.
        /// </summary>
        public void ResetSpot()
        {
            LocalStore.SetSpotTutorial(SPOT_FRIEND,   0);
            LocalStore.SetSpotTutorial(SPOT_ENHANCE,  0);
            LocalStore.SetSpotTutorial(SPOT_MATERIAL, 0);
            LocalStore.SetSpotTutorial(SPOT_RUNE,     0);
            LocalStore.SetSpotTutorial(SPOT_BUILDING, 0);
        }

        /// <summary>
        /// Marks spots with 1 for each listed mission that is complete. The building mission also
        /// marks the order spot, and the last one also sets the mugen progress to SPOT_MUGEN_1.
        /// </summary>
        public void UpdateModelChangeSpot()
        {
            if( dd_DataPool.root.CheckMissionComplete(1)        ) { LocalStore.SetSpotTutorial(SPOT_FRIEND,   1); }
            if( dd_DataPool.root.CheckMissionComplete(86)       ) { LocalStore.SetSpotTutorial(SPOT_ENHANCE,  1); }
            if( dd_DataPool.root.CheckMissionComplete(89)       ) { LocalStore.SetSpotTutorial(SPOT_MATERIAL, 1); }
            if( dd_DataPool.root.CheckMissionComplete(91)       ) { LocalStore.SetSpotTutorial(SPOT_RUNE,     1); }
            if( dd_DataPool.root.CheckMissionComplete(88)       ) { LocalStore.SetSpotTutorial(SPOT_BUILDING, 1); LocalStore.SetSpotTutorial(SPOT_ORDER,     1); }
            if( dd_DataPool.root.CheckMissionComplete(94)       ) { LocalStore.SetSpotTutorial(SPOT_ARENA,    1); }
            if( dd_DataPool.root.CheckMissionComplete(11)       ) { LocalStore.SetSpotTutorial(SPOT_OPENFORMATION,    1); }
            if( dd_DataPool.root.CheckMissionComplete(46)       ) { LocalStore.SetSpotTutorial(SPOT_PORTAL,   1);  LocalStore.SetMugenTutorial(SPOT_MUGEN_1); }
        }

        /// <summary>
        /// Runs only after the main tutorial. With a spot running, the first of screen, opened
        /// dialog or closed dialog that matches its target advances it one step. With none running,
        /// it tests every candidate for this screen and starts the one left in _spot.
        /// </summary>
        public void CheckSpotTutorial(SCREEN_ID screen,string dialog = "",string closedialog = "")
        {
            if( _phase != ENDOFTUTORIAL ) { return; }
            if( _spot != SPOT_NONE ) {

                // Screen check
                if( _spotscreen != SCREEN_ID.SCREEN_NULL && _spotscreen == screen ) {
                    _spotscreen   = SCREEN_ID.SCREEN_NULL;
                    _spotstep++;
                    UpdateSpotTutorial();
                    return; 
                }

                // Dialog check
                if( _spotdialog != string.Empty && dialog.Contains(_spotdialog) )       { 
                    _spotdialog   = string.Empty;
                    _spotstep++;
                    UpdateSpotTutorial();
                    return;
                }

                // Close Dialog check
                if( _spotclosedialog != string.Empty && closedialog.Contains(_spotclosedialog) )       { 
                    _spotclosedialog   = string.Empty;
                    _spotstep++;
                    UpdateSpotTutorial();
                    return;
                }
                return;
            }

            // Spot Tutorial Check
            _spotstep = 0;
            // Later candidates overwrite earlier ones. CheckMaterial refuses while _spot is set,
            // so on the map a pending rune spot keeps the material spot out. The building spot
            // needs _spot still empty. The mugen and open-formation checks that come afterwards
            // can still replace it.
            if( screen == SCREEN_ID.QUEST_FRIEND_SELECT_SCREEN && LocalStore.CheckSpotTutorial(SPOT_FRIEND) ) {
                _spot = SPOT_FRIEND;
            }

            if( screen == SCREEN_ID.CHARACTER_MIX_BASE_SCREEN && LocalStore.CheckSpotTutorial(SPOT_ENHANCE) && CheckEnhance() ) {
                _spot = SPOT_ENHANCE;
            }

            if( screen == SCREEN_ID.MAP_SCREEN && LocalStore.CheckSpotTutorial(SPOT_RUNE) && CheckRune() ) {
                _spot = SPOT_RUNE;
            }

            if( screen == SCREEN_ID.MAP_SCREEN && LocalStore.CheckSpotTutorial(SPOT_MATERIAL) && CheckMaterial() ) {
                _spot = SPOT_MATERIAL;
            }

            if( screen == SCREEN_ID.ARENA_SCREEN && LocalStore.CheckSpotTutorial(SPOT_ARENA) ) {
                _spot = SPOT_ARENA;
            }

            if( screen == SCREEN_ID.REQUESTLIST_SCREEN && LocalStore.CheckSpotTutorial(SPOT_ORDER) ) {
                _spot = SPOT_ORDER;
            }

            if( _spot == SPOT_NONE && screen == SCREEN_ID.MAP_SCREEN && LocalStore.CheckSpotTutorial(SPOT_BUILDING) ) {
                // Looks up the level needed for the building's next id once and caches it; without
                // building or static data it stays -1 and the spot is skipped.
                if( _spotneedplv == -1 ) {
                    town_building_t town = dd_DataPool.root.GetBuildingData(SPOTBUILDING_TYPE);
                    if( town != null ) {
                        staticdata.building sd = dd_DataPool.root.GetSDBuildingData(town.next_id);
                        if( sd != null ) {
                            _spotneedplv = sd.player_lv;
                        }
                    }

                }
                if( _spotneedplv != -1 && DATAPOOL.root.pc != null ) {
                    if( DATAPOOL.root.pc.level >= _spotneedplv ) {
                        _spot = SPOT_BUILDING;
                        town_building_t town = dd_DataPool.root.GetBuildingData(SPOTBUILDING_TYPE);
                        int servertime = RootController.root.mainStatus.GetClientTime();
                        // An open_time of -1 keeps the spot at step 0. Otherwise a time still
                        // ahead of the client clock starts at step 9 (the 200353 scenario
                        // section), and a time already reached cancels the spot.
                        if( town.open_time != -1 ) {
                            if( town.open_time > servertime ) {
                                _spotstep = 9;
                            }else {
                                _spot = SPOT_NONE;
                            }
                        }
                    }
                }
            }

            if( dialog.Contains("RETURN_POINT_DIALOG") && LocalStore.CheckSpotTutorial(SPOT_PORTAL) ) {
                _spot = SPOT_PORTAL;
            }

            // The first ending screen sets mugen progress 1, which makes the next map arrival
            // start SPOT_MUGEN_1.
            if( screen == SCREEN_ID.ENDING_SCREEN && LocalStore.GetMugenTutorial() == SPOT_NONE) {
                dd_DataCommon.root._istoppage = true;
                LocalStore.SetMugenTutorial(1);
            }
            if( screen == SCREEN_ID.MAP_SCREEN && LocalStore.GetMugenTutorial() == 1) {
                _spot = SPOT_MUGEN_1;
            }

            // Progress 2 is written by SPOT_MUGEN_1's last step, which also starts SPOT_MUGEN_2
            // directly.
            if( screen == SCREEN_ID.MAZE_SCREEN && LocalStore.GetMugenTutorial() == 2) {
                _spot = SPOT_MUGEN_2;
            }
            switch(screen) {
                case SCREEN_ID.QUEST_SELECT_SCREEN:
                case SCREEN_ID.MAP_SCREEN:
                    if(dd_DataPool.root.CheckQuestClear(OPENFORMATION_QUESTID) && LocalStore.CheckSpotTutorial(SPOT_OPENFORMATION) ) {
                        _spot = SPOT_OPENFORMATION;
                    }
                    break;
            }

            if( _spot != SPOT_NONE ) {
                UpdateSpotTutorial();
            }
        }

        /// <summary>
        /// True when at least one character is neither marked fav == 1 nor placed in any normal or
        /// arena deck, so there is something to use as enhance material.
        /// </summary>
        bool CheckEnhance()
        {
            chara_t[] charas = dd_DataPool.root.GetCharacterList();
            if(charas == null ) { return false; }
            deck_t[] deck = DATAPOOL.root.deck;
            deck_t[] arenadeck = DATAPOOL.root.arenadeck;

            bool retresult = false;
            for( int i = 0; i < charas.Length ; i++) {
                if( charas[i] == null ) { continue; }
                if( charas[i].fav == 1 ) { continue; }
                if( CheckDeck(charas[i].id) ) { continue; }
                retresult = true;
                break;
            }
            return retresult;
        }

        /// <summary>
        /// Linear scan of every slot of both deck lists; true on the first slot holding the id.
        /// </summary>
        bool CheckDeck(int id)
        {
            deck_t[] deck= DATAPOOL.root.deck;
            for( int i = 0; i < deck.Length ; i++) {
                for( int j = 0; j < deck[i].deck.Length ; j++) {
                    if(deck[i].deck[j] == id ) { return true; }       
                }
            }

            deck_t[] arenadeck = DATAPOOL.root.arenadeck;
            for( int i = 0; i < arenadeck.Length ; i++) {
                for( int j = 0; j < arenadeck[i].deck.Length ; j++) {
                    if(arenadeck[i].deck[j] == id ) { return true; }        
                }
            }
            return false;
        }

        /// <summary>
        /// Public entry refuses during the main tutorial, while a spot runs, or once the material
        /// spot is done; otherwise true on the first owned item whose static type is 60. Items with
        /// no static data are skipped.
        /// </summary>
        public bool CheckMaterial()
        {
            if( _phase != ENDOFTUTORIAL ) { return false; }
            if( _spot != SPOT_NONE ) { return false; }
            if( LocalStore.CheckSpotTutorial(SPOT_MATERIAL) == false ) { return false; }
            dd_DataPool.ItemData[] item = dd_DataPool.root.GetItemDataList();
            if( item != null && item.Length > 0) {
                for( int i = 0; i < item.Length; i++) {
                    if (item[i] == null) { continue; }
                    if (item[i].sd == null) { continue; }
                    if (item[i].sd.type == MATERIAL_TYPE) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True when the filtered item list has at least one entry; null or empty gives false.
        /// </summary>
        bool CheckRune()
        {
            dd_DataPool.ItemData[] items = dd_DataPool.root.GetItemDataList(RUNES_TYPE);
            if(items == null) { return false; }
            if( items.Length <= 0 ) { return false; }
            return true;
        }


        /// <summary>
        /// Spot counterpart of UpdateTutorial, indexed by _spotstep. Most spots set
        /// _spotdialogtype, arm _spotclosedialog and open TUTORIAL_COMMON_DIALOG with no callback.
        /// Closing that dialog reaches CheckSpotTutorial, which runs step 1, marking the spot done
        /// and clearing _spot.
        /// </summary>
        public void UpdateSpotTutorial()
        {
            if(_spot == SPOT_NONE ) { return; }
            System.Action<string>[] callbacks = null;
            // One local shared by every timer step, each adding a fresh dd_Wait that resumes
            // through OnSpotWait.
            dd_Wait wait;
            switch(_spot) {
                case SPOT_FRIEND: {
                        callbacks = new System.Action<string>[] {
                            _ => {
                                _spotdialogtype = 10;
                                _spotclosedialog= DIALOG_ID.TUTORIAL_COMMON_DIALOG.ToString();
                                RootController.root.dialogController.SetDialog(DIALOG_ID.TUTORIAL_COMMON_DIALOG,null);
                              },
                            _ => {
                                _spot = SPOT_NONE;
                                LocalStore.SetSpotTutorial(SPOT_FRIEND,1);
                              }
                            };
                    }
                    break;
                case SPOT_ENHANCE: {
                    callbacks = new System.Action<string>[] {
                            _ => {
                                _spotdialogtype = 20;
                                _spotclosedialog= DIALOG_ID.TUTORIAL_COMMON_DIALOG.ToString();
                                RootController.root.dialogController.SetDialog(DIALOG_ID.TUTORIAL_COMMON_DIALOG,null);
                              },
                            _ => {
                                _spotdialogtype = 21;
                                _spotclosedialog= DIALOG_ID.TUTORIAL_COMMON_DIALOG.ToString();
                                RootController.root.dialogController.SetDialog(DIALOG_ID.TUTORIAL_COMMON_DIALOG,null);
                                  },
                            _ => {
                                _spot = SPOT_NONE;
                                LocalStore.SetSpotTutorial(SPOT_ENHANCE,1);
                                  }
                            };
                    }
                    break;
                case SPOT_MATERIAL: {
                    callbacks = new System.Action<string>[] {
                            _ => {
                                _spotdialogtype = 30;
                                _spotclosedialog= DIALOG_ID.TUTORIAL_COMMON_DIALOG.ToString();
                                RootController.root.dialogController.SetDialog(DIALOG_ID.TUTORIAL_COMMON_DIALOG,null);
                              },
                            _ => {
                                _spot = SPOT_NONE;
                                LocalStore.SetSpotTutorial(SPOT_MATERIAL,1);
                              }
                            };
                    }
                    break;
                case SPOT_RUNE: {
                    callbacks = new System.Action<string>[] {
                            _ => {
                                _spotdialogtype = 40;
                                _spotclosedialog= DIALOG_ID.TUTORIAL_COMMON_DIALOG.ToString();
                                RootController.root.dialogController.SetDialog(DIALOG_ID.TUTORIAL_COMMON_DIALOG,null);
                              },
                            _ => {
                                _spot = SPOT_NONE;
                                LocalStore.SetSpotTutorial(SPOT_RUNE,1);
                              }
                            };
                    }
                    break;
                case SPOT_BUILDING: {
                    callbacks = new System.Action<string>[] {
                            _ => {
                                GetTutorialScenarioData(200351);
                              },
                            _ => {
                                PlayScenario();
                              },
                            _ => {
                                RootController.root.mainStatus.UpdateTutorialMainMenu(0);
                                _button = "BUTTON_NG";
                                // Arms the map arrival before opening the map, so the arrival
                                // through CheckSpotTutorial moves on to step 3.
                                _spotscreen = SCREEN_ID.MAP_SCREEN;
                                dd_DataCommon.root._mapScrollPosition = 0.5f;
                                dd_DataCommon.root._istoppage = false;
                                dd_DataCommon.root._lockmapscroll = true;
                                RootController.root.screenController.SetScreen(SCREEN_ID.MAP_SCREEN);
                              },
                            _ => {
                                SetArrowPosition(180f,-90f,0f);
                                wait = gameObject.AddComponent<dd_Wait>();
                                wait.SetWait(1f,OnSpotWait);
                              },
                            _ => {
                                _spotdialog = DIALOG_ID.OPEN_BUILDING_DIALOG.ToString();
                                // The press on Button_Map_8 passes CheckButton, but the spot
                                // advances only when a dialog whose name contains
                                // OPEN_BUILDING_DIALOG opens.
                                _button      = "Button_Map_" + 8.ToString();
                              },
                            _ => {
                                _button      = "BUTTON_NG";
                                wait = gameObject.AddComponent<dd_Wait>();
                                wait.SetWait(1f,OnSpotWait);
                              },
                            _ => {
                                GetTutorialScenarioData(200352);
                              },
                            _ => {
                                _button      = string.Empty;
                                PlayScenario();
                              },
                            _ => {
                                // Pressing Button_Yes passes, and the next map arrival advances
                                // the spot.
                                _button      = "Button_Yes";
                                SetArrowPosition(-112f,-280f,0f);
                                _spotscreen = SCREEN_ID.MAP_SCREEN;
                              },
                            _ => {
                                GetTutorialScenarioData(200353);
                              },
                            _ => {
                                _button      = string.Empty;
                                PlayScenario();
                              },
                            _ => {
                                RootController.root.mainStatus.UpdateTutorialMainMenu(0);
                                _spotscreen = SCREEN_ID.MAP_SCREEN;
                                dd_DataCommon.root._istoppage = false;
                                dd_DataCommon.root._lockmapscroll = true;
                                RootController.root.screenController.SetScreen(SCREEN_ID.MAP_SCREEN);
                              },
                            _ => {
                                _button = "BUTTON_NG";
                                SetArrowPosition(180f,-90f,0f);
                                wait = gameObject.AddComponent<dd_Wait>();
                                wait.SetWait(1f,OnSpotWait);
                              },
                            _ => {
                                _spotdialog = DIALOG_ID.DIALOG_COMMON.ToString();
                                _button= "Button_Map_" + 8.ToString();
                              },
                            _ => {
                                _button = "Button_Yes";
                                SetArrowPosition(-106f,-150f,0f);
                                _spotscreen = SCREEN_ID.MAP_SCREEN;
                              },
                            _ => {
                                GetTutorialScenarioData(200354);
                              },
                            _ => {
                                _button      = string.Empty;
                                PlayScenario();
                              },
                            _ => {
                                // Last building step: restores the menu, unlocks scrolling, marks
                                // the spot done and reopens the map; _spot being empty then lets
                                // another pending spot start.
                                RootController.root.mainStatus.UpdateTutorialMainMenu(-1);
                                dd_DataCommon.root._lockmapscroll = false;
                                _spot = SPOT_NONE;
                                LocalStore.SetSpotTutorial(SPOT_BUILDING,1);
                                RootController.root.screenController.SetScreen(SCREEN_ID.MAP_SCREEN);
                              }

                            };
                    }
                    break;
                case SPOT_ARENA: {
                    callbacks = new System.Action<string>[] {
                            _ => {
                                _spotdialogtype = 60;
                                _spotclosedialog= DIALOG_ID.TUTORIAL_COMMON_DIALOG.ToString();
                                RootController.root.dialogController.SetDialog(DIALOG_ID.TUTORIAL_COMMON_DIALOG,null);
                              },
                            _ => {
                                _spot = SPOT_NONE;
                                LocalStore.SetSpotTutorial(SPOT_ARENA,1);
                              }
                            };
                    }
                    break;
                case SPOT_ORDER: {
                    callbacks = new System.Action<string>[] {
                            _ => {
                                _spotdialogtype = 70;
                                _spotclosedialog= DIALOG_ID.TUTORIAL_COMMON_DIALOG.ToString();
                                RootController.root.dialogController.SetDialog(DIALOG_ID.TUTORIAL_COMMON_DIALOG,null);
                              },
                            _ => {
                                _spot = SPOT_NONE;
                                LocalStore.SetSpotTutorial(SPOT_ORDER,1);
                              }
                            };
                    }
                    break;
                case SPOT_OPENFORMATION: {
                    callbacks = new System.Action<string>[] {
                            _ => {
                                _spotdialogtype = 90;
                                _spotclosedialog= DIALOG_ID.TUTORIAL_COMMON_DIALOG.ToString();
                                RootController.root.dialogController.SetDialog(DIALOG_ID.TUTORIAL_COMMON_DIALOG,null);
                              },
                            _ => {
                                _spot = SPOT_NONE;
                                LocalStore.SetSpotTutorial(SPOT_OPENFORMATION,1);
                              }
                            };
                    }
                    break;
                case SPOT_PORTAL: {
                    callbacks = new System.Action<string>[] {
                            _ => {
                                _spotdialogtype = 83;
                                _spotclosedialog= DIALOG_ID.TUTORIAL_COMMON_DIALOG.ToString();
                                RootController.root.dialogController.SetDialog(DIALOG_ID.TUTORIAL_COMMON_DIALOG,null);
                              },
                            _ => {
                                _spot = SPOT_NONE;
                                LocalStore.SetSpotTutorial(SPOT_PORTAL,1);
                              }
                            };
                    }
                    break;
                case SPOT_MUGEN_1: {
                        callbacks = new System.Action<string>[] {
                            _ => {
                                GetTutorialScenarioData(300021);
                                },
                            _ => {
                                PlayScenario();
                                },
                            _ => {
                                _button     = "BUTTON_NG";
                                SetArrowPosition(-198f, 174f);
                                wait = gameObject.AddComponent<dd_Wait>();
                                wait.SetWait(3f, OnSpotWait);
                                },
                            _ => {
                                _spotscreen = SCREEN_ID.QUEST_SELECT_SCREEN;
                                ReleaseArrow();
                                _button      = "Button_Dungeon";
                                // Simulates the press the arrow pointed at by sending
                                // ButtonClicked with the map screen object's name. _button is
                                // armed first with the same name, and the QUEST_SELECT_SCREEN
                                // arrival advances the spot.
                                var result = new string[] { "map_screen(Clone)", "Button_Dungeon" };
                                RootController.root.goButtonController.SendMessage("ButtonClicked", result, SendMessageOptions.DontRequireReceiver);
                            },
                            _ => {
                                RootController.root.mainStatus.UpdateTutorialMainMenu(2);
                                _button      = "BUTTON_NG";
                                SetArrowTopPosition(145f, 236f);
                                wait = gameObject.AddComponent<dd_Wait>();
                                wait.SetWait(3f, OnSpotWait);
                                },
                            _ => {
                                ReleaseArrow();
                                _button      = "Tab_Challenge";
                                var result = new string[] { "quest_select_screen(Clone)", "Tab_Challenge" };
                                RootController.root.goButtonController.SendMessage("ButtonClicked", result, SendMessageOptions.DontRequireReceiver);
                                // The tab press is sent while _button still names Tab_Challenge;
                                // presses are then blocked for the 1 s wait.
                                _button     = "BUTTON_NG";
                                wait = gameObject.AddComponent<dd_Wait>();
                                wait.SetWait(1f, OnSpotWait);
                                },
                            _ => {
                                GetTutorialScenarioData(300031);
                                },
                            _ => {
                                PlayScenario();
                                },
                            _ => {
                                // Each of these four steps arms the screen that follows the
                                // expected press. Arriving on it advances the spot, which arms the
                                // next pair, ending on the maze screen.
                                _button     = "MENU_XX";
                                _spotscreen = SCREEN_ID.QUEST_FRIEND_SELECT_SCREEN;
                                SetArrowTopPosition(0f, -160f);
                                },
                            _ => {
                                _spotscreen = SCREEN_ID.QUEST_KNAPSACK_ITEM_SET_SCREEN;
                                _button     = "BUTTON_FRIEND_XX";
                                },
                            _ => {
                                SetArrowBottomPosition(200f, -320f, false, true);
                                _spotscreen = SCREEN_ID.QUEST_PARTY_SELECT_SCREEN;
                                _button     = "Button_Decide";
                                },
                            _ => {
                                ReleaseArrow();
                                _spotscreen = SCREEN_ID.MAZE_SCREEN;
                                _button     = "Button_Start";
                                },
                            _ => {
                                // Stores progress 2 and enters SPOT_MUGEN_2 at step 0 by calling
                                // this method again before the current call has returned.
                                RootController.root.mainStatus.UpdateTutorialMainMenu(-1);
                                LocalStore.SetMugenTutorial(2);
                                _spot = SPOT_MUGEN_2;
                                _spotstep = 0;
                                UpdateSpotTutorial();
                                },
                            _ => { }
                       };
                    }
                    break;
                case SPOT_MUGEN_2: {
                        callbacks = new System.Action<string>[] {
                            _ => {
                                GetTutorialScenarioData(300041);
                                },
                            _ => {
                                PlayScenario();
                                },
                            _ => { },
                            _ => {
                                GetTutorialScenarioData(300081);
                                },
                            _ => {
                                PlayScenario();
                            },
                            _ => {
                                // The fade-in callback runs the empty step 6. The armed MAP_SCREEN
                                // arrival then runs step 7, whose fade-in-finish callback runs
                                // step 8.
                                _spotscreen = SCREEN_ID.MAP_SCREEN;
                                RootController.root.soundController.PlaySE(16, false, 1f);
                                RootController.root.effectController.SetFlashScreen();
                                RootController.root.effectController.FadeInFlashScreen(() => NextSpotTutorial());
                            },
                            _ => { },
                            _ => {
                                RootController.root.effectController.OnFinishFadeInFlashScreen(() => NextSpotTutorial());
                            },
                            _ => {
                                RootController.root.effectController.OnFinishFadeOutFlashScreen();
                                LocalStore.SetMugenTutorial(SPOT_MUGEN_1);
                                GetTutorialScenarioData(300091);
                            },
                            _ => {
                                PlayScenario();
                            },
                            _ => {
                                _spot = SPOT_NONE;
                            }
                       };
                    }
                    break;
                case SPOT_MUGEN_3: {
                        callbacks = new System.Action<string>[] {
                            _ => {
                                // Both steps load the same scenario: step 0 loads and advances,
                                // and step 1 loads again and advances to the play step.
                                GetTutorialScenarioData(300091);
                                },
                            _ => {
                                GetTutorialScenarioData(300091);
                            },
                            _ => {
                                PlayScenario();
                                },

                            _ => { 
                                _spotdialogtype = 80;
                                _spotclosedialog= DIALOG_ID.TUTORIAL_COMMON_DIALOG.ToString();
                                RootController.root.dialogController.SetDialog(DIALOG_ID.TUTORIAL_COMMON_DIALOG,null);
                                },
                            _ => {
                                LocalStore.SetMugenTutorial(4);
                                _spot = SPOT_NONE;
                                }
                       };
                    }
                    break;
                case SPOT_MUGEN_4: {
                        callbacks = new System.Action<string>[] {
                            _ => {
                                GetTutorialScenarioData(300101);
                                },
                            _ => {
                                PlayScenario();
                                },
                            _ => {
                                _spotdialogtype = 81;
                                _spotclosedialog= DIALOG_ID.TUTORIAL_COMMON_DIALOG.ToString();
                                RootController.root.dialogController.SetDialog(DIALOG_ID.TUTORIAL_COMMON_DIALOG,null);
                                },
                            _ => {
                                GetTutorialScenarioData(300102);
                                },
                            _ => {
                                PlayScenario();
                                },
                            _ => {
                                LocalStore.SetMugenTutorial(5);
                                _spot = SPOT_NONE;
                                }
                       };
                    }
                    break;
                case SPOT_MUGEN_5: {
                        callbacks = new System.Action<string>[] {
                            _ => { 
                                _spotdialogtype = 82;
                                _spotclosedialog= DIALOG_ID.TUTORIAL_COMMON_DIALOG.ToString();
                                RootController.root.dialogController.SetDialog(DIALOG_ID.TUTORIAL_COMMON_DIALOG,null);
                                },
                            _ => {
                                _spot = SPOT_NONE;
                                LocalStore.SetMugenTutorial(SPOT_MUGEN_1);
                                }
                       };
                    }
                    break;
            }

            // Runs the selected spot step with an ignored argument.
            if( callbacks != null ) { callbacks[_spotstep](string.Empty); }
            // When a spot has just finished on the map, it checks again so another eligible spot
            // starts straight away.
            if( _spot == SPOT_NONE ) {
                if( RootController.root.screenController.GetCurrentScreen() == SCREEN_ID.MAP_SCREEN ) {
                    CheckSpotTutorial(SCREEN_ID.MAP_SCREEN);
                }
            }
        }

        /// <summary>
        /// Timer callback for spot steps; it advances the spot machine, not the main one.
        /// </summary>
        void OnSpotWait(string result)
        {
            _spotstep++;
            UpdateSpotTutorial();
        }

        public int GetSpotDialogType(){ return _spotdialogtype;}

        /// <summary>
        /// Public advance for the spot machine, usable as a string callback; it does nothing when
        /// no spot runs.
        /// </summary>
        public void NextSpotTutorial(string result = "")
        {
            if( _spot != SPOT_NONE ) {
                _spotstep++;
                UpdateSpotTutorial();
            }
        }

        public int GetSpotTutorial() { return _spot; }

        /// <summary>
        /// Stored callback fires after every scenario end until replaced, on both PlayScenario
        /// paths.
        /// </summary>
        public void SetOnEndScenarioCallBack(System.Action<string> _callback)
        {
            _OnEndScenarioCallBack = _callback;
        }

        public void SetTargetButton(GameObject buttonobj)
        {
            _targetbutton = buttonobj;
        }
    }
}

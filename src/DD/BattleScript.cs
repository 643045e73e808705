/*
 * Runs one dungeon battle on screen. It reads presses, drags and flicks on the player character
 * slots to queue normal attacks or charged skills, and each frame it steps the current turn object
 * (player turn, enemy turn, enemy preemptive skills or berserk) through a per-action phase
 * machine. It also implements IBattlePhaseVisualize: the turn objects call back into it to spawn
 * hit effects, damage and heal numbers, camera shakes and berserk gauge gains. `state` gates input
 * and turn changes, `phaseState` sequences each action, and `busyObjectCount` holds the phase
 * machine while effects are still playing. SetUp must run before Update can do anything, because
 * `turn` stays null until then. When one side is wiped out, a result animation plays, then
 * BattleEnd saves progress and calls the `battleDone` callback, or a continue dialog is offered
 * instead.
 */
namespace DD
{
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DDBattle;
using EVVELIA;

using staticdata;

public class BattleScript : MonoBehaviour, IBattlePhaseVisualize
{
    /// <summary>
    /// Damage taken fills the berserk gauge by this factor times damage over the deck's max HP; for
    /// example, 300 damage against 3000 max HP adds 2 × 0.1 = 0.2.
    /// </summary>
    private const float BERSERK_DAMAGE_GAUGE_MULTIPLIER = 2.0f;
    /// <summary>
    /// Used for several unrelated values: frames waited after an enemy action, interpolation points
    /// on a drag, the combo bonus divisor (damage / 10), the camera shake duration argument and the
    /// queue-count test in OnBerserkButton. Changing it changes all of them.
    /// </summary>
    private const int BATTLE_SYNC_ENEMY_TIME = 10;
    /// <summary>
    /// Frames waited in WAIT_FOR_AFTER_CHAR_ACTION after a player-side action, against 10 for an
    /// enemy action.
    /// </summary>
    private const int BATTLE_SYNC_PLAYER_TIME = 1;
    /// <summary>
    /// Two normal attacks whose expected end times differ by strictly less than this are counted
    /// together; three or more such attacks in PlayerNormalAttack become a combo.
    /// </summary>
    public static float _CHECK_TIME_RANGE = 0.01f; //同活性とみなす時間誤差
    /// <summary>
    /// The APPEAR pair bounds the first part of an attack's duration multiplier (0.1 for the
    /// fastest character up to nearly 3 for the slowest). The UPPER pair bounds the second part
    /// (0.5 to 1.5). CalcCharaSpeedRatio interpolates linearly between each pair.
    /// </summary>
    public static float _FAST_ATTACK_RATIO_APPEAR = 0.1f;
    public static float _SLOW_ATTACK_RATIO_APPEAR = 3f;
    public static float _FAST_ATTACK_RATIO_UPPER = 0.5f;
    public static float _SLOW_ATTACK_RATIO_UPPER = 1.5f;
    //キャラの速さ計算用
    public static int _CHARA_SPEED_MAX = 10000; //すばやさ最大値
    /// <summary>
    /// With a maximum of 10000 and 200 slices, each slice covers 10000 / 200 = 50 speed points, so
    /// speed 5000 falls in slice 100.
    /// </summary>
    public static int _CHARA_UP_SPEED_SLICE_NUM = 200;//キャラの速さ段階
    /// <summary>
    /// These view values also give 50 points per slice (3000 / 60), but they clamp at slice 60.
    /// Speeds above 3000 therefore look identical in the on-screen attack effect while still
    /// differing in the combo timing.
    /// </summary>
    public static int _CHARA_SPEED_MAX_VIEW = 3000; //すばやさ最大値
    public static int _CHARA_UP_SPEED_SLICE_NUM_VIEW = 60;//キャラの速さ段階

    /// <summary>
    /// Pre-incremented for every damage or heal number spawned, so each new number gets a depth one
    /// higher than the previous one for the rest of the battle.
    /// </summary>
    private int _damageNumDepth = 100; 
    public AnimationEffectManager _animEffectManager;

    /// <summary>
    /// Hit effect names indexed by the attacker's attribute (charData.attribute): eight entries,
    /// matching the eight entries of _attrColor.
    /// </summary>
    private string[] _normalAttackList;
    /// <summary>
    /// Weapon effect names indexed by the attacker's job (charData.type): six entries, matching the
    /// six colour lists in _normalAttackWeaponColorList.
    /// </summary>
    private string[] _normalAttackWeaponList;
    /// <summary>
    /// Indexed as [job][attribute]; built by GetNormalWeaponAttackColor.
    /// </summary>
    private List<Color[]> _normalAttackWeaponColorList;

    public GameObject damageNumberPrefab;
    public SkillInvokeAction skillInvokeAction;


    // 極限解放
    public Transform berserkButton;
    /// <summary>
    /// Taken from playerStage at the end of SetUp; it supplies the button type, gauge, heal ratio
    /// and the effect anchor for self-targeted skills.
    /// </summary>
    private BerserkMain _berserkMain;
    /// <summary>
    /// True from a berserk press until BerserkHealViewWait finishes. While set, it blocks normal
    /// attacks, the skill detail popup, a second berserk press and the turn-end branch of
    /// PhaseNextChar; every PlayerTurn also clears it.
    /// </summary>
    private bool _berserkUseFlag = false; //遊技中は押せない

    // 極限解放、消えた AP を一時的に復帰させておく場所
    private List<BattleCharacterParam> _berserkBeforeDoCharaList;

    public PopupText popupSkillView;
    public GameObject fireballPrefab;
    public Transform AnchorUI;

    public GameObject skilleffectPrefab;
    public GameObject _goAnchorBottom;
    /// <summary>
    /// Set while chained skills fire one after another from NextSkillAttack, so
    /// SpawnSkillEffectPrefab plays their effects at speed 3.
    /// </summary>
    private bool _speedup = false;

    /// <summary>
    /// Outer battle state. New presses are read only in WAIT_FOR_INPUT, or in any state when the
    /// turn is in continuous input mode. BattlePhase runs only in RUN_IN_BATTLE_PHASE and
    /// WAIT_BERSERK_ATTACK. WAIT_FOR_TURN_END counts down before the next turn starts.
    /// </summary>
    public State state = State.WAIT_FOR_SETUP;

    private PlayerRoll playerStage;
    private EnemyStage enemyStage;
    public enum State
    {
        WAIT_FOR_SETUP,
        WAIT_FOR_BERSERK_DONE,
        WAIT_FOR_POSITION_ROLL,
        WAIT_BERSERK_ATTACK,
        WAIT_FOR_INPUT,
        WAIT_FOR_TURN_END,
        WAIT_FOR_SKILL_DONE,
        SLOT_ROLLING,
        WAIT_FOR_SLOT_STOP,
        RUN_IN_BATTLE_PHASE,
        WAIT_FOR_PLAYER_ACTOR_ACTION,
        WAIT_FOR_ENEMY_ACTOR_ACTION,
    }

    /// <summary>
    /// Skill charge progress for the current press. DisplaySkillDetail moves NORMAL_ATTACK to
    /// CHARGE_WAIT, and the end of the charge fade moves it to CAN_INVOKE with the character
    /// queued. Releasing a press resets the state to NORMAL_ATTACK unless it is CAN_INVOKE_ALL,
    /// which NextSkillAttack uses to chain queued skills.
    /// </summary>
    public enum _SKILL_INVOKE_STATE
    {
        NORMAL_ATTACK,
        CHARGE_WAIT,
        CAN_INVOKE,
        CAN_INVOKE_ALL,
    }

    /// <summary>
    /// Effects still playing. PhaseNextChar does nothing while this is above 0. CountUpCB raises
    /// it, CountDownCB lowers it when an effect finishes, and both CowntdownWait and the end of a
    /// turn force it back to 0.
    /// </summary>
    private int busyObjectCount;

    /// <summary>
    /// Copied from the DungeonScreen in SetUp: the parent and prefab for each full-screen result or
    /// berserk animation instance.
    /// </summary>
    [NonSerialized] public GameObject _lwfObjectParent;
    [NonSerialized] public GameObject _lwfObjectPrefab;

    /// <summary>
    /// The current full-screen animation instance. It is created with NGUITools.AddChild for the
    /// battle result or the berserk intro, and destroyed once that sequence ends.
    /// </summary>
    private UILWFObject _lwfObject;
    private dd_EventPlayer _lwfPlayer;

    /// <summary>
    /// Shared with DungeonScreen. Each attack or skill spends one action through UseAction, and
    /// DoPlayerSideAttack treats count 0 as the last attack of the turn.
    /// </summary>
    private BattleActionCount _actionCount;
    /// <summary>
    /// Static, so the colours are built once by the first Awake and shared by every instance.
    /// Indexed by attribute 0 to 7, and index 0 is also used as the neutral tint for most effects.
    /// </summary>
    private static Color[] _attrColor;

    //ターン終了の待ち時間
    private const float TURN_END_WAIT = 0.5f;
    private const int _TUTORIAL_BATTLE_ATTACKE_ONE_STEP = 7;
    private const int _TUTORIAL_BATTLE2_ATTACKE_STEP = 5;

    /// <summary>
    /// Builds the lookup tables and the skill queue before SetUp and PlayerTurn use them;
    /// PlayerTurn calls Clear on the queue, so the queue must exist first.
    /// </summary>
    private void Awake()
    {
        state = State.WAIT_FOR_SETUP;
        _lwfPlayer = new dd_EventPlayer();

        _skillInvokeCharaQueue = new Queue<PlayerSlotChar>();

        _normalAttackList = new string[] {
            "e_attack_011",
            "e_attack_001",
            "e_attack_002",
            "e_attack_003",
            "e_attack_011",
            "e_attack_004",
            "e_attack_005",
            "e_attack_006"
        };

        //武器ごと
        _normalAttackWeaponList = new string[] {
            "e_arms_001",
            "e_arms_001",
            "e_arms_002",
            "e_arms_003",
            "e_arms_004",
            "e_arms_005",
        };

        // Filled per instance, while _attrColor below is filled only once per process.
        _normalAttackWeaponColorList = GetNormalWeaponAttackColor();

        if (_attrColor == null)
        {
            _attrColor = new Color[] {
                new Color(255/255.0f, 255/255.0f, 255/255.0f),//初期
                new Color(255/255.0f, 108/255.0f, 108/255.0f),
                new Color(156/255.0f, 215/255.0f, 255/255.0f),
                new Color(255/255.0f, 0.95f, 101/255.0f),
                new Color(255/255.0f, 255/255.0f, 255/255.0f),//光
                new Color(133/255.0f, 255/255.0f, 143/255.0f),
                new Color(255/255.0f, 255/255.0f, 255/255.0f),
                new Color(186/255.0f, 136/255.0f, 255/255.0f) //ダーク
            };
        }
    }

    /// <summary>
    /// Builds six colour arrays of eight colours from tables written as 0 to 255 values; each value
    /// is divided by 255, so 255 becomes 1.0 and 0 becomes 0.0. The outer index matches
    /// _normalAttackWeaponList (job) and the inner index is the attribute.
    /// </summary>
    public static List<Color[]> GetNormalWeaponAttackColor()
    {
        float[][] baseColor = new float[][] {
            new float[] { 255, 255, 255, },
            new float[] { 255, 0, 0, },
            new float[] { 0, 36, 85, },
            new float[] { 32, 5, 0, },
            new float[] { 255, 255, 255, },
            new float[] { 0, 111, 39, },
            new float[] { 255, 228, 0, },
            new float[] { 60, 0, 255, },
        };

        float[][] hitColor = new float[][] {
            new float[] { 255, 255, 255, },
            new float[] { 255, 66, 0, },
            new float[] { 66, 167, 252, },
            new float[] { 254, 173, 45, },
            new float[] { 255, 255, 255, },
            new float[] { 111, 252, 83, },
            new float[] { 245, 255, 129, },
            new float[] { 106, 48, 255, },
        };

        float[][] bulletColor = new float[][] {
            new float[] { 255, 255, 255, },
            new float[] { 255, 39, 39, },
            new float[] { 41, 192, 255, },
            new float[] { 255, 143, 52, },
            new float[] { 255, 255, 255, },
            new float[] { 85, 255, 52, },
            new float[] { 245, 254, 104, },
            new float[] { 158, 78, 255, },
        };

        float[][] iconColor = new float[][] {
            new float[] { 255, 255, 255, },
            new float[] { 231, 60, 0, },
            new float[] { 0, 72, 169, },
            new float[] { 187, 124, 34, },
            new float[] { 255, 255, 255, },
            new float[] { 45, 163, 8, },
            new float[] { 255, 204, 95, },
            new float[] { 151, 29, 255, },
        };

        float[][] bloodColor = new float[][] {
            new float[] { 255, 255, 255, },
            new float[] { 255, 60, 21, },
            new float[] { 36, 155, 255, },
            new float[] { 255, 149, 24, },
            new float[] { 255, 255, 255, },
            new float[] { 0, 255, 90, },
            new float[] { 255, 232, 127, },
            new float[] { 182, 66, 255, },
        };

        // The order here is the job index. baseColor appears twice, so jobs 0 and 1 share colours,
        // just as they share the same weapon effect name in _normalAttackWeaponList.
        float[][][] colorList = new float[][][] { baseColor, baseColor, hitColor, bulletColor, iconColor, bloodColor };
        List<Color[]> colors = new List<Color[]>();
        for (int i=0; i<colorList.Length; i++)
        {
            Color[] c = new Color[colorList[i].Length];
            for (int d=0; d<colorList[i].Length; d++)
            {
                float[] ccc = colorList[i][d];
                // Alpha is left at Unity's default for the three-argument Color constructor, which
                // is 1.
                c[d] = new Color(ccc[0]/255.0f, ccc[1]/255.0f, ccc[2]/255.0f);
            }
            colors.Add(c);
        }

        return colors;
    }

    /// <summary>
    /// Entry point for a battle. It stores the stages, the callback and the result-animation
    /// choices, scans the enemy deck for preemptive skills, and then starts either the enemy
    /// preemptive turn or the first player turn. _berserkMain is assigned after the turn starts;
    /// this works because neither starting routine reads it.
    /// </summary>
    public void SetUp(PlayerRoll ps, EnemyStage qe, BattleDoneCallback cb, bool goalCell, int bossEffect, DungeonScreen dungeonScreen)
    {
        _dungeonScreen = dungeonScreen;
        _lwfObjectParent = dungeonScreen._lwfObjectParent;
        _lwfObjectPrefab = dungeonScreen._lwfObjectPrefab;

        // A fresh logger for each battle; PhaseNextChar prints BattleLogger.Dump when the battle
        // ends.
        BattleLogger.log_ = new ClientLogger();

        battleDone = cb;
        playerStage = ps;
        enemyStage = qe;
        _goalCell = goalCell;
        _bossEffect = bossEffect;

        _actionCount = dungeonScreen._actiionCount;

        // Must exist before PlayerTurn, which clears it.
        _attackEndTimingActorList = new List<AttackEndActor>();

        List<BattleCharacterParam> members = enemyStage.GetDeck().AllMember();
        _preemptiveEnemyList = new List<BattleCharacterParam>();
        
        // A null member list counts as no preemptive enemies, so the player turn starts directly.
        if (members != null)
        {
            foreach (BattleCharacterParam ms in members)
            {
                if (ms._skillPreemptive != null)
                {
                    _preemptiveEnemyList.Add(ms);
                }
            }
        }

        if (_preemptiveEnemyList.Count > 0)
        {
            // When any enemy has a preemptive skill, that enemy turn runs first; Update then
            // switches to a player turn, because this turn is not a BattleSingle.
            EnemeyPreemptiveSkillTurn();
        }
        else
        {
            PlayerTurn();
        }

        _berserkMain = playerStage._berserkMain;
    }

    /// <summary>
    /// Starts a player turn with a new BattleSingle. It resets the per-turn input and berserk
    /// state, advances the tutorial at certain steps, applies passive skills and opens input.
    /// Characters that cannot act this turn, and characters carried over from a berserk, each spend
    /// one action and are registered as sleepers, so the turn treats them as already done. Finally
    /// it restarts the combo timing clock.
    /// </summary>
    private void PlayerTurn()
    {
        Debug.Log("PlayerTurn.System.GC.Collect()");
        // Collect, wait for finalizers, collect again: objects released by finalizers in the first
        // pass are reclaimed in the second. This runs at the start of every player turn.
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
        System.GC.Collect();

        _berserkUseFlag = false;
        _skillInvokeState = _SKILL_INVOKE_STATE.NORMAL_ATTACK;
        _skillInvokeCharaQueue.Clear();

        // Both branches create the same BattleSingle; only the tutorial step that gets advanced
        // differs.
        if (EVVELIA.RootController.root.tutorialController.GetPhase() == 400) //旧チュートリアル
        {
            turn = new BattleSingle(playerStage.GetDeck(), enemyStage.GetDeck(), this);
            if (EVVELIA.RootController.root.tutorialController.GetStep() == 7)
            {
                EVVELIA.RootController.root.tutorialController.NextTutorial();
            }
        }
        else
        {
            turn = new BattleSingle(playerStage.GetDeck(), enemyStage.GetDeck(), this);
            if (EVVELIA.RootController.root.tutorialController.GetPhase() == 500)
            {
                if (EVVELIA.RootController.root.tutorialController.GetStep() == 5 
                 || EVVELIA.RootController.root.tutorialController.GetStep() == 16)
                {
                    EVVELIA.RootController.root.tutorialController.NextTutorial();
                }
            }
        }
        // Passive skills apply once per player turn, before input opens.
        turn.InvokePassiveSkills();

        phaseState = PhaseState.USE_NEXT_CHAR;

        state = State.WAIT_FOR_INPUT;
        // Receives the berserk carry-over list, which is null when there was none, before the loop
        // below empties it.
        playerStage.SetReadyForBattle(_berserkBeforeDoCharaList);

        _actionCount.UpdateCanUseStateAll();

        //DARKなら最初の行動回数を減らす
        foreach (BattleCharacterParam member in playerStage.GetDeck().AllMember())
        {
            // A bad status whose detail1 is not 1 also blocks tapping in CheckForSwipe and
            // PlayerNormalAttack. Here that character spends one action up front and counts as
            // finished for this turn.
            if (member.badStatus != null && member.badStatus.detail1 != 1)
            {
                _actionCount.UseAction();
                turn.AddSleeper(member, true, BattleActor.BONUS_TYPE.NORMAL);
                turn.UpdateEndPlayCharaCount();
            }
        }

        // 極限解放、ターンを消去したカードを 最初に戻す
        if (_berserkBeforeDoCharaList != null)
        {
            // Each character held back by a berserk press spends an action and becomes a sleeper.
            // The list is then dropped so it applies to this turn only.
            foreach (BattleCharacterParam character in _berserkBeforeDoCharaList)
            {
                _actionCount.UseAction();
                turn.AddSleeper(character, true, BattleActor.BONUS_TYPE.NORMAL);
                turn.UpdateEndPlayCharaCount();
            }
            _berserkBeforeDoCharaList.Clear();
            _berserkBeforeDoCharaList = null;
        }

        // PlayerNormalAttack measures expected end times from this point, so the combo comparison
        // only covers attacks made this turn.
        _timingTimer = 0f;
        _attackEndTimingActorList.Clear();

        // Resets the enemy side for the new turn.
        enemyStage.TurnStartInit();
    }

    Vector2 WidgetTappedPos(Vector2 screenPos)
    {
        var uiCamera = NGUITools.FindCameraForLayer(this.gameObject.layer);
        Vector3 tapWorldPos = uiCamera.ScreenToWorldPoint(screenPos);
        Vector3 relativePt = this.transform.worldToLocalMatrix.MultiplyPoint3x4(tapWorldPos);
        float tapX = relativePt.x / 320.0f;
        float tapY = relativePt.y / 200.0f;
        return new Vector2(tapX, tapY);
    }

    // 本来なら EventDelegate を使ってキャラ(SlotChar) の OnClick に反応するようにしたいところだが
    // カオスクラフトではスワイプ操作をしててタップと間違えたらキャラが切り替わらないようにしたい
    // というのがあったのでタップ位置からキャラを割り出して判定している

    public const float FLICK_DELTA = 40f;


    /// <summary>
    /// Set in SetUp. While it is null, CheckForSwipe ignores all input.
    /// </summary>
    private DungeonScreen _dungeonScreen;
    /// <summary>
    /// Passed to battleDone. It is set by the portal dialog or the portal tutorial scenario, and
    /// otherwise keeps its previous value.
    /// </summary>
    private bool _usePortal = false;

    /// <summary>
    /// True from a press that lands on a PlayerCharPrefab object until release, or until an
    /// input-blocking state clears it.
    /// </summary>
    private bool pressed = false;
    /// <summary>
    /// Screen position at press time. The flick vector is this minus the current position, so an
    /// upward drag gives a negative y.
    /// </summary>
    private Vector3 lastmousepos;
    /// <summary>
    /// Last drag sample in screen-ratio-scaled coordinates; zero means the drag sweep has not
    /// started for this press.
    /// </summary>
    private Vector2 _lastPos = Vector2.zero;
    /// <summary>
    /// The character first pressed. It is null when a bad status blocks its normal attack, so
    /// releasing over it neither attacks nor opens the detail popup.
    /// </summary>
    private PlayerSlotChar tappedPlayer;
    /// <summary>
    /// Seconds the current press has been held, compared with SKILL_DETAIL_LONG_PRESS_TIME.
    /// </summary>
    private float pressTime = 0f;
    /// <summary>
    /// Set when the pointer leaves the pressed character, when a skill fires or when a position
    /// roll starts. It stops release from counting as a tap and stops the detail popup.
    /// </summary>
    private bool thatInputCancel = false;

    public const float SKILL_DETAIL_LONG_PRESS_TIME = 0.2f; //スキル詳細 
    /// <summary>
    /// Besides press timing, this 0.3 is also the base duration unit in GetAttackEndTime and a
    /// divisor in every camera shake magnitude.
    /// </summary>
    public const float SKILL_CHARGE_LONG_PRESS_TIME = 0.3f; //スキルチャージ開始
    public const float SKILL_CHARGE_MAX_LONG_PRESS_TIME = 1.0f; //スキルチャージ完了

    /// <summary>
    /// Set to TURN_END_WAIT when a turn finishes and counted down in Update before the next turn
    /// begins.
    /// </summary>
    private float _TurnEndTime;
    /// <summary>
    /// Seconds without an attack during tutorial phase 400 step 7; PlayerNormalAttack zeros it in
    /// that phase.
    /// </summary>
    private float _tutorialWaitTime;

    // フリックして入力
    private void CheckForSwipe()
    {
        // Per-frame handler for normal play. The first frame of a press on a character records it.
        // While the press is held, the handler tracks leaving the character, drag sweeps, berserk
        // position swipes and the long-press popup. On release it fires a charged skill on an
        // upward flick, or a normal attack on a plain tap. Early returns clear `pressed`, so a
        // release that happens during a blocked state is ignored.
        if (_dungeonScreen == null)
        {
            return;
        }
        if (!_dungeonScreen.CheckBattleMode())
        {
            return;
        }
        // A skill animation is playing, so the press is dropped and releasing afterwards cannot
        // also trigger a tap.
        if (state == State.WAIT_FOR_SKILL_DONE) {
            pressed = false;
            return;
        }

        // Outside WAIT_FOR_INPUT, input is read only while the current turn reports continuous
        // input mode.
        if ( (state != State.WAIT_FOR_INPUT) && (turn==null || (turn.IsContinuousInputMode() == false)) ) {
                pressed = false;
                return;
        }

        if (pressed == false)
        {
            // Either mapped button counts as the pointer being down.
            if (Input.GetButton("Fire1") || Input.GetButton("Jump"))
            {
                thatInputCancel = false;
                pressTime = 0f;
                lastmousepos = Input.mousePosition;
                _lastPos = Vector2.zero;

                RaycastHit hitInfo;
                bool isHit = UICamera.Raycast(lastmousepos, out hitInfo);
                if (isHit)
                {
                    // Only hits on objects named with the PlayerCharPrefab prefix start a press;
                    // taps elsewhere leave `pressed` false.
                    if (hitInfo.transform.name.StartsWith("PlayerCharPrefab"))
                    {
                        pressed = true;
                        tappedPlayer = hitInfo.transform.GetComponent<PlayerSlotChar>();

                        if (tappedPlayer.GetBCP().badStatus != null && tappedPlayer.GetBCP().badStatus.detail1 != 1)
                        {
                            tappedPlayer = null;
                        }

                        // A new press restarts the charge sequence, except while a CAN_INVOKE_ALL
                        // chain is pending, which must survive the press.
                        if (_skillInvokeState != _SKILL_INVOKE_STATE.CAN_INVOKE_ALL)
                        {
                            _skillInvokeState = _SKILL_INVOKE_STATE.NORMAL_ATTACK;
                        }
                    }
                }
            }
        }
        else
        {
            pressTime += Time.deltaTime;

            Vector3 mousepos = Input.mousePosition;
            // For example, pressing at (100, 100) and moving to (150, 180) gives (-50, -80): a
            // move up and to the right.
            Vector3 vecMag = lastmousepos - mousepos;

            RaycastHit hitInfo;
            bool isHit = UICamera.Raycast(mousepos, out hitInfo);
            PlayerSlotChar nowTapPlayer = null;
            if (isHit)
            {
                if (hitInfo.transform.name.StartsWith("PlayerCharPrefab"))
                {
                    nowTapPlayer = hitInfo.transform.GetComponent<PlayerSlotChar>();
                }
            }

            // Moving off the pressed character, or onto a different one, cancels the tap for the
            // rest of this press.
            if (nowTapPlayer != tappedPlayer)
            {
                thatInputCancel = true;
            }

            if (!Input.GetButton("Fire1") && !Input.GetButton("Jump"))
            {
                CloseSkillPopUp();
                // During the berserk wait or position roll the press is left open, so the swipe
                // handling below keeps receiving frames.
                if (state == State.WAIT_FOR_BERSERK_DONE
                 || state == State.WAIT_FOR_POSITION_ROLL) 
                {
                    return;
                }

                pressed = false;

                // The skill fires on release only after an upward flick from a character that can
                // invoke, is not used up, while the battle is still going, and once the charge has
                // finished. The character fired is the one at the head of the queue, which
                // DisplaySkillDetail filled.
                if (tappedPlayer != null
                        && CheckSkillFlickDelta(vecMag)
                        && tappedPlayer.canSkillInvoke()
                        && !tappedPlayer.isShadowed
                        && !turn.IsAnihilated()
                        && (_skillInvokeState == _SKILL_INVOKE_STATE.CAN_INVOKE
                         || _skillInvokeState == _SKILL_INVOKE_STATE.CAN_INVOKE_ALL))
                {
                    _speedup = false;
                    PlayerInvokeSkill(_skillInvokeCharaQueue.Dequeue());
                }
                else if (thatInputCancel == false && tappedPlayer != null && tappedPlayer.isShadowed == false)
                {
                    // Only an uncharged press attacks. A charged press released without a flick
                    // just discards the queue.
                    if (_skillInvokeState == _SKILL_INVOKE_STATE.NORMAL_ATTACK)
                    {
                        PlayerNormalAttack(tappedPlayer);
                    }
                    //イマイチ信用できないので　
                    _skillInvokeCharaQueue.Clear();
                    _skillInvokeState = _SKILL_INVOKE_STATE.NORMAL_ATTACK;
                }
                else if (thatInputCancel == true )
                {
                    //イマイチ信用できないので
                    _skillInvokeCharaQueue.Clear();
                    _skillInvokeState = _SKILL_INVOKE_STATE.NORMAL_ATTACK;
                }

                // Always leave the press in NORMAL_ATTACK so the next press starts fresh, unless a
                // chain is pending.
                if (_skillInvokeState != _SKILL_INVOKE_STATE.CAN_INVOKE_ALL)//本来の判定を壊さないため
                {
                    _skillInvokeState = _SKILL_INVOKE_STATE.NORMAL_ATTACK;
                } 
            }
            else
            {
                // A horizontal drag of more than 40 pixels while waiting for the berserk starts
                // the position roll. Its completion callback reopens WAIT_FOR_INPUT.
                if (Mathf.Abs(vecMag.x) > FLICK_DELTA && state == State.WAIT_FOR_BERSERK_DONE)
                {
                    thatInputCancel = true;
                    state = State.WAIT_FOR_POSITION_ROLL;
                    playerStage.StartSwipeControle(
                        delegate (float nonuse) {
                            state = State.WAIT_FOR_INPUT;
                        }, mousepos
                        );
                }

                if (state == State.WAIT_FOR_POSITION_ROLL || state == State.WAIT_FOR_BERSERK_DONE)
                {
                    return;
                }
                // Drag attack. On the first frame after leaving the pressed character, that
                // character attacks and is shadowed. Later frames sweep toward whichever
                // unshadowed character is under the pointer. PlayerNormalAttack switches to
                // RUN_IN_BATTLE_PHASE, so later frames reach here only in continuous input mode.
                if (nowTapPlayer != tappedPlayer && !popupSkillView.CheckPopupActive()
                 && _skillInvokeState == _SKILL_INVOKE_STATE.NORMAL_ATTACK)
                {
                    if (tappedPlayer != null && !tappedPlayer.isShadowed)
                    {
                        PlayerNormalAttack(tappedPlayer);
                        return;
                    }
                    else if (nowTapPlayer != null && !nowTapPlayer.isShadowed)
                    {
                        // Samples are stored multiplied by the screen ratio and divided back
                        // before raycasting, so the interpolation runs in ratio-scaled space.
                        float ratio = EVVELIA.RootController.root.screenController._screenRatio;
                        if (_lastPos == Vector2.zero) {
                            _lastPos = lastmousepos * ratio;
                        }
                        Vector2 nowPos = mousepos * ratio;

                        int dragSpan = BATTLE_SYNC_ENEMY_TIME;
                        // Ten samples at t = 0, 0.1, ..., 0.9 between the previous and current
                        // positions; a character hit at sample i gets addTime = deltaTime / 10 ×
                        // i. At deltaTime 0.016, sample 5 adds 0.008 s, ordering the characters
                        // crossed within one frame.
                        for (int i = 0; i < dragSpan; i++)
                        {
                            Vector2 midPos = Vector2.Lerp(_lastPos, nowPos, (0.1f * i));
                            PlayerNormalAttackSwipeHit(midPos / ratio, (Time.deltaTime / dragSpan) * i);
                        }
                        // The character under the pointer now attacks with no extra time, unless a
                        // sample already used it.
                        if (!nowTapPlayer.isShadowed)
                        {
                            PlayerNormalAttack(nowTapPlayer);
                        }
                        _lastPos = nowPos;
                    }
                }
                // Holding on the same character for more than 0.2 s opens the skill popup every
                // frame and may start the charge.
                if (thatInputCancel == false && tappedPlayer != null && pressTime > SKILL_DETAIL_LONG_PRESS_TIME)
                {
                    DisplaySkillDetail(tappedPlayer);
                }
            }
        }
    }
    
    /// <summary>
    /// Puts the phase machine into WAIT_FOR_SKILL_EFFECT, where BattlePhase idles until the effect
    /// controller calls back. The preemptive flag selects which skill definition the effect shows,
    /// and it is passed back to the callback unchanged.
    /// </summary>
    private void EnemyInvokeSkillEffect(bool preemptiveSkill)
    {
        phaseState = PhaseState.WAIT_FOR_SKILL_EFFECT;
        if (preemptiveSkill)
        {
            EVVELIA.RootController.root.effectController.SetEnemySkill(
                (bool p) => { EndEnemyInvokeSkillEffect(p); }, turn.topChar.card._skillPreemptive.skillfix, true);
        }
        else
        {
            EVVELIA.RootController.root.effectController.SetEnemySkill(
                (bool p) => { EndEnemyInvokeSkillEffect(p); }, turn.topChar.card.activeSkillInfo().skillfix, false);
        }
    }

    /// <summary>
    /// Applies the skill to the player deck and moves to WAIT_FOR_SKILL_ACTION. From there
    /// BattlePhase steps through the attack, defend, after-action and stable phases, one per frame,
    /// before the next actor.
    /// </summary>
    private void EndEnemyInvokeSkillEffect(bool preemptiveSkill)
    {
        if (preemptiveSkill)
        {
            turn.topChar.card.InvokePreemptiveSkill(playerStage.GetDeck(), this);
        }
        else
        {
            turn.topChar.card.InvokeActiveSkill(playerStage.GetDeck(), this);
        }
        phaseState = PhaseState.WAIT_FOR_SKILL_ACTION;
    }

    /// <summary>
    /// Fires a player active skill. A bad status whose detail2 is not 1 blocks it. Otherwise it
    /// locks the menu, switches to WAIT_FOR_SKILL_DONE, uses up the character and spends an action,
    /// then starts the skill cut-in. The skill itself, the gauge gain and the return to
    /// RUN_IN_BATTLE_PHASE happen only in the cut-in's completion callback.
    /// </summary>
    private void PlayerInvokeSkill(PlayerSlotChar attackChara, bool speedup=false)
    {
        if (attackChara.GetBCP().badStatus != null && attackChara.GetBCP().badStatus.detail2 != 1)
        {
            return;
        }
        DataDungeon.root._canMenuButtonOn = false;

        // Marks the current press as consumed so releasing it cannot also tap.
        thatInputCancel = true;
        state = State.WAIT_FOR_SKILL_DONE;

        // Switches the slot's skill counter display before the character is shadowed.
        attackChara.SetSkillCounterConsumeMode();

        BattleCharacterParam param = attackChara.GetBCP();
        attackChara.ShadowOn();
        attackChara.SetCanAttack(false);

        DataDungeon.root._mmManager.addParam(EVVELIA.COUNT_TYPE.ETERNAL_USE_SKILL, 1);

        _actionCount.UseAction();
        turn.AddSleeper(attackChara.GetBCP(), true,_actionCount.GetNowBattleActionCountOne().GetBonusType());

        // Filled in place by the nested loader callbacks: the colour texture at index 0 and the
        // mask at index 1.
        Texture[] textureL = new Texture[2];
        string graID = attackChara._sdChara.gra_id;
        
        VGAssetBundleOnDemandLoader.GetTextureLoader("chara"+graID, (texture) =>
        {
            EVVELIA.VGAssetBundleOnDemandLoader.GetTextureLoader("chara"+graID + "_mask", (textureMask) =>
            {
                textureL[0] = texture();
                textureL[1] = textureMask();
            });
        });

        // add_berserk_gauge is stored in hundredths; for example, 25 adds 0.25 to the gauge.
        skillInvokeAction.StartInvoke(param, textureL, () =>
        {
            AddBerserkGauge(param.activeSkillInfo().skillfix.add_berserk_gauge / 100f);
            param.InvokeActiveSkill(enemyStage.GetDeck(), this, true);
            state = State.RUN_IN_BATTLE_PHASE;
            turn.UpdateEndPlayCharaCount();
            attackChara.SetSkillCounter(param.GetActiveSkillCount(), false);
        }, _animEffectManager, _actionCount.GetNowBattleActionCountOne().GetBonusType(), speedup);

        // Without continuous input mode, the player's input closes as soon as one skill is used.
        if (turn.IsContinuousInputMode() == false)
        {
            InputEndAttackMember();
        }
    }

    /// <summary>
    /// Current step of the charge sequence; see _SKILL_INVOKE_STATE.
    /// </summary>
    private _SKILL_INVOKE_STATE _skillInvokeState;
    /// <summary>
    /// Characters whose charge completed, in order. A flick release dequeues one, and
    /// NextSkillAttack dequeues the rest of a CAN_INVOKE_ALL chain.
    /// </summary>
    private Queue<PlayerSlotChar> _skillInvokeCharaQueue;
    /// <summary>
    /// The looping charge animation. Non-null means one is already showing; CloseSkillPopUp
    /// destroys it.
    /// </summary>
    private UI2DSpriteAnimation _ui2saSkillCharge;
    /// <summary>
    /// Parent for the charge animation, moved 20 units above the pressed character each time a
    /// charge starts.
    /// </summary>
    public GameObject _panelSpriteAnimation;

    /// <summary>
    /// Called every frame of a long press. It returns early in enemy or preemptive turns, during
    /// berserk, or once the battle is decided, and otherwise shows the popup. A charge starts only
    /// when the character's active skill counter is 0, it is not used up and no charge has begun.
    /// The charge fades in over 0.3 s; when the fade finishes, the character is queued and
    /// CAN_INVOKE is set, so only then can the release flick fire it.
    /// </summary>
    private void DisplaySkillDetail(PlayerSlotChar attackChara)
    {

        if (turn is BattleEnemyOnly || turn is BattleEnemyPreemptiveSkill)
        {
            return;
        }
        if (_berserkUseFlag)
        {
            return;
        }

        if (turn.IsAnihilated())
        {
            return;
        }

        popupSkillView.ShowPopup(attackChara);
        if (attackChara.GetBCP().GetActiveSkillCount() == 0 && attackChara.isShadowed==false)
        {
            // A skill-blocking bad status (detail2 not 1) removes any charge animation instead of
            // starting one.
            if (attackChara.GetBCP().badStatus != null && attackChara.GetBCP().badStatus.detail2 != 1)
            {
                DestroySkillAnimation();
                return;
            }

            // CHARGE_WAIT set below makes later frames of the same press skip this block.
            if (_skillInvokeState != _SKILL_INVOKE_STATE.NORMAL_ATTACK)
            {
                return;
            }

            _skillInvokeState = _SKILL_INVOKE_STATE.CHARGE_WAIT;
            // localPosition is in the slot's own space, so the offset depends on the screen ratio,
            // as the inline note says.
            Vector3 dePos = attackChara.gameObject.transform.localPosition; //importance this variable is depend on screen ratio
            _panelSpriteAnimation.transform.localPosition = new Vector3(dePos.x, dePos.y + 20, 0);
            // At most one charge animation exists; if one is left over, it is only moved.
            if (_ui2saSkillCharge != null)
            {
                return;
            }
            _ui2saSkillCharge = _animEffectManager.SetAnimationEffect("e_state_029", _panelSpriteAnimation.transform, true);
            _ui2saSkillCharge._color = _attrColor[2];
            _ui2saSkillCharge._size = 6.0f;
            _ui2saSkillCharge._loop = true;

            // appear marker
            EVVELIA.RootController.root.effectController.SetSkillGuide(AnchorUI.InverseTransformPoint(attackChara.transform.position));
            _ui2saSkillCharge._sprite.alpha = 0f;
            TweenAlpha ta = TweenAlpha.Begin(_ui2saSkillCharge._sprite.gameObject, 0.3f, 1.0f);
            ta.method = UITweener.Method.EaseOut;

            // Runs when the 0.3 s fade-in ends: it fades the marker out over 1 s and only then
            // makes the skill fireable.
            VGEventDelegate.Set(ta.onFinished, () => {
                // disappear marker
                TweenAlpha.Begin(_ui2saSkillCharge._sprite.gameObject, 1.0f, 0.0f);

                _skillInvokeState = _SKILL_INVOKE_STATE.CAN_INVOKE;
                _skillInvokeCharaQueue.Enqueue(attackChara);

                UI2DSpriteAnimation ui2sa = _animEffectManager.SetAnimationEffect("e_state_024", _panelSpriteAnimation.transform, true);
                ui2sa._color = _attrColor[0];
                ui2sa._size = 5f;
                ui2sa._autoDestroy = true;
                ui2sa._depth = 150;

                popupSkillView.StartCanSkillEffect(_animEffectManager);
            }, true);
        }
    }

    private void SkillCanAll()
    {
        if (_skillInvokeState != _SKILL_INVOKE_STATE.CAN_INVOKE)
        {
            return;
        }

        PlayerSlotChar invokeChara = _skillInvokeCharaQueue.Peek();

        PlayerSlotChar[] allChara = playerStage.GetPlayerSlotChars();
        foreach (PlayerSlotChar listChara in allChara)
        {
            if (!listChara.canSkillInvoke() || invokeChara.GetSlotIndex() == listChara.GetSlotIndex())
            {
                continue;
            }
            if (listChara.isShadowed)
            {
                continue;
            }
            if (listChara.GetBCP().badStatus != null && listChara.GetBCP().badStatus.detail2 != 1)
            {
                continue;
            }

            _skillInvokeCharaQueue.Enqueue(listChara);
            UI2DSpriteAnimation ui2sa = _animEffectManager.SetAnimationEffect("e_state_024", listChara.transform, true);
            ui2sa.gameObject.transform.localPosition = new Vector3(0, 20, 0);
            ui2sa._color = _attrColor[0];
            ui2sa._size = 5f;
            ui2sa._autoDestroy = true;
            ui2sa._depth = 150;
        }

        if (_skillInvokeCharaQueue.Count <= 1)
        {
            return;
        }

        _skillInvokeState = _SKILL_INVOKE_STATE.CAN_INVOKE_ALL;
    }

    /// <summary>
    /// True for an upward flick: the pointer moved up more than 40 pixels (vecMag.y &lt; -40) while
    /// drifting less than 160 pixels sideways. For example, (-50, -80) passes, while (-200, -80)
    /// fails on drift.
    /// </summary>
    public static bool CheckSkillFlickDelta(Vector3 vecMag)
    {
        int deltaSkillInvokeRange = 4;
        //和風のスキルフリック感知では x と y が逆になっている予定(2014/7/4リリース時の画面を元に判断)
        if (vecMag.y < (-FLICK_DELTA) && vecMag.x < (FLICK_DELTA * deltaSkillInvokeRange) && vecMag.x > (-FLICK_DELTA * deltaSkillInvokeRange))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Safe to call with no animation present; clears the reference so the next charge creates a
    /// new one.
    /// </summary>
    private void DestroySkillAnimation()
    {
        if(_ui2saSkillCharge != null)
        {
            _ui2saSkillCharge.DestroyOwn();
            _ui2saSkillCharge = null;
        }
    }

    /// <summary>
    /// Seconds since the current player turn started; Update adds deltaTime every frame, and
    /// PlayerTurn zeros it.
    /// </summary>
    private float _timingTimer;
    /// <summary>
    /// Every normal attack of this turn with its expected end time, kept sorted latest first, used
    /// to find combos.
    /// </summary>
    private List<AttackEndActor> _attackEndTimingActorList;

    /// <summary>
    /// Pairs an attack's expected end time with the turn actor, so a combo can be flagged on the
    /// actor.
    /// </summary>
    private class AttackEndActor
    {
        public float endTime;
        public BattleActor battleActor;
    }

    /// <summary>
    /// Queues one normal attack. It refuses when a bad status blocks attacks or a berserk is
    /// running. Otherwise it uses up the character, computes when its attack should end (timer +
    /// speed-based time + addTime), adds the actor to the turn and records it. Unless
    /// simultaneousAttack is set, every group of three or more attacks ending within ±0.01 s of one
    /// another is flagged as a combo. For example, end times 1.265, 1.270 and 1.270 are each within
    /// 0.005 of the others, so all three become combos.
    /// </summary>
    private void PlayerNormalAttack(PlayerSlotChar attackChara, float addTime = 0f, bool simultaneousAttack = false)
    {
        if (attackChara.GetBCP().badStatus != null && attackChara.GetBCP().badStatus.detail1 != 1)
        {
            return;
        }

        if (_berserkUseFlag)
        {
            return;
        }

        // Clears target reticles as soon as any attack is made.
        enemyStage.DisableReticles();

        EVVELIA.RootController.root.soundController.PlaySE(
            SOUND_POOL.SDDD041_atk_wp_sword_4, false, 1.0f);

        // In tutorial phase 400, attacking with the first slot sets that character's skill counter
        // to 0.
        if (EVVELIA.RootController.root.tutorialController.GetPhase() == 400)
        {
            EVVELIA.RootController.root.tutorialController.ReleaseArrow();
            if (attackChara.GetSlotIndex() == 0)
            {
                attackChara.GetBCP().SetActiveSkillCount(0);
            }
        }

        state = State.RUN_IN_BATTLE_PHASE;

        // A shadowed character is skipped by tap, sweep and auto attack for the rest of the turn.
        attackChara.ShadowOn();
        attackChara.SetCanAttack(false);

        float expectEndTime = _timingTimer + GetAttackEndTime(attackChara) + addTime;
        attackChara.DebugSetSpeed(expectEndTime);

        BattleActor.BONUS_TYPE bonusType = BattleActor.BONUS_TYPE.NORMAL;

        BattleActor actor = turn.AddOrderChar(attackChara.GetBCP(), true, bonusType);
        AttackEndActor attackEndActor = new AttackEndActor();
        attackEndActor.endTime = expectEndTime;
        attackEndActor.battleActor = actor;

        _attackEndTimingActorList.Add(attackEndActor);
        // Descending by end time. Every pair is compared below, so this order does not change
        // which attacks count as a combo.
        _attackEndTimingActorList.Sort(delegate(AttackEndActor a, AttackEndActor b) {
            if (a.endTime < b.endTime) { return 1; } else { return -1; }
        });

        if (!simultaneousAttack)
        {
            List<AttackEndActor> sameList = new List<AttackEndActor>();
            // For each recorded attack, collect every attack, itself included, whose end time lies
            // strictly within the range of it; the list is rebuilt for each attack.
            foreach (AttackEndActor endActor in _attackEndTimingActorList)
            {
                float timeRange = _CHECK_TIME_RANGE;
                float endTime = endActor.endTime;
                foreach (AttackEndActor sameActor in _attackEndTimingActorList)
                {
                    if (endTime > sameActor.endTime - timeRange && endTime < sameActor.endTime + timeRange)
                    {
                        sameList.Add(sameActor);
                    }
                }

                PlayerSlotChar[] charList = playerStage.GetPlayerSlotChars();

                // Three or more means the attack itself plus at least two others; each is flagged
                // on its actor and on its slot's debug display.
                if (sameList.Count >= 3)
                {
                    foreach (AttackEndActor com in sameList)
                    {
                        com.battleActor.combo = true;
                        PlayerSlotChar pslotChar = (PlayerSlotChar)playerStage.FindVisual(com.battleActor.card);
                        pslotChar.DebugSetCombo();
                    }
                }

                sameList.Clear();
            }
        }

        // Without continuous input mode, one attack ends the player's input; it is also left open
        // once the battle is decided.
        if ((turn.IsContinuousInputMode() == false) && (turn.IsAnihilated() == false)) {
            InputEndAttackMember();
        }

        if (EVVELIA.RootController.root.tutorialController.GetPhase() == 400)
        {
            _tutorialWaitTime = 0;
        }
    }

    /// <summary>
    /// Duration = 0.3 × appear ratio + 0.3 × upper ratio. At speed 5000 (slice 100), appear = 0.1 +
    /// 0.0145 × 100 = 1.55 and upper = 0.5 + 0.005 × 100 = 1.0, giving 0.765 s. At speed 10000 or
    /// more it is 0.3 × 0.1 + 0.3 × 0.5 = 0.18 s.
    /// </summary>
    private float GetAttackEndTime(PlayerSlotChar attackerChara)
    {
        float attackEndTime = SKILL_CHARGE_LONG_PRESS_TIME * this.GetSpeedRatioAppear(attackerChara, false);
        attackEndTime += SKILL_CHARGE_LONG_PRESS_TIME * this.GetSpeedRatioUpper(attackerChara, false);

        return attackEndTime;
    }

    /// <summary>
    /// `view` true uses the 3000 / 60 display scale for effect timing; false uses the 10000 / 200
    /// scale used for combo timing, and records the debug values.
    /// </summary>
    private float GetSpeedRatioAppear(PlayerSlotChar attackerChara, bool view)
    {
        if (view)
        {
            return CalcCharaSpeedRatio(attackerChara,
                _CHARA_SPEED_MAX_VIEW,
                _CHARA_UP_SPEED_SLICE_NUM_VIEW,
                _FAST_ATTACK_RATIO_APPEAR,
                _SLOW_ATTACK_RATIO_APPEAR,
                view);
        }
        else
        {
            return CalcCharaSpeedRatio(attackerChara,
                _CHARA_SPEED_MAX,
                _CHARA_UP_SPEED_SLICE_NUM,
                _FAST_ATTACK_RATIO_APPEAR,
                _SLOW_ATTACK_RATIO_APPEAR,
                view);
        }
    }

    private float GetSpeedRatioUpper(PlayerSlotChar attackerChara, bool view)
    {
        if (view)
        {
            return CalcCharaSpeedRatio(attackerChara,
                _CHARA_SPEED_MAX_VIEW,
                _CHARA_UP_SPEED_SLICE_NUM_VIEW,
                _FAST_ATTACK_RATIO_UPPER,
                _SLOW_ATTACK_RATIO_UPPER,
                view);
        }
        else
        {
            return CalcCharaSpeedRatio(attackerChara,
                _CHARA_SPEED_MAX,
                _CHARA_UP_SPEED_SLICE_NUM,
                _FAST_ATTACK_RATIO_UPPER,
                _SLOW_ATTACK_RATIO_UPPER,
                view);
        }
    }

    /// <summary>
    /// Maps speed to a multiplier. The slice index is speed / (max / slices), clamped to 1 to
    /// slices, and the result falls linearly from near slowAttackRatio at slice 1 to exactly
    /// fastAttackRatio at the top slice. Because index 0 is raised to 1, the slowest value with 200
    /// slices and the appear ratios is 0.1 + 2.9 / 200 × 199 = 2.9855, not 3.
    /// </summary>
    private float CalcCharaSpeedRatio(PlayerSlotChar attackerChara,
            int charaSpeedMax,
            int charaUpSpeedSliceNum,
            float fastAttackRatio,
            float slowAttackRatio,
            bool view)
    {
        // The speed is truncated to an integer, and the slice width uses integer division (10000 /
        // 200 = 50).
        int myspeed = (int)(attackerChara.GetBCP().GetSPD());
        int wariate = charaSpeedMax / charaUpSpeedSliceNum;

        int index = myspeed / wariate;
        if (index > charaUpSpeedSliceNum)
        {
            index = charaUpSpeedSliceNum;
        }
        else if (index <= 0)
        {
            index = 1;
        }

        // The fraction is computed in float, since the ratio arguments are floats; only the slice
        // index is an integer.
        float destTime = fastAttackRatio + ((slowAttackRatio - fastAttackRatio ) / charaUpSpeedSliceNum) * (charaUpSpeedSliceNum - index);
        if (view == false)
        {
            attackerChara.DebugSetSpeedStatic(index, myspeed, destTime);
        }

        return destTime;
    }

    /// <summary>
    /// Raycasts one drag sample point and attacks an unshadowed character found there, using
    /// addTime to order it within the frame.
    /// </summary>
    private void PlayerNormalAttackSwipeHit(Vector2 checkPos, float addTime)
    {
        RaycastHit hitInfo;
        bool isHit = UICamera.Raycast(checkPos, out hitInfo);
        PlayerSlotChar nowTapPlayer = null;
        if (isHit)
        {
            if (hitInfo.transform.name.StartsWith("PlayerCharPrefab"))
            {
                nowTapPlayer = hitInfo.transform.GetComponent<PlayerSlotChar>();
                if (nowTapPlayer != null && !nowTapPlayer.isShadowed)
                {
                    PlayerNormalAttack(nowTapPlayer, addTime, false);
                }
            }
        }
    }

    /// <summary>
    /// Tutorial wrapper around CheckForSwipe. In phase 400, steps other than 9 and 10 use normal
    /// input; in phase 500, every step but 16 does. The remaining cases keep press tracking but act
    /// only at phase 400 step 10, where only the first slot may fire its charged skill, and at
    /// phase 500 step 16, where only the berserk position swipe is read. In any other phase,
    /// presses are tracked but nothing fires.
    /// </summary>
    private void CheckForSwipeTutorial()
    {
        if (EVVELIA.RootController.root.tutorialController.GetPhase() == 400)
        {
            if (EVVELIA.RootController.root.tutorialController.GetStep() == 7)
            {
                // After more than 5 s at step 7 without an attack, attacks are blocked and forced
                // text is shown; the text's callback unblocks them.
                _tutorialWaitTime += Time.fixedDeltaTime;
                if (_tutorialWaitTime > 5f)
                {
                    _tutorialWaitTime = 0f;
                    EVVELIA.RootController.root.tutorialController.SetTutorialBattleNotAttack(true);
                    EVVELIA.RootController.root.tutorialController.ForceTutorialText(200053, delegate(string result) {
                        EVVELIA.RootController.root.tutorialController.SetTutorialBattleNotAttack(false);
                    });
                }
            }
            if (EVVELIA.RootController.root.tutorialController.GetStep() != 10 && EVVELIA.RootController.root.tutorialController.GetStep() != 9)
            {
                CheckForSwipe();
                return;
            }
        }
        if (EVVELIA.RootController.root.tutorialController.GetPhase() == 500)
        {
            if (EVVELIA.RootController.root.tutorialController.GetStep() != 16)
            {
                CheckForSwipe();
                return;
            }
        }

        if (state == State.WAIT_FOR_SKILL_DONE) {
            pressed = false;
            return;
        }

        if ((state != State.WAIT_FOR_INPUT) && (turn==null || (turn.IsContinuousInputMode() == false)) ) {
            pressed = false;
            return;
        }

        if (pressed == false)
        {
            if (Input.GetButton("Fire1") || Input.GetButton("Jump"))
            {
                thatInputCancel = false;
                pressTime = 0f;
                lastmousepos = Input.mousePosition;
                _lastPos = Vector2.zero;

                RaycastHit hitInfo;
                bool isHit = UICamera.Raycast(lastmousepos, out hitInfo);
                if (isHit)
                {
                    if (hitInfo.transform.name.StartsWith("PlayerCharPrefab"))
                    {
                        pressed = true;
                        tappedPlayer = hitInfo.transform.GetComponent<PlayerSlotChar>();

                        if (tappedPlayer.GetBCP().badStatus != null && tappedPlayer.GetBCP().badStatus.detail1 != 1)
                        {
                            tappedPlayer = null;
                        }
                        // Unlike CheckForSwipe, every new press resets the charge state here.
                        _skillInvokeState = _SKILL_INVOKE_STATE.NORMAL_ATTACK;
                    }
                }
            }
        }
        else
        {
            pressTime += Time.deltaTime;

            Vector3 mousepos = Input.mousePosition;
            Vector3 vecMag = lastmousepos - mousepos;

            RaycastHit hitInfo;
            bool isHit = UICamera.Raycast(mousepos, out hitInfo);
            PlayerSlotChar nowTapPlayer = null;
            if (isHit)
            {
                if (hitInfo.transform.name.StartsWith("PlayerCharPrefab"))
                {
                    nowTapPlayer = hitInfo.transform.GetComponent<PlayerSlotChar>();
                }
            }
            if (nowTapPlayer != tappedPlayer)
            {
                thatInputCancel = true;
            }

            if (EVVELIA.RootController.root.tutorialController.GetPhase() == 400)
            {
                if (EVVELIA.RootController.root.tutorialController.GetStep() == 10)
                {
                    if (!Input.GetButton("Fire1") && !Input.GetButton("Jump"))
                    {
                        CloseSkillPopUp();

                        pressed = false;

                        // At this step only the first slot can act; other characters' releases are
                        // ignored.
                        if (tappedPlayer == null || tappedPlayer.GetSlotIndex() != 0)
                        {
                            return;
                        }
                        if (CheckSkillFlickDelta(vecMag)
                            && tappedPlayer.canSkillInvoke()
                            && !tappedPlayer.isShadowed
                            && !turn.IsAnihilated()
                            )
                        {
                            // Fires with the pressed character directly, and the charge queue is
                            // not dequeued here.
                            if (_skillInvokeState == _SKILL_INVOKE_STATE.CAN_INVOKE
                             || _skillInvokeState == _SKILL_INVOKE_STATE.CAN_INVOKE_ALL)
                            {
                                _speedup = false;
                                PlayerInvokeSkill(tappedPlayer);
                                //最初は絶対に当たるので
                                EVVELIA.RootController.root.tutorialController.ReleaseArrowTrace();
                            }
                        }
                    }
                    else if (thatInputCancel == false && tappedPlayer != null && pressTime > SKILL_DETAIL_LONG_PRESS_TIME)
                    {
                        DisplaySkillDetail(tappedPlayer);
                    }
                }
            }

            if (EVVELIA.RootController.root.tutorialController.GetPhase() == 500 &&
                EVVELIA.RootController.root.tutorialController.GetStep() == 16)
            {
                // Same berserk swipe as in normal play, but finishing the roll also advances the
                // tutorial.
                if (Mathf.Abs(vecMag.x) > FLICK_DELTA && state == State.WAIT_FOR_BERSERK_DONE)
                {
                    thatInputCancel = true;
                    state = State.WAIT_FOR_POSITION_ROLL;
                    playerStage.StartSwipeControle(
                        delegate (float nonuse) {
                            state = State.WAIT_FOR_INPUT;

                            EVVELIA.RootController.root.tutorialController.NextTutorial();
                        }, mousepos
                        );
                }
            }
        }
    }

    private void InputEndAttackMember()
    {
        playerStage.InputEndAttackMember();
    }

    /// <summary>
    /// Enemies with a preemptive skill, collected in SetUp; a non-empty list makes the battle start
    /// with their turn.
    /// </summary>
    private List<BattleCharacterParam> _preemptiveEnemyList;

    /// <summary>
    /// Called once by BattleEnd with true, the portal choice and whether the player won.
    /// </summary>
    private BattleDoneCallback battleDone;

    /// <summary>
    /// With _bossEffect, selects the victory animation in PhaseNextChar; these are used only when
    /// the player wins.
    /// </summary>
    private bool _goalCell;

    private int _bossEffect;

    /// <summary>
    /// Tapping the enemy that is already targeted makes every unused character attack it during a
    /// player turn, or only clears the reticles otherwise. Tapping another enemy moves the target
    /// to its slot index and shows its reticle and name.
    /// </summary>
    public void EnemySelectButtonTapped(BattleQuestEnemy sender, BattleCharacterParam param)
    {
        BattleQuestEnemy srcBQE = enemyStage.GetBattleQuestEnemy(param);
        if (srcBQE._goReticleImage.activeSelf)
        {
            if (turn is BattleSingle)
            {
                SetAutoAttackChar();
            } else {
                enemyStage.DisableReticles();
            }
        }
        else
        {

            enemyStage.DisableReticles();
            enemyStage.GetDeck().SetVictime(param.GetSlotIndex());
            sender.GetComponent<BattleQuestEnemy>()._goReticleImage.SetActive(true);
            sender.ActiveName();
        }
    }

    //▽　チュートリアル時は表示しない為の処理

    private void SetAutoAttackChar()
    {
        // Auto attack, available only in tutorial phase 9999 and while the battle is undecided.
        // The unused characters are shuffled (Fisher–Yates: for n from count − 1 down to 1, swap
        // item n with a random k in 0..n), then each attacks with simultaneousAttack set, so this
        // burst skips the combo check.
        if (EVVELIA.RootController.root.tutorialController.GetPhase() != 9999)
        {
            return;
        }
        if (turn.IsAnihilated())
        {
            return;
        }
        //インスタンス取得
        PlayerSlotChar[] charList = playerStage.GetPlayerSlotChars();

        List<PlayerSlotChar> playerList = new List<PlayerSlotChar>();
        foreach (PlayerSlotChar player in charList)
        {
            if (!player.isShadowed)
            {
                playerList.Add(player);
            }
        }

        System.Random rnd = new System.Random();
        int n = playerList.Count;
        while (n > 1)
        {
            n--;
            int k = rnd.Next(n + 1);
            PlayerSlotChar value = playerList[k];
            playerList[k] = playerList[n];
            playerList[n] = value;
        }

        foreach (PlayerSlotChar player in playerList)
        {
            if (!player.isShadowed)
            {
                PlayerNormalAttack(player,0f,true);
            }
        }
    }

    //▽ 敵側のターンに入る = 敵側の行動



    private void EnemyTurn()
    {
        // Starts an enemy turn. During a tutorial with the battle-keep flag, every enemy is healed
        // first. Setting RUN_IN_BATTLE_PHASE and USE_NEXT_CHAR lets BattlePhase start stepping
        // enemy actions on the next frame.
        if (EVVELIA.RootController.root.tutorialController.GetPhase() != 9999)
        {
            if (EVVELIA.RootController.root.tutorialController.CheckTutorialBattleKeep()){
                enemyStage.GetDeck().TutorialHealTAll(1);
            }
        }

        turn = new BattleEnemyOnly(playerStage.GetDeck(), enemyStage.GetDeck(), this);
        state = State.RUN_IN_BATTLE_PHASE;
        phaseState = PhaseState.USE_NEXT_CHAR;

        enemyStage.UpdateSwitchHP();
    }

    /// <summary>
    /// Closes player input first, then runs the preemptive-skill turn; PhaseNextChar sends each of
    /// its actors to EnemyInvokeSkillEffect(true).
    /// </summary>
    private void EnemeyPreemptiveSkillTurn()
    {
        InputEndAttackMember();
        turn = new BattleEnemyPreemptiveSkill(playerStage.GetDeck(), enemyStage.GetDeck(), this);
        state = State.RUN_IN_BATTLE_PHASE;
        phaseState = PhaseState.USE_NEXT_CHAR;
    }

    public void SlotStopTap()
    {

    }

    /// <summary>
    /// Core per-frame step while phaseState is USE_NEXT_CHAR. It waits for running effects. If one
    /// side is wiped out, it handles the battle result. If the turn is over, it does the
    /// end-of-turn bookkeeping and starts the turn-end countdown. Then, in the same call, if the
    /// turn has a ready actor, it dispatches that actor's action.
    /// </summary>
    private void PhaseNextChar()
    {
        if (busyObjectCount > 0)
        {
            return;
        }

        if (turn.IsAnihilated())
        {
            DataDungeon.root._canMenuButtonOn = false;
            // While the tutorial keeps the battle going, the enemies are healed and the battle
            // cannot end.
            if (EVVELIA.RootController.root.tutorialController.GetPhase() != 9999
             && EVVELIA.RootController.root.tutorialController.CheckTutorialBattleKeep())
            {
                enemyStage.GetDeck().TutorialHealTAll(1);
                return;
            }

            bool playerWon = turn.IsPlayerWon();
            // While the last enemy defence animation is still running, a won battle keeps playing
            // out ready player attacks; the function then returns and retries on a later frame.
            if (!WaitEnemyDamageEffectLast())
            {
                if (playerWon && !turn.IsOver() && turn.IsReady())
                {
                    turn.NormalAttack(false);
                    if (turn != null && turn.topChar != null && !turn.topChar.isEnemy)
                    {
                        turn.ConsumeChar();
                        phaseState = PhaseState.USE_NEXT_CHAR;
                    }
                    if (!turn.IsContinuousInputMode())
                    {
                        InputEndAttackMember();
                    }
                }
                return;
            }

            // The battle is decided: on a win, the end-of-turn skill and bad status updates run.
            // DONE then stops the phase machine, and a result animation is created whose
            // completion leads to BattleEnd.
            CloseSkillPopUp();
            if (playerWon)
            {
                turn.UpdateSkillOnTurnEnd();
                turn.ConsumeAffectedSkill();
                playerStage.GetDeck().BattleEmdUpdateBadStatus();
                playerStage.UpdateVisual();
                _dungeonScreen.StartDeleteBossBg();
            }
            phaseState = PhaseState.DONE;
            BattleLogger.Log("Player is " + (playerWon ? "Win" : "Lose"));
            Debug.Log(BattleLogger.Dump());

            _lwfObject = NGUITools.AddChild(_lwfObjectParent, _lwfObjectPrefab).GetComponent<UILWFObject>();
            _lwfObject.gameObject.SetActive(true);
            if (playerWon)
            {
                // On a goal cell, bossEffect 0 plays "floorclear" and any other value plays
                // "stageclear"; other wins play "victory", and a loss plays "gameover".
                if (_goalCell)
                {
                    if (_bossEffect == 0)
                    {
                        _lwfPlayer.InitializeDun(_lwfObject, "floorclear", OnLoadLWF);
                    }
                    else
                    {
                        _lwfPlayer.InitializeDun(_lwfObject, "stageclear", OnLoadLWF);
                    }
                }
                else
                {
                    _lwfPlayer.InitializeDun(_lwfObject, "victory", OnLoadLWF);
                }
            }
            else
            {
                _lwfPlayer.InitializeDun(_lwfObject, "gameover", OnLoadLWF);
            }
            // No further actions can be spent once the result is showing.
            _actionCount.SetAllOff();
            return;
        }

        if (turn.IsOver())
        {
            // The turn ends only after enemy defence animations finish, and not while a berserk is
            // running.
            if (!WaitEnemyDamageEffect())
            {
                return;
            }
            if (_berserkUseFlag)
            {
                return;
            }

            turn.UpdateSkillOnTurnEnd();
            // After an enemy turn, each enemy's per-turn heal is shown at that enemy. After a
            // player turn, the members' heals are summed into one number shown on the third slot,
            // against the deck's max HP.
            if (turn is BattleEnemyOnly)
            {
                foreach (BattleCharacterParam enemy in enemyStage.GetDeck().AllMember())
                {
                    int heal = enemy.DoHealTurn();
                    if (heal > 0)
                    {
                        GameObject num = Instantiate(damageNumberPrefab) as GameObject;
                        num.transform.parent = enemyStage.FindEffectSpawnTransform(enemy).transform;
                        num.transform.localPosition = Vector3.zero;
                        num.transform.localScale = Vector3.one;
                        DamageNumber dn = num.GetComponent<DamageNumber>();
                        dn.Setup(0, heal, enemy.GetMAXHP(), true, _DAMGAE_TYPE.HEAL, ++_damageNumDepth, enemy.slotIndex);
                    }
                }
            }
            else if (turn is BattleSingle)
            {
                int healSum = 0;
                foreach (BattleCharacterParam member in playerStage.GetDeck().AllMember())
                {
                    healSum += member.DoHealTurn();
                }
                if (healSum > 0)
                {
                    GameObject num = Instantiate(damageNumberPrefab) as GameObject;
                    num.transform.parent = playerStage.GetPlayerSlotChars()[2].gameObject.transform;
                    num.transform.localPosition = Vector3.zero;
                    num.transform.localScale = Vector3.one;
                    DamageNumber dn = num.GetComponent<DamageNumber>();
                    dn.Setup(0, healSum, playerStage.GetDeck().GetMaxHP(0), true, _DAMGAE_TYPE.HEAL, ++_damageNumDepth);
                }
            }

            // After an enemy turn, enemy wait and skill counters tick, and any berserk carry-over
            // list is dropped, so it cannot reach a later player turn.
            if (turn is BattleEnemyOnly)
            {
                enemyStage.GetDeck().DecreaseWaitCount();
                enemyStage.UpdateSkillCount();
                enemyStage.UpdateVisual();
                if (_berserkBeforeDoCharaList != null)
                {
                    _berserkBeforeDoCharaList.Clear();
                }
                _berserkBeforeDoCharaList = null;
            }
            else if (turn is BattleSingle)
            {
                playerStage.DisplayCharaTexture();
            }

            // Begins the 0.5 s countdown in Update. The busy count is forced to 0 so an effect
            // that never finished cannot hold up the next turn.
            state = State.WAIT_FOR_TURN_END;
            _TurnEndTime = TURN_END_WAIT;
            busyObjectCount = 0;
            if (EVVELIA.RootController.root.tutorialController.GetPhase() != 9999)
            {
                EVVELIA.RootController.root.tutorialController.ReleaseArrowTrace();
            }
        }

        // Dispatches the next ready actor. A preemptive turn always plays the skill effect. An
        // enemy uses its skill when it has one and no blocking status; a blocked enemy resets its
        // skill count and attacks normally. A player actor attacks with its combo flag and is
        // consumed immediately, skipping the per-action wait phases.
        if (turn.IsReady())
        {
            if (turn is BattleEnemyPreemptiveSkill)
            {
                EnemyInvokeSkillEffect(true);
            }
            else if (turn.topChar.isEnemy)
            {
                if (turn.topChar.card.canSkill)
                {
                    if (turn.topChar.card.badStatus == null || turn.topChar.card.badStatus.detail2 == 1)
                    {
                        EnemyInvokeSkillEffect(false);
                    }
                    else
                    {
                        turn.topChar.card.ResetSkillCount();
                        turn.NormalAttack(false);
                        phaseState = PhaseState.WAIT_FOR_ATTCK_CHAR_ACTION;
                    }
                }
                else
                {
                    turn.NormalAttack(false);
                    phaseState = PhaseState.WAIT_FOR_ATTCK_CHAR_ACTION;
                }
            }
            else
            {
                turn.NormalAttack(turn.topChar.combo);
                phaseState = PhaseState.WAIT_FOR_ATTCK_CHAR_ACTION;
                if (turn != null && turn.topChar != null && !turn.topChar.isEnemy)
                {
                    turn.ConsumeChar();
                    phaseState = PhaseState.USE_NEXT_CHAR;
                }
            }
        }
    }

    /// <summary>
    /// Closes the popup, removes the charge animation and the on-screen skill guide together.
    /// </summary>
    private void CloseSkillPopUp()
    {
        popupSkillView.ClosePopup();
        DestroySkillAnimation();
        EVVELIA.RootController.root.effectController.ReleaseSkillGuide();
    }

    /// <summary>
    /// Only a player turn waits for enemy defence animations. While they are unfinished, this
    /// nudges the enemy visuals and returns false, so PhaseNextChar retries next frame.
    /// </summary>
    private bool WaitEnemyDamageEffect()
    {
        if (turn is BattleSingle && !enemyStage.CheckDefenseActionEnd())
        {
            enemyStage.TurnEndStateChange();
            return false;
        }
        return true;
    }

    /// <summary>
    /// The battle-end version of the wait; while the animations are unfinished, it starts the 5 s
    /// delayed nudge below and returns false.
    /// </summary>
    private bool WaitEnemyDamageEffectLast()
    {
        if (turn is BattleSingle && !enemyStage.CheckDefenseActionEndLast())
        {
            StartCoroutine(BattleEndEnemyEffectWait());
            return false;
        }
        return true;
    }

    private IEnumerator BattleEndEnemyEffectWait()
    {
        yield return new WaitForSeconds(5f);
        enemyStage.TurnEndStateChange();
    }

    /// <summary>
    /// Plays the loaded result animation; OnBattleEndLWFEnd runs as its completion callback.
    /// </summary>
    private void OnLoadLWF(string result)
    {
        _lwfPlayer.Play(OnBattleEndLWFEnd, "_play", new string[] { "finish" }, new bool[1]);
    }

    /// <summary>
    /// After the result animation: a won battle with a portal either runs the portal tutorial
    /// scenario (spot tutorial 11) or asks the return-point question; both end in BattleEnd. Any
    /// other outcome calls BattleEnd immediately and advances the tutorial where required.
    /// </summary>
    private void OnBattleEndLWFEnd(string result)
    {
        if (CheckExistPortal() && turn.IsPlayerWon())
        {
            if (EVVELIA.RootController.root.tutorialController.GetSpotTutorial() == 11)
            {
                _lwfObject.gameObject.SetActive(false);
                EVVELIA.RootController.root.tutorialController.SetOnEndScenarioCallBack(OnWaitMugeonTutorialScenario1);
                EVVELIA.RootController.root.tutorialController.NextSpotTutorial(string.Empty);
            }
            else
            {
                _lwfObject.gameObject.SetActive(false);
                EVVELIA.RootController.root.dialogController.SetDialog(EVVELIA.DIALOG_ID.RETURN_POINT_DIALOG, OnCheckPortalDialog);
            }
        }
        else
        {
            BattleEnd();
            if (EVVELIA.RootController.root.tutorialController.GetPhase() == 400)
            {
                EVVELIA.RootController.root.tutorialController.NextTutorial(string.Empty);
            }
            if (EVVELIA.RootController.root.tutorialController.GetPhase() == 500)
            {
                EVVELIA.RootController.root.networkController.SaveTutorialStep(900);
            }
        }
    }

    /// <summary>
    /// A portal is offered after the last battle when the map's next cell is a portal or spot
    /// tutorial 11 is active, or on any cell whose map is_last is 1 with floor above 0.
    /// </summary>
    private bool CheckExistPortal()
    {
        if (DataDungeon.root._saveStartData._questMap.next_is_portal == 1
         || EVVELIA.RootController.root.tutorialController.GetSpotTutorial() == 11)
        {
            if (DataDungeon.root._lastBattle)
            {
                return true;
            }
        }
        if (DataDungeon.root._saveStartData._questMap.floor > 0 && DataDungeon.root._saveStartData._questMap.is_last == 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Ends the portal tutorial scenario by taking the portal; clearing the callback first stops
    /// the scenario end from firing it again.
    /// </summary>
    private void OnWaitMugeonTutorialScenario1(string result)
    {
        EVVELIA.RootController.root.tutorialController.SetOnEndScenarioCallBack(null);
        _usePortal = true;
        BattleEnd();
    }

    /// <summary>
    /// Button_Return takes the portal and Button_Next continues; any other reply keeps the previous
    /// _usePortal.
    /// </summary>
    private void OnCheckPortalDialog(GameObject go, string param)
    {
        switch (param)
        {
            case "Button_Return":
                _usePortal = true;
                break;
            case "Button_Next":
                _usePortal = false;
                break;
        }
        BattleEnd();
        if (EVVELIA.RootController.root.tutorialController.GetSpotTutorial() != 0)
        {
            EVVELIA.RootController.root.tutorialController.NextSpotTutorial(string.Empty);
        }
    }

    /// <summary>
    /// A win, or any result while _floor is not -1, saves the deck's HP, gauge and per-member
    /// status and skill data and reports back through battleDone. A loss with _floor at -1 destroys
    /// the result animation and offers the continue dialog instead.
    /// </summary>
    private void BattleEnd()
    {
        bool playerWon = turn.IsPlayerWon();
        if (playerWon || DataDungeon.root._saveStartData._floor != -1)
        {
            DataDungeon.root._canMenuButtonOn = true;
            DataDungeon.root._saveProgressData._hp = playerStage.GetDeck().GetHP(0);
            List<BattleCharacterParam> members = playerStage.GetDeck().AllMember();
            int count = members.Count;
            DataDungeon.root._saveProgressData._badStatus = new staticdata.buff[count];
            DataDungeon.root._saveProgressData._badStatusTime = new int[count];
            DataDungeon.root._saveProgressData._skillTurn = new int[count];
            DataDungeon.root._saveProgressData._skillCount = new int[count];
            DataDungeon.root._saveProgressData._berserkGauge = playerStage.BerserkGaugeValue;
            // The saved arrays are indexed in AllMember order, so restoring them must use the same
            // order.
            for (int i = 0; i < count; i++)
            {
                DataDungeon.root._saveProgressData._badStatus[i] = members[i].badStatus;
                DataDungeon.root._saveProgressData._badStatusTime[i] = members[i].badStatusTime;
                DataDungeon.root._saveProgressData._skillTurn[i] = members[i].GetActiveSkillCount();
                DataDungeon.root._saveProgressData._skillCount[i] = members[i].skillLimit;
            }
            playerStage.SetReadyForBattle(null);
            _lwfObject.gameObject.SetActive(false);
            enemyStage.PurgeSlot();
            _dungeonScreen.ReleaseEnemyImages();
            // Called before the effect and animation cleanup below; turn is nulled and the state
            // reset afterwards.
            battleDone(true, _usePortal, playerWon);
            turn = null;
            state = State.WAIT_FOR_SETUP;
        }
        else
        {
            _lwfObject.gameObject.SetActive(false);
            GameObject.DestroyObject(_lwfObject.gameObject);
            _lwfObject = null;
            EVVELIA.RootController.root.dialogController.SetDialog(EVVELIA.DIALOG_ID.DUNGEON_CONTINUE, ContinueResult);
            return;
        }

        EVVELIA.RootController.root.effectController.ReleaseDungeonEffect();
        _lwfObject.gameObject.SetActive(false);
        GameObject.DestroyObject(_lwfObject.gameObject);
        _lwfObject = null;
        playerStage.SetReadyForBattle(null);
        enemyStage.PurgeSlot();
        _dungeonScreen.CloseAttributeIcon();
    }

    // YES! NO! Dialog

    private void ContinueResult(GameObject dialog, string message)
    {
        // "continue" clears every bad status and heals by 100 times max HP. It then starts a new
        // player turn and advances the enemies as though their turn had passed. "gameover" sends
        // the quest result and leaves the screen in OnGameOver.
        if (message == "continue")
        {
            DataDungeon.root._canMenuButtonOn = true;

            playerStage.SetReadyForBattle(null);
            turn = null;
            state = State.WAIT_FOR_SETUP;

            List<BattleCharacterParam> chars = playerStage.playerDeck.AllMember();
            foreach (BattleCharacterParam chara in chars)
            {
                chara.ClearBadStatus();
            }

            // Heal receives 100 times the deck's max HP.
            playerStage.playerDeck.Heal(playerStage.playerDeck.GetMaxHP(0) * 100);
            playerStage.UpdateVisual();
            PlayerTurn();

            enemyStage.GetDeck().DecreaseWaitCount();
            enemyStage.UpdateSkillCount();
            enemyStage.UpdateVisual();

            BattleQuestEnemy[] allEnemy = enemyStage.GetBattleQuestEnemyAll();

            // Only enemies still alive are returned to their waiting state.
            foreach (BattleQuestEnemy quest in allEnemy)
            {
                if (quest.GetBCP().GetHP() > 0)
                {
                    quest.SetStateWaitEnd();
                }
            }
        }
        else if (message == "gameover")
        {
            // Reports the run's items, weapons, equipment and score; the callback decides whether
            // the screen is left.
            EVVELIA.RootController.root.networkController.SendQuestResult(
                DATAPOOL.root.quest_map.battle_result_id,
                0,
                DataKnapsack.root.GetItemCharaGetList(),
                DataKnapsack.root.GetItemDeleteList(),
                DataKnapsack.root.GetWeaponGetList(),
                DataKnapsack.root.GetWeaponDeleteList(),
                DataKnapsack.root.GetEquipList(),
                DataDungeon.root._dungeonScore.GetSumScore(),
                string.Empty,
                DataDungeon.root._dungeonScore.GetScoreList(),
                DataDungeon.root._mmManager.SendValue(),
                delegate(string result)
                {
                    OnGameOver(result);
                });
        }
    }

    private void OnGameOver(string result)
    {

        // Only "rc_normal" tears the dungeon down; any other result is logged and the screen stays
        // as it is.
        if (result != "rc_normal")
        {
            Debug.Log("OnGameOver error = " + result);
            return;
        }

        EVVELIA.RootController.root.effectController.ReleaseDungeonEffect();
        playerStage.SetReadyForBattle(null);
        enemyStage.PurgeSlot();
        _dungeonScreen.ReleaseEnemyImages();
        _dungeonScreen.CloseAttributeIcon();
        DataDungeon.root.DeleteAllQuestDataCache();
        DataKnapsack.root.ClearDataKnapsack();
        _dungeonScreen.PurgeMazeObjects();
        // Cleanup comes first: cached quest data and knapsack data are cleared before the screen
        // changes.
        EVVELIA.RootController.root.screenController.SetScreen(EVVELIA.SCREEN_ID.QUEST_SELECT_SCREEN);
    }

    private PhaseState phaseState;
    /// <summary>
    /// Steps of a single action. BattlePhase advances one step per frame. WAIT_FOR_SKILL_EFFECT
    /// waits for a callback, and DONE stops the machine until the next turn.
    /// </summary>
    public enum PhaseState
    {
        USE_NEXT_CHAR,
        WAIT_FOR_SKILL_EFFECT,
        WAIT_FOR_SKILL_ACTION,
        WAIT_FOR_ATTCK_CHAR_ACTION,
        WAIT_FOR_DEFEND_CHAR_ACTION,
        WAIT_FOR_AFTER_CHAR_ACTION,
        WAIT_FOR_STAGE_STABLE,
        DONE,
    }

    /// <summary>
    /// The current turn. It is replaced at every turn change and nulled when the battle ends;
    /// BattlePhase and most handlers assume it is set.
    /// </summary>
    private ABattleTurn turn;
    /// <summary>
    /// Frames counted in WAIT_FOR_AFTER_CHAR_ACTION.
    /// </summary>
    private int waitsync;
    /// <summary>
    /// One phase step per frame. Example for an enemy normal attack: attack (1 frame), defend (1
    /// frame, resets waitsync), after-action (waitsync 0 to 10, moving on at the 11th frame) and
    /// stable (1 frame, consumes the actor): 14 frames in total. A player action waits 2 frames in
    /// after-action, and in continuous input mode neither waits.
    /// </summary>
    private void BattlePhase()
    {
        switch (phaseState)
        {
            case PhaseState.USE_NEXT_CHAR:
                PhaseNextChar();
                break;
            case PhaseState.WAIT_FOR_SKILL_EFFECT:
                break;
            case PhaseState.WAIT_FOR_SKILL_ACTION:
                phaseState = PhaseState.WAIT_FOR_ATTCK_CHAR_ACTION;
                break;
            case PhaseState.WAIT_FOR_ATTCK_CHAR_ACTION:
                phaseState = PhaseState.WAIT_FOR_DEFEND_CHAR_ACTION;
                break;
            case PhaseState.WAIT_FOR_DEFEND_CHAR_ACTION:
                waitsync = 0;
                phaseState = PhaseState.WAIT_FOR_AFTER_CHAR_ACTION;
                break;
            case PhaseState.WAIT_FOR_AFTER_CHAR_ACTION:
                int limitDelay = 1;
                if (turn != null && turn.topChar != null)
                {
                    limitDelay = turn.topChar.isEnemy ? BATTLE_SYNC_ENEMY_TIME : BATTLE_SYNC_PLAYER_TIME;
                }

                if ((waitsync < limitDelay) && (turn.IsContinuousInputMode() == false))
                {
                    waitsync++;
                }
                else
                {
                    phaseState = PhaseState.WAIT_FOR_STAGE_STABLE;
                }
                break;
            case PhaseState.WAIT_FOR_STAGE_STABLE:
                turn.ConsumeChar();
                phaseState = PhaseState.USE_NEXT_CHAR;
                break;
            case PhaseState.DONE:
            default:
                break;
        }

        // During an enemy turn, the player side is redrawn every frame.
        if (turn is BattleEnemyOnly)  {
            playerStage.UpdateVisual();
        }
    }

    /// <summary>
    /// Advances the combo clock. During WAIT_FOR_TURN_END it counts down and starts the next turn;
    /// otherwise it reads input and, during a battle or berserk phase, steps BattlePhase.
    /// </summary>
    private void Update()
    {
        _timingTimer += Time.deltaTime;

        if (state == State.WAIT_FOR_TURN_END)
        {
            pressed = false;

            _TurnEndTime -= Time.deltaTime;
            if (_TurnEndTime <= 0.0f)
            {
                state = State.WAIT_FOR_INPUT;
                phaseState = PhaseState.DONE;

                // After a player turn, the enemies act. After any other turn (enemy, preemptive or
                // berserk), a new player turn begins.
                if (turn is BattleSingle)
                {
                    EnemyTurn();
                }
                else
                {
                    PlayerTurn();
                }
            }
        }
        else
        {
            // In phase 9999 input is read normally; otherwise the tutorial wrapper is used, unless
            // the tutorial currently blocks attacks.
            if (EVVELIA.RootController.root.tutorialController.GetPhase() == 9999)
            {
                CheckForSwipe();
            } else {
                if (!EVVELIA.RootController.root.tutorialController.CheckTutorialBattleNotAttack())
                {
                    CheckForSwipeTutorial();
                }
            }


            if (turn != null)
            {
                if (state == State.RUN_IN_BATTLE_PHASE || state == State.WAIT_BERSERK_ATTACK)
                {
                    BattlePhase();
                }
            }
        }
    }

    private float _berserkPower;
    #region Berserk Extention
    /// <summary>
    /// ロール終了、極限解放こうげきするよ
    /// </summary>
    /// <param name='berserkPower'>
    /// Berserk power.
    /// </param>
    private void BerserkEnd(float berserkPower)
    {
        _berserkPower = berserkPower; // ゲージ以外で増える可能性アリ

        // Switches to the berserk attack turn, which BattlePhase drives in WAIT_BERSERK_ATTACK.
        // The heal is the total berserk damage times the skill's recovery ratio, truncated; for
        // example, 4000 × 0.1 = 400, shown after 1.5 s.
        state = State.WAIT_BERSERK_ATTACK;
        turn = new BattleBerserk(playerStage.GetDeck(), enemyStage.GetDeck(), this);
        phaseState = PhaseState.USE_NEXT_CHAR;

        int heal = (int)((PlayerRoll._berserkDamageAll) * _berserkMain.GetSkillBuffRecoverHPRatio());
        StartCoroutine(BerserkHealViewWait(heal, 1.5f));
    }

    /// <summary>
    /// Applies and shows the berserk heal, if nonzero, after the delay, then waits 1 s more before
    /// re-enabling the berserk button and the menu, even when the heal is 0.
    /// </summary>
    private IEnumerator BerserkHealViewWait(int heal, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        if (heal != 0)
        {
            playerStage.GetDeck().Heal(heal, 0);
            playerStage.StartRecoverEffect(BattleCharacterParam.GOOD_EFFECT.ONE_HP);
            playerStage.UpdateVisual();

            GameObject num = Instantiate(damageNumberPrefab) as GameObject;
            num.transform.parent = playerStage.GetPlayerSlotChars()[2].gameObject.transform;
            num.transform.localPosition = Vector3.zero;
            num.transform.localScale = Vector3.one;
            DamageNumber dn = num.GetComponent<DamageNumber>();
            dn.Setup(0, heal, playerStage.GetDeck().GetMaxHP(0), true, _DAMGAE_TYPE.HEAL, ++_damageNumDepth);
        }

        yield return new WaitForSeconds(1f);
        _berserkUseFlag = false;
        DataDungeon.root._canMenuButtonOn = true;
    }

    /// <summary>
    /// 極限解放ボタン
    /// </summary>
    public void OnBerserkButton()
    {
        // Starts a berserk. It is refused once the battle is decided, during a skill chain,
        // outside a player turn, when the turn queue holds 10 entries, when the button type is
        // NOT_USE, during the tutorial battle-keep, or when a berserk is already running. The
        // current turn's queue is saved so the next PlayerTurn can spend those characters'
        // actions.
        if (turn != null && turn.IsAnihilated())
        { // 極限解放で死ぬ人が出た場合
            return;
        }

        if (_skillInvokeState == _SKILL_INVOKE_STATE.CAN_INVOKE_ALL)
        {
            return;
        }

        if (turn is BattleSingle)
        {
            // フライングスキル発動中と、極限ボタンと強攻撃がかぶったときのリカバリー対応
            if (turn.GetQueueCount() == BATTLE_SYNC_ENEMY_TIME)
            {
                return;
            }

            BerserkMain._BUTTON_TYPE type = _berserkMain.GetButtonType();
            if (type != BerserkMain._BUTTON_TYPE.NOT_USE)
            {

                if (EVVELIA.RootController.root.tutorialController.GetPhase() == 500)
                {
                    if (EVVELIA.RootController.root.tutorialController.CheckTutorialBattleKeep())
                    {
                        return;
                    }
                    EVVELIA.RootController.root.tutorialController.ReleaseArrow();
                }

                if (_berserkUseFlag)
                {
                    return;
                }

                _berserkUseFlag = true;
                DataDungeon.root._canMenuButtonOn = false;


                switch (type)
                {
                    case BerserkMain._BUTTON_TYPE.MAX:
                        // Only MAX sets the damage buff. Other types keep whatever the static buff
                        // already holds.
                        PlayerRoll._berserkDamageBuff = 0.6f;
                        break;
                }
                _lwfObject = NGUITools.AddChild(_lwfObjectParent, _lwfObjectPrefab).GetComponent<UILWFObject>();
                _lwfObject.gameObject.SetActive(true);
                _lwfPlayer.InitializeDun(_lwfObject, "berserk", OnLoadLWFBerserk);
                _berserkMain.OnPushBerserkButton();

                // Preemptive の場合、次のターンの開始時に消えたカードを元に戻す
                _berserkBeforeDoCharaList = turn.GetQueueList();

            }
        }
    }

    /// <summary>
    /// Plays the berserk intro; OnBerserkLwfEnd runs as its completion callback.
    /// </summary>
    private void OnLoadLWFBerserk(string result)
    {

        _lwfPlayer.Play(OnBerserkLwfEnd, "_play", new string[] { "finish" }, new bool[1]);
    }

    /// <summary>
    /// After the intro, the animation object is destroyed and a fresh player turn waits for the
    /// berserk. The stage control reports each attack to BerserkAttack and the final power to
    /// BerserkEnd. A horizontal drag in this state starts the position roll in the input handlers.
    /// </summary>
    private void OnBerserkLwfEnd(string result)
    {
        _lwfObject.gameObject.SetActive(false);
        GameObject.DestroyObject(_lwfObject.gameObject);
        _lwfObject = null;

        turn = new BattleSingle(playerStage.GetDeck(), enemyStage.GetDeck(), this);
        state = State.WAIT_FOR_BERSERK_DONE;


        playerStage.StartBerserkControle(
            delegate (float bp) {
                BerserkEnd(bp);
            }, delegate (int attacker) {
                BerserkAttack(attacker);
            });


        // The berserk effect is placed 260 units above the bottom anchor.
        Vector3 effectBasePos = new Vector3(0, _goAnchorBottom.transform.localPosition.y + 260, 0);
        EVVELIA.RootController.root.effectController.SetBerserkEffect(effectBasePos);

        enemyStage.TurnStartInit();
        CloseSkillPopUp();


    }

    #endregion

    #region IBattlePhaseVisualize implementation

    /// <summary>
    /// Visual side of a player normal attack. It hides the slot art and spends one action; on the
    /// last action it raises the busy count, so PhaseNextChar waits until the final hit effect
    /// lowers it. It then starts the fly-in effect. The impact callback spawns the weapon and
    /// attribute hit effects, the damage numbers and the combo bonus, and restores the slot.
    /// </summary>
    public void DoPlayerSideAttack(BattleDeckParam players, BattleCharacterParam attacker, BattleDeckParam enemies, BattleCharacterParam defender, int dmg, _DAMGAE_TYPE dmgType, BattleActor actor, ActionDoneCallback cb)
    {
        AttackLog.Add(true, dmg);

        int type = attacker.charData.attribute;
        int job = attacker.charData.type;

        GameObject go = playerStage.FindCharObject(attacker);
        GameObject goDef = enemyStage.FindCharObject(defender);
        IBattleActorVisual visual = playerStage.FindVisual(attacker);
        PlayerSlotChar psc = (PlayerSlotChar)visual;


        if (!_berserkUseFlag)
        {
            psc._goCharaMain.SetActive(false);
        } else {
            psc._uiBerserkPanel.gameObject.SetActive(false);
        }

        bool lastAttackFlag = false;

        bool end = turn.IsOver(); // end == true should be invalid

        bool effectHackCheck = _actionCount.UseAction();  //ここで回数減らす
        // When no action could be spent, nothing is shown, except during a position roll.
        if (!effectHackCheck && state != State.WAIT_FOR_POSITION_ROLL)
        {
            return;
        }

        // The count reaches 0 on this attack, so this is the turn's last attack.
        if (_actionCount.count == 0)
        {
            CountUpCB("DoPlayerSideAttack");
            lastAttackFlag = true;
        }

        if (_berserkUseFlag == true)
        {
            // Berserk hits add up into the static total that BerserkEnd uses for its heal.
            PlayerRoll._berserkDamageAll += dmg;
        }
        else
        {
            psc.StartSelectEffect();
        }

        Texture[] textureL = new Texture[2];
        string graID = psc._sdChara.gra_id;
        VGAssetBundleOnDemandLoader.GetTextureLoader("chara"+graID, (texture) =>
        {
            EVVELIA.VGAssetBundleOnDemandLoader.GetTextureLoader("chara"+graID + "_mask", (textureMask) =>
            {
                textureL[0] = texture();
                textureL[1] = textureMask();
            });
        });

        // The SKILL_TURN_DOWN bonus advances the skill counter by one and flashes it.
        if (psc.GetBCP()._bonusType == BattleActor.BONUS_TYPE.SKILL_TURN_DOWN)
        {
            psc.GetBCP().UpdateActiveSkillCount(1);
            psc.WinkSkillCounter(psc.GetBCP().GetActiveSkillCount());
        }

        BattleActionCountOne realActionOne = _actionCount.GetNowBattleActionCountOne();

        goDef.GetComponent<BattleQuestEnemy>().SetStateDamage();
        EVVELIA.RootController.root.effectController.SetCharaAttack(AnchorUI.InverseTransformPoint(go.transform.position),
                AnchorUI.InverseTransformPoint(goDef.GetComponent<BattleQuestEnemy>()._goReticle.transform.position),
                AnchorUI.InverseTransformPoint(realActionOne.gameObject.transform.position),
                textureL, DataDungeon.root._attrColor[type], _actionCount.count, psc.GetSlotIndex(), GetSpeedRatioAppear(psc, true),  GetSpeedRatioUpper(psc, true), actor, psc.GetBCP()._bonusType, _animEffectManager, (x) => {
		    // Exceptions thrown anywhere in this callback are caught and discarded, so a failing
		    // step skips the remaining steps without a report.
		    try {
			float posPlus = 100.0f;
			// A random offset of up to ±100 units on each axis, shared by the weapon effect and
			// the following hit effect.
			Vector3 effectPos = new Vector3(UnityEngine.Random.Range(-posPlus, posPlus), UnityEngine.Random.Range(-posPlus, posPlus), 0);
			UI2DSpriteAnimation ui2saWeapon = _animEffectManager.SetAnimationEffect(_normalAttackWeaponList[job], goDef.GetComponent<BattleQuestEnemy>()._goReticle.transform, true);
			ui2saWeapon.gameObject.transform.localPosition = effectPos;
			ui2saWeapon._color = _normalAttackWeaponColorList[job][type];
			ui2saWeapon._size = 4f;
			ui2saWeapon._autoDestroy = true;
			ui2saWeapon._depth = 150;
			ui2saWeapon._singleShotDidFinished = delegate() {
			    UI2DSpriteAnimation ui2sa = _animEffectManager.SetAnimationEffect(_normalAttackList[type], goDef.GetComponent<BattleQuestEnemy>()._goReticle.transform, true);
			    ui2sa.gameObject.transform.localPosition = effectPos;
			    ui2sa._color = _attrColor[0];
			    ui2sa._size = 4f;
			    ui2sa._autoDestroy = true;
			    // Only the last attack's final effect calls CountDownCB, which balances the single
			    // CountUpCB above.
			    if (lastAttackFlag) {
				ui2sa._singleShotDidFinished = CountDownCB;
			    }
			};

			BattleQuestEnemy enemy = goDef.GetComponent<BattleQuestEnemy>();
			if (enemy != null) {
			    enemy.DamageAction();
			}

			GameObject num = Instantiate(damageNumberPrefab) as GameObject;
			num.transform.parent = goDef.GetComponent<BattleQuestEnemy>()._goReticle.transform;
			num.transform.localPosition = Vector3.zero;
			num.transform.localScale = Vector3.one;
			DamageNumber dn = num.GetComponent<DamageNumber>();
			dn._damageLastPosY = goDef.GetComponent<BattleQuestEnemy>()._goReticle.transform.localPosition.y;
			dn.Setup(type, dmg, defender.GetMAXHP(), false, dmgType, ++_damageNumDepth, attacker.slotIndex);
			enemyStage.UpdateViewHP(enemy, dmg);

			// A combo deals extra damage of dmg / 10 (integer); for example, 257 adds 25. It is
			// applied to the enemy deck here and shown as a separate COMBO number.
			if (actor.combo) {
			    int wc = dmg / BATTLE_SYNC_ENEMY_TIME;
			    enemies.Damage(wc, defender.slotIndex, false);
			    GameObject num2 = Instantiate(damageNumberPrefab) as GameObject;
			    num2.transform.parent = goDef.GetComponent<BattleQuestEnemy>()._goReticle.transform;
			    num2.transform.localPosition = Vector3.zero;
			    num2.transform.localScale = Vector3.one;
			    DamageNumber dn2 = num2.GetComponent<DamageNumber>();
			    dn2._damageLastPosY = goDef.GetComponent<BattleQuestEnemy>()._goReticle.transform.localPosition.y;
			    dn2.Setup(type, wc, defender.GetMAXHP(), false, _DAMGAE_TYPE.COMBO, ++_damageNumDepth, attacker.slotIndex);
			    enemyStage.UpdateViewHP(enemy, wc);
			}
			if (!_berserkUseFlag) {
			    psc._goCharaMain.SetActive(true);
			} else {
			    // During a berserk, the panel is shown again only while the main art stays hidden.
			    if (!psc._goCharaMain.activeSelf) {
				psc._uiBerserkPanel.gameObject.SetActive(true);
			    }
			}
			turn.UpdateEndPlayCharaCount();

			// The BERSERK_GAUGE_UP bonus adds 0.1 to the gauge per hit.
			if (psc.GetBCP()._bonusType == BattleActor.BONUS_TYPE.BERSERK_GAUGE_UP)
			{
			    AddBerserkGauge(0.1f);
			}

			if (psc.GetBCP()._bonusType == BattleActor.BONUS_TYPE.HP_RECOVER)
			{
			    playerStage.UpdateVisual();
			}
		    } catch (System.Exception) {
		    }
		});
    }

    public void DoPlayerSidePassiveSkill(BattleDeckParam players, BattleCharacterParam attacker, BattleDeckParam enemies, BattleCharacterParam defender, ActionDoneCallback cb)
    {
        Debug.LogError("TODO: Implement !!!" + this.GetType().Name);
    }

    /// <summary>
    /// Skill version of DoPlayerSideAttack, using the same effect and number steps. It spends no
    /// action, changes no busy count and has no berserk handling, and it always hides and restores
    /// the main slot art.
    /// </summary>
    public void DoPlayerSideActiveSkill(BattleDeckParam players, BattleCharacterParam attacker, BattleDeckParam enemies, BattleCharacterParam defender, int dmg, _DAMGAE_TYPE dmgType, BattleActor actor, ActionDoneCallback cb)
    {
        AttackLog.Add(true, dmg);

        int type = attacker.charData.attribute;
        int job = attacker.charData.type;

        GameObject go = playerStage.FindCharObject(attacker);
        GameObject goDef = enemyStage.FindCharObject(defender);
        IBattleActorVisual visual = playerStage.FindVisual(attacker);
        PlayerSlotChar psc = (PlayerSlotChar)visual;

        goDef.GetComponent<BattleQuestEnemy>().SetStateDamage();
        psc._goCharaMain.SetActive(false);

        Texture[] textureL = new Texture[2];
        string graID = psc._sdChara.gra_id;
        VGAssetBundleOnDemandLoader.GetTextureLoader("chara"+graID, (texture) =>
        {
            EVVELIA.VGAssetBundleOnDemandLoader.GetTextureLoader("chara"+graID + "_mask", (textureMask) =>
            {
                textureL[0] = texture();
                textureL[1] = textureMask();
            });
        });

        BattleActionCountOne actionCountOne = _actionCount.GetNowBattleActionCountOne();
        EVVELIA.RootController.root.effectController.SetCharaAttack(AnchorUI.InverseTransformPoint(go.transform.position),
                AnchorUI.InverseTransformPoint(goDef.GetComponent<BattleQuestEnemy>()._goReticle.transform.position),
                AnchorUI.InverseTransformPoint(actionCountOne.gameObject.transform.position),
                textureL, DataDungeon.root._attrColor[type], _actionCount.count,psc.GetSlotIndex(), GetSpeedRatioAppear(psc, true), GetSpeedRatioUpper(psc, true), actor, psc.GetBCP()._bonusType, _animEffectManager, (x) => {
            try {
            UI2DSpriteAnimation ui2sa = _animEffectManager.SetAnimationEffect(_normalAttackWeaponList[job], goDef.GetComponent<BattleQuestEnemy>()._goReticle.transform, true);
            ui2sa._color = _normalAttackWeaponColorList[job][type];
            ui2sa._size = 4f;
            ui2sa._autoDestroy = true;
            ui2sa._depth = 150;
            ui2sa._singleShotDidFinished = () => {
                UI2DSpriteAnimation ui2sa2 = _animEffectManager.SetAnimationEffect(_normalAttackList[type], goDef.GetComponent<BattleQuestEnemy>()._goReticle.transform, true);
                ui2sa2._color = _attrColor[0];
                ui2sa2._size = 4f;
                ui2sa2._autoDestroy = true;
            };

            BattleQuestEnemy enemy = goDef.GetComponent<BattleQuestEnemy>();
            if (enemy != null)
            {
                enemy.DamageAction();
            }

            GameObject num = Instantiate(damageNumberPrefab) as GameObject;
            num.transform.parent = goDef.GetComponent<BattleQuestEnemy>()._goReticle.transform;
            num.transform.localPosition = Vector3.zero;
            num.transform.localScale = Vector3.one;
            DamageNumber dn = num.GetComponent<DamageNumber>();
            dn._damageLastPosY = goDef.GetComponent<BattleQuestEnemy>()._goReticle.transform.localPosition.y;
            dn.Setup(type, dmg, defender.GetMAXHP(), false, dmgType, ++_damageNumDepth, attacker.slotIndex);
            enemyStage.UpdateViewHP(enemy, dmg);

            if (actor.combo)
            {
                int wc = dmg / BATTLE_SYNC_ENEMY_TIME;
                enemies.Damage(wc, defender.slotIndex, false);
                GameObject num2 = Instantiate(damageNumberPrefab) as GameObject;
                num2.transform.parent = goDef.GetComponent<BattleQuestEnemy>()._goReticle.transform;
                num2.transform.localPosition = Vector3.zero;
                num2.transform.localScale = Vector3.one;
                DamageNumber dn2 = num2.GetComponent<DamageNumber>();
                dn2._damageLastPosY = goDef.GetComponent<BattleQuestEnemy>()._goReticle.transform.localPosition.y;
                dn2.Setup(type, wc, defender.GetMAXHP(), false, _DAMGAE_TYPE.COMBO, ++_damageNumDepth, attacker.slotIndex);
                enemyStage.UpdateViewHP(enemy, wc);
            }
            psc._goCharaMain.SetActive(true);
            if (psc.GetBCP()._bonusType == BattleActor.BONUS_TYPE.HP_RECOVER)
            {
                playerStage.UpdateVisual();
            }
                } catch (System.Exception) { }
            }
        );
    }

    /// <summary>
    /// Visual side of an enemy attack on the player. It adds gauge from the damage, shakes the
    /// camera when the attacker's animation reports back, and shows the hit effect and the damage
    /// number on the defender. It resets the attacker's skill counter display, and in the phase 500
    /// boost tutorial it advances the tutorial and adds 1 to the gauge.
    /// </summary>
    public void DoEnemySideAttack(BattleDeckParam enemies, BattleCharacterParam attacker, BattleDeckParam players, BattleCharacterParam defender, int dmg, _DAMGAE_TYPE dmgType, BattleActor actor, ActionDoneCallback cb)
    {
        AttackLog.Add(false, dmg);

        float berserkGauge = BERSERK_DAMAGE_GAUGE_MULTIPLIER * ((float)dmg / players.GetMaxHP(0));

        AddBerserkGauge(berserkGauge);

        int type = attacker.charData.attribute;

        GameObject go = playerStage.FindCharObject(defender);

        IBattleActorVisual visual = enemyStage.FindVisual(attacker);

        visual.AttackAction((result) => { 
            // Shake magnitude is dmg / (max HP × 0.3); for example, 300 / (3000 × 0.3) ≈ 0.33,
            // with duration argument 10.
            _dungeonScreen.ShakePlayerCamera((float)dmg / (players.GetMaxHP(0) * SKILL_CHARGE_LONG_PRESS_TIME), BATTLE_SYNC_ENEMY_TIME);
        });

        // The found object is a child of the slot, so the PlayerSlotChar is taken from its parent.
        go.transform.parent.GetComponent<PlayerSlotChar>().DamageAction();
        UI2DSpriteAnimation ui2sa = _animEffectManager.SetAnimationEffect(_normalAttackList[type], go.transform, true);
        ui2sa._color = _attrColor[0];
        ui2sa._size = 1f;
        ui2sa._singleShotDidFinished = AttackVisualDone;
        ui2sa._autoDestroy = true;
        ui2sa._depth = 150;

        GameObject num = Instantiate(damageNumberPrefab) as GameObject;
        num.transform.parent = go.transform;
        num.transform.localPosition = Vector3.zero;
        num.transform.localScale = Vector3.one;

        DamageNumber dn = num.GetComponent<DamageNumber>();
        dn.Setup(type, dmg, players.GetMaxHP(0), true, dmgType, ++_damageNumDepth, -1);
        
        enemyStage.GetBattleQuestEnemy(attacker).SetSkillCounter(0, false);
        if (EVVELIA.RootController.root.tutorialController.GetPhase() == 500)
        {
            if (EVVELIA.RootController.root.tutorialController.CheckTutorialBoostMode())
            {
                EVVELIA.RootController.root.tutorialController.NextTutorial();
                AddBerserkGauge(1f);
            }
        }
    }

    void AttackVisualDone()
    {
    }

    public void DoEnemySidePassiveSkill(BattleDeckParam enemies, BattleCharacterParam attacker, BattleDeckParam players, BattleCharacterParam defender, ActionDoneCallback cb)
    {
        Debug.LogError("TODO: Implement !!!" + this.GetType().Name);
    }

    /// <summary>
    /// Skill version of DoEnemySideAttack, with the same gauge gain, shake and number. It leaves
    /// out the tutorial boost and the effect depth setting.
    /// </summary>
    public void DoEnemySideActiveSkill(BattleDeckParam enemies, BattleCharacterParam attacker, BattleDeckParam players, BattleCharacterParam defender, int dmg, _DAMGAE_TYPE dmgType, BattleActor actor, ActionDoneCallback cb)
    {
        AttackLog.Add(false, dmg);

        float berserkGauge = BERSERK_DAMAGE_GAUGE_MULTIPLIER * ((float)dmg / players.GetMaxHP(0));

        AddBerserkGauge(berserkGauge);

        int type = attacker.charData.attribute;

        GameObject go = playerStage.FindCharObject(defender);

        IBattleActorVisual visual = enemyStage.FindVisual(attacker);

        visual.AttackAction((result) => { 
            _dungeonScreen.ShakePlayerCamera((float)dmg / (players.GetMaxHP(0) * SKILL_CHARGE_LONG_PRESS_TIME), BATTLE_SYNC_ENEMY_TIME);
        });

        go.transform.parent.GetComponent<PlayerSlotChar>().DamageAction();
        UI2DSpriteAnimation ui2sa = _animEffectManager.SetAnimationEffect(_normalAttackList[type], go.transform, true);
        ui2sa._color = _attrColor[0];
        ui2sa._size = 1f;
        ui2sa._singleShotDidFinished = AttackVisualDone;
        ui2sa._autoDestroy = true;

        GameObject num = Instantiate(damageNumberPrefab) as GameObject;
        num.transform.parent = go.transform;
        num.transform.localPosition = Vector3.zero;
        num.transform.localScale = Vector3.one;

        DamageNumber dn = num.GetComponent<DamageNumber>();
        dn.Setup(type, dmg, players.GetMaxHP(0), true, dmgType, ++_damageNumDepth, -1);

        enemyStage.GetBattleQuestEnemy(attacker).SetSkillCounter(0, false);
    }

    /// <summary>
    /// Shows one skill hit. dataList holds, in order: damage, heal, effect index, attribute,
    /// all-enemies flag, effect position (-1 places it on the berserk skill anchor), damage type
    /// and the chain flag. It picks the effect and the spawn point, raises the busy count, and lets
    /// the effect's end (or an immediate call when there is no effect) either continue the chain or
    /// lower the count. It then shows damage and heal numbers; damage to the player also fills the
    /// gauge.
    /// </summary>
    public void SpawnSkillEffectPrefab(BattleCharacterParam invoker, BattleCharacterParam target, skillfix skillfix, bool forEnemy, int[] dataList)
    {
        if (skillfix == null)
        {
            return;
        }

        int damgage = dataList[0];
        int heal = dataList[1];
        int eff_type = dataList[2];
        int attr = dataList[3];
        int foe_flag = dataList[4];
        int foe_effect_pos_num = dataList[5];
        _DAMGAE_TYPE dmgType = (_DAMGAE_TYPE)dataList[6];
        bool fanfore = dataList[7] == 1;//チェインフラグ

        // A target already at 0 HP that takes no damage gets nothing shown, but a chained skill
        // still moves on.
        if (target.GetHP() <= 0 && damgage == 0)
        {
            if (fanfore)
            {
                NextSkillAttack();
            }

            return;
        }

        string skillEffectName = string.Empty;
        int skillEffectGraNumber = 0;
        // skillgra is indexed by the effect index when it is in range, otherwise its first entry
        // is used; without skillgra and without the all-enemies flag, no effect plays.
        if (skillfix.skillgra != null)
        {
            if (skillfix.skillgra.Length > eff_type)
            {
                skillEffectGraNumber = skillfix.skillgra[eff_type];
            }
            else
            {
                skillEffectGraNumber = skillfix.skillgra[0];

            }
        }
        if (foe_flag != 0)
        {//敵全体
            skillEffectGraNumber = 11;//敵全体は強制で11
        }

        if (skillEffectGraNumber != 0)
        {
            staticdata.SkillEffectPrefab gra = EVVELIA.dd_DataPool.root.GetSDSkillEffectPrefabData(skillEffectGraNumber);
            if (gra != null)
            {
                skillEffectName = gra.prefabName;
            }
        }

        BattleCharacterParam bcp = target;

        float effectSize = 1.0f;
        bool invokerForEnemy = invoker._isDungeonEnemy;
        bool forTargetEnemy = true;
        Transform spawnTransform = enemyStage.FindEffectSpawnTransform(bcp);
        BattleQuestEnemy srcBQE = null;
        // The target is not on the enemy stage, so it is a player. Its slot is tinted by
        // attribute, and the camera shakes only when the skill comes from the opposite side.
        if (spawnTransform == null)
        {
            spawnTransform = playerStage.FindEffectSpawnTransform(bcp);
            PlayerSlotChar srcPSC = spawnTransform.parent.GetComponent<PlayerSlotChar>();
            srcPSC.SetAttributeType(attr);
            forTargetEnemy = false;

            if (foe_effect_pos_num != -1)
            {
                if (invokerForEnemy != forTargetEnemy)
                {
                    _dungeonScreen.ShakePlayerCamera((float)damgage / (playerStage.GetDeck().GetMaxHP(0) * SKILL_CHARGE_LONG_PRESS_TIME), BATTLE_SYNC_ENEMY_TIME);
                }
            }
        }
        else if (foe_effect_pos_num != -1)
        { //敵単体

            // An enemy target with a position gets its damage reaction only when hit by the other
            // side, and a 4× effect.
            GameObject charEnemy = enemyStage.FindCharObject(bcp);
            srcBQE = charEnemy.GetComponent<BattleQuestEnemy>();
            srcBQE.SetStateWaitEnd();
            if (invokerForEnemy != forTargetEnemy)
            {
                srcBQE.DamageAction();
            }
            srcBQE.SetAttributeType(attr);

            effectSize = 4.0f;
        }

        if (foe_effect_pos_num == -1)
        {//自分だよ
            spawnTransform = _berserkMain._goSkillEffectPos.transform;
            effectSize = 4.0f;
        }

	// The player side is redrawn before the null check, so it updates even when no effect can be
	// placed.
	playerStage.UpdateVisual();
	if (spawnTransform == null) {
	    return;
	}

        // Counted only once a spawn point exists; each branch below lowers the count exactly once,
        // directly or through NextSkillAttack.
        CountUpCB("SpawnSkillEffectPrefab");

        if (skillEffectName != string.Empty) {
            UI2DSpriteAnimation ui2sa = _animEffectManager.SetAnimationEffect(skillEffectName, spawnTransform, true);

            ui2sa._color = _attrColor[0];
            ui2sa._size = effectSize;
            ui2sa._autoDestroy = true;
            ui2sa._depth = 100;
            if (_speedup)
            {
                ui2sa._speed = 3.0f;
            }
            if (fanfore)
            {
                ui2sa._singleShotDidFinished = NextSkillAttack;
            }
            else
            {
                ui2sa._singleShotDidFinished = CountDownCB;
            }
        }
        else if (fanfore)
        {
            NextSkillAttack();
        }
        else
        {
            CountDownCB();
        }

        if (damgage != 0)
        {
            GameObject num = Instantiate(damageNumberPrefab) as GameObject;
            num.transform.parent = spawnTransform;
            num.transform.localPosition = Vector3.zero;
            num.transform.localScale = Vector3.one;
            DamageNumber dn = num.GetComponent<DamageNumber>();
            // Enemy damage uses the target's own max HP and the invoker's slot; player damage uses
            // the deck's max HP and also fills the gauge.
            if (forTargetEnemy) 
            {
                enemyStage.UpdateViewHP(srcBQE, damgage);
                
                dn.Setup(
                    0,
                    damgage,
                    target.GetMAXHP(),
                    true,
                    dmgType,
                    ++_damageNumDepth,
                    invoker.slotIndex);

            }
            else
            {

                dn.Setup(
                    0,
                    damgage,
                    playerStage.GetDeck().GetMaxHP(0), //多分アンカーの縮尺考慮してない
                    true,
                    dmgType,
                    ++_damageNumDepth);
                float berserkGauge = BERSERK_DAMAGE_GAUGE_MULTIPLIER * ((float)damgage / playerStage.GetDeck().GetMaxHP(0));
                AddBerserkGauge(berserkGauge);
            }
        }

        if (heal != 0)
        {
            GameObject num = Instantiate(damageNumberPrefab) as GameObject;
            if (forTargetEnemy) 
            {
                num.transform.parent = spawnTransform;
            }
            else
            {
                // Player heals are shown on the third slot, as the deck shares a single HP pool in
                // these numbers.
                num.transform.parent = playerStage.GetPlayerSlotChars()[2].gameObject.transform;
            }
            num.transform.localPosition = Vector3.zero;
            num.transform.localScale = Vector3.one;
            DamageNumber dn = num.GetComponent<DamageNumber>();
            if (forTargetEnemy) 
            {
                enemyStage.UpdateViewHpNow(srcBQE);
                dn.Setup(
                    0,
                    heal,
                    target.GetMAXHP(),
                    true,
                    _DAMGAE_TYPE.HEAL,
                    ++_damageNumDepth,
                    invoker.slotIndex);
            }
            else
            {

                dn.Setup(
                    0,
                    heal,
                    playerStage.GetDeck().GetMaxHP(0), //多分アンカーの縮尺考慮してない
                    true,
                    _DAMGAE_TYPE.HEAL,
                    ++_damageNumDepth);
            }
        }

        // During an enemy turn, the skill counters are redrawn and the invoking enemy's counter
        // display returns to 0.
        if (turn is BattleEnemyOnly)
        {
            enemyStage.UpdateSkillCount();
            BattleQuestEnemy quest = enemyStage.GetBattleQuestEnemy(invoker);
            if (quest != null)
            {
                quest.SetSkillCounter(0, false);
            }
        }
    }

    /// <summary>
    /// Called when a skill's effects end. It lowers the busy count, then, during a CAN_INVOKE_ALL
    /// chain, fires the next queued character at high speed. The chain ends, returning to
    /// NORMAL_ATTACK and unlocking the menu, when the queue is empty or the battle is decided.
    /// Outside a chain it only unlocks the menu.
    /// </summary>
    private void NextSkillAttack()
    {
        CountDownCB();
        if (_skillInvokeState == _SKILL_INVOKE_STATE.CAN_INVOKE_ALL)
        {
            if (_skillInvokeCharaQueue.Count == 0 || turn.IsAnihilated())
            {
                _speedup = false;
                _skillInvokeState = _SKILL_INVOKE_STATE.NORMAL_ATTACK;
                _skillInvokeCharaQueue.Clear();
                DataDungeon.root._canMenuButtonOn = true;
                return;
            }

            PlayerSlotChar attackChara = _skillInvokeCharaQueue.Peek();
            Debug.LogWarning(" chara.GetBCP().slotIndex = " + attackChara.GetBCP().slotIndex);

            _speedup = true;
            PlayerInvokeSkill(_skillInvokeCharaQueue.Dequeue(),true);
        }
        else
        {
            DataDungeon.root._canMenuButtonOn = true;
        }
    }

    /// <summary>
    /// Kept so OnEndSpawnSkillEffectPrefabAll can read the invoker after the group effect calls
    /// back.
    /// </summary>
    private BattleCharacterParam _invokerSkillEffectAll;

    /// <summary>
    /// Raises the busy count and starts the group effect when skill_effect_gra_type is 1; its
    /// callback shows all hits and calls NextSkillAttack, which lowers the count. For other types
    /// it calls NextSkillAttack at once.
    /// </summary>
    public void SpawnSkillEffectPrefabAll(BattleCharacterParam invoker, SkillTargetData[] targets, skillfix skillfix, bool forEnemy)
    {
        CountUpCB("SpawnSkillEffectPrefabAll");
        _invokerSkillEffectAll = invoker;

        if (skillfix.skill_effect_gra_type == 1)
        {

            //全体攻撃
            staticdata.SkillEffectPrefab gra = EVVELIA.dd_DataPool.root.GetSDSkillEffectPrefabData(skillfix.skillgra[0]);
            EVVELIA.RootController.root.effectController.SetSkillEffectAll(targets, gra, forEnemy, _animEffectManager, _dungeonScreen, this.OnEndSpawnSkillEffectPrefabAll);
        }
        else
        {
            NextSkillAttack();
        }

        if (turn is BattleEnemyOnly)
        {
            BattleQuestEnemy quest = enemyStage.GetBattleQuestEnemy(invoker);
            if (quest != null)
            {
                quest.SetSkillCounter(0, false);
            }
        }
    }

    /// <summary>
    /// Shows the results of a group skill once its effect ends, using the same per-target rules as
    /// SpawnSkillEffectPrefab: dead targets with no damage are skipped, and player damage adds
    /// gauge. Enemy counters and the player side are refreshed once afterwards.
    /// </summary>
    private void OnEndSpawnSkillEffectPrefabAll(SkillTargetData[] targets)
    {
        foreach (SkillTargetData sktData in targets)
        {
            if (sktData._bcp.GetHP() <= 0 && sktData._damage == 0)
            {
                continue;
            }

            int damage = sktData._damage;
            int heal = sktData._heal;
            bool invokerForEnemy = _invokerSkillEffectAll._isDungeonEnemy;
            bool forTargetEnemy = true;
            Transform spawnTransform = enemyStage.FindEffectSpawnTransform(sktData._bcp);
            BattleQuestEnemy srcBQE = null;
            if (spawnTransform == null)
            {
                spawnTransform = playerStage.FindEffectSpawnTransform(sktData._bcp);
                forTargetEnemy = false;

                if (invokerForEnemy != forTargetEnemy)
                {
                    _dungeonScreen.ShakePlayerCamera((float)damage / (playerStage.GetDeck().GetMaxHP(0) * SKILL_CHARGE_LONG_PRESS_TIME), BATTLE_SYNC_ENEMY_TIME);
                }
            }
            else
            { //敵単体
                srcBQE = enemyStage.GetBattleQuestEnemy(sktData._bcp);
                srcBQE.SetStateWaitEnd();

                if(invokerForEnemy != forTargetEnemy)
                {
                    srcBQE.DamageAction();
                }


            }

            if (damage != 0 && spawnTransform != null)
            {
                GameObject num = Instantiate(damageNumberPrefab) as GameObject;
                num.transform.parent = spawnTransform;
                num.transform.localPosition = Vector3.zero;
                num.transform.localScale = Vector3.one;
                DamageNumber dn = num.GetComponent<DamageNumber>();

                if (forTargetEnemy)
                {
                    enemyStage.UpdateViewHP(srcBQE, damage);
                    dn.Setup(
                        0,
                        damage,
                        sktData._bcp.GetMAXHP(), //多分アンカーの縮尺考慮してる
                        true,
                        sktData._damageType,
                        ++_damageNumDepth,
                        this._invokerSkillEffectAll.slotIndex);
                }
                else
                {
                    dn.Setup(
                        0,
                        damage,
                        playerStage.GetDeck().GetMaxHP(0), //多分アンカーの縮尺考慮してない
                        true,
                        sktData._damageType,
                        ++_damageNumDepth);
                    float berserkGauge = BERSERK_DAMAGE_GAUGE_MULTIPLIER * ((float)damage / playerStage.GetDeck().GetMaxHP(0));
                    AddBerserkGauge(berserkGauge);
                }
            }

            if (heal != 0)
            {
                GameObject num = Instantiate(damageNumberPrefab) as GameObject;
                if (forTargetEnemy)
                {
                    if(spawnTransform != null)
                    {
                        num.transform.parent = spawnTransform;
                    }
                }
                else
                {
                    num.transform.parent = playerStage.GetPlayerSlotChars()[2].gameObject.transform;
                }
                num.transform.localPosition = Vector3.zero;
                num.transform.localScale = Vector3.one;
                DamageNumber dn = num.GetComponent<DamageNumber>();
                if (forTargetEnemy)
                {
                    enemyStage.UpdateViewHpNow(srcBQE);
                    dn.Setup(
                        0,
                        heal,
                        sktData._bcp.GetMAXHP(),
                        true,
                        _DAMGAE_TYPE.HEAL,
                        ++_damageNumDepth,
                        this._invokerSkillEffectAll.slotIndex);
                }
                else
                {
                    dn.Setup(
                        0,
                        heal,
                        playerStage.GetDeck().GetMaxHP(0), //多分アンカーの縮尺考慮してない
                        true,
                        _DAMGAE_TYPE.HEAL,
                        ++_damageNumDepth);
                }
            }
        }

        if (turn is BattleEnemyOnly)
        {
            enemyStage.UpdateSkillCount();
        }
        playerStage.UpdateVisual();
        NextSkillAttack();
    }

    /// <summary>
    /// Called by effect completions; it has no floor, and CountUpCB and the watchdog below reset
    /// it.
    /// </summary>
    private void CountDownCB()
    {
        busyObjectCount--;
    }

    /// <summary>
    /// Overload matching callbacks that pass the finished object.
    /// </summary>
    private void CountDownCB(GameObject sender)
    {
        CountDownCB();
    }

    /// <summary>
    /// In phase 9999 counts nest, one per effect. In other phases the count is pinned to 1, so a
    /// single CountDownCB releases it. Every call also starts a 2 s watchdog.
    /// </summary>
    private void CountUpCB()
    {
        if (EVVELIA.RootController.root.tutorialController.GetPhase() == 9999)
        {
            busyObjectCount++;
        }
        else
        {
            busyObjectCount = 1;
        }

        //エフェクトが終わらない時の ヌケ対応
        StartCoroutine("CowntdownWait");
    }

    /// <summary>
    /// After 2 s during a player turn, the busy count is forced to 0 and the end-play count
    /// updated, so an effect that never reports back cannot stall the turn. Other turn types rely
    /// on their callbacks alone.
    /// </summary>
    private IEnumerator CowntdownWait()
    {
        yield return new WaitForSeconds(2.0f);
        if (turn is BattleSingle)
        {
            busyObjectCount = 0;
            turn.UpdateEndPlayCharaCount();
        }
    }

    private void CountUpCB(string method)
    {
        CountUpCB();
    }

    /// <summary>
    /// Debug button: adds 1 to the gauge when a battle is set up.
    /// </summary>
    public void DebugBerserkMaxButtonPress()
    {
        if (playerStage != null)
        {
            AddBerserkGauge(1f);
        }
    }

    public void DebugBerserkSettingButtonPress()
    {
        EVVELIA.RootController.root.dialogController.SetDialog(EVVELIA.DIALOG_ID.DEBUG_COMBO_SETTING_DIALOG);
    }

    /// <summary>
    /// Called by the berserk stage control for each attacker. It does nothing once the battle is
    /// decided, and passes the static damage buff chosen in OnBerserkButton.
    /// </summary>
    private void BerserkAttack(int attacker)
    {
        if (turn.IsAnihilated())
        {
            return;
        }
        turn.BerserkAttack(attacker, PlayerRoll._berserkDamageBuff, _berserkMain);
    }

    #endregion

    #region Public Method

    #region Berserk Gauge Method

    /// <summary>
    /// Adds to berserk gauge.
    /// </summary>
    /// <param name='addGaugeNum'>
    /// Add gauge number.
    /// </param>
    public void AddBerserkGauge(float addGaugeNum)
    {
        // Every gauge gain in this class passes through here: damage taken (2 × damage / max HP),
        // skill add_berserk_gauge / 100, the BERSERK_GAUGE_UP bonus (0.1) and the tutorial boost
        // (1).
        _berserkMain.AddGauge(addGaugeNum);
    }

    #endregion

    #endregion
}
}

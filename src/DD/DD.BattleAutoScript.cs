/*
 * Runs an automatic arena battle between two PlayerAutoRoll stages as a per-frame state machine,
 * and draws its effects. SetUp stores the stages and the result callback. BattlePhaseSetup then
 * builds a BattleTurn from both decks and, after a short coroutine delay, lets Update call
 * BattlePhase every frame. For each character, PhaseNextChar starts a normal attack or an active
 * skill, and this object is passed as the visualizer whose Do*Side* and SpawnSkillEffectPrefab*
 * methods animate hits, spawn numbers and count finished visuals in _effectEndCount. When the turn
 * is over, FinishTurn applies heals and status damage, then starts the next turn or plays a win or
 * lose animation that ends with battleDone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DDBattle;
using EVVELIA;

namespace DD
{
	public class BattleAutoScript : MonoBehaviour , IBattlePhaseVisualize
	{
		/// <summary>
		/// Per-character step of BattlePhase. WAIT_FOR_ATTCK_CHAR_ACTION idles until
		/// WaitForNextAttack moves it on. DEFEND and AFTER each pass in one frame, STAGE_STABLE
		/// consumes the character, and DONE does nothing until BattlePhaseSetup resets it to
		/// USE_NEXT_CHAR.
		/// </summary>
		public enum PhaseState {
			USE_NEXT_CHAR,
			WAIT_FOR_SKILL_ACTION,
			WAIT_FOR_ATTCK_CHAR_ACTION,
			WAIT_FOR_DEFEND_CHAR_ACTION,
			WAIT_FOR_AFTER_CHAR_ACTION,
			WAIT_FOR_STAGE_STABLE,
			DONE,
		}

		/// <summary>
		/// Outer state; Update runs BattlePhase only in RUN_IN_BATTLE_PHASE. The code here assigns
		/// only WAIT_FOR_SETUP (before SetUp and after the battle ends), WAIT_FOR_INPUT (between
		/// turns) and RUN_IN_BATTLE_PHASE.
		/// </summary>
		public enum State
		{
			WAIT_FOR_SETUP,
			WAIT_FOR_INPUT,
			SLOT_ROLLING,
			WAIT_FOR_SLOT_STOP,
			RUN_IN_BATTLE_PHASE,
			WAIT_FOR_PLAYER_ACTOR_ACTION,
			WAIT_FOR_ENEMY_ACTOR_ACTION,
		}

		public GameObject invisibleStopButton;
		public GameObject reticlePrefab;
		public GameObject[] normalAttackPrefabs;
		
		public GameObject damageNumberPrefab;
		
		private State state;

		/// <summary>
		/// Player and enemy sides. Every attack visual finds the attacker on its own stage and the
		/// defender on the other.
		/// </summary>
		private PlayerAutoRoll playerStage;
		private PlayerAutoRoll enemyStage;

		public AnimationEffectManager _animEffectManager;
	
		private string[] _normalAttackList;

		/// <summary>
		/// Counts finished attack and skill visuals. WaitNotAttackCharaMask resets it at the start
		/// of each turn, and PhaseNextChar starts FinishTurn only once it reaches 10.
		/// </summary>
		private int _effectEndCount;

		public GameObject _lwfObjectParent;
		public GameObject _lwfObjectPrefab;
		
		/// <summary>
		/// Result animation instance, created when the battle ends and destroyed in OnEndLwfEnd.
		/// </summary>
		private UILWFObject _lwfObject;

		private EVVELIA.dd_EventPlayer _lwfPlayer;

		/// <summary>
		/// Its StartInvoke runs a player character's active skill inside its callback;
		/// skillInvokeActionEnemy does the same for enemy characters.
		/// </summary>
		public SkillInvokeAction skillInvokeAction;

		public SkillInvokeAction skillInvokeActionEnemy;


		/// <summary>
		/// Weapon effect names indexed by the attacker's charData.type. The matching colors are
		/// read as _normalAttackWeaponColorList[charData.type][charData.attribute].
		/// </summary>
		private string[] _normalAttackWeaponList;
		private List< UnityEngine.Color[] > _normalAttackWeaponColorList;

		//name----
		public GameObject _goPlayerName;
		public UILabel _labelPlayerName;
		public GameObject _goEnemyName;
		public UILabel _labelEnemyName;

		public GameObject _goPlayerHpPosition;
		public GameObject _goEnemyHpPosition;

		/// <summary>
		/// Invoked from OnEndLwfEnd when the result animation reports an event other than "name".
		/// </summary>
		private BattleDoneCallback battleDone;
		
		private XorShiftRnd sharedRnd;
		
		private PhaseState phaseState;

		private BattleTurn turn;
		
		/// <summary>
		/// Invokers whose single-target skill effect is still pending. An invoker is added at most
		/// once and is removed by the first of its effects to finish.
		/// </summary>
		private BattleCharacterParam _invokerSkillEffectAll;
		private List<BattleCharacterParam> _SpawnSkillEffectPrefabInvoker = new List<BattleCharacterParam>();
		/// <summary>
		/// Draw depth for damage numbers, raised before every spawn so each new number sits above
		/// the last. The first number gets 101, the next 102, and nothing here lowers it.
		/// </summary>
		private int _damageNumDepth = 100;

		/// <summary>
		/// 1-based turn counter. SetUp resets it and FinishTurn advances it; the battle times out
		/// at the end of turn 30.
		/// </summary>
		private int currentturn = 1; 
		
		/// <summary>
		/// Passed to each new BattleTurn and flipped right after, so turns alternate true, false,
		/// true. SetUp does not reset it, so the alternation carries over into the next battle on
		/// this component.
		/// </summary>
		bool front = true;
		
		// Use this for initialization
		void Awake ()
		{
			// Starts idle: Update does nothing until SetUp and the first turn's delay have run.
			state = State.WAIT_FOR_SETUP;

			_lwfPlayer = new dd_EventPlayer();


			_normalAttackList = new string[]{ "e_attack_011","e_attack_001"
				,"e_attack_002","e_attack_003"
				,"e_attack_011","e_attack_004"
				,"e_attack_005","e_attack_006"};

			_normalAttackWeaponList = new string[]{"e_arms_001"
				,"e_arms_001","e_arms_002","e_arms_003","e_arms_004",
				"e_arms_005"};
			
			// One row per weapon effect and one column per attribute, read by all four attack
			// visuals.
			_normalAttackWeaponColorList = BattleScript.GetNormalWeaponAttackColor ();


		}
		
		/// <summary>
		/// Entry point for a battle; it must run before Update does any work. Installing a
		/// ClientLogger here means the BattleLogger lines logged and dumped at battle end go
		/// through it. The first turn is started at once through BattlePhaseSetup.
		/// </summary>
		public void SetUp(PlayerAutoRoll ps,PlayerAutoRoll qe, XorShiftRnd srand, BattleDoneCallback cb)
		{
			currentturn = 1;

			sharedRnd = srand;

			BattleLogger.log_ = new ClientLogger();
			battleDone = cb;

			
			playerStage = ps;

			
			enemyStage = qe;

			state = State.WAIT_FOR_INPUT;
			
			invisibleStopButton.SetActive(false);
		
			BattlePhaseSetup();

			// Name labels come from global data: the player's own character and the rival selected
			// in DataArena.
			_labelPlayerName.text = DATAPOOL.root.pc.name;
			_labelEnemyName.text = DataArena.root._selectRival.name;
		}

		/// <summary>
		/// Load callback given to InitializeDun. It starts the "_play" sequence, and OnEndLwfEnd
		/// receives its "finish" and "name" events.
		/// </summary>
		private void OnLoadLWFEnd(string result)
		{
			_lwfPlayer.Play(this.OnEndLwfEnd, "_play",new string[]{"finish","name"},new bool[]{false,false});
		}

		/// <summary>
		/// "name" slides both name objects to their parent's origin over half a second. Any other
		/// result ends the battle: the animation object is destroyed, both stages purge their slots
		/// and battleDone is called.
		/// </summary>
		private void OnEndLwfEnd(string result)
		{
			if(result == "name")
			{
				float time = 0.5f;

				TweenPosition.Begin(_goPlayerName, time, Vector3.zero);
				TweenPosition.Begin(_goEnemyName, time, Vector3.zero);
			}
			else{
				_lwfObject.gameObject.SetActive (false);
				GameObject.DestroyObject (_lwfObject.gameObject);
				_lwfObject = null;

				playerStage.PurgeSlot();
				enemyStage.PurgeSlot();
				battleDone(true,false,true);
			}
		}

		/// <summary>
		/// Starts one turn. It builds a BattleTurn over both decks, resets the character step,
		/// applies each stage's not-attack mask and fires passive skills. State is left unchanged
		/// until WaitNotAttackCharaMask switches it, so these visuals get a short lead before
		/// Update takes over.
		/// </summary>
		void BattlePhaseSetup()
		{
			turn = new BattleTurn( playerStage.GetDeck() , enemyStage.GetDeck() , this, front);

			front = front == true ? false : true;

			phaseState = PhaseState.USE_NEXT_CHAR;
			
			playerStage.SetNotAttackMenmberMask();
			enemyStage.SetNotAttackMenmberMask();

			turn.InvokePassiveSkills();
			
			// Coroutines here are started by name, so renaming a coroutine method also needs its
			// string changed.
			StartCoroutine("WaitNotAttackCharaMask");
			
		}		

		/// <summary>
		/// At _EffectSpeed 2 the wait is 0.05 s. Resetting _effectEndCount here drops any counts
		/// made before this turn's characters act.
		/// </summary>
		private IEnumerator WaitNotAttackCharaMask()
		{
			yield return new WaitForSeconds(0.1F / ArenaScreen._EffectSpeed);
			state = State.RUN_IN_BATTLE_PHASE;
			_effectEndCount = 0;
		}
		
		/// <summary>
		/// Runs each frame while phaseState is USE_NEXT_CHAR. It checks in order for annihilation,
		/// then for a finished turn, then acts for turn.topChar. The finished-turn check leaves
		/// phaseState unchanged, so it is retried every frame until it fires.
		/// </summary>
		void PhaseNextChar()
		{

			UnityEngine.Debug.Log("PhaseNextChar");
			
			// Battle end: State.WAIT_FOR_SETUP stops Update, and the result animation flow through
			// OnLoadLWFEnd and OnEndLwfEnd finishes the battle.
			if( turn.IsAnihilated() && ( phaseState != PhaseState.DONE ) )
			{
				
				phaseState = PhaseState.DONE;
				
				BattleLogger.Log("Player is "+ ( turn.IsPlayerWon() ? "Win": "Lose"));
			
				Debug.Log(BattleLogger.Dump());

				state = State.WAIT_FOR_SETUP;
				
				_lwfObject = NGUITools.AddChild(_lwfObjectParent, _lwfObjectPrefab).GetComponent<UILWFObject>();
				_lwfObject.gameObject.SetActive(true);
				_lwfObject.gameObject.transform.localPosition = Vector3.zero;

	
				if( turn.IsPlayerWon() )				
				{
					_lwfPlayer.InitializeDun (_lwfObject, "arena_win", this.OnLoadLWFEnd );
				}
				else{
					_lwfPlayer.InitializeDun (_lwfObject, "arena_lose", this.OnLoadLWFEnd );
				}							

				return;

				
			}
			else if( turn.IsOver() )
			{
				Debug.Log("xxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx_effectEndCount:"+_effectEndCount);

				// Every character has acted, but FinishTurn waits until at least 10 visuals have
				// reported through AttackVisualDone. Resetting the count first keeps later frames
				// from starting FinishTurn a second time while it runs.
				if(_effectEndCount >= 10)
				{
					_effectEndCount = 0;
					StartCoroutine("FinishTurn");
				}
						
					
				return;				
			}			
			
			// 攻撃対象を決定
			var activebcp = turn.topChar.card;
			
			// Active skill path, taken when GetActiveSkillCount is 0 and any bad status has
			// detail2 equal to 1. The portrait and mask load asynchronously into textureL.
			// StartInvoke receives that same array instance, so its entries are filled whenever
			// the loader callbacks run.
			if(activebcp.GetActiveSkillCount() == 0 && (activebcp.badStatus == null || activebcp.badStatus.detail2 == 1))
			{				
				Texture[] textureL = new Texture[2];
				staticdata.chara chara = dd_DataPool.root.GetSDCharaData(activebcp.charData.char_id);
				
				string graID = chara.gra_id;
				
				VGAssetBundleOnDemandLoader.GetTextureLoader("chara" + graID, delegate(Func<Texture2D> texture) {
					VGAssetBundleOnDemandLoader.GetTextureLoader("chara" + graID + "_mask",  delegate(Func<Texture2D> textureMask) {
						textureL[0] = texture();
						textureL[1] = textureMask();
					});
					
				});

				// Enemy skills hit the player deck and player skills hit the enemy deck. The skill
				// runs inside StartInvoke's callback, and phaseState leaves
				// WAIT_FOR_ATTCK_CHAR_ACTION only when WaitForNextAttack runs.
				if(turn.topChar.isEnemy){
					skillInvokeActionEnemy.StartInvoke(activebcp, textureL, () => {
						
						activebcp.InvokeActiveSkill(playerStage.GetDeck(), this, false);
						
					}, null);
				}else{
					skillInvokeAction.StartInvoke(activebcp, textureL, () => {
						
						activebcp.InvokeActiveSkill(enemyStage.GetDeck(), this, true);
						
					}, null);
				}

				
				phaseState = PhaseState.WAIT_FOR_ATTCK_CHAR_ACTION;
				
				
				
			}
			else
			{
				// Normal attack unless a bad status whose detail1 is not 1 blocks it.
				if(activebcp.badStatus == null || activebcp.badStatus.detail1 == 1)
				{
					turn.NormalAttack(false);
					phaseState = PhaseState.WAIT_FOR_ATTCK_CHAR_ACTION;
				}
				else
				{
					// A blocked character draws nothing, so the step is advanced here directly and
					// counted as one finished visual.
					Debug.Log("badstatus ---- can not attack");
					phaseState = PhaseState.WAIT_FOR_ATTCK_CHAR_ACTION;
					StartCoroutine("WaitForNextAttack");
					AttackVisualDone();
				}
			}
		}

		/// <summary>
		/// Turn-end coroutine: heal-over-time first, then status damage, then either the timeout or
		/// the next turn. Each shown step waits 1/_EffectSpeed seconds.
		/// </summary>
		private IEnumerator FinishTurn()
		{
			playerStage.UpdateVisual ();
			enemyStage.UpdateVisual ();

			var playerheal = 0;
			// Sums DoHealTurn over every member. A number is drawn only for a positive total, but
			// any nonzero total plays the sound and waits.
			foreach(var tempbcp in playerStage.GetDeck().AllMember())
			{
				playerheal = playerheal + tempbcp.DoHealTurn();
			}
			
			if(playerheal > 0)
				ViewDamage(_goPlayerHpPosition.transform,playerheal,playerStage.GetDeck().GetMaxHP(0),_DAMGAE_TYPE.HEAL);
			

			var enemyheal = 0;
			foreach(var tempbcp in enemyStage.GetDeck().AllMember())
			{
				enemyheal = enemyheal + tempbcp.DoHealTurn();
			}
			
			if(enemyheal > 0)
				ViewDamage(_goEnemyHpPosition.transform,enemyheal,enemyStage.GetDeck().GetMaxHP(0),_DAMGAE_TYPE.HEAL);
			


			if(playerheal != 0 || enemyheal != 0)
			{
				EVVELIA.RootController.root.soundController.PlaySE (18);
				playerStage.UpdateVisual ();
				enemyStage.UpdateVisual ();
				
				yield return new WaitForSeconds(1F / ArenaScreen._EffectSpeed);
			}
			


			// Status damage is deck HP before UpdateBadStatus minus HP after: 500 before and 460
			// after shows 40. A rise in HP gives a negative value and draws nothing.
			var playerhp = playerStage.GetDeck().GetHP(0);
			var enemyhp = enemyStage.GetDeck().GetHP(0);

			playerStage.GetDeck().UpdateBadStatus();
			enemyStage.GetDeck().UpdateBadStatus();
			
			var playerdamage = playerhp - playerStage.GetDeck().GetHP(0);
			var enemydamage = enemyhp - enemyStage.GetDeck().GetHP(0);						
			

			if(playerdamage > 0 || enemydamage > 0)
			{				
				if(playerdamage > 0)
						ViewDamage(_goPlayerHpPosition.transform,playerdamage,playerStage.GetDeck().GetMaxHP(0),_DAMGAE_TYPE.NORMAL);
				
				if(enemydamage > 0)
						ViewDamage(_goEnemyHpPosition.transform,enemydamage,enemyStage.GetDeck().GetMaxHP(0),_DAMGAE_TYPE.NORMAL);
				
				RootController.root.soundController.PlaySE (17);
				playerStage.UpdateVisual ();
				enemyStage.UpdateVisual ();
				yield return new WaitForSeconds(1F / ArenaScreen._EffectSpeed);
			}
			
	
			
			// Forces a full collection between turns. Waiting for finalizers lets the second
			// Collect also reclaim what they released.
			System.GC.Collect ();
			System.GC.WaitForPendingFinalizers ();
			System.GC.Collect ();
			
			// currentturn is 1 in turn 1 and is raised only below, so this fires at the end of
			// turn 30. IsArenaTimeoutPlayerWon decides the winner, and the same result animation
			// flow follows.
			if(30 <= currentturn)
			{		
				phaseState = PhaseState.DONE;
				
				BattleLogger.Log("Timeout Player is "+ ( turn.IsArenaTimeoutPlayerWon() ? "Win": "Lose"));
				
				Debug.Log(BattleLogger.Dump());

				
				state = State.WAIT_FOR_SETUP;
				
				_lwfObject = NGUITools.AddChild(_lwfObjectParent, _lwfObjectPrefab).GetComponent<UILWFObject>();
				_lwfObject.gameObject.SetActive(true);
				_lwfObject.gameObject.transform.localPosition = Vector3.zero;
				
				
				if( turn.IsArenaTimeoutPlayerWon() )				
				{
					_lwfPlayer.InitializeDun (_lwfObject, "arena_win", this.OnLoadLWFEnd );
				}
				else{
					_lwfPlayer.InitializeDun (_lwfObject, "arena_lose", this.OnLoadLWFEnd );
				}							


				yield break;
			}

			// Next turn: DONE together with WAIT_FOR_INPUT keeps Update idle while both stages
			// reset, and BattlePhaseSetup restarts the cycle.
			this.currentturn += 1;
			
			turn.UpdateSkillOnTurnEnd();
			
			phaseState = PhaseState.DONE;
			state = State.WAIT_FOR_INPUT;
			
			invisibleStopButton.SetActive(false);
			
			playerStage.UpdateVisual();
			enemyStage.UpdateVisual();
			playerStage.SetReadyForBattleArena();
			enemyStage.SetReadyForBattleArena();
			yield return new WaitForSeconds(1F / ArenaScreen._EffectSpeed);
			playerStage.StartTurnHarf();
			enemyStage.StartTurnHarf();
			
			yield return new WaitForSeconds(1F / ArenaScreen._EffectSpeed);
			BattlePhaseSetup();
			
		}

		
		/// <summary>
		/// Spawns a floating number at the origin of targettransform, unscaled, with attribute 0
		/// and a fresh draw depth. FinishTurn uses it for the turn-end heal and status numbers at
		/// the deck HP positions.
		/// </summary>
		void ViewDamage(Transform targettransform, int damagenum,int maxhp, _DAMGAE_TYPE type)
		{
			

			var damagenumObj = Instantiate (damageNumberPrefab) as GameObject;

			damagenumObj.transform.parent = targettransform;
			damagenumObj.transform.localPosition = Vector3.zero;
			damagenumObj.transform.localScale = Vector3.one;
			var dn = damagenumObj.GetComponent<DamageNumber> ();
			dn.Setup (0, damagenum ,maxhp ,true, type, (_damageNumDepth += 1), -1, ArenaScreen._EffectSpeed);
		}		

		/// <summary>
		/// Same tail as FinishTurn without the turn-end steps: two waits of 1/_EffectSpeed seconds
		/// around the half-turn start of both stages, then a new BattlePhaseSetup.
		/// </summary>
		private IEnumerator WaitForSkillUpEffect()
		{
			yield return new WaitForSeconds(1F / ArenaScreen._EffectSpeed);

			playerStage.StartTurnHarf();
			enemyStage.StartTurnHarf();

			yield return new WaitForSeconds(1F / ArenaScreen._EffectSpeed);
			
			BattlePhaseSetup();			
		}

		/// <summary>
		/// Moves phaseState at most one step per frame. After WaitForNextAttack, a character takes
		/// three more frames (DEFEND, AFTER, STAGE_STABLE) before ConsumeChar hands over to the
		/// next character.
		/// </summary>
		void BattlePhase()
		{

			UnityEngine.Debug.Log("BattlePhase:"+phaseState);

			switch (phaseState)
			{
			case PhaseState.USE_NEXT_CHAR:
				PhaseNextChar();
				break;
			case PhaseState.WAIT_FOR_SKILL_ACTION:
				turn.NormalAttack(false);
				phaseState = PhaseState.WAIT_FOR_ATTCK_CHAR_ACTION;
			
				break;
			case PhaseState.WAIT_FOR_ATTCK_CHAR_ACTION:
				break;
			case PhaseState.WAIT_FOR_DEFEND_CHAR_ACTION:
				phaseState = PhaseState.WAIT_FOR_AFTER_CHAR_ACTION;

				break;
			case PhaseState.WAIT_FOR_AFTER_CHAR_ACTION:
				phaseState = PhaseState.WAIT_FOR_STAGE_STABLE;
				break;
			case PhaseState.WAIT_FOR_STAGE_STABLE:
				turn.ConsumeChar();
				phaseState = PhaseState.USE_NEXT_CHAR;
				break;
			default:
				break;
			}
		}		
		
		
		
		// Update is called once per frame
		void Update ()
		{
			// Only RUN_IN_BATTLE_PHASE drives the battle here; in the other states, coroutines and
			// callbacks move things on.
			if(state == State.RUN_IN_BATTLE_PHASE)
			{
				BattlePhase();
				
			}
		}
		
		/// <summary>
		/// Counts one finished visual. The turn-over check in PhaseNextChar is the place that reads
		/// the count.
		/// </summary>
		void AttackVisualDone()
		{
			_effectEndCount = _effectEndCount + 1;
			Debug.Log("xxxxxxxxxxxxxxxxxxx AttackVisualDone:"+_effectEndCount);
		}

		/// <summary>
		/// Draws a player hit on an enemy. The attacker's AttackAction callback plays
		/// DamageActionArena on the defender's slot, plays the weapon effect, spawns the number
		/// scaled to the enemy deck's max HP and refreshes the enemy stage. WaitForNextAttack
		/// starts right away rather than from that callback, and the count rises only when the
		/// weapon effect finishes.
		/// </summary>
		public void DoPlayerSideAttack(BattleDeckParam players, BattleCharacterParam attacker, BattleDeckParam enemies, BattleCharacterParam defender, int dmg,_DAMGAE_TYPE dmgType,BattleActor actor, ActionDoneCallback cb)
		{
			var type = attacker.charData.attribute;
			var job = attacker.charData.type;

			var visual = playerStage.FindVisual(attacker);
			visual.AttackAction (result => {
				
				var effectTargetObj = enemyStage.FindCharObject(defender);
				var p = effectTargetObj.transform.parent.GetComponent<PlayerSlotChar>();
				p.DamageActionArena(ArenaScreen._EffectSpeed);
				// job picks one of the six weapon effect names, so charData.type must be 0 to 5.
				// The attribute then picks the color within that row.
				var obj =_animEffectManager.SetAnimationEffect(_normalAttackWeaponList[job], p._tfeffect, true);

				obj._color = _normalAttackWeaponColorList[job][type];
				obj._size = 2.0F;
				obj._singleShotDidFinished = AttackVisualDone;
				obj._autoDestroy = true;
				obj._depth = 900;
				obj._speed = ArenaScreen._EffectSpeed;

				var damagenumObj = Instantiate (damageNumberPrefab) as GameObject;
				damagenumObj.transform.parent = effectTargetObj.transform;
				damagenumObj.transform.localPosition = Vector3.zero;
				damagenumObj.transform.localScale = Vector3.one;
				var dn = damagenumObj.GetComponent<DamageNumber> ();
				dn.Setup (type, dmg ,enemies.GetMaxHP(0) ,true, dmgType, ( _damageNumDepth += 1 ), -1 , ArenaScreen._EffectSpeed);

				enemyStage.UpdateVisual();
			
			});
			
			StartCoroutine("WaitForNextAttack");
			
		}

		public void DoPlayerSidePassiveSkill(BattleDeckParam players, BattleCharacterParam attacker, BattleDeckParam enemies, BattleCharacterParam defender, ActionDoneCallback cb)
		{

			Debug.LogError ("TODO: Implement !!!" + this.GetType().Name);
		}

		/// <summary>
		/// Drawn exactly like DoPlayerSideAttack: same weapon effect, number, count and timing.
		/// </summary>
		public void DoPlayerSideActiveSkill(BattleDeckParam players, BattleCharacterParam attacker, BattleDeckParam enemies, BattleCharacterParam defender, int dmg,_DAMGAE_TYPE dmgType, BattleActor actor, ActionDoneCallback cb)
		{
			int type = attacker.charData.attribute;
			int job = attacker.charData.type;
			var visual = playerStage.FindVisual(attacker);
			visual.AttackAction (result => {
				
				var effectTargetObj = enemyStage.FindCharObject(defender);
				var p = effectTargetObj.transform.parent.GetComponent<PlayerSlotChar>();
				p.DamageActionArena(ArenaScreen._EffectSpeed);
				var obj =_animEffectManager.SetAnimationEffect(_normalAttackWeaponList[job], p._tfeffect, true);

				obj._color = _normalAttackWeaponColorList[job][type];
				obj._size = 2.0F;
				obj._singleShotDidFinished = AttackVisualDone;
				obj._autoDestroy = true;
				obj._depth = 900;
				obj._speed = ArenaScreen._EffectSpeed;

				var damagenumObj = Instantiate (damageNumberPrefab) as GameObject;
				damagenumObj.transform.parent = effectTargetObj.transform;
				damagenumObj.transform.localPosition = Vector3.zero;
				damagenumObj.transform.localScale = Vector3.one;
				var dn = damagenumObj.GetComponent<DamageNumber> ();
				dn.Setup (type, dmg ,enemies.GetMaxHP(0) ,true, dmgType, ( _damageNumDepth += 1 ), -1 , ArenaScreen._EffectSpeed);

				enemyStage.UpdateVisual();
				
			});

			
			
			StartCoroutine("WaitForNextAttack");

		}
		
		/// <summary>
		/// Mirror of DoPlayerSideAttack with the stages swapped: the attacker is found on the enemy
		/// stage, the defender on the player stage, and max HP comes from the players deck.
		/// </summary>
		public void DoEnemySideAttack(BattleDeckParam enemies, BattleCharacterParam attacker, BattleDeckParam players, BattleCharacterParam defender, int dmg, _DAMGAE_TYPE dmgType, BattleActor actor, ActionDoneCallback cb)
		{
			Debug.Log("-------------------------------------DoEnemySideAttack");
			int type = attacker.charData.attribute;
			int job = attacker.charData.type;
			
			
			var visual = enemyStage.FindVisual(attacker);

			visual.AttackAction (result => {
				
				var effectTargetObj = playerStage.FindCharObject(defender);
				var p = effectTargetObj.transform.parent.GetComponent<PlayerSlotChar>();
				p.DamageActionArena(ArenaScreen._EffectSpeed);
				var obj =_animEffectManager.SetAnimationEffect(_normalAttackWeaponList[job], p._tfeffect, true);
				obj._color = _normalAttackWeaponColorList[job][type];
				obj._size = 2.0F;
				obj._singleShotDidFinished = AttackVisualDone;
				obj._autoDestroy = true;
				obj._depth = 900;
				obj._speed = ArenaScreen._EffectSpeed;

				var damagenumObj = Instantiate (damageNumberPrefab) as GameObject;
				damagenumObj.transform.parent = effectTargetObj.transform;
				damagenumObj.transform.localPosition = Vector3.zero;
				damagenumObj.transform.localScale = Vector3.one;
				var dn = damagenumObj.GetComponent<DamageNumber> ();
				dn.Setup (type, dmg ,players.GetMaxHP(0) ,true, dmgType, ( _damageNumDepth += 1 ), -1, ArenaScreen._EffectSpeed);
				playerStage.UpdateVisual();
				
			});
			
			StartCoroutine("WaitForNextAttack");
		}

		public void DoEnemySidePassiveSkill(BattleDeckParam enemies, BattleCharacterParam attacker, BattleDeckParam players, BattleCharacterParam defender, ActionDoneCallback cb)
		{
			Debug.LogError ("TODO: Implement !!!" + this.GetType().Name);

		}
		
		/// <summary>
		/// Drawn exactly like DoEnemySideAttack.
		/// </summary>
		public void DoEnemySideActiveSkill(BattleDeckParam enemies, BattleCharacterParam attacker, BattleDeckParam players, BattleCharacterParam defender, int dmg,_DAMGAE_TYPE dmgType, BattleActor actor, ActionDoneCallback cb)
		{
			Debug.Log("-------------------------------------DoEnemySideActiveSkill");
			int type = attacker.charData.attribute;
			int job = attacker.charData.type;

			
			var visual = enemyStage.FindVisual(attacker);

			visual.AttackAction (result => {
				
				var effectTargetObj = playerStage.FindCharObject(defender);
				var p = effectTargetObj.transform.parent.GetComponent<PlayerSlotChar>();
				p.DamageActionArena(ArenaScreen._EffectSpeed);
				var obj =_animEffectManager.SetAnimationEffect(_normalAttackWeaponList[job], p._tfeffect, true);
				obj._color = _normalAttackWeaponColorList[job][type];
				obj._size = 2.0F;
				obj._singleShotDidFinished = AttackVisualDone;
				obj._autoDestroy = true;
				obj._depth = 900;
				obj._speed = ArenaScreen._EffectSpeed;

				var damagenumObj = Instantiate (damageNumberPrefab) as GameObject;
				damagenumObj.transform.parent = effectTargetObj.transform;
				damagenumObj.transform.localPosition = Vector3.zero;
				damagenumObj.transform.localScale = Vector3.one;
				var dn = damagenumObj.GetComponent<DamageNumber> ();
				dn.Setup (type, dmg ,players.GetMaxHP(0) ,true, dmgType, ( _damageNumDepth += 1 ), -1, ArenaScreen._EffectSpeed);
				playerStage.UpdateVisual();
				
			});
			StartCoroutine("WaitForNextAttack");
		}
		
		
		/// <summary>
		/// Draws one skill result on one target. dataList needs at least four values, read as
		/// damage, heal, skill graphic index and attribute type.
		/// </summary>
		public void SpawnSkillEffectPrefab(BattleCharacterParam invoker,BattleCharacterParam target, staticdata.skillfix skillfix, bool forEnemy, int[] dataList)
		{
			Debug.Log("-------------------------------------SpawnSkillEffectPrefab");
			if(null == skillfix)
			{
				return ;
			}

			if( false == _SpawnSkillEffectPrefabInvoker.Contains(invoker) )
			{
				_SpawnSkillEffectPrefabInvoker.Add(invoker);
			}

			int damage = dataList[0];
			int heal = dataList[1];
			int index = dataList[2];
			int type = dataList[3];
			
			
			String prefabName = string.Empty;
			int gra = 0;
			// Uses skillgra[index] when it is in range, else skillgra[0]; with skillgra {7, 0} and
			// index 5 it reads 7. A gra of 0 or a missing prefab record leaves prefabName empty.
			if(skillfix.skillgra != null)
			{
				if(skillfix.skillgra.Length > index )
					gra = skillfix.skillgra[index];
				else
					gra = skillfix.skillgra[0];
						
						if(gra != 0)
						{
							var spdata = dd_DataPool.root.GetSDSkillEffectPrefabData(gra);
							
							if(spdata != null)
							{
								prefabName = spdata.prefabName;
							}
						}
					
			}			
			
			var targetBCP = target;
			
			// The target is looked up on the enemy stage first; isEnemy records which stage held
			// it, and a target found on neither stage ends the call.
			bool isEnemy = true;

			var effectTargetObj = enemyStage.FindEffectSpawnTransform(targetBCP);

			if(effectTargetObj != null)
			{				
				enemyStage.UpdateVisual();
			}
			else{
				isEnemy = false;
				effectTargetObj = playerStage.FindEffectSpawnTransform(targetBCP);
				playerStage.UpdateVisual();
			}
			
				
			if (effectTargetObj == null)
				return;
			
			var p = effectTargetObj.parent.GetComponent<PlayerSlotChar>();
			


			// Only targets on the enemy stage play DamageActionArena here, while SetAttributeType
			// applies to either side.
			if(true == isEnemy)
				p.DamageActionArena(ArenaScreen._EffectSpeed);


			p.SetAttributeType(type);
			
			if(prefabName != string.Empty)
			{			
				var obj = _animEffectManager.SetAnimationEffect(prefabName, p._tfeffect, true);
				obj._color = DataDungeon.root._attrColor[0];
				obj._size = 3.0F;
				// Only the first effect to finish for an invoker removes it, refreshes both stages
				// and counts. Other effects from the same invoker that were spawned before that
				// removal do nothing when they end.
				obj._singleShotDidFinished = () => {
					Debug.Log("-------------------------------------OnSpawnSkillEffectPrefab:"+_SpawnSkillEffectPrefabInvoker.Count);

					if( true == _SpawnSkillEffectPrefabInvoker.Contains(invoker))
					{
						_SpawnSkillEffectPrefabInvoker.Remove(invoker);
						Debug.Log("-------------------------------------OnSpawnSkillEffectPrefab 02:"+_SpawnSkillEffectPrefabInvoker.Count);
						playerStage.UpdateVisual();
						enemyStage.UpdateVisual();
						AttackVisualDone ();
					}

			
				};
				obj._autoDestroy = true;
				obj._depth = 900;
				obj._speed = ArenaScreen._EffectSpeed;			

			}
			else{
				// With no effect to wait for, the completion is counted at once.
				AttackVisualDone ();
			}
			
			// Damage and heal each get their own number when nonzero, scaled to the max HP of the
			// deck on the target's side.
			if(damage != 0)
			{
				var damagenumObj = Instantiate (damageNumberPrefab) as GameObject;
				damagenumObj.transform.parent = effectTargetObj.transform;
				damagenumObj.transform.localPosition = Vector3.zero;
				damagenumObj.transform.localScale = Vector3.one;
				var dn = damagenumObj.GetComponent<DamageNumber> ();			

				if(isEnemy)				
					dn.Setup (0, damage , enemyStage.GetDeck().GetMaxHP(0) ,true, _DAMGAE_TYPE.NORMAL, ( _damageNumDepth += 1 ), -1, ArenaScreen._EffectSpeed);
				else
					dn.Setup (0, damage , playerStage.GetDeck().GetMaxHP(0) ,true, _DAMGAE_TYPE.NORMAL, ( _damageNumDepth += 1 ), -1, ArenaScreen._EffectSpeed);

				
			}

			if(heal != 0)
			{
				var damagenumObj = Instantiate (damageNumberPrefab) as GameObject;
				damagenumObj.transform.parent = effectTargetObj.transform;
				damagenumObj.transform.localPosition = Vector3.zero;
				damagenumObj.transform.localScale = Vector3.one;
				var dn = damagenumObj.GetComponent<DamageNumber> ();	
				
				if(isEnemy)				
					dn.Setup (0, heal , enemyStage.GetDeck().GetMaxHP(0) ,true, _DAMGAE_TYPE.HEAL, ( _damageNumDepth += 1 ), -1, ArenaScreen._EffectSpeed);
				else
					dn.Setup (0, heal , playerStage.GetDeck().GetMaxHP(0) ,true, _DAMGAE_TYPE.HEAL, ( _damageNumDepth += 1 ), -1, ArenaScreen._EffectSpeed);
				
				
			}
			
			StartCoroutine("WaitForNextAttack");
		}
		
		/// <summary>
		/// Draws a skill that hits several targets at once; the per-target numbers appear only in
		/// OnEndSpawnSkillEffectPrefabAll.
		/// </summary>
		public void SpawnSkillEffectPrefabAll(BattleCharacterParam invoker, SkillTargetData[] targets, staticdata.skillfix skillfix, bool forEnemy)
		{
			Debug.Log("-------------------------------------SpawnSkillEffectPrefabAll");
			_invokerSkillEffectAll = invoker;
			// Only skill_effect_gra_type 1 spawns anything. Other types count the completion at once.
			if( skillfix.skill_effect_gra_type == 1 )
			{
				// Only the first skillgra entry is used for the shared effect.
				var sk = dd_DataPool.root.GetSDSkillEffectPrefabData(skillfix.skillgra[0]);

				EVVELIA.RootController.root.effectController.SetSkillEffectAll(targets, sk, forEnemy, _animEffectManager, null, OnEndSpawnSkillEffectPrefabAll);
			}
			else
			{
				AttackVisualDone ();
				StartCoroutine("WaitForNextAttack");
			}
		
		}
		
		/// <summary>
		/// Completion callback of SetSkillEffectAll. Each target is looked up on the enemy stage,
		/// then the player stage, plays DamageActionArena on either side and gets its damage and
		/// heal numbers. The whole batch counts as one finished visual and starts one
		/// WaitForNextAttack.
		/// </summary>
		void OnEndSpawnSkillEffectPrefabAll(SkillTargetData[] targets)
		{

			Debug.Log("-------------------------------------OnEndSpawnSkillEffectPrefabAll");	
			foreach( var target in targets)
			{
				bool isEnemy = true;
				
				var effectTargetObj = enemyStage.FindEffectSpawnTransform(target._bcp);

				if(effectTargetObj == null)
				{
					effectTargetObj = playerStage.FindEffectSpawnTransform(target._bcp);
					isEnemy = false;
					playerStage.UpdateVisual();
				}
				else{
					enemyStage.UpdateVisual();

				}
				
				
				
				var p = effectTargetObj.transform.parent.GetComponent<PlayerSlotChar>();
				p.DamageActionArena(ArenaScreen._EffectSpeed);

				int dmg = target._damage;
				
				int heal = target._heal;
				
				if(dmg != 0)
				{
					var damagenumObj = Instantiate (damageNumberPrefab) as GameObject;
					damagenumObj.transform.parent = effectTargetObj.transform;
					damagenumObj.transform.localPosition = Vector3.zero;
					damagenumObj.transform.localScale = Vector3.one;
					var dn = damagenumObj.GetComponent<DamageNumber> ();			

					if(isEnemy)				
						dn.Setup (0, dmg , enemyStage.GetDeck().GetMaxHP(0) ,true, _DAMGAE_TYPE.NORMAL, ( _damageNumDepth += 1 ), -1, ArenaScreen._EffectSpeed);
					else
						dn.Setup (0, dmg , playerStage.GetDeck().GetMaxHP(0) ,true, _DAMGAE_TYPE.NORMAL, ( _damageNumDepth += 1 ), -1, ArenaScreen._EffectSpeed);
									
				}

				if(heal != 0)
				{
					var damagenumObj = Instantiate (damageNumberPrefab) as GameObject;

					// Heal numbers attach to slot character index 2 of the target's side, so each
					// stage needs at least three slot chars; damage numbers stay on the target.
					if(isEnemy)
						damagenumObj.transform.parent = enemyStage.GetPlayerSlotChars()[2].gameObject.transform;						
					else
						damagenumObj.transform.parent = playerStage.GetPlayerSlotChars()[2].gameObject.transform;					

					damagenumObj.transform.localPosition = Vector3.zero;
					damagenumObj.transform.localScale = Vector3.one;
					var dn = damagenumObj.GetComponent<DamageNumber> ();

					if(isEnemy)				
						dn.Setup (0, heal , enemyStage.GetDeck().GetMaxHP(0) ,true, _DAMGAE_TYPE.HEAL, ( _damageNumDepth += 1 ), -1, ArenaScreen._EffectSpeed);
					else
						dn.Setup (0, heal , playerStage.GetDeck().GetMaxHP(0) ,true, _DAMGAE_TYPE.HEAL, ( _damageNumDepth += 1 ), -1, ArenaScreen._EffectSpeed);
									
				}
			}
			
			AttackVisualDone ();

			StartCoroutine("WaitForNextAttack");
		}

		/// <summary>
		/// Only here does phaseState leave WAIT_FOR_ATTCK_CHAR_ACTION: after 0.1/_EffectSpeed
		/// seconds it becomes WAIT_FOR_DEFEND_CHAR_ACTION.
		/// </summary>
		private IEnumerator WaitForNextAttack()
		{
			yield return new WaitForSeconds(0.1F / ArenaScreen._EffectSpeed);
			
			phaseState = PhaseState.WAIT_FOR_DEFEND_CHAR_ACTION;
		}
		
		public void AddBerserkGauge(float addGaugeNum)
		{
			// 今回は無い
		}

		public void SlotStopTap()
		{
		}
		
	}
}

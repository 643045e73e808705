/*
 * Holds one battle slot's combat state: HP plus a separately tracked display HP, an attack-turn
 * countdown, up to three skill holders with slot 0 as the active skill, one bad status with its
 * remaining turns, and a list of affected skills. MakeFormationedSlot builds a slot array from a
 * formation, and SetPCMode or SetQuestEnemyMode then seeds the turn counters. Stat, damage, heal
 * and count queries fold over affectedSkills through ApplyBuff.funcs, indexed by each entry's
 * apply_for. Several of those folds call ConsumeTime, so they change state and their order inside
 * DoInvokeActiveSkill matters. Random rolls through the XorShift generator use one instance shared
 * by every slot built in the same MakeFormationedSlot call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DDBattle
{
	public class BattleCharacterParam
	{
		public btl_char_t charData;

		public enum GOOD_EFFECT
		{
			NONE = 0,
			ONE_HP,
			ONE_SKILL,
			ALL_HP_SKILL,
			SKILL_COUNT_UP,
		}

		/// <summary>
		/// Real HP, kept in the range 0 to GetMAXHP() by GotDamage and AddHP.
		/// </summary>
		public int hp;
		private int viewHp;//ビュー上ではHPが０になった時に倒したように見えるために計算する
		public int formedX;
		public int formedY;
		public int formedZ;

		private staticdata.buff _badstatus;//汎用化が必要そう
		/// <summary>
		/// One resistance value per index, sized 8 in the host constructor. It stays null for
		/// instances made with the public constructor.
		/// </summary>
		public int[] _buffResistance;

		private int _currentBadStatusTime;

		/// <summary>
		/// Number of turns between attacks. UpdateAtkTurnCount adds it back to atkTurnCount each
		/// time the countdown runs out and the skill is not ready.
		/// </summary>
		private int atkTurnSource;
		/// <summary>
		/// Countdown to the next attack. canAttack is true when it equals 1, and
		/// DoInvokeActiveSkill may shift it by DiffAttackCount for dungeon enemies.
		/// </summary>
		private int atkTurnCount;
		/// <summary>
		/// Filled from charData.skill in order. Index 0 is the only one used as the active skill,
		/// and passive checks iterate all entries.
		/// </summary>
		private SkillHolder[] skills;

		private List<AffectedSkill> affectedSkills;

		private BattleDeckParam sourceDeck;
		public readonly int slotIndex;

		/// <summary>
		/// The same generator instance is handed to every slot of a formation, so each draw here
		/// changes the sequence the other slots see.
		/// </summary>
		private EVVELIA.XorShiftRnd sharedRnd;

		private bool _isArena;//アリーナ中はtrue。リプレイを行わないように
		public bool _isDungeonEnemy;
		public int index;
		public string opt_item_id = null;
		public int opt_item_num = 0;
		public int opt_item_seq = 0;

		/// <summary>
		/// Builds an empty slot with only its index and an empty affected-skill list. charData,
		/// skills and sourceDeck stay null, so skill and stat members cannot be used on it.
		/// </summary>
		public BattleCharacterParam(int index)
		{
			this.slotIndex = index;
			this.affectedSkills = new List<AffectedSkill>();
		}
		public SkillHolder _skillPreemptive = null;
		/// <summary>
		/// Copies HP from the host data and creates one SkillHolder per skill ID. viewHp starts
		/// equal to hp, so display and real HP agree until damage is applied to one of them.
		/// </summary>
		private BattleCharacterParam(btl_char_t fromHost, int index, BattleDeckParam sourceDeck, EVVELIA.XorShiftRnd sharedRnd, bool isArena)
		{
			this.slotIndex = index;
			this.sourceDeck = sourceDeck;
			this.charData = fromHost;
			this._badstatus = null;
			this._buffResistance = new int[8];
			this.hp = fromHost.hp;
			this.skills = new SkillHolder[3];
			this._isArena = isArena;
			this.sharedRnd = sharedRnd;

			int point = 0;
			foreach (int SkillID in fromHost.skill) {
				this.skills[point++] = new SkillHolder(this, SkillID, isArena);
			}

			this.affectedSkills = new List<AffectedSkill>();
			this.viewHp = this.hp;
		}

		public GOOD_EFFECT _goodEffect = GOOD_EFFECT.NONE;

		public BattleActor.BONUS_TYPE _bonusType = BattleActor.BONUS_TYPE.NONE;

		private int _lastAttackDamage = 0;
		/// <summary>
		/// Stored by SetLastAttackParam and returned unchanged by the two getters below. This class
		/// never reads it itself.
		/// </summary>
		private BattleCharacterParam _lastAttackTarget = null;

		public void SetLastAttackParam(int lastAttackDamage, BattleCharacterParam lastAttackTarget)
		{
			_lastAttackDamage = lastAttackDamage;
			_lastAttackTarget = lastAttackTarget;
		}

		public int GetLastAttackDamaga()
		{
			return _lastAttackDamage;
		}

		public BattleCharacterParam GetLastAttackTarget()
		{
			return _lastAttackTarget;
		}

		public void ClearAffectedSkill()
		{
			if (this.affectedSkills != null)
			{
				this.affectedSkills.Clear();
			}
		}

		#region 生成
		private static System.Random _random = null;

		public static readonly float HP_FIX = 1.0f;

		public static readonly float ATK_FIX = 0.8f;
		public static readonly float DEF_FIX = 0.9f;
		public static readonly float MAG_FIX = 0.9f;
		public static readonly float RES_FIX = 0.7f;
		public static readonly float SPD_FIX = 0.9f;
		/// <summary>
		/// Indexed as [attacker attribute, target attribute]. For example, ATTR_FIX[1,5] is 1.6,
		/// which GetDamageType reports as WEAK. Values below 1.0 report RESIST.
		/// </summary>
		public static readonly float[,] ATTR_FIX =
			{
				{ 1.0f,  1.0f,   1.0f,  1.0f,   0.1f,  1.0f,  1.0f,  1.0f },
				{ 1.0f,  1.0f,   0.8f,  1.0f,   0.1f,  1.6f,  1.15f, 1.15f },
				{ 1.0f,  1.6f,   1.0f,  0.8f,   0.1f,  1.0f,  1.15f, 1.15f },
				{ 1.0f,  1.0f,   1.6f,  1.0f,   0.1f,  0.8f,  1.15f, 1.15f },
				{ 0.1f,  0.1f,   0.1f,  0.1f,   0.1f,  0.1f,  0.1f, 0.1f },
				{ 1.0f,  0.8f,   1.0f,  1.6f,   0.1f,  1.0f,  1.15f, 1.15f },
				{ 1.0f,  1.0f,   1.0f,  1.0f,   0.1f,  1.0f,  1.0f, 1.6f },
				{ 1.0f,  1.0f,   1.0f,  1.0f,   0.1f,  1.0f,  1.6f, 1.0f }
			};
		#endregion

		/// <summary>
		/// Rebuilds the skill holders from charData with isArena false and takes attackturn from
		/// the given enemy data. A skill that would already be ready gets its rest set back to 1,
		/// so it fires one step later.
		/// </summary>
		public void UpdateChangeParam(staticdata.enemy sdEnemy)
		{
			this.skills = new SkillHolder[3];

			int point = 0;
			foreach (int SkillID in charData.skill)
			{
				this.skills[point++] = new SkillHolder(this, SkillID, false);
			}

			this.atkTurnSource = sdEnemy.attackturn;

			if (this.canSkill)
			{
				this.skills[0].SetSkillInvokeRest(1);
			}
		}

		/// <summary>
		/// source.slot[i] picks which actor fills slot i, and the result array has the formation's
		/// length.
		/// </summary>
		public static BattleCharacterParam[] MakeFormationedSlot(btl_char_t[] actors, btl_formation_t source, BattleDeckParam sourceDeck, EVVELIA.XorShiftRnd sharedRnd, bool isArena = false)
		{
			BattleCharacterParam[] slot = new BattleCharacterParam[source.slot.Length];
			for (int i = 0; i < slot.Length; ++i) {
				slot[i] = new BattleCharacterParam(actors[source.slot[i]], i, sourceDeck, sharedRnd, isArena);

				// For type_t 1, each slot is positioned from tables indexed by formation size and
				// then slot, and drop-item fields are reset to empty.
				if (source.type_t == 1)
				{
					slot[i]._isDungeonEnemy = true;
					slot[i].formedX = BattleQuestEnemyPositions.posxlists[slot.Length][i];
					slot[i].formedY = BattleQuestEnemyPositions.posylists[slot.Length][i];
					slot[i].formedZ = BattleQuestEnemyPositions.poszlists[slot.Length][i];
					slot[i].opt_item_id = string.Empty;
					slot[i].opt_item_num = 0;
					slot[i].opt_item_seq = 0;
					// Item data is copied only when all three arrays exist, the id array is long
					// enough and this entry is non-empty. Otherwise the reset values above stay.
					if (source.opt_item_id != null && source.opt_item_num != null && source.opt_item_seq != null
							&& source.opt_item_id.Length > i && source.opt_item_id[i] != string.Empty)
					{
						slot[i].opt_item_id = source.opt_item_id[i];
						slot[i].opt_item_num = source.opt_item_num[i];
						slot[i].opt_item_seq = source.opt_item_seq[i];
					}
				}
				else
				{
					slot[i]._isDungeonEnemy = false;
				}
			}
			return slot;
		}

		#region プロパティ
		public int skillLimit
		{
			get
			{
				return this.skills[0].skillLimit;
			}
			set
			{
				this.skills[0].skillLimit = value;
			}
		}
		#region talk
		public bool canAttack
		{
			get
			{
				// A present bad status blocks attacking unless its detail1 flag is 1.
				if (this.badStatus != null && this.badStatus.detail1 != 1)
				{
					return false;
				}
				return (this.atkTurnCount == 1);
			}
		}
		#endregion

		public bool canSkill
		{
			get
			{
				// The active skill is ready when its remaining wait reaches 0.
				return (this.skills[0].skillInvokeRest == 0);
			}
		}

		public SkillHolder activeSkillInfo()
		{
			if (this.skills != null && this.skills.Length > 0)
			{
				return this.skills[0];
			}

			return null;
		}

		public int turnCount
		{
			get
			{
				return this.atkTurnCount;
			}
		}

		public staticdata.buff badStatus
		{
			get
			{
				return this._badstatus;
			}
			set
			{
				this._badstatus = value;
			}
		}
		public int badStatusTime
		{
			get
			{
				return this._currentBadStatusTime;
			}
			set
			{
				this._currentBadStatusTime = value;
			}
		}
		#endregion

		/// <summary>
		/// ターン経過に応じて呼ぶ
		/// </summary>
		public void UpdateAtkTurnCount()
		{
			// A bad status freezes the countdown unless its detail4 flag is 1.
			if (this.badStatus != null && this.badStatus.detail4 != 1)
			{
				return;
			}

			// On reaching zero the countdown is refilled. Example: count 1, atkTurnSource 3, skill
			// not ready gives 1 → 0 → 3.
			if (--this.atkTurnCount <= 0)
			{
				if (this.canSkill)
				{
					// With the skill ready, the skill's enemy wait is added instead. A wait of 0
					// is treated as 1.
					if (this.skills[0].skillfix.wait_turn_enemy_skill == 0)
					{
						//スキルのターンが０の場合はスキルに入った次の行動ですぐ攻撃してしまうので
						//強制的に攻撃ターンをずらす
						atkTurnCount++;
					}
					else
					{
						atkTurnCount += this.skills[0].skillfix.wait_turn_enemy_skill;
					}
				}
				else
				{
					atkTurnCount += this.atkTurnSource;
				}
			}
		}

		public void SetPCMode()
		{
			//new 異常対応
			this.atkTurnSource = 0;
			// Zeroing both keeps canAttack false, because it needs a count of 1.
			// UpdateAtkTurnCount then refills the count from a source of 0.
			this.atkTurnCount = 0;
		}

		public void SetQuestEnemyMode() {

			staticdata.enemy sdEnemy = null;
			if (DATAPOOL.root.sd_enemy == null) { 
			} else if (!DATAPOOL.root.sd_enemy.TryGetValue(this.charData.char_id, out sdEnemy)) {
			}
			if (sdEnemy == null) {
				// Without enemy data the attack interval falls back to 2 and no random start
				// offset is rolled.
				this.atkTurnSource = 2;
			}
			else {
				this.atkTurnSource = sdEnemy.attackturn;
			}
				
			// 初回攻撃タイミング（クエストのみ）
			if (_random == null) _random = new System.Random();
			int count = 0;
			if (sdEnemy != null) {
				// Next has an exclusive upper bound, hence +1, so both ends of the configured
				// range can be drawn.
				count = _random.Next(sdEnemy.start_attack_turn_randstart, sdEnemy.start_attack_turn_randend+1);
			}
			if (count != 0){
				staticdata.skillfix fix = this.skills[0].skillfix;
				int usableSkillTurn = fix.waitturn * this.atkTurnSource;
				int totalCount = usableSkillTurn + fix.wait_turn_enemy_skill;
				int c = count % totalCount; //①
				int usedSkillCount = (int)c / this.atkTurnSource;
				int todoATKTurn = 0;
				c--;
				if (usedSkillCount >= fix.waitturn) //②
				{
					usedSkillCount = fix.waitturn;
					todoATKTurn = fix.wait_turn_enemy_skill - (c - usableSkillTurn); 
				}
				else
				{
					todoATKTurn = usableSkillTurn - c; //③
					for (; todoATKTurn > atkTurnSource; todoATKTurn -= atkTurnSource)
					{
					}
				}
				
				int restUsableSkillCount = this.skills[0].skillInvokeMax - usedSkillCount; //④
				this.skills[0].SetSkillInvokeRest(restUsableSkillCount);
				this.atkTurnCount = todoATKTurn;
			}
			else{
				// With no offset the first attack comes one full interval after the start.
				this.atkTurnCount = this.atkTurnSource;
			}
		}

		public void AddAffectedSkill(AffectedSkill afs)
		{
			this.affectedSkills.Add(afs);
		}

		public void UpdateAffectedSkillLifeCycle()
		{
			// Every entry ages one step, and those whose isOver becomes true are then removed
			// together.
			foreach (AffectedSkill afs in this.affectedSkills)
			{
				afs.ConsumeTime();
			}
			this.affectedSkills.RemoveAll(OverTimeTest);
		}

		static private bool OverTimeTest(AffectedSkill obj)
		{
			return obj.isOver;
		}

		/// <summary>
		/// 戦闘用ステータスを更新する
		/// </summary>
		/// <param name="doWalk"></param>
		public void UpdateBadStatus(bool doWalk=false)
		{
			//毒炎上
			//両方引き受けるよ　毒に勝機を見出してプラスにすれば動いてよいことになるが
			//とりあえずマイナスになったらプラスになるように
			if (doWalk)
			{
				if (this.badStatus != null && this.badStatus.detail7 == 1)
				{
					//炎上の場合はdetail7==1なのでそのまま計算（仕様変更）
					if (this.badStatus != null && this.badStatus.type == 4)
					{
						sourceDeck.Damage(this.badStatus.value / 10, this.slotIndex, true);
					}
				}
				if (this.badStatus != null && this.badStatus.detail8 == 1)
				{
					if (this.badStatus != null && this.badStatus.type != 4)
					{
						_currentBadStatusTime--;
						if (_currentBadStatusTime <= 0)
						{
							ClearBadStatus();
						}
					}
				}
			}

			// Statuses without detail5 do not expire here. Outside doWalk, a type-4 status deals
			// its full value each call instead.
			if (this.badStatus != null && this.badStatus.detail5 != 1)
			{
				if (!doWalk && this.badStatus != null && this.badStatus.type == 4)
				{
					sourceDeck.Damage(this.badStatus.value, this.slotIndex, true);
				}
				return;
			}
			
			// When no status is present the code still gets here. It decrements the timer and
			// draws from the shared generator, so each such call shifts the rolls seen by the
			// other slots.
			_currentBadStatusTime--;
			if (_currentBadStatusTime <= 0)
			{
				ClearBadStatus();
			}
			
			// A 10% chance (draws 0–9 out of 0–99) clears the status early, even if turns remain.
			int ara = sharedRnd.nextInt(100);
			if (ara < 10)
			{
				ClearBadStatus();
			}
		}

		public void BattleEmdUpdateBadStatus()
		{
			// Only statuses with detail6 set to 1, or no status at all, are cleared at battle end.
			if (this.badStatus != null && this.badStatus.detail6 != 1)
			{
				return;
			}
			
			ClearBadStatus();
		}

		/// <summary>
		/// パッシブスキルを整理する
		/// </summary>
		/// <param name="enemySide"></param>
		/// <param name="sharedRnd"></param>
		public void CheckInvokePassiveSkill(BattleDeckParam enemySide, EVVELIA.XorShiftRnd sharedRnd)
		{
			if (this.skills == null)
			{
				return;
			}

			//バフ リジェネ以外 処理
			foreach (SkillHolder skill in this.skills)
			{
				// Skills with a skillInvokeMax of 0 are treated as passive and applied for both
				// point types (0 and 1) without the counting flag.
				if (skill != null && skill.skillInvokeMax == 0)
				{
					for(int point_type = 0; 2 > point_type; point_type++)
					{
						skill.AffectBuff(sourceDeck, enemySide, point_type, false);
					}
				}
			}
		}

		/// <summary>
		/// スキル発動する
		/// </summary>
		public void InvokeActiveSkill(BattleDeckParam enemySide, IBattlePhaseVisualize ibpv, bool forenemy = false)
		{
			//この時点で発動可能かチェックすること
			if (this.skills[0].skillInvokeRest != 0)
			{
				Say("Liar!:Skill count error");
				return;
			}

			this.DoInvokeActiveSkill( enemySide, ibpv, forenemy, this.skills[ 0 ] );//※

			this.skills[0].ResetCount();
		}

		public void ResetSkillCount()
		{
			this.skills[0].ResetCount();
		}

		/// <summary>
		/// 先制攻撃
		/// </summary>
		/// <param name="enemySide"></param>
		/// <param name="ibpv"></param>
		public void InvokePreemptiveSkill( BattleDeckParam enemySide, IBattlePhaseVisualize ibpv )
		{
			// Uses the preemptive skill holder and, unlike InvokeActiveSkill, leaves the active
			// skill's count untouched.
			this.DoInvokeActiveSkill( enemySide, ibpv, false, this._skillPreemptive );//※
		}

		private void DoInvokeActiveSkill( BattleDeckParam enemySide, IBattlePhaseVisualize ibpv, bool forenemy, SkillHolder useSkill )//※使用スキル指定（先制で使う）
		{
			List< SkillTargetData > targetDataList = new List< SkillTargetData >();
			//集計
			int skillTargetMaxCounter = 0;
			// First pass calls AffectBuff with true only to count targets over both point types.
			// The second pass uses that total to flag which effect is the last one, for the
			// visualizer.
			for (int point_type = 0; 2 > point_type; ++point_type)
			{
				List<BattleCharacterParam> targets_counter = useSkill.AffectBuff(this.sourceDeck, enemySide, point_type, true);

				if (targets_counter == null)
				{
					continue;
				}
				skillTargetMaxCounter += targets_counter.Count;
			}

			//実行
			int skillTargetCounter = 0;
			for (int point_type = 0; 2 > point_type; ++point_type)
			{
				List<BattleCharacterParam> targets = useSkill.AffectBuff(this.sourceDeck, enemySide, point_type, false);
				if (targets == null)
				{
					this.Say("Skill: target == null");
					continue;
				}
				// A first target with slot index -1 is handled as a single effect on the caster:
				// it adds berserk gauge and spawns one effect from self to self.
				if (targets[0].slotIndex == -1) { // -1 ビームは戦神位置
					skillTargetCounter++;
					ibpv.AddBerserkGauge(targets[0].GetAddBerserkGauge());
					int[] parameters1 = new int[]{ 0, 0, point_type, 0, 0, -1, 0, skillTargetCounter == skillTargetMaxCounter ? 1 : 0 };
					ibpv.SpawnSkillEffectPrefab(//skillEffects
						this,//from
						this,//to
						useSkill.skillfix,//skill
						forenemy, //forEnemy
						parameters1
					);
				} else {
					foreach (BattleCharacterParam tg in targets)
					{
						skillTargetCounter ++;
						int[] param = new int[8];
						int targetingBadStatus = 0;
						int invalidBadstate = 0;
						// EBadStatus folds the target's buffs into a status to apply. A status the
						// target resists is recorded for display instead, and type -1 means the
						// debuff itself was cancelled.
						staticdata.buff bad_status_buff  = tg.EBadStatus(param);
						if (bad_status_buff != null)
						{
							targetingBadStatus = bad_status_buff.ID;
							if (tg.CheckInvalidBadStatus(targetingBadStatus))
							{
								//バッドステータスが無効化されているので
								invalidBadstate = targetingBadStatus;
							}
							else
							{
								if (bad_status_buff .type == -1)
								{
									//デバフそのものが無効化
								}
								else
								{
									tg.SetBadStatus(targetingBadStatus, 0);
								}
							}
						}
			
						int rescueBadstat = 0;
						// A cure of type -1 clears any status. Otherwise only a status matching
						// the cure's ID is cleared.
						staticdata.buff dbs = tg.DBadStatus();
						if (dbs != null)
						{
							if (dbs.type == -1)
							{
								tg.ClearBadStatus();
							}
							else
							{
								rescueBadstat = dbs.ID;
								tg.ClearBadStatus(rescueBadstat);
							}
						}
						//スキル回数増減計算
						int scount = 0;
						int attackparam = 0;
						
						// Dungeon enemies have their attack countdown shifted, while other units
						// have their skill count adjusted.
						if (tg._isDungeonEnemy)
						{
							attackparam = tg.DiffAttackCount();
							if (attackparam != 0)
							{
								tg.atkTurnCount += attackparam;
							}	
						}
						else
						{
							scount = tg.DiffSkillCount();
							if (scount != 0)
							{
								tg.skills[0].EffectSkillCount(scount);	
							}
						}

						//ダメージ計算
						int damage = 0;
						_DAMGAE_TYPE _DAT = _DAMGAE_TYPE.NORMAL;
						// Damage is skipped when enemySide is null, as in
						// InvokeActiveSkillForDungeon, so only the non-damage effects apply.
						if (enemySide != null)
						{
							DamageAddType dt = tg.ParamedDamage(this);
							damage = dt._damage;
							_DAT = dt._type;
							if (damage != 0)
							{
								tg.Say("Hit! " + damage, 2);
								enemySide.Damage(damage, tg.slotIndex, false);
							}
						}
						
						//回復計算
						int heal = tg.Heal();
						if (heal != 0)
						{
							tg.Say("Heal " + heal, 2);
							this.sourceDeck.Heal(heal, tg.slotIndex);
						}
						
						//属性変更計算
						int attribute = tg.ChangeAttribute();
						if (attribute != 0 )
						{
							tg.Say("Change Attribute " + attribute, 2);
							tg.charData = MakeCharDataChangeAttribute(tg.charData, attribute);
						}

						// ResetSkillTurn returns -1 for "no reset". Any other value, including 0,
						// sets the skill rest directly before SubtractSkillTurn adjusts it.
						int resetSkillTurn = tg.ResetSkillTurn();
						if (resetSkillTurn != -1)
						{
							tg.SetActiveSkillCount(resetSkillTurn);
						}

						int skill_turn = tg.SubtractSkillTurn();
						if (skill_turn != 0)
						{
							tg.UpdateActiveSkillCount(skill_turn);
						}
						
						//ついでに攻撃も受ける
						Say("target SELF_FOR_ATTACK(4) or SELF_FOR_CURE(5)  Skill:compute badstat="+targetingBadStatus + ", rescueBadstat="+rescueBadstat  +", scount="+scount +", damage="+ damage  +", heal="+ heal  +", attribute="+ attribute + ", target.Count="+targets.Count.ToString(), 1);

						// Merges repeated hits on the same target, for example from both point
						// types, into one entry. Damage, heal and skill-turn change are summed.
						SkillTargetData find = targetDataList.Find( ( SkillTargetData x ) =>
							{
								return x._bcp == tg;
							} );

						if( find == null )
						{
							SkillTargetData data = new SkillTargetData();
							data._bcp = tg;
							data._damage = damage;
							data._damageType = _DAT;
							data._heal = heal;
							data._attribute = attribute;
							data._registBadStatus = invalidBadstate;
							data._lastTarget = skillTargetCounter == skillTargetMaxCounter;//ターゲット群最後の要素かどうかを測る数値
							data._slotIndex = tg.slotIndex;
							data._skillCount = new List< int >();
							data._skillCount.Add( point_type );
							data._skillTurn = skill_turn;
							targetDataList.Add( data );
						}
						else
						{
							find._damage += damage;
							//新しい攻撃受けたときに下書きしていたら後のダメージタイプが下書き
							if (find._damageType == _DAMGAE_TYPE.NORMAL)
							{
								find._damageType = _DAT; 
							}
							find._heal += heal;
							// The first non-zero attribute change and the first resisted status
							// are kept. The last-target flag and point-type list follow the latest
							// hit.
							if( find._attribute == 0 )
							{
								find._attribute = attribute;
							}
							if( find._registBadStatus == 0 )
							{
								find._registBadStatus = invalidBadstate;
							}
							find._skillCount.Add( point_type );
							find._lastTarget = skillTargetCounter == skillTargetMaxCounter;
							find._skillTurn += skill_turn;
						}
					}
				}
			}

			// Skills with a non-zero effect graphic type get one call covering all targets.
			// Otherwise each merged target gets its own effect, with the parameter order damage,
			// heal, first point type, attribute, resisted status, slot, damage type, last flag and
			// skill turn.
			if( ibpv != null && useSkill.skillfix.skill_effect_gra_type != 0 )
			{//※特定のスキルで対象全員にエフェクト飛ばす
				ibpv.SpawnSkillEffectPrefabAll(this, targetDataList.ToArray(), useSkill.skillfix, forenemy);
			}
			else if ( ibpv != null )
			{
				foreach( SkillTargetData data in targetDataList )
				{
					int[] parameters = new int[]{ data._damage, data._heal, data._skillCount[ 0 ], data._attribute, data._registBadStatus, data._slotIndex, ( int )data._damageType, data._lastTarget ? 1 : 0, data._skillTurn };
					ibpv.SpawnSkillEffectPrefab(//skillEffects
						this,//from
						data._bcp,//to
						useSkill.skillfix,//skill
						forenemy, //forEnemy
						parameters
						);
				}
			}
		}

		public int DoHealTurn( )
		{
			// Syncs display HP to real HP before the turn heal, so viewHp may be behind hp before
			// this point.
			this.viewHp = this.hp;
			// A defeated dungeon enemy gets no per-turn healing.
			if ( this._isDungeonEnemy && this.GetHP() <= 0 )
			{
				return 0;
			}

			int heal = this.HealTurn( );
			if ( heal > 0 )
			{
				this.sourceDeck.Heal( heal, this.slotIndex );
			}
			return heal;
		}

		//改変
		public static btl_char_t MakeCharDataChangeAttribute(btl_char_t charDataOld, int attirbute)
		{
			btl_char_t charDataNew = new btl_char_t();
			charDataNew.atk = charDataOld.atk;
			charDataNew.attribute = attirbute;
			charDataNew.awake = charDataOld.awake;
			charDataNew.char_id = charDataOld.char_id;
			charDataNew.def = charDataOld.def;
			charDataNew.hp = charDataOld.hp;
			charDataNew.level = charDataOld.level;
			charDataNew.mag = charDataOld.mag;
			charDataNew.maxhp = charDataOld.maxhp;
			charDataNew.res = charDataOld.res;
			charDataNew.skill = charDataOld.skill;
			charDataNew.spd = charDataOld.spd;
			charDataNew.type = charDataOld.type;
			return charDataNew;
		}

		public void InvokeActiveSkillForDungeon()
		{
			//この時点で発動可能かチェックすること
			if (this.skills[0].skillInvokeRest != 0)
			{
				Say("Liar!:Skill count error");
				return;
			}
			DoInvokeActiveSkill(null, null, false, this.skills[0]);
			this.skills[0].ResetCount();
		}
		/// <summary>
		/// 実際のパラメーター
		/// </summary>
		/// <param name="heal">Heal.</param>
		public void AddHP(int heal)
		{
			// viewHp is raised by the full amount and not capped, while hp is capped at max HP.
			this.hp += heal;
			this.viewHp += heal;
			if (this.hp > this.GetMAXHP())this.hp = this.GetMAXHP();
		}

		public void GotDamage(int dmg)
		{
			this.hp -= dmg;
			if (hp < 0)
			{
				hp = 0;
			}
		}

		/// <summary>
		/// 見た目上のHPが０以下になったら強制的に倒したことにしてexpに加算
		/// </summary>
		/// <param name="damage">Damage.</param>
		public int CalcViewHPDamage(int damage)
		{
			// Lowers only the display HP, with a floor of 0, and leaves real HP to GotDamage.
			this.viewHp -= System.Convert.ToInt32(damage);
			if (viewHp < 0)
			{
				viewHp = 0;
			}

			return viewHp;

		}

		/// <summary>
		/// 状態異常
		/// </summary>
		/// <param name="stateType"></param>
		/// <param name="overrideTrurn"></param>
		public void SetBadStatus(int stateType, int overrideTrurn = 0)
		{
			// The lookup uses stateType as a key into sd_buff. A resisted status (see
			// CheckInvalidBadStatus) is never applied.
			staticdata.buff d = DATAPOOL.root.sd_buff[stateType];
			bool invalid = CheckInvalidBadStatus(stateType);
			if (!invalid)
			{
				// The current status is kept when its priority value is lower than the new one's.
				// Equal or higher values are overwritten.
				if (_badstatus != null && _badstatus.priority < d.priority)
				{
					return;
				}
				
				Say("BadState " + stateType, 2);
				_badstatus = d;

				// A non-zero override replaces the table's turn count. For example,
				// SetBadStatus(id, 0) uses d.turn_count.
				if (overrideTrurn != 0)
				{
					this._currentBadStatusTime = overrideTrurn;
				}
				else
				{
					this._currentBadStatusTime = d.turn_count;
				}
			}
		}

		/// <summary>
		/// 状態異常解除
		/// </summary>
		/// <param name="stateType"></param>
		public void ClearBadStatus(int stateType = -1)
		{
			// -1, the default, clears unconditionally. Any other value clears only when it equals
			// the current status's type.
			if (stateType == -1)
			{
				Say("BadState clear", 2);
				_badstatus = null;
				_currentBadStatusTime = 0;
				return;
			}
			if (_badstatus == null)
			{
				return;
			}
			if (_badstatus.type == stateType)
			{
				Say("BadState clear", 2);
				_badstatus = null;
				_currentBadStatusTime = 0;
			}
		}

		public void SetGoodEffect(GOOD_EFFECT effect)
		{
			_goodEffect = effect;
		}

		public BattleDeckParam GetDeck()
		{
			return this.sourceDeck;
		}

		public int GetHP()
		{
			return hp;
		}
	
		public int GetMAXHP()
		{
			return charData.maxhp;
		}

		public int GetActiveSkillRest()
		{
			return this.skills[0].usableSkillCount;
		}

		public int GetSkillMax()
		{
			return this.skills[0].skillfix.limitnum;
		}

		public void SkillLimitDecrease(int val)
		{
			this.skills[0].SkillLimitDecrease(val);
		}

		public int GetActiveSkillCount()
		{
			return this.skills[0].skillInvokeRest;
		}

		public void SetActiveSkillCount(int count)
		{
			this.skills[0].SetSkillInvokeRest(count);
		}

		public int UpdateActiveSkillCount(int deccount)
		{
			return this.skills[0].UpdateSkillCount(deccount);
		}

		public int GetSlotIndex()
		{
			return this.slotIndex;
		}

		public DamageAddType GetMagicAttackDamage(BattleCharacterParam target)
		{
			// Magic damage is (MAG×0.9×attr) minus (RES×0.7/24), floored at 0, then amplified,
			// plus a tenth of the pre-defense value. Example: MAG 100, RES 48, attr 1.0 gives
			// 90−1.4 = 88.6, plus 9, which becomes 97 with no buffs.
			float attr_fix = ATTR_FIX[this.charData.attribute, target.charData.attribute];//属性補正

			//ソース攻撃力
			float baseDamage = GetMAG() * MAG_FIX * attr_fix;

			//敵防御力
			float baseDef = target.GetRES() * RES_FIX / 24f;
			float finalDamage = baseDamage - baseDef;
			if (finalDamage < 0)
			{
				finalDamage = 0;
			}
			else
			{
				//ダメージ増幅
				finalDamage = AmplifyMagAtk(finalDamage);
			}

			//誤差
			float rndDamage = baseDamage / 10f;
			finalDamage += rndDamage;

			//ダメージ増幅計算最終
			finalDamage = this.AmplifyFinalDamage(finalDamage);
			finalDamage = target.CutoffFinalDamage(finalDamage, this.charData);
			return new DamageAddType(((int)finalDamage), GetDamageType(attr_fix));
		}

		/// <summary>
		/// Physical damage is (ATK×0.8, amplified) minus DEF×0.9, floored at 0, times attr, plus
		/// ATK×0.2×attr. Example: ATK 100, DEF 50, attr 1.6 gives 35×1.6 = 56, plus 32, which
		/// becomes 88.
		/// </summary>
		public DamageAddType GetPhysicAttackDamage(BattleCharacterParam target)
		{
			float base_atk = GetATK();
			float baseDamage = base_atk;
			baseDamage *= ATK_FIX;
			baseDamage = AmplifyPhysAtk(baseDamage);
			float base_def = target.GetDEF();
			base_def *= DEF_FIX;
			float finalDamage = baseDamage - base_def;

			if (finalDamage < 0)
			{
				finalDamage = 0;
			}

			float attr_fix = ATTR_FIX[this.charData.attribute, target.charData.attribute];

			finalDamage *= attr_fix;

			float rndDamage = base_atk * 2f / 10f;
			rndDamage *= attr_fix;
			finalDamage += rndDamage;

			finalDamage = this.AmplifyFinalDamage(finalDamage);
			finalDamage = target.CutoffFinalDamage(finalDamage, this.charData);
			return new DamageAddType(((int)finalDamage), GetDamageType(attr_fix));
		}

		/// <summary>
		/// 相性ダメージ内容
		/// </summary>
		/// <param name="attr"></param>
		/// <returns></returns>
		private	_DAMGAE_TYPE GetDamageType( float attr )
		{
			_DAMGAE_TYPE _type = _DAMGAE_TYPE.NORMAL;
			if(  attr < 1.0f )
			{
				_type = _DAMGAE_TYPE.RESIST;
			}
			else if( attr > 1.0f )
			{
				_type = _DAMGAE_TYPE.WEAK;
			}
			return _type;
		}

		#region 個別合算関数
		/// <summary>
		/// 状態異常を非破壊で計算する
		/// </summary>
		/// <returns></returns>
		public staticdata.buff EBadStatus(int[] buffResistanceAdd)
		{
			// Starts from the current status and lets each non-once-use buff replace it in turn,
			// so a later buff can override an earlier one. buffResistanceAdd is passed to each
			// buff call.
			staticdata.buff result = badStatus;
			foreach (AffectedSkill afs in this.affectedSkills)
			{
				if (!afs.isOnceTimeUse())
				{
					result = ApplyBuff.funcs[afs.invoked.apply_for].EBadStatus(result, this, afs.invoked, buffResistanceAdd, sharedRnd, afs);
				}
			}
			return result;
		}
		/// <summary>
		/// 状態異常を非破壊で治療計算する
		/// </summary>
		/// <returns></returns>
		public staticdata.buff DBadStatus()
		{
			// Each non-null candidate replaces the previous one, so the last curing buff in list
			// order wins, and each one that produces a candidate has its time consumed.
			staticdata.buff seed = null;
			foreach (AffectedSkill afs in this.affectedSkills)
			{
				if (!afs.isOnceTimeUse())
				{
					staticdata.buff buCandidate = ApplyBuff.funcs[afs.invoked.apply_for].DBadStatus(seed, afs.invoked, sharedRnd);
					if (buCandidate != null)
					{
						seed = buCandidate;
						afs.ConsumeTime();
					}
				}
			}
			return seed;
		}

		public float AmplifyMagAtk(float dmg)
		{
			float result = dmg;
			// Unlike the once-use-filtered folds, every entry is applied here. Each buff receives
			// the running value, so multiplicative effects compound in list order.
			foreach (AffectedSkill afs in this.affectedSkills)
			{
				result = ApplyBuff.funcs[afs.invoked.apply_for].AmplifyMagAtk(result, afs.invoked, sharedRnd);
			}
			return result;
		}

		public float AmplifyPhysAtk(float dmg)
		{
			float result = dmg;
			foreach (AffectedSkill afs in this.affectedSkills)
			{
				result = ApplyBuff.funcs[afs.invoked.apply_for].AmplifyPhysAtk(result, afs.invoked, sharedRnd);
			}
			return result;
		}

		public int Heal()
		{
			// Each buff sees the running total. Only buffs that actually heal (a positive result)
			// have their time consumed.
			int healed = 0;
			foreach (AffectedSkill afs in this.affectedSkills)
			{
				if (!afs.isOnceTimeUse())
				{
					int h = ApplyBuff.funcs[afs.invoked.apply_for].Heal(healed, afs.invoked, sharedRnd);
					healed += h;
					if (h > 0)
					{
						afs.ConsumeTime();
					}
				}
			}
			return healed;
		}

		/// <summary>
		/// スキル回数加減を計算する
		/// </summary>
		/// <returns></returns>
		public int DiffSkillCount()
		{
			// Same pattern as Heal: the increments are summed, and only positive contributions
			// consume the buff's time.
			int p = 0;
			foreach (AffectedSkill afs in this.affectedSkills)
			{
				if (!afs.isOnceTimeUse())
				{
					int skc = ApplyBuff.funcs[afs.invoked.apply_for].SkillCount(p, afs.invoked, sharedRnd);
					p += skc;
					if (skc > 0)
					{
						afs.ConsumeTime();
					}
				}
			}
			return p;
		}

		/// <summary>
		/// 攻撃回数加減を計算する
		/// </summary>
		/// <returns></returns>
		public int DiffAttackCount()
		{
			int p = 0;
			foreach (AffectedSkill afs in this.affectedSkills)
			{
				if (!afs.isOnceTimeUse())
				{
					int skc = ApplyBuff.funcs[afs.invoked.apply_for].AttackCount(p, afs.invoked, sharedRnd);
					p += skc;
					if (skc > 0)
					{
						afs.ConsumeTime();
					}
				}
			}
			return p;
		}

		public float GetATK()
		{
			// Starts from the base stat and passes it through every buff in list order. The same
			// fold is used for DEF, MAG, RES and SPD below.
			float p = (float)charData.atk;
			foreach (AffectedSkill afs in this.affectedSkills)
			{
				p = ApplyBuff.funcs[afs.invoked.apply_for].ATK(p, afs.invoked, sharedRnd);
			}
			return p;
		}

		public float GetDEF()
		{
			float p = (float)charData.def;
			foreach (AffectedSkill afs in this.affectedSkills)
			{
				p = ApplyBuff.funcs[afs.invoked.apply_for].DEF(p, afs.invoked, sharedRnd);
			}
			return p;
		}

		public float GetMAG()
		{
			float p = (float)charData.mag;
			foreach (AffectedSkill afs in this.affectedSkills)
			{
				p = ApplyBuff.funcs[afs.invoked.apply_for].MAG(p, afs.invoked, sharedRnd);
			}
			return p;
		}

		public float GetRES()
		{
			float p = (float)charData.res;
			foreach (AffectedSkill afs in this.affectedSkills)
			{
				p = ApplyBuff.funcs[afs.invoked.apply_for].RES(p, afs.invoked, sharedRnd);
			}
			return p;
		}

		public float GetSPD()
		{
			float p = (float)charData.spd;
			foreach (AffectedSkill afs in this.affectedSkills)
			{
				p = ApplyBuff.funcs[afs.invoked.apply_for].SPD(p, afs.invoked, sharedRnd);
			}
			return p;
		}

		public float AmplifyFinalDamage(float dmg)
		{
			float local_damage = dmg;
			foreach (AffectedSkill afs in this.affectedSkills)
			{
				local_damage = ApplyBuff.funcs[afs.invoked.apply_for].AmplifyFinalDamage(local_damage, afs.invoked, sharedRnd);
			}
			return local_damage;
		}

		public float CutoffFinalDamage(float dmg, btl_char_t attacker)
		{
			float local_damage = dmg;
			foreach (AffectedSkill afs in this.affectedSkills)
			{
				local_damage = ApplyBuff.funcs[afs.invoked.apply_for].CutoffFinalDamage(local_damage, attacker, afs.invoked, sharedRnd);
			}
			return local_damage;
		}

		public float DrainHeal(float dmg)
		{
			// Each buff gets the original damage and the running drain result and returns the new
			// result, so it can add to or replace the earlier value.
			float drainRes = 0f;
			foreach (AffectedSkill afs in this.affectedSkills)
			{
				drainRes = ApplyBuff.funcs[afs.invoked.apply_for].DrainHeal(dmg, drainRes, afs.invoked, sharedRnd);
			}
			return drainRes;
		}

		public BattleCharacterParam GetLeftChar()
		{
			BattleCharacterParam result = null;
			// Neighbours are limited to five slots starting at the deck's start index. Example:
			// start 0 and slot 0 gives -1, which is below the start, so the result is null.
			int leftCharca = slotIndex - 1;
			if (leftCharca >= sourceDeck.GetStartSlotIndex())
			{
				if (leftCharca < 0)
				{
					leftCharca += sourceDeck.decks.Length;
				}
				result = sourceDeck.decks[leftCharca];
			}
			return result;
		}

		public BattleCharacterParam GetRightChar()
		{
			BattleCharacterParam result = null;
			// Wraps past the end of the deck array. Example: start 3, six slots, slot 5 gives 6,
			// which is below 8 and becomes 0.
			int rightchara = slotIndex + 1;
			if (rightchara < sourceDeck.GetStartSlotIndex() + 5)
			{
				if (rightchara >= sourceDeck.decks.Length)
				{
					rightchara -= sourceDeck.decks.Length;
				}
				result = sourceDeck.decks[rightchara];
			}
			return result;
		}

		public int SidePhysicDamage()
		{
			BattleCharacterParam right = GetRightChar();
			BattleCharacterParam left = GetLeftChar();
			float dmg = 0;
			// Each buff may deal extra physical damage based on the neighbours, which may be null.
			// Contributions are summed and truncated to int.
			foreach (AffectedSkill afs in this.affectedSkills)
			{
				dmg += ApplyBuff.funcs[afs.invoked.apply_for].SidePhysicDamage(this, left, right, afs.invoked, sharedRnd);
			}
			return (int)dmg;
		}

		public int SideMagicDamage()
		{
			BattleCharacterParam right = GetRightChar();
			BattleCharacterParam left = GetLeftChar();
			float dmg = 0;
			foreach (AffectedSkill afs in this.affectedSkills)
			{
				dmg += ApplyBuff.funcs[afs.invoked.apply_for].SideMagicDamage(this, left, right, afs.invoked, sharedRnd);
			}
			return (int)dmg;
		}

		public DamageAddType ParamedDamage(BattleCharacterParam attacker)
		{
			float dmg = 0;
			_DAMGAE_TYPE _type = _DAMGAE_TYPE.NORMAL;
			foreach (AffectedSkill afs in this.affectedSkills)
			{
				if (!afs.isOnceTimeUse())
				{
					float f = ApplyBuff.funcs[afs.invoked.apply_for].ParamedDamage(attacker, this, afs.invoked, sharedRnd);
					
					//注記：attackerを引数に渡しているがattackerはAfsの引数に含まれている
					
					float attr_fix = ATTR_FIX[attacker.charData.attribute, charData.attribute];
					f *= attr_fix;
					dmg += f;
					if ((int)f > 0)
					{
						_type = GetDamageType(attr_fix);
						afs.ConsumeTime();
					}
				}
			}

			return new DamageAddType(((int)dmg), _type);
		}

		public int ChangeAttribute()
		{
			int attr = 0;
			foreach (AffectedSkill afs in this.affectedSkills)
			{
				if (!afs.isOnceTimeUse())
				{
					// The first non-zero attribute from a non-once-use buff wins, and later buffs
					// are not consulted.
					attr = ApplyBuff.funcs[afs.invoked.apply_for].ChangeAttribute(afs.invoked);
					if (attr != 0)
					{
						break;
					}
				}
			}
			return attr;
		}

		public float GetBerserkTimeRatio()
		{
			// The ratio starts at 1 and each buff adds an increment. The result is floored at 0.
			// The gauge and damage ratios below work the same way, and the HP-recover ratio starts
			// at 0.
			float rate = 1f;
			foreach (AffectedSkill afs in this.affectedSkills)
			{
				rate += ApplyBuff.funcs[afs.invoked.apply_for].GetBerserkAddTimeRatio(rate, afs.invoked);
			}
			if (rate <= 0f)
			{
				rate = 0f;
			}
			return rate;
		}

		public float GetBerserkAddGaugeRatio()
		{
			float rate = 1f;
			foreach (AffectedSkill afs in this.affectedSkills)
			{
				rate += ApplyBuff.funcs[afs.invoked.apply_for].GetBerserkAddGaugeRatio(rate, afs.invoked);
			}
			if (rate <= 0f)
			{
				rate = 0f;
			}
			return rate;
		}

		public float GetBerserkDamageRatio(int attribute, int job)
		{
			float rate = 1f;
			foreach (AffectedSkill afs in this.affectedSkills)
			{
				rate += ApplyBuff.funcs[afs.invoked.apply_for].GetBerserkDamageRatio(rate, afs.invoked, attribute, job);
			}
			if (rate <= 0f)
			{
				rate = 0f;
			}
			return rate;
		}

		public float GetBerserkRecoverHPRatio()
		{
			float rate = 0f;
			foreach (AffectedSkill afs in this.affectedSkills)
			{
				rate += ApplyBuff.funcs[afs.invoked.apply_for].GetBerserkRecoverHPRatio(rate, afs.invoked);
			}
			if (rate <= 0f)
			{
				rate = 0f;
			}
			return rate;
		}

		public bool CheckInvalidBadStatus(int badstatus)
		{
			//-1は無効化となる。
			if (badstatus == -1)
			{
				return true;
			}
			foreach (AffectedSkill afs in this.affectedSkills)
			{
				bool invalid = ApplyBuff.funcs[afs.invoked.apply_for].CheckInvalidBadStatus(afs.invoked, badstatus);
				if (invalid)
				{
					return true;
				}
			}
			return false;
		}

		public float GetAddBerserkGauge()
		{
			float ibgtotal = 0f;
			// Sums non-zero gauge contributions from non-once-use buffs. Each buff that
			// contributes has its time consumed.
			foreach (AffectedSkill afs in this.affectedSkills)
			{
				if (!afs.isOnceTimeUse())
				{
					float ibg = ApplyBuff.funcs[afs.invoked.apply_for].GetAddBerserkGauge(afs.invoked);
					if (ibg != 0f)
					{
						ibgtotal += ibg;
						afs.ConsumeTime();
					}
				}
			}
			return ibgtotal;
		}

		public int HealTurn()
		{
			int heal = 0;
			foreach (AffectedSkill afs in this.affectedSkills)
			{
				// Each buff returns an increment based on the running total. Time is not consumed
				// here.
				heal += ApplyBuff.funcs[afs.invoked.apply_for].HealTurn(heal, afs.invoked, sharedRnd);
			}
			return heal;
		}

		public int SubtractSkillTurn()
		{
			int ss = 0;
			foreach (AffectedSkill afs in this.affectedSkills)
			{
				if (!afs.isOnceTimeUse())
				{
					int _ss = ApplyBuff.funcs[afs.invoked.apply_for].SubtractSkillTurn(ss, afs.invoked, sharedRnd);
					ss += _ss;
					if (_ss > 0)
					{
						afs.ConsumeTime();
					}
				}
			}
			return ss;
		}

		public int ResetSkillTurn()
		{
			// The first buff returning something other than -1 decides the value, and later buffs
			// are skipped.
			int rst = -1; //リセットがなかった判定のために-1スタート
			foreach (AffectedSkill afs in this.affectedSkills)
			{
				int rst_i = ApplyBuff.funcs[afs.invoked.apply_for].ResetSkillTurn(this, afs.invoked, sharedRnd);
				if (rst_i != -1)
				{
					rst = rst_i;
					break;
				}
			}
			return rst;
		}
		#endregion

		private static string[] indentBlank = new string[]{
			string.Empty,
			"  ",
			"    ",
			"      ",
			"        ",
		};

		public void Say(string s, int indentLevel=0)
		{
			// Positive levels prefix the message with padding and the slot index. Levels of 5 or
			// more use the widest padding followed by "+level". Level 0 prefixes the deck side
			// instead.
			if (0 < indentLevel)
			{
				string ind;
				if (indentLevel >= indentBlank.Length)
				{
					ind = "        +"+indentLevel;
				}
				else
				{
					ind = indentBlank[indentLevel];
				}
				BattleLogger.Log(ind+":"+slotIndex + ":" + s);
			}
			else
			{
				BattleLogger.Log(sourceDeck.side + slotIndex + ":" + s);
			}
		}
	}
}

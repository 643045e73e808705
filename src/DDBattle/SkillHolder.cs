/*
 * Tracks one character's skill. The constructor resolves its fix data and up to two effect
 * variants, and sets the turn countdown from the normal or arena wait. UpdateSkillCount counts
 * down until the skill activates. ResetCount rearms it and adds one to the uses spent; the
 * countdown halts once that reaches the fix data's limit. AffectBuff picks a variant by index,
 * gets its targets from FindSkillBuffTarget and attaches the effect to each. FindSkillBuffTarget
 * applies the HP condition, the targeting mode and the job and attribute filter in that order.
 */
using UnityEngine;

namespace DDBattle
{
	public class SkillHolder
	{
		public const int _SKILLMAX = 2;
		public readonly staticdata.skill skillVariant1;
		public readonly staticdata.skill skillVariant2;
		public readonly staticdata.skillfix skillfix;
		public int skillInvokeRest;
		public int skillInvokeMax;
		public bool isActivated = false;

		private int _skillLimit;

		private BattleCharacterParam owner;

		public SkillHolder(BattleCharacterParam owner, int skillid, bool isArena)
		{
			// With no fix data found, both variants stay null and the counters stay 0, so isValid
			// is false and AffectBuff returns null.
			this.owner = owner;

			skillfix = BattleSkill.FindSkillFix(skillid);
			if (skillfix != null)
			{
				if (skillfix.skilleffect.Length > 0)
				{
					skillVariant1 = BattleSkill.FindSkill(skillfix.skilleffect[0]);
				}
				if (skillfix.skilleffect.Length > 1)
				{
					skillVariant2 = BattleSkill.FindSkill(skillfix.skilleffect[1]);
				}

				if (!isArena)
				{
					skillInvokeRest = skillfix.waitturn;
					skillInvokeMax = skillfix.waitturn;
				}
				else
				{
					skillInvokeRest = skillfix.waitturn_arena;
					skillInvokeMax = skillfix.waitturn_arena;
				}
			}
			isActivated = false;
		}

		public int skillLimit
		{
			get { return _skillLimit; }
			set { _skillLimit = value; }
		}

		public int usableSkillCount
		{
			get
			{
				// Uses left are limitnum minus uses spent; this requires skillfix to be non-null.
				return skillfix.limitnum - _skillLimit;
			}
		}

		public void SkillLimitDecrease(int val)
		{
			// Gives back spent uses, never going below 0: taking 3 from 2 spent leaves 0.
			_skillLimit -= val;
			if (_skillLimit < 0)
				_skillLimit = 0;
		}

		public bool isValid
		{
			get
			{
				return skillVariant1 != null && skillfix != null;
			}
		}

		public void SetSkillInvokeRest( int count )
		{
			skillInvokeRest = count;
			// This only switches the skill on; a count above 0 leaves isActivated as it was.
			if (skillInvokeRest <= 0)
				isActivated = true;
		}
		public void ResetCount()
		{
			skillInvokeRest = skillInvokeMax;
			_skillLimit++;
			isActivated = false;
		}
		public int EffectSkillCount( int count )
		{
			// Adds a signed change to the countdown. A positive result switches the skill off; a
			// result of 0 or less leaves isActivated as it was.
			skillInvokeRest += count;
			if (skillInvokeRest > 0)
				isActivated = false;
			return skillInvokeRest;
		}
		public int UpdateSkillCount( int deccount = 0 )
		{
			// Once activated, the count stays put until ResetCount. Once uses spent reach
			// limitnum, it stops counting down. Example: rest 3 with deccount 2 gives 1; the next
			// such call gives -1, which is clamped to 0 and activates the skill.
			if (isActivated)
			{
				return skillInvokeRest;
			}
			if (skillfix != null &&(_skillLimit >= skillfix.limitnum))
			{
				return skillInvokeRest;
			}

			skillInvokeRest -= deccount;
			if (skillInvokeRest <= 0)
			{
				skillInvokeRest = 0;
				isActivated = true;
			}
			return skillInvokeRest;
		}

		public System.Collections.Generic.List<BattleCharacterParam> FindSkillBuffTarget(
			BattleDeckParam ourside,
			BattleDeckParam opposite,
			staticdata.skill skillVariant,
			int skillCount
		)
		{
			
			staticdata.skill skill = skillVariant;
			if (skill == null)
			{
				return null;
			}
			if (skillfix.usehpthreashold != null && skillfix.usehpthreashold.Length > skillCount )
			{
				if (skillfix.usehpthreashold[skillCount] == 1)
				{
					int hp = owner.GetDeck().GetHP(owner.GetSlotIndex());
					int hpmax = owner.GetDeck().GetMaxHP(owner.GetSlotIndex());
					// The percentage is truncated: 37 of 120 HP gives 30.83, stored as 30. The
					// skill gets no targets when RelOperator rejects it against this variant's
					// hpop and hprhs.
					int hpRatio = (int)((float)hp / (float)hpmax * 100);
					Debug.LogWarning("hpRatio == " + hpRatio);
					if (!RelOperator.Exec(hpRatio, skillfix.hpop[skillCount], skillfix.hprhs[skillCount]))
					{
						// どうも違ったようだ..
						return null;
					}
				}
			}

			System.Collections.Generic.List<BattleCharacterParam> targets = null;
			// A skill used in the dungeon has no opposite side: what it aims there finds no target.
			if (opposite == null && (skill.target == (int)staticdata.skill._TARGET_.SELECTED || skill.target == (int)staticdata.skill._TARGET_.SELECTED_SIDE
				|| skill.target == (int)staticdata.skill._TARGET_.RANDOM || skill.target == (int)staticdata.skill._TARGET_.ALL))
			{
				return null;
			}
			// 自分対象
			if (skill.target == (int)staticdata.skill._TARGET_.SELF || skill.target == (int)staticdata.skill._TARGET_.FIELD)
			{
				// Self and field skills return the owner alone and skip the job and attribute
				// filter below.
				targets = new System.Collections.Generic.List<BattleCharacterParam>();
				targets.Add(owner);
				return targets;
			}

			if (skill.target == (int)staticdata.skill._TARGET_.SELECTED || skill.target == (int)staticdata.skill._TARGET_.SELECTED_SIDE)
			{
				// For a PLAYER victim type, ChooseVictime picks one member; otherwise the opposite
				// deck's selected skill target list is used.
				if (skill.victim_type == (int)staticdata.skill._VICTIMTYPE_.PLAYER)
				{
					targets = new System.Collections.Generic.List<BattleCharacterParam>();
					targets.Add(opposite.ChooseVictime());
				}
				else
				{
					targets = opposite.GetSelectedMemberTargetSkill();
				}
			}
			else if (skill.target == (int)staticdata.skill._TARGET_.RANDOM)
			{
				targets = new System.Collections.Generic.List<BattleCharacterParam>();
				targets.Add(opposite.ChooseVictime());
			}
			else if (skill.target == (int)staticdata.skill._TARGET_.HIGHEST_ATTACK)
			{
				// The own side's _berserk member is returned at once, also skipping the filter.
				targets = new System.Collections.Generic.List<BattleCharacterParam>();
				targets.Add(ourside._berserk);
				return targets;
			}
			else if (skill.target == (int)staticdata.skill._TARGET_.ALL)
			{
				targets = opposite.AllMember();
			}
			else
			{
				// Any other target mode covers every member of the own side.
				targets = ourside.AllMember();
			}

			// 発動条件がないので検査いらず
			if (skill.job[0] == (int)staticdata.skill._CATE_.NONE &&
				skill.job[1] == (int)staticdata.skill._CATE_.NONE &&
				skill.attribute[0] == (int)staticdata.skill._ATT_.NONE &&
				skill.attribute[1] == (int)staticdata.skill._ATT_.NONE)
			{
				//ターゲットを返す
				return targets;
			}

			// 発動条件ありなので検査
			System.Collections.Generic.List<BattleCharacterParam> actualTarget =
				new System.Collections.Generic.List<BattleCharacterParam>();

			// A member passes if it matches any non-NONE job or any non-NONE attribute. With job A
			// and attribute B listed, a member of job A with another attribute still passes. The
			// early return above checks only the first two entries of each array.
			foreach (BattleCharacterParam t in targets)
			{
				bool isOk = false;
				for (int i = 0; i < skill.job.Length; i++)
				{
					// NONEでない
					if (skill.job[i] != (int)staticdata.skill._CATE_.NONE)
					{
						isOk |= (t.charData.type == skill.job[i]);
					}
				}

				for (int i = 0; i < skill.attribute.Length; i++)
				{
					// NONEでない
					if (skill.attribute[i] != (int)staticdata.skill._ATT_.NONE)
					{
						isOk |= (t.charData.attribute == skill.attribute[i]);
					}
				}

				// OKだったら追加
				if (isOk)
				{
					actualTarget.Add(t);
				}
			}

			// May be empty when no member matches.
			return actualTarget;
		}

		public System.Collections.Generic.List<BattleCharacterParam> AffectBuff(
			BattleDeckParam ally,
			BattleDeckParam enemy,
			int skillcount,
			bool targetCount = false)
		{
			if (!isValid)
				return null;

			System.Collections.Generic.List<BattleCharacterParam> ret = new System.Collections.Generic.List<BattleCharacterParam>();

			staticdata.skill[] sds = new staticdata.skill[2] { skillVariant1, skillVariant2 };
			// skillcount selects variant 0 or 1; any other value falls outside the two-slot array.
			if (sds[skillcount] == null)
				return null;

			System.Collections.Generic.List<BattleCharacterParam> targets = 
				FindSkillBuffTarget( ally, enemy, sds[skillcount], skillcount );

			owner.Say("Skill id=" + skillfix.ID + "Invoked", (int)CheckTimings.SE);
			owner.Say("Skill id=" + sds[skillcount].ID, (int)CheckTimings.SE);

			// targetがnullってるんだけど..
			if (targets == null)
				return null;

			string message = " skill buffed";

			foreach (BattleCharacterParam t in targets)
			{
				t.Say(message, (int)CheckTimings.EFFECT);
				t.Say("AddAffected Skill id=" + sds[skillcount].ID, (int)CheckTimings.EFFECT);
				ret.Add(t);
				// With targetCount true, the targets are listed but get no AffectedSkill.
				if (!targetCount)
					t.AddAffectedSkill(new DDBattle.AffectedSkill(sds[skillcount]));
			}

			// An empty result is reported as null, the same as having no targets, so callers never
			// receive an empty list.
			if (ret.Count == 0)
			{
				return null;
			}

			return ret;
		}
	}
}

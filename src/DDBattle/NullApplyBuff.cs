/*
 * Defines the buff-effect hooks a skill can supply, plus the handlers that implement them. The
 * base class gives every hook a neutral default. The hooks up to CutoffFinalDamage hand back their
 * input unchanged, and the later ones return 0, except CheckInvalidBadStatus, which returns false,
 * and ResetSkillTurn, which returns -1. Each subclass overrides one hook (A6 overrides two), and
 * most send the value through ApplyForFloat or ApplyForInt, which replace or scale it from the
 * skill's const, random and multiply settings. A1 and A2 instead pick a buff record from DATAPOOL
 * by the skill's buff id.
 */
namespace DDBattle
{
	public class NullApplyBuff
	{
		public NullApplyBuff()
		{
		}
		/// <summary>
		/// Returns true when use_cond is 0. Otherwise it returns true when the attacker's type
		/// matches either of the first two cjob entries, or its attribute matches either of the
		/// first two cattr entries; null or short arrays just skip those checks. Example: use_cond
		/// 1, cjob {3} and attacker type 3 give true.
		/// </summary>
		public static bool ConditionCheck(staticdata.skill skill, btl_char_t attacker)
		{
			bool result;
			// Any nonzero use_cond turns on the job and attribute checks; its exact value is not
			// read.
			if (skill.use_cond == 0)
			{
				result = true;
			}
			else if (skill.cjob != null && skill.cjob.Length > 0 && skill.cjob[0] == (int)attacker.type)
			{
				result = true;
			}
			else if (skill.cjob != null && skill.cjob.Length > 1 && skill.cjob[1] == (int)attacker.type)
			{
				result = true;
			}
			else if (skill.cattr != null && skill.cattr.Length > 0 && skill.cattr[0] == attacker.attribute)
			{
				result = true;
			}
			else if (skill.cattr != null && skill.cattr.Length > 1 && skill.cattr[1] == attacker.attribute)
			{
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}
		/// <summary>
		/// Applies up to three steps to src, in order: const, random, then multiply. A later
		/// replacing step overwrites an earlier one, and multiply scales whatever value is left.
		/// Example: with const and random off, multiplyer 150, denominator 100 and src 20 give 30.
		/// </summary>
		public static float ApplyForFloat(float src, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			// The text only feeds BattleLogger and never affects the returned value.
			string text = "skillid = " + skill.ID + ", out = " + src;
			float num = src;
			if (skill.useconst != 0)
			{
				num = (float)skill.value;
				string str = text;
				text = str + ",out = const(" + num + ")";
			}
			// Random overrides const when both flags are set, so skill.value survives only when
			// userandom is 0.
			if (skill.userandom != 0)
			{
				// The result is randstart plus a draw over the span randend - randstart; randstart
				// 5 and randend 10 give 5 plus a draw over a span of 5.
				num = (float)(sharedRnd.nextInt(skill.randend - skill.randstart) + skill.randstart);
				string str = text;
				text = string.Concat(new object[]
				{
					str,
					",out = random(",
					skill.randstart,
					" to ",
					skill.randend,
					")"
				});
			}
			// Multiply works on whatever the earlier steps left, including the untouched src when
			// neither const nor random is set.
			if (skill.usemultiply != 0)
			{
				string str = text;
				text = string.Concat(new object[]
				{
					str,
					",out = ",
					num,
					" * ",
					skill.multiplyer,
					" / ",
					skill.denominator
				});
				// Float arithmetic keeps fractions: num 7, multiplyer 3 and denominator 2 give
				// 10.5.
				num = num * (float)skill.multiplyer / (float)skill.denominator;
				text = text + ", result = " + num;
			}
			BattleLogger.Log("ApplyForFloat:" + text);
			return num;
		}
		/// <summary>
		/// Integer counterpart of ApplyForFloat with the same const, random and multiply order; its
		/// trace omits the skill ID and the final result.
		/// </summary>
		public static int ApplyForInt(int src, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			string text = "out = " + src;
			int num = src;
			if (skill.useconst != 0)
			{
				num = skill.value;
				string str = text;
				text = str + ",out = const(" + num + ")";
			}
			if (skill.userandom != 0)
			{
				num = sharedRnd.nextInt(skill.randend - skill.randstart) + skill.randstart;
				string str = text;
				text = string.Concat(new object[]
				{
					str,
					",out = random(",
					skill.randstart,
					" to ",
					skill.randend,
					")"
				});
			}
			if (skill.usemultiply != 0)
			{
				string str = text;
				text = string.Concat(new object[]
				{
					str,
					",out = ",
					num,
					" * ",
					skill.multiplyer,
					" / ",
					skill.denominator
				});
				// Integer math multiplies before dividing and truncates: num 7, multiplyer 3 and
				// denominator 2 give 21 / 2 = 10.
				num = num * skill.multiplyer / skill.denominator;
			}
			BattleLogger.Log("ApplyForInt:" + text);
			return num;
		}
		public virtual staticdata.buff EBadStatus(staticdata.buff reduce, BattleCharacterParam origin, staticdata.skill skill, int[] buffResistanceAdd, EVVELIA.XorShiftRnd sharedRnd, AffectedSkill affectedSkill)
		{
			return reduce;
		}
		public virtual staticdata.buff DBadStatus(staticdata.buff reduce, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			return reduce;
		}
		public virtual float AmplifyMagAtk(float reduce, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			return reduce;
		}
		public virtual float AmplifyPhysAtk(float reduce, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			return reduce;
		}
		public virtual int Heal(int reduce, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			return reduce;
		}
		public virtual int SkillCount(int reduce, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			return reduce;
		}
		public virtual int AttackCount(int reduce, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			return reduce;
		}
		public virtual float ATK(float reduce, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			return reduce;
		}
		public virtual float DEF(float reduce, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			return reduce;
		}
		public virtual float MAG(float reduce, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			return reduce;
		}
		public virtual float RES(float reduce, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			return reduce;
		}
		public virtual float SPD(float reduce, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			return reduce;
		}
		public virtual float AmplifyFinalDamage(float reduce, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			return reduce;
		}
		public virtual float CutoffFinalDamage(float reduce, btl_char_t attacker, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			return reduce;
		}
		/// <summary>
		/// From here on, the defaults return a fixed neutral value instead of their incoming value,
		/// so an override must fold in any running total itself, as A14 does by adding reduce.
		/// </summary>
		public virtual float DrainHeal(float dmg, float reduce, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			return 0f;
		}
		public virtual float SidePhysicDamage(BattleCharacterParam origin, BattleCharacterParam left, BattleCharacterParam right, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			return 0f;
		}
		public virtual float SideMagicDamage(BattleCharacterParam origin, BattleCharacterParam left, BattleCharacterParam right, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			return 0f;
		}
		public virtual float ParamedDamage(BattleCharacterParam attacker, BattleCharacterParam difender, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			return 0f;
		}
		public virtual int ChangeAttribute(staticdata.skill skill)
		{
			return 0;
		}
		public virtual float GetBerserkAddTimeRatio(float r, staticdata.skill skill)
		{
			return 0f;
		}
		public virtual float GetBerserkAddGaugeRatio(float r, staticdata.skill skill)
		{
			return 0f;
		}
		public virtual float GetBerserkDamageRatio(float r, staticdata.skill skill, int attribute, int job)
		{
			return 0f;
		}
		public virtual float GetBerserkRecoverHPRatio(float r, staticdata.skill skill)
		{
			return 0f;
		}
		public virtual bool CheckInvalidBadStatus(staticdata.skill skill, int badstatus)
		{
			return false;
		}
		public virtual float GetAddBerserkGauge(staticdata.skill skill)
		{
			return 0f;
		}
		public virtual int HealTurn(int reduce, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			return 0;
		}
		public virtual int SubtractSkillTurn(int reduce, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			return 0;
		}
		public virtual int ResetSkillTurn(BattleCharacterParam origin, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			// The default here is -1, unlike the 0 returned by the defaults above; A27 returns a
			// wait-turn count instead.
			return -1;
		}
	}
	internal class A1 : NullApplyBuff
	{
		public A1()
		{
		}
		/// <summary>
		/// Consumes the affected skill's time before any check, whatever the outcome. Buff id 0
		/// keeps reduce, and id -1 always gives sd_buff entry 11 with no roll. Any other id is
		/// rolled: the nextInt(100) draw must be below buffAddPower minus the target's resistance
		/// to that buff type, which is the base plus buffResistanceAdd. Example: buffAddPower 80
		/// and resistance 30 mean draws below 50 land and 50 or more fail.
		/// </summary>
		public override staticdata.buff EBadStatus(staticdata.buff reduce, BattleCharacterParam origin, staticdata.skill skill, int[] buffResistanceAdd, EVVELIA.XorShiftRnd sharedRnd, AffectedSkill affectedSkill)
		{
			affectedSkill.ConsumeTime();
			staticdata.buff result;
			if (reduce == null)
			{
				int buff = skill.buff;
				if (buff == 0)
				{
					result = reduce;
					return result;
				}
				if (buff == -1)
				{
					result = DATAPOOL.root.sd_buff[11];
					return result;
				}
				staticdata.buff buff2 = DATAPOOL.root.sd_buff[buff];
				int num = sharedRnd.nextInt(100);
				int num2 = origin._buffResistance[buff2.type] + buffResistanceAdd[buff2.type];
				// When no buff is held yet, a failed roll returns null, so nothing is applied.
				if (num >= skill.buffAddPower - num2)
				{
					result = null;
					return result;
				}
				result = buff2;
				return result;
			}
			else
			{
				int buff = skill.buff;
				if (buff == 0)
				{
					result = reduce;
					return result;
				}
				staticdata.buff buff2 = null;
				if (buff != -1)
				{
					buff2 = DATAPOOL.root.sd_buff[buff];
					int num = sharedRnd.nextInt(100);
					int num2 = origin._buffResistance[buff2.type] + buffResistanceAdd[buff2.type];
					if (num >= skill.buffAddPower - num2)
					{
						// A failed roll makes the candidate equal to reduce, so the comparison
						// below returns the current buff.
						buff2 = reduce;
					}
				}
				else
				{
					buff2 = DATAPOOL.root.sd_buff[11];
				}
				// The lower priority number wins, and ties go to the candidate: against a current
				// priority of 2, a candidate of 1 replaces it and a candidate of 3 does not.
				result = ((reduce.priority >= buff2.priority) ? buff2 : reduce);
				return result;
			}
		}
	}
	internal class A2 : NullApplyBuff
	{
		public A2()
		{
		}
		/// <summary>
		/// Like A1 but with no resistance roll and no time consumption. A buff already present in
		/// reduce is always kept. With none present, id 0 returns null, -1 returns entry 11, and
		/// any other id returns its sd_buff entry.
		/// </summary>
		public override staticdata.buff DBadStatus(staticdata.buff reduce, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			staticdata.buff result;
			if (reduce == null)
			{
				int buff = skill.buff;
				if (buff == 0)
				{
					result = reduce;
					return result;
				}
				if (buff == -1)
				{
					result = DATAPOOL.root.sd_buff[11];
					return result;
				}
				result = DATAPOOL.root.sd_buff[buff];
				return result;
			}
			else
			{
				result = reduce;
			}
			return result;
		}
	}
	internal class A3 : NullApplyBuff
	{
		public A3()
		{
		}
		public override float AmplifyMagAtk(float reduce, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			return NullApplyBuff.ApplyForFloat(reduce, skill, sharedRnd);
		}
	}
	internal class A4 : NullApplyBuff
	{
		public A4()
		{
		}
		public override float AmplifyPhysAtk(float reduce, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			return NullApplyBuff.ApplyForFloat(reduce, skill, sharedRnd);
		}
	}
	internal class A5 : NullApplyBuff
	{
		public A5()
		{
		}
		public override int Heal(int reduce, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			return NullApplyBuff.ApplyForInt(reduce, skill, sharedRnd);
		}
	}
	internal class A6 : NullApplyBuff
	{
		public A6()
		{
		}
		/// <summary>
		/// The bonus is computed from 0, so multiply alone adds nothing; with const on and value 2,
		/// a count of 3 becomes 5.
		/// </summary>
		public override int SkillCount(int reduce, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			return reduce + NullApplyBuff.ApplyForInt(0, skill, sharedRnd);
		}
		public override int AttackCount(int reduce, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			return reduce + NullApplyBuff.ApplyForInt(0, skill, sharedRnd);
		}
	}
	internal class A7 : NullApplyBuff
	{
		public A7()
		{
		}
		public override float ATK(float reduce, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			return NullApplyBuff.ApplyForFloat(reduce, skill, sharedRnd);
		}
	}
	internal class A8 : NullApplyBuff
	{
		public A8()
		{
		}
		public override float DEF(float reduce, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			return NullApplyBuff.ApplyForFloat(reduce, skill, sharedRnd);
		}
	}
	internal class A9 : NullApplyBuff
	{
		public A9()
		{
		}
		public override float MAG(float reduce, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			return NullApplyBuff.ApplyForFloat(reduce, skill, sharedRnd);
		}
	}
	internal class A10 : NullApplyBuff
	{
		public A10()
		{
		}
		public override float RES(float reduce, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			return NullApplyBuff.ApplyForFloat(reduce, skill, sharedRnd);
		}
	}
	internal class A11 : NullApplyBuff
	{
		public A11()
		{
		}
		public override float SPD(float reduce, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			return NullApplyBuff.ApplyForFloat(reduce, skill, sharedRnd);
		}
	}
	internal class A12 : NullApplyBuff
	{
		public A12()
		{
		}
		public override float AmplifyFinalDamage(float reduce, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			return NullApplyBuff.ApplyForFloat(reduce, skill, sharedRnd);
		}
	}
	internal class A13 : NullApplyBuff
	{
		public A13()
		{
		}
		public override float CutoffFinalDamage(float reduce, btl_char_t attacker, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			float result;
			// The modifier applies only when ConditionCheck passes for this attacker; otherwise
			// the damage passes through unchanged.
			if (NullApplyBuff.ConditionCheck(skill, attacker))
			{
				result = NullApplyBuff.ApplyForFloat(reduce, skill, sharedRnd);
			}
			else
			{
				result = reduce;
			}
			return result;
		}
	}
	internal class A14 : NullApplyBuff
	{
		public A14()
		{
		}
		/// <summary>
		/// Derives the drained amount from dmg and adds it to the running total reduce; dmg 200
		/// with multiplyer 10 and denominator 100 adds 20.
		/// </summary>
		public override float DrainHeal(float dmg, float reduce, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			return reduce + NullApplyBuff.ApplyForFloat(dmg, skill, sharedRnd);
		}
	}
	internal class A15 : NullApplyBuff
	{
		public A15()
		{
		}
		/// <summary>
		/// Sums the ATK of the origin and of each neighbour that is non-null, then transforms the
		/// total; 100 + 80 with no right neighbour and multiply 50/100 gives 90.
		/// </summary>
		public override float SidePhysicDamage(BattleCharacterParam origin, BattleCharacterParam left, BattleCharacterParam right, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			float num = origin.GetATK();
			if (left != null)
			{
				num += left.GetATK();
			}
			if (right != null)
			{
				num += right.GetATK();
			}
			return NullApplyBuff.ApplyForFloat(num, skill, sharedRnd);
		}
	}
	internal class A16 : NullApplyBuff
	{
		public A16()
		{
		}
		/// <summary>
		/// Same as A15, but sums MAG instead of ATK.
		/// </summary>
		public override float SideMagicDamage(BattleCharacterParam origin, BattleCharacterParam left, BattleCharacterParam right, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			float num = origin.GetMAG();
			if (left != null)
			{
				num += left.GetMAG();
			}
			if (right != null)
			{
				num += right.GetMAG();
			}
			return NullApplyBuff.ApplyForFloat(num, skill, sharedRnd);
		}
	}
	internal class A17 : NullApplyBuff
	{
		public A17()
		{
		}
		/// <summary>
		/// Picks the attacker stat by skill.param, 0 to 5 in the order HP, ATK, DEF, MAG, RES, SPD,
		/// and logs it through Say. Any other param leaves num at 0, so only const or random can
		/// then give a nonzero result.
		/// </summary>
		public override float ParamedDamage(BattleCharacterParam attacker, BattleCharacterParam difender, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			float num = 0f;
			switch (skill.param)
			{
			case 0:
				num = attacker.GetHP();
				attacker.Say("ParamedDamage by HP:" + num, 0);
				break;
			case 1:
				num = attacker.GetATK();
				attacker.Say("ParamedDamage by ATK:" + num, 0);
				break;
			case 2:
				num = attacker.GetDEF();
				attacker.Say("ParamedDamage by DEF:" + num, 0);
				break;
			case 3:
				num = attacker.GetMAG();
				attacker.Say("ParamedDamage by MAG:" + num, 0);
				break;
			case 4:
				num = attacker.GetRES();
				attacker.Say("ParamedDamage by RES:" + num, 0);
				break;
			case 5:
				num = attacker.GetSPD();
				attacker.Say("ParamedDamage by SPD:" + num, 0);
				break;
			}
			return NullApplyBuff.ApplyForFloat(num, skill, sharedRnd);
		}
	}
	internal class A18 : NullApplyBuff
	{
		public A18()
		{
		}
		/// <summary>
		/// Returns skill.value directly, with no const, random or multiply handling.
		/// </summary>
		public override int ChangeAttribute(staticdata.skill skill)
		{
			return skill.value;
		}
	}
	internal class A19 : NullApplyBuff
	{
		public A19()
		{
		}
		/// <summary>
		/// The berserk hooks have no random source and pass null to ApplyForFloat.
		/// </summary>
		public override float GetBerserkAddTimeRatio(float r, staticdata.skill skill)
		{
			return NullApplyBuff.ApplyForFloat(r, skill, null);
		}
	}
	internal class A20 : NullApplyBuff
	{
		public A20()
		{
		}
		public override float GetBerserkAddGaugeRatio(float r, staticdata.skill skill)
		{
			return NullApplyBuff.ApplyForFloat(r, skill, null);
		}
	}
	internal class A21 : NullApplyBuff
	{
		public A21()
		{
		}
		/// <summary>
		/// When both job entries and both attribute entries are 0, the skill applies to everyone.
		/// Otherwise it applies only if job or attribute matches either entry, and returns 0 on no
		/// match. Indexes 0 and 1 are read without guards, so both arrays need at least two
		/// entries.
		/// </summary>
		public override float GetBerserkDamageRatio(float r, staticdata.skill skill, int attribute, int job)
		{
			float result;
			if (skill.job[0] == 0 && skill.job[1] == 0 && skill.attribute[0] == 0 && skill.attribute[1] == 0)
			{
				result = NullApplyBuff.ApplyForFloat(r, skill, null);
			}
			else if (skill.job[0] == job || skill.job[1] == job || skill.attribute[0] == attribute || skill.attribute[1] == attribute)
			{
				result = NullApplyBuff.ApplyForFloat(r, skill, null);
			}
			else
			{
				result = 0f;
			}
			return result;
		}
	}
	internal class A22 : NullApplyBuff
	{
		public A22()
		{
		}
		/// <summary>
		/// Adds 1 before transforming, so r 0.5 with multiply 200/100 becomes 1.5 * 2 = 3.
		/// </summary>
		public override float GetBerserkRecoverHPRatio(float r, staticdata.skill skill)
		{
			r += 1f;
			return NullApplyBuff.ApplyForFloat(r, skill, null);
		}
	}
	internal class A23 : NullApplyBuff
	{
		public A23()
		{
		}
		/// <summary>
		/// Reports immunity only to the one bad status whose id equals skill.value.
		/// </summary>
		public override bool CheckInvalidBadStatus(staticdata.skill skill, int badstatus)
		{
			return skill.value == badstatus;
		}
	}
	internal class A24 : NullApplyBuff
	{
		public A24()
		{
		}
		/// <summary>
		/// Starts from 1, so with only multiply set the gauge amount is multiplyer/denominator;
		/// 30/100 gives 0.3.
		/// </summary>
		public override float GetAddBerserkGauge(staticdata.skill skill)
		{
			return NullApplyBuff.ApplyForFloat(1f, skill, null);
		}
	}
	internal class A25 : NullApplyBuff
	{
		public A25()
		{
		}
		/// <summary>
		/// Transforms the incoming turn count with the skill's const, random and multiply settings.
		/// </summary>
		public override int HealTurn(int reduce, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			return NullApplyBuff.ApplyForInt(reduce, skill, sharedRnd);
		}
	}
	internal class A26 : NullApplyBuff
	{
		public A26()
		{
		}
		/// <summary>
		/// Uses the same transform on the incoming turn count as A25, just through the
		/// SubtractSkillTurn hook.
		/// </summary>
		public override int SubtractSkillTurn(int reduce, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			return NullApplyBuff.ApplyForInt(reduce, skill, sharedRnd);
		}
	}
	internal class A27 : NullApplyBuff
	{
		public A27()
		{
		}
		public override int ResetSkillTurn(BattleCharacterParam origin, staticdata.skill skill, EVVELIA.XorShiftRnd sharedRnd)
		{
			// Ignores the skill and returns waitturn from the skillfix of the origin's active
			// skill info.
			return origin.activeSkillInfo().skillfix.waitturn;
		}
	}
}

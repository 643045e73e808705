using System.Collections.Generic;
using DD;
using DDBattle;
using UnityEngine;
using Xunit;

public class BattleTests
{
	// The view side of an arena battle as far as the logic reaches it: it logs every hit.
	class View : IBattlePhaseVisualize
	{
		public List<string> trace = new List<string>();

		public void DoPlayerSideAttack(BattleDeckParam players, BattleCharacterParam attacker, BattleDeckParam enemies, BattleCharacterParam defender, int dmg, _DAMGAE_TYPE dmgType, BattleActor actor, ActionDoneCallback cb)
		{
			AttackLog.Add(true, dmg);
			trace.Add("P" + attacker.slotIndex + ">E" + defender.slotIndex + ":" + dmg);
		}
		public void DoEnemySideAttack(BattleDeckParam enemies, BattleCharacterParam attacker, BattleDeckParam players, BattleCharacterParam defender, int dmg, _DAMGAE_TYPE dmgType, BattleActor actor, ActionDoneCallback cb)
		{
			AttackLog.Add(false, dmg);
			trace.Add("E" + attacker.slotIndex + ">P" + defender.slotIndex + ":" + dmg);
		}
		public void DoPlayerSidePassiveSkill(BattleDeckParam players, BattleCharacterParam attacker, BattleDeckParam enemies, BattleCharacterParam defender, ActionDoneCallback cb) { }
		public void DoPlayerSideActiveSkill(BattleDeckParam players, BattleCharacterParam attacker, BattleDeckParam enemies, BattleCharacterParam defender, int dmg, _DAMGAE_TYPE dmgType, BattleActor actor, ActionDoneCallback cb) { }
		public void DoEnemySidePassiveSkill(BattleDeckParam enemies, BattleCharacterParam attacker, BattleDeckParam players, BattleCharacterParam defender, ActionDoneCallback cb) { }
		public void DoEnemySideActiveSkill(BattleDeckParam enemies, BattleCharacterParam attacker, BattleDeckParam players, BattleCharacterParam defender, int dmg, _DAMGAE_TYPE dmgType, BattleActor actor, ActionDoneCallback cb) { }
		public void SpawnSkillEffectPrefab(BattleCharacterParam invoker, BattleCharacterParam target, staticdata.skillfix skillfix, bool forEnemy, int[] dataList)
		{
			trace.Add("S" + invoker.slotIndex + ">" + dataList[5] + ":" + dataList[0]);
		}
		public void SpawnSkillEffectPrefabAll(BattleCharacterParam invoker, SkillTargetData[] targets, staticdata.skillfix skillfix, bool forEnemy) { }
		public void AddBerserkGauge(float addGaugeNum) { }
		public void SlotStopTap() { }
	}

	static staticdata.skill Skill(int id, int applyFor, staticdata.skill._TARGET_ target)
	{
		return new staticdata.skill { ID = id, apply_for = applyFor, target = (int)target, victim_type = (int)staticdata.skill._VICTIMTYPE_.PLAYER,
			job = new int[2], attribute = new int[2], cjob = new int[2], cattr = new int[2], denominator = 1, multiplyer = 1 };
	}

	static staticdata.skillfix Fix(int id, int waitturn, params int[] effects)
	{
		return new staticdata.skillfix { ID = id, waitturn = waitturn, waitturn_arena = waitturn, limitnum = 99, wait_turn_enemy_skill = 1, skilleffect = effects, skillname = "skill" + id };
	}

	static btl_char_t Char(int id, int hp, int atk, int def, int attribute, params int[] skills)
	{
		return new btl_char_t { char_id = id, hp = hp, maxhp = hp, atk = atk, def = def, mag = 50, res = 50, spd = 100, attribute = attribute, type = CONSTPARAM.DEF_chara_type.fighter, skill = skills };
	}

	static btl_formation_t Form(int type, int from, int count)
	{
		btl_formation_t form = new btl_formation_t { type_t = type, slot = new int[count] };
		for (int i = 0; i < count; i++)
		{
			form.slot[i] = from + i;
		}
		return form;
	}

	// Master data: skill 300 never comes round; skill 400 (arena, wait 3) deals a random 50..149 and may poison;
	// skill 500 (wait 2) hits one enemy for the user's ATK.
	static void FillMasterData()
	{
		staticdata.skill randomHit = Skill(4001, 17, staticdata.skill._TARGET_.RANDOM);
		randomHit.userandom = 1;
		randomHit.randstart = 50;
		randomHit.randend = 150;
		staticdata.skill poison = Skill(4002, 1, staticdata.skill._TARGET_.RANDOM);
		poison.buff = 4;
		poison.buffAddPower = 50;
		staticdata.skill strike = Skill(5001, 17, staticdata.skill._TARGET_.SELECTED);
		strike.param = 1;
		DATAPOOL.root.sd_skill = new staticdata.skill[] { Skill(3001, 0, staticdata.skill._TARGET_.SELF), randomHit, poison, strike };
		DATAPOOL.root.sd_skillfix = new staticdata.skillfix[] { Fix(300, 99, 3001), Fix(400, 3, 4001, 4002), Fix(500, 2, 5001) };

		statickvm.kvm_buff buffs = new statickvm.kvm_buff();
		buffs.SetValue(4, new staticdata.buff { ID = 4, type = 4, priority = 1, value = 40, turn_count = 3, detail1 = 1, detail2 = 1, detail4 = 1 });
		DATAPOOL.root.sd_buff = buffs;
		statickvm.kvm_enemy enemies = new statickvm.kvm_enemy();
		enemies.SetValue(501, new staticdata.enemy { ID = 501, attackturn = 2 });
		DATAPOOL.root.sd_enemy = enemies;
	}

	[Fact]
	public void AUsedSkillWaitsItsWholeCycleAndACardRegisteredTwiceCountsOnce()
	{
		EngineLoop.Reset();
		FillMasterData();
		btl_char_t[] players = { Char(11, 300, 100, 50, CONSTPARAM.DEF_attribution.fire, 500), Char(11, 300, 100, 50, CONSTPARAM.DEF_attribution.fire, 300), Char(11, 300, 100, 50, CONSTPARAM.DEF_attribution.fire, 300) };
		quest_map_t map = new quest_map_t { players = players, player_form = Form(0, 0, 3), enemies = new[] { Char(501, 2000, 200, 50, CONSTPARAM.DEF_attribution.earth, 300) }, enemy_form = new[] { Form(1, 0, 1) } };
		EVVELIA.XorShiftRnd rnd = new EVVELIA.XorShiftRnd(7);
		BattleDeckParam party = BattleDeckParam.MakePlayerSide(map, rnd, false);
		BattleDeckParam foes = BattleDeckParam.MakeEnemySide(map, 0, rnd, false);
		BattleCharacterParam user = party.decks[0];

		List<int> counts = new List<int>();
		for (int round = 0; round < 5; round++)
		{
			// As BattleScript.PlayerTurn and PlayerInvokeSkill register them: the skill user sleeps and then uses its
			// skill, a card under a bad status that came back from the berserk is registered twice.
			ABattleTurn turn = new BattleSingle(party, foes, null);
			bool ready = user.canSkill;
			turn.AddSleeper(user, true, BattleActor.BONUS_TYPE.NORMAL);
			if (ready)
			{
				user.InvokeActiveSkill(foes, null, true);
			}
			turn.AddSleeper(party.decks[1], true, BattleActor.BONUS_TYPE.NORMAL);
			turn.AddSleeper(party.decks[1], true, BattleActor.BONUS_TYPE.NORMAL);
			turn.UpdateEndPlayCharaCount();
			Assert.False(turn.IsOver());
			turn.AddSleeper(party.decks[2], true, BattleActor.BONUS_TYPE.NORMAL);
			turn.UpdateEndPlayCharaCount();
			Assert.True(turn.IsOver());
			turn.UpdateSkillOnTurnEnd();
			counts.Add(user.GetActiveSkillCount());
		}
		// Ready after two turns, used in the third, ready again two turns later.
		Assert.Equal(new[] { 1, 0, 2, 1, 0 }, counts);
		Assert.True(foes.decks[0].GetHP() < 2000);
	}

	[Fact]
	public void EnemySkillBannerHandsTheTurnBackWhenItEnds()
	{
		EngineLoop.Reset();
		EVVELIA.EffectController effects = new GameObject("effects").AddComponent<EVVELIA.EffectController>();
		effects._goPanel = new GameObject("panel");
		effects._prefabEnemySkill = Resources.Load<GameObject>("parts/effect_enemy_skill");
		bool? preemptive = null;

		effects.SetEnemySkill(p => preemptive = p, Fix(500, 0, 5001), true);

		Assert.Null(preemptive);
		Assert.True(EngineLoop.RunUntil(() => preemptive != null, 600));
		Assert.True(preemptive.Value);
	}

	// Replays an arena battle as BattleAutoScript runs it: each turn the front five of each side
	// act (a card whose skill count is 0 uses its skill instead), status damage comes at the turn
	// end, the wheels turn half round, and after 30 turns the HP ratio decides.
	static string PlayArena(btl_request_data_t request)
	{
		btl_data_t data = request.btl_data;
		EVVELIA.XorShiftRnd rnd = new EVVELIA.XorShiftRnd(EVVELIA.XorShiftRnd.ConvertIntArrayToLongArray(data.rnd_seed.seeds));
		quest_map_t map = new quest_map_t { players = data.btl_chars, player_form = data.player_form, enemies = data.btl_chars, enemy_form = new btl_formation_t[] { data.enemy_form } };
		BattleDeckParam player = BattleDeckParam.MakePlayerSide(map, rnd, true);
		BattleDeckParam rival = BattleDeckParam.MakeEnemySide(map, 0, rnd, true);
		View view = new View();
		bool front = true;
		int start = 0;
		for (int currentturn = 1; ; currentturn++)
		{
			player.SetSelectedSlotIndex(start);
			rival.SetSelectedSlotIndex(start);
			BattleTurn turn = new BattleTurn(player, rival, view, front);
			front = !front;
			turn.InvokePassiveSkills();
			while (!turn.IsAnihilated() && !turn.IsOver())
			{
				BattleCharacterParam bcp = turn.topChar.card;
				if (bcp.GetActiveSkillCount() == 0 && (bcp.badStatus == null || bcp.badStatus.detail2 == 1))
				{
					bcp.InvokeActiveSkill(turn.topChar.isEnemy ? player : rival, view, !turn.topChar.isEnemy);
				}
				else if (bcp.badStatus == null || bcp.badStatus.detail1 == 1)
				{
					turn.NormalAttack(false);
				}
				turn.ConsumeChar();
			}
			if (!turn.IsAnihilated())
			{
				player.UpdateBadStatus();
				rival.UpdateBadStatus();
			}
			string hp = " " + player.GetHP(0) + "/" + rival.GetHP(0) + " turn " + currentturn + " " + string.Join(",", view.trace);
			if (turn.IsAnihilated())
			{
				return (turn.IsPlayerWon() ? "win" : "lose") + hp;
			}
			if (currentturn >= 30)
			{
				return (turn.IsArenaTimeoutPlayerWon() ? "timeout win" : "timeout lose") + hp;
			}
			turn.UpdateSkillOnTurnEnd();
			start = (start + 5) % 10;
		}
	}

	static btl_request_data_t ArenaRequest(params int[] seeds)
	{
		btl_char_t[] chars = new btl_char_t[20];
		for (int i = 0; i < 10; i++)
		{
			chars[i] = Char(11, 400, 120, 60, CONSTPARAM.DEF_attribution.fire, 400);
			chars[10 + i] = Char(12, 400, 110, 60, CONSTPARAM.DEF_attribution.fire, 400);
		}
		btl_data_t data = new btl_data_t { btl_chars = chars, player_form = Form(0, 0, 10), enemy_form = Form(0, 10, 10), rnd_seed = new rnd_seed_t { seeds = seeds } };
		return new btl_request_data_t { btl_data = data, skill_list = DATAPOOL.root.sd_skill, skillfix_list = DATAPOOL.root.sd_skillfix };
	}

	[Fact]
	public void ArenaBattleReplayedFromOneRequestAndSeedGivesTheSameResult()
	{
		EngineLoop.Reset();
		FillMasterData();
		btl_request_data_t request = ArenaRequest(11, 22, 33, 44);

		string first = PlayArena(request);
		string second = PlayArena(request);

		Assert.Equal(first, second);
		Assert.NotEqual(first, PlayArena(ArenaRequest(55, 66, 77, 88)));
		// Random skill hits (50..149) and poison ticks are in the play.
		Assert.Contains(",S", first);
	}
}

using System.Collections.Generic;
using DD;
using DDBattle;
using UnityEngine;
using Xunit;

public class BattleTests
{
	// The view side of a battle as far as the logic reaches it: like BattleScript, it logs every
	// hit for the quest end and feeds skill gauge gains into the berserk gauge.
	class View : IBattlePhaseVisualize
	{
		public BerserkMain berserk;
		public List<int> skillDamage = new List<int>();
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
			skillDamage.Add(dataList[0]);
			trace.Add("S" + invoker.slotIndex + ">" + dataList[5] + ":" + dataList[0]);
		}
		public void SpawnSkillEffectPrefabAll(BattleCharacterParam invoker, SkillTargetData[] targets, staticdata.skillfix skillfix, bool forEnemy) { }
		public void AddBerserkGauge(float addGaugeNum)
		{
			if (berserk != null)
			{
				berserk.AddGauge(addGaugeNum);
			}
		}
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

	// Master data: skill 100 (wait 2) hits every enemy for twice the user's ATK and sends 0.3 to
	// the berserk gauge; skill 200 is a passive ATK x1.5 on the user's side; skill 300 never
	// comes round; skill 400 (arena, wait 3) deals a random 50..149 and may poison; skill 500
	// hits one party member for the user's ATK.
	static void FillMasterData()
	{
		staticdata.skill blast = Skill(1001, 17, staticdata.skill._TARGET_.ALL);
		blast.param = 1;
		blast.usemultiply = 1;
		blast.multiplyer = 2;
		staticdata.skill gauge = Skill(1002, 24, staticdata.skill._TARGET_.HIGHEST_ATTACK);
		gauge.usemultiply = 1;
		gauge.multiplyer = 3;
		gauge.denominator = 10;
		staticdata.skill atkUp = Skill(2001, 7, staticdata.skill._TARGET_.SELF_FOR_ATTACK);
		atkUp.usemultiply = 1;
		atkUp.multiplyer = 3;
		atkUp.denominator = 2;
		atkUp.effectturncount = 1;
		staticdata.skill randomHit = Skill(4001, 17, staticdata.skill._TARGET_.RANDOM);
		randomHit.userandom = 1;
		randomHit.randstart = 50;
		randomHit.randend = 150;
		staticdata.skill poison = Skill(4002, 1, staticdata.skill._TARGET_.RANDOM);
		poison.buff = 4;
		poison.buffAddPower = 50;
		staticdata.skill strike = Skill(5001, 17, staticdata.skill._TARGET_.SELECTED);
		strike.param = 1;
		DATAPOOL.root.sd_skill = new staticdata.skill[] { blast, gauge, atkUp, Skill(3001, 0, staticdata.skill._TARGET_.SELF), randomHit, poison, strike };
		DATAPOOL.root.sd_skillfix = new staticdata.skillfix[] { Fix(100, 2, 1001, 1002), Fix(200, 0, 2001), Fix(300, 99, 3001), Fix(400, 3, 4001, 4002), Fix(500, 0, 5001) };

		statickvm.kvm_buff buffs = new statickvm.kvm_buff();
		buffs.SetValue(4, new staticdata.buff { ID = 4, type = 4, priority = 1, value = 40, turn_count = 3, detail1 = 1, detail2 = 1, detail4 = 1 });
		DATAPOOL.root.sd_buff = buffs;
		statickvm.kvm_enemy enemies = new statickvm.kvm_enemy();
		enemies.SetValue(501, new staticdata.enemy { ID = 501, attackturn = 2 });
		DATAPOOL.root.sd_enemy = enemies;
	}

	// Ten party members (the leader holds skills 100 and 200) against two enemies of formation 0.
	static quest_map_t QuestMap()
	{
		btl_char_t[] players = new btl_char_t[10];
		players[0] = Char(11, 300, 100, 50, CONSTPARAM.DEF_attribution.fire, 100, 200);
		for (int i = 1; i < 10; i++)
		{
			players[i] = Char(11, 300, 100, 50, CONSTPARAM.DEF_attribution.fire, 300);
		}
		btl_char_t[] enemies = { Char(501, 2000, 200, 50, CONSTPARAM.DEF_attribution.earth, 300), Char(501, 2000, 200, 50, CONSTPARAM.DEF_attribution.earth, 300) };
		return new quest_map_t { players = players, player_form = Form(0, 0, 10), enemies = enemies, enemy_form = new btl_formation_t[] { Form(1, 0, 2) } };
	}

	static BerserkMain MakeBerserkGauge()
	{
		GameObject go = new GameObject("berserk");
		BerserkMain main = go.AddComponent<BerserkMain>();
		main._gauge = go.AddComponent<BerserkGauge>();
		main._gauge._barGauge = go.AddComponent<UIProgressBar>();
		return main;
	}

	// Plays a quest battle the way BattleScript runs it: a player turn in which the leader uses
	// its skill when the count is 0 and everyone else attacks, then an enemy turn; returns the
	// number of rounds played.
	static int PlayQuest(BattleDeckParam party, BattleDeckParam foes, View view, System.Action<int, ABattleTurn> afterPlayerTurn)
	{
		for (int round = 1; round <= 20; round++)
		{
			ABattleTurn turn = new BattleSingle(party, foes, view);
			turn.InvokePassiveSkills();
			foreach (BattleCharacterParam member in party.decks)
			{
				if (turn.IsAnihilated())
				{
					return round;
				}
				if (member.canSkill)
				{
					turn.AddSleeper(member, true, BattleActor.BONUS_TYPE.NORMAL);
					member.InvokeActiveSkill(foes, view, true);
				}
				else
				{
					BattleActor actor = turn.AddOrderChar(member, true, BattleActor.BONUS_TYPE.NORMAL);
					turn.NormalAttack(actor.combo);
					turn.ConsumeChar();
				}
				turn.UpdateEndPlayCharaCount();
			}
			if (turn.IsAnihilated())
			{
				return round;
			}
			Assert.True(turn.IsOver());
			turn.UpdateSkillOnTurnEnd();
			afterPlayerTurn(round, turn);

			turn = new BattleEnemyOnly(party, foes, view);
			while (turn.IsReady() && !turn.IsAnihilated())
			{
				turn.NormalAttack(false);
				turn.ConsumeChar();
			}
			if (turn.IsAnihilated())
			{
				return round;
			}
			turn.UpdateSkillOnTurnEnd();
			foes.DecreaseWaitCount();
		}
		return -1;
	}

	[Fact]
	public void QuestBattleRunsTurnByTurnToAWin()
	{
		EngineLoop.Reset();
		FillMasterData();
		quest_map_t map = QuestMap();
		EVVELIA.XorShiftRnd rnd = new EVVELIA.XorShiftRnd(7);
		BattleDeckParam party = BattleDeckParam.MakePlayerSide(map, rnd, false);
		BattleDeckParam foes = BattleDeckParam.MakeEnemySide(map, 0, rnd, false);
		View view = new View { berserk = MakeBerserkGauge() };
		BattleCharacterParam leader = party.decks[0];
		Assert.Equal(3000, party.GetMaxHP(0));
		Assert.Equal(2, leader.GetActiveSkillCount());

		int rounds = PlayQuest(party, foes, view, (round, turn) => {
			if (round == 1)
			{
				// ATK 100 x1.5 from the passive: (150*0.8 - 50*0.9) + 150*0.2 = 105 a hit, ten hits.
				Assert.Equal(4000 - 1050, foes.decks[0].GetHP() + foes.decks[1].GetHP());
				Assert.Equal(1, leader.GetActiveSkillCount());
			}
			if (round == 2)
			{
				Assert.True(leader.canSkill);
				// The enemies' timer (attackturn 2) has not come round yet.
				Assert.Equal(3000, party.GetHP(0));
			}
			if (round == 3)
			{
				// Round 2's enemy turn: two hits of (160-45)+40 = 155 on the shared party HP.
				Assert.Equal(3000 - 310, party.GetHP(0));
				// The skill's gauge beam, then a hit on each enemy for 2 x ATK 150; its count then
				// started again from 2.
				Assert.Equal(new List<int> { 0, 300, 300 }, view.skillDamage);
				Assert.Equal(1, leader.GetActiveSkillCount());
				Assert.Equal(0.3f, view.berserk.GetGauge(), 3);
			}
		});

		Assert.Equal(4, rounds);
		Assert.True(foes.IsAnihilated());
		Assert.True(new BattleSingle(party, foes, view).IsPlayerWon());
	}

	[Fact]
	public void AttackLogForTheQuestEndHoldsTheDamageDealt()
	{
		EngineLoop.Reset();
		FillMasterData();
		quest_map_t map = QuestMap();
		map.players[0].skill = new int[] { 300 };
		EVVELIA.XorShiftRnd rnd = new EVVELIA.XorShiftRnd(3);
		BattleDeckParam party = BattleDeckParam.MakePlayerSide(map, rnd, false);
		BattleDeckParam foes = BattleDeckParam.MakeEnemySide(map, 0, rnd, false);

		AttackLog.Clean();
		AttackLog.Encount(0);
		PlayQuest(party, foes, new View(), (round, turn) => { });

		AccumData[] log = AttackLog.GetLog();
		Assert.Single(log);
		Assert.Equal(0, log[0].form_idx);
		int dealt = 0;
		foreach (int d in log[0].player_damage)
		{
			dealt += d;
		}
		// Normal hits of (80-45)+20 = 55 (no passive now): 37 on each enemy of 2000 HP.
		Assert.Equal(74, log[0].player_damage.Count);
		Assert.Equal(74 * 55, dealt);
		int taken = 0;
		foreach (int d in log[0].enemy_damage)
		{
			taken += d;
		}
		Assert.Equal(3000 - party.GetHP(0), taken);
		Assert.Contains("\"player_damage\":[55,", LitJson.JsonMapper.ToJson(log));
	}

	[Fact]
	public void EnemyPreemptiveSkillStrikesBeforeThePlayerTurn()
	{
		EngineLoop.Reset();
		FillMasterData();
		DATAPOOL.root.sd_enemy[501].preemptive_skill = 500;
		quest_map_t map = QuestMap();
		EVVELIA.XorShiftRnd rnd = new EVVELIA.XorShiftRnd(5);
		BattleDeckParam party = BattleDeckParam.MakePlayerSide(map, rnd, false);
		BattleDeckParam foes = BattleDeckParam.MakeEnemySide(map, 0, rnd, false);
		View view = new View();

		ABattleTurn turn = new BattleEnemyPreemptiveSkill(party, foes, view);
		int strikes = 0;
		while (turn.IsReady())
		{
			turn.topChar.card.InvokePreemptiveSkill(party, view);
			turn.ConsumeChar();
			strikes++;
		}
		turn.UpdateSkillOnTurnEnd();

		Assert.Equal(2, strikes);
		Assert.True(turn.IsOver());
		// Each enemy's ATK 200 on the shared party HP; their own skill counts do not move.
		Assert.Equal(3000 - 400, party.GetHP(0));
		Assert.Equal(99, foes.decks[0].GetActiveSkillCount());
	}

	[Fact]
	public void EnemySkillBannerHandsTheTurnBackWhenItEnds()
	{
		EngineLoop.Reset();
		EVVELIA.EffectController effects = new GameObject("effects").AddComponent<EVVELIA.EffectController>();
		effects._goPanel = new GameObject("panel");
		GameObject prefab = new GameObject("EnemySkill");
		prefab.AddComponent<EVVELIA.EffectEnemySkill>()._labelSkillName = prefab.AddComponent<UILabel>();
		effects._prefabEnemySkill = prefab;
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

using System.Collections.Generic;
using DD;
using DDBattle;
using UnityEngine;
using Xunit;

public class BattleTests
{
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

	// Master data: skill 300 never comes round; skill 500 (wait 2) hits one enemy for the user's ATK.
	static void FillMasterData()
	{
		staticdata.skill strike = Skill(5001, 17, staticdata.skill._TARGET_.SELECTED);
		strike.param = 1;
		DATAPOOL.root.sd_skill = new staticdata.skill[] { Skill(3001, 0, staticdata.skill._TARGET_.SELF), strike };
		DATAPOOL.root.sd_skillfix = new staticdata.skillfix[] { Fix(300, 99, 3001), Fix(500, 2, 5001) };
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
}

/*
 * Builds sample battle data once, in the static constructor, which runs on first use of the class.
 * It makes 15 characters: the first 10 fill the player formation and the last 5 fill the enemy
 * formation. The same array and formations are reused by a 3 × 1 sample quest map. Buff
 * definitions and the quest map go into the shared data pool only where that pool has none yet, so
 * data that is already loaded is kept.
 */
using System;
using UnityEngine;
using staticdata;

namespace DDDebug
{

public class BattleDebug {
	public static btl_data_t sampleBattleData;
	public static quest_map_t sampleQuestMap;

	public BattleDebug()
	{
	}

	static BattleDebug() {
		sampleBattleData = new btl_data_t();
		sampleBattleData.req_type = 0;
		rnd_seed_t rnd_seed = new rnd_seed_t();
		rnd_seed.seeds = new int[4];
		sampleBattleData.rnd_seed = rnd_seed;

		// Players cycle char_id 1–7 and type 1–5, so i = 8 gives char_id 2 and type 4. Enemies all
		// use char_id 1, 1000 HP and skill 1002.
		btl_char_t[] btl_chars = new btl_char_t[15];
		for (int i = 0; i < btl_chars.Length; ++i) {
			btl_chars[i] = new btl_char_t();
			if( i < 10 ) {
				btl_chars[i].char_id = i % 7 + 1;
				btl_chars[i].type = i % 5 + 1;
				btl_chars[i].hp = 1500;
				btl_chars[i].maxhp = 2000;
				btl_chars[i].atk = 100;
				btl_chars[i].def = 100;
				btl_chars[i].mag = 100;
				btl_chars[i].res = 100;
				btl_chars[i].spd = 100;
				btl_chars[i].skill = new int[1];
				btl_chars[i].skill[0] = 1001;
			} else {
				btl_chars[i].char_id = 1;
				btl_chars[i].type = i % 5 + 1;
				btl_chars[i].hp = 1000;
				btl_chars[i].maxhp = 1000;
				btl_chars[i].atk = 100;
				btl_chars[i].def = 100;
				btl_chars[i].mag = 100;
				btl_chars[i].res = 100;
				btl_chars[i].spd = 100;
				btl_chars[i].skill = new int[1];
				btl_chars[i].skill[0] = 1002;
			}
		}
		sampleBattleData.btl_chars = btl_chars;

		btl_formation_t playerFormation = new btl_formation_t();
		playerFormation.type_t = 0;
		// Slot values index into btl_chars, so players take entries 0–9.
		playerFormation.slot = new int[10];
		for( int i = 0; i < 10; ++i ) {
			playerFormation.slot[i] = i;
		}
		sampleBattleData.player_form = playerFormation;

		btl_formation_t enemyFormation = new btl_formation_t();
		enemyFormation.type_t = 1;
		enemyFormation.slot = new int[5];
		for( int i = 0; i < 5; ++i ) {
			// Enemy slots point at entries 10–14 of the same array.
			enemyFormation.slot[i] = 10 + i;
		}
		sampleBattleData.enemy_form = enemyFormation;

		EVVELIA.XorShiftRnd xs = new EVVELIA.XorShiftRnd();
		sampleQuestMap = new quest_map_t();
		rnd_seed = new rnd_seed_t();
		// The map seed comes from the state of a newly created XorShiftRnd.
		rnd_seed.seeds = EVVELIA.XorShiftRnd.ConvertLongArrayToIntArray(xs.getCurrentSeedForHibernation());
		sampleQuestMap.rnd_seed = rnd_seed;
		sampleQuestMap.width = 3;
		sampleQuestMap.height = 1;
		sampleQuestMap.portal_offset = 0;
		// Players and enemies share one character array, so a change to one side's entry shows on
		// the other.
		sampleQuestMap.enemies = btl_chars;
		sampleQuestMap.enemy_form = new btl_formation_t[10];
		sampleQuestMap.players = btl_chars;
		sampleQuestMap.player_form = playerFormation;
		for (int i = 0; i < 10; ++i) {
			// All ten entries hold the same formation object, so changing one changes all of them.
			sampleQuestMap.enemy_form[i] = enemyFormation;
		}

		if (DATAPOOL.root.sd_buff == null) {
			statickvm.kvm_buff sd_buff = new statickvm.kvm_buff();
			DATAPOOL.root.sd_buff = sd_buff;
			sd_buff.SetValue(1, mkbuff(
				1,       1,     1,       0,          5,
				0,     0,     0,     0,     0,     0,       1,     0,     0,     1,
				"_00004"));
			sd_buff.SetValue(2, mkbuff(
				2,       2,    5,       0,          5,
				0,     0,     0,     0,     0,     0,       1,     1,     1,     1,
				"_00003"));
			sd_buff.SetValue(3, mkbuff(
				3,       3,       2,       0,          5,
				1,     0,     0,     0,     0,     0,       1,     0,     0,     1,
				"_00006"));
			sd_buff.SetValue(4, mkbuff(
				4,       4,      4,       100,       5,
				1,     1,     1,     1,     0,     0,       1,     0,     1,     1,
				"_00001"));
			sd_buff.SetValue(5, mkbuff(
				5,       5,    6,       0,          5,
				1,     0,     0,     0,     1,     1,       0,     0,     0,     1,
				"_00007"));
			sd_buff.SetValue(6, mkbuff(
				6,       6,     7,       0,          5,
				0,     0,     0,     0,     1,     1,       0,     0,     1,     1,
				"_00002"));
			sd_buff.SetValue(7, mkbuff(
				7,       7,     8,       0,          5,
				1,     0,     1,     1,     1,     1,       0,     0,     1,     1,
				"_00005"));
			sd_buff.SetValue(8, mkbuff(
				8,       4,      3,       500,       5,
				1,     1,     1,     1,     0,     0,       1,     0,     1,     1,
				"_00001"));
		}

		if (DATAPOOL.root.quest_map == null) {
			DATAPOOL.root.quest_map = sampleQuestMap;
		}
	}

	/// <summary>
	/// Copies the positional arguments into a buff, in order: id, type, priority, value, turn
	/// count, ten detail fields, then the graphic id.
	/// </summary>
	static buff mkbuff(int id, int type, int priority, int value, int turn_count,
		int detail1, int detail2, int detail3, int detail4, int detail5, int detail6,
		int detail7, int detail8, int detail9, int detail10, String gra_id) {
		return new buff() {
			ID = id,
			type = type,
			priority = priority,
			value = value,
			turn_count = turn_count,
			detail1 = detail1,
			detail2 = detail2,
			detail3 = detail3,
			detail4 = detail4,
			detail5 = detail5,
			detail6 = detail6,
			detail7 = detail7,
			detail8 = detail8,
			detail9 = detail9,
			detail10 = detail10,
			gra_id = gra_id
		};
	}
}
}

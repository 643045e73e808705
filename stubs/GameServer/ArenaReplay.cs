// The arena battle as the server decides it: the battle it hands out (seed and both sides) played by the game's own
// battle rules (DDBattle) in the order the client's arena screen plays them (DD.BattleAutoScript with two
// PlayerAutoRoll wheels), so the winner the server scores is the one the player watches.
using CONSTPARAM;
using DDBattle;
using EVVELIA;
using LitJson;

namespace GameServerStandIn
{
	static class ArenaReplay
	{
		static readonly object _lock = new object();

		public static bool PlayerWins(string masterText, string btlData)
		{
			lock (_lock)
			{
				// The server's own master data, whatever the process's data pool held before.
				jsonrpc_client.loadStaticData(masterText);
				btl_data_t data = JsonMapper.ToObject<btl_data_t>(btlData);
				XorShiftRnd rnd = new XorShiftRnd(XorShiftRnd.ConvertIntArrayToLongArray(data.rnd_seed.seeds));
				quest_map_t map = new quest_map_t { players = data.btl_chars, player_form = data.player_form, enemies = data.btl_chars, enemy_form = new[] { data.enemy_form } };
				BattleDeckParam player = Wheel(BattleDeckParam.MakePlayerSide(map, rnd, true));
				BattleDeckParam rival = Wheel(BattleDeckParam.MakeEnemySide(map, 0, rnd, true));
				View view = new View();
				bool front = true;
				// Each turn the wheels turn half round, so the other five come to the front.
				for (int turnNo = 1, start = 0; ; turnNo++, start = (start + 5) % 10)
				{
					player.SetSelectedSlotIndex(start);
					rival.SetSelectedSlotIndex(start);
					BattleTurn turn = new BattleTurn(player, rival, view, front);
					front = !front;
					turn.InvokePassiveSkills();
					for (; !turn.IsOver(); turn.ConsumeChar())
					{
						if (turn.IsAnihilated()) return turn.IsPlayerWon();
						BattleCharacterParam bcp = turn.topChar.card;
						if (bcp.GetActiveSkillCount() == 0 && (bcp.badStatus == null || bcp.badStatus.detail2 == 1))
							bcp.InvokeActiveSkill(turn.topChar.isEnemy ? player : rival, view, !turn.topChar.isEnemy);
						else if (bcp.badStatus == null || bcp.badStatus.detail1 == 1)
							turn.NormalAttack(false);
					}
					if (turn.IsAnihilated()) return turn.IsPlayerWon();
					foreach (BattleCharacterParam m in player.AllMember()) m.DoHealTurn();
					foreach (BattleCharacterParam m in rival.AllMember()) m.DoHealTurn();
					player.UpdateBadStatus();
					rival.UpdateBadStatus();
					if (turnNo >= DEF_default.arena_battle_max_turn) return turn.IsArenaTimeoutPlayerWon();
					turn.UpdateSkillOnTurnEnd();
				}
			}
		}

		// What PlayerRoll.SetDeck sets on each member as it puts the deck on the wheel.
		static BattleDeckParam Wheel(BattleDeckParam deck)
		{
			foreach (BattleCharacterParam bcp in deck.decks)
			{
				bcp._skillPreemptive = null;
				bcp._buffResistance = DATAPOOL.root.sd_buffResistance[dd_DataPool.root.GetSDCharaData(bcp.charData.char_id).buffResistance].type;
			}
			return deck;
		}

		class View : IBattlePhaseVisualize
		{
			public void DoPlayerSideAttack(BattleDeckParam players, BattleCharacterParam attacker, BattleDeckParam enemies, BattleCharacterParam defender, int dmg, _DAMGAE_TYPE dmgType, BattleActor actor, ActionDoneCallback cb) { }
			public void DoPlayerSidePassiveSkill(BattleDeckParam players, BattleCharacterParam attacker, BattleDeckParam enemies, BattleCharacterParam defender, ActionDoneCallback cb) { }
			public void DoPlayerSideActiveSkill(BattleDeckParam players, BattleCharacterParam attacker, BattleDeckParam enemies, BattleCharacterParam defender, int dmg, _DAMGAE_TYPE dmgType, BattleActor actor, ActionDoneCallback cb) { }
			public void DoEnemySideAttack(BattleDeckParam enemies, BattleCharacterParam attacker, BattleDeckParam players, BattleCharacterParam defender, int dmg, _DAMGAE_TYPE dmgType, BattleActor actor, ActionDoneCallback cb) { }
			public void DoEnemySidePassiveSkill(BattleDeckParam enemies, BattleCharacterParam attacker, BattleDeckParam players, BattleCharacterParam defender, ActionDoneCallback cb) { }
			public void DoEnemySideActiveSkill(BattleDeckParam enemies, BattleCharacterParam attacker, BattleDeckParam players, BattleCharacterParam defender, int dmg, _DAMGAE_TYPE dmgType, BattleActor actor, ActionDoneCallback cb) { }
			public void SpawnSkillEffectPrefab(BattleCharacterParam invoker, BattleCharacterParam target, staticdata.skillfix skillfix, bool forEnemy, int[] dataList) { }
			public void SpawnSkillEffectPrefabAll(BattleCharacterParam invoker, SkillTargetData[] targets, staticdata.skillfix skillfix, bool forEnemy) { }
			public void AddBerserkGauge(float addGaugeNum) { }
			public void SlotStopTap() { }
		}
	}
}

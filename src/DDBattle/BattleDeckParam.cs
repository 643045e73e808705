using System.Collections.Generic;

namespace DDBattle
{
	/// <summary>
	/// One side of a battle. The party and an arena side share one HP pool (GetHP/GetMaxHP read
	/// the pool whatever slot is given); dungeon enemies (formation type_t 1) each keep their own
	/// HP. The side owns the battle's shared random source, which its members use too.
	/// </summary>
	public class BattleDeckParam
	{
		// Width of the front window that the wheel shows and that skills and victims pick from.
		private const int SELECT_WINDOW = 5;

		public BattleCharacterParam[] decks;
		public string side;
		// Slot -1 holder of the berserk buffs; a skill aimed at the war-god position lands here.
		public BattleCharacterParam _berserk;

		private EVVELIA.XorShiftRnd sharedRnd;
		private bool _isPool;
		private int _hp;
		private int _maxHp;
		private int _startSlotIndex = 0;
		private int _victimSlot = -1;

		private BattleDeckParam(string side, EVVELIA.XorShiftRnd rnd)
		{
			this.side = side;
			this.sharedRnd = rnd;
			this._berserk = new BattleCharacterParam(-1);
		}

		private static BattleDeckParam Make(string side, btl_char_t[] actors, btl_formation_t form, EVVELIA.XorShiftRnd rnd, bool isArena)
		{
			BattleDeckParam deck = new BattleDeckParam(side, rnd);
			deck.decks = BattleCharacterParam.MakeFormationedSlot(actors, form, deck, rnd, isArena);
			deck._isPool = (form.type_t != 1);
			deck._hp = 0;
			deck._maxHp = 0;
			foreach (BattleCharacterParam bcp in deck.decks)
			{
				deck._hp += bcp.GetHP();
				deck._maxHp += bcp.GetMAXHP();
			}
			return deck;
		}

		public static BattleDeckParam MakePlayerSide(quest_map_t map, EVVELIA.XorShiftRnd rnd, bool isArena)
		{
			BattleDeckParam deck = Make("P", map.players, map.player_form, rnd, isArena);
			foreach (BattleCharacterParam bcp in deck.decks)
			{
				bcp.SetPCMode();
			}
			return deck;
		}

		public static BattleDeckParam MakeEnemySide(quest_map_t map, int formIdx, EVVELIA.XorShiftRnd rnd, bool isArena)
		{
			BattleDeckParam deck = Make("E", map.enemies, map.enemy_form[formIdx], rnd, isArena);
			foreach (BattleCharacterParam bcp in deck.decks)
			{
				// An arena rival is a player's party: no attack timer and no random start turn,
				// so a replay from the same seed plays out the same.
				if (isArena)
				{
					bcp.SetPCMode();
					continue;
				}
				bcp.SetQuestEnemyMode();
				staticdata.enemy sdEnemy = null;
				if (DATAPOOL.root.sd_enemy != null && DATAPOOL.root.sd_enemy.TryGetValue(bcp.charData.char_id, out sdEnemy)
					&& sdEnemy.preemptive_skill != 0)
				{
					bcp._skillPreemptive = new SkillHolder(bcp, sdEnemy.preemptive_skill, false);
				}
			}
			return deck;
		}

		public List<BattleCharacterParam> AllMember()
		{
			return new List<BattleCharacterParam>(decks);
		}

		public int GetHP(int slot)
		{
			if (_isPool)
			{
				return _hp;
			}
			return decks[slot].GetHP();
		}

		public int GetMaxHP(int slot)
		{
			if (_isPool)
			{
				return _maxHp;
			}
			return decks[slot].GetMAXHP();
		}

		public void SetForceHP(int hp)
		{
			_hp = hp;
		}

		public void Damage(int dmg, int slot, bool fromStatus = false)
		{
			if (_isPool)
			{
				_hp -= dmg;
				if (_hp < 0)
				{
					_hp = 0;
				}
				return;
			}
			decks[slot].GotDamage(dmg);
		}

		public void Heal(int amount)
		{
			Heal(amount, 0);
		}

		public void Heal(int amount, int slot)
		{
			if (_isPool)
			{
				_hp += amount;
				if (_hp > _maxHp)
				{
					_hp = _maxHp;
				}
				return;
			}
			decks[slot].AddHP(amount);
		}

		public bool IsAnihilated()
		{
			if (_isPool)
			{
				return _hp <= 0;
			}
			foreach (BattleCharacterParam bcp in decks)
			{
				if (bcp.GetHP() > 0)
				{
					return false;
				}
			}
			return true;
		}

		public bool IsAlive(BattleCharacterParam bcp)
		{
			if (_isPool)
			{
				return _hp > 0;
			}
			return bcp.GetHP() > 0;
		}

		public void SetSelectedSlotIndex(int start)
		{
			_startSlotIndex = start;
		}

		public int GetStartSlotIndex()
		{
			return _startSlotIndex;
		}

		public void SetVictime(int slot)
		{
			_victimSlot = slot;
		}

		/// <summary>
		/// The target the player picked while it lives, else a live member of the front window
		/// drawn from the shared random source; null when none is left.
		/// </summary>
		public BattleCharacterParam ChooseVictime()
		{
			if (_victimSlot >= 0 && _victimSlot < decks.Length && IsAlive(decks[_victimSlot]))
			{
				return decks[_victimSlot];
			}
			List<BattleCharacterParam> alive = new List<BattleCharacterParam>();
			foreach (BattleCharacterParam bcp in GetSelectedMemberTargetSkill())
			{
				if (IsAlive(bcp))
				{
					alive.Add(bcp);
				}
			}
			if (alive.Count == 0)
			{
				return null;
			}
			return alive[sharedRnd.nextInt(alive.Count)];
		}

		/// <summary>
		/// The members of the front window, from the start slot, wrapping round the deck.
		/// </summary>
		public List<BattleCharacterParam> GetSelectedMemberTargetSkill()
		{
			List<BattleCharacterParam> result = new List<BattleCharacterParam>();
			int count = decks.Length < SELECT_WINDOW ? decks.Length : SELECT_WINDOW;
			for (int i = 0; i < count; i++)
			{
				result.Add(decks[(_startSlotIndex + i) % decks.Length]);
			}
			return result;
		}

		public void DecreaseWaitCount()
		{
			foreach (BattleCharacterParam bcp in decks)
			{
				bcp.UpdateAtkTurnCount();
			}
		}

		public void UpdateBadStatus()
		{
			foreach (BattleCharacterParam bcp in decks)
			{
				bcp.UpdateBadStatus(false);
			}
		}

		public void UpdateBadStatusWark()
		{
			foreach (BattleCharacterParam bcp in decks)
			{
				bcp.UpdateBadStatus(true);
			}
		}

		public void BattleEmdUpdateBadStatus()
		{
			foreach (BattleCharacterParam bcp in decks)
			{
				bcp.BattleEmdUpdateBadStatus();
			}
		}

		public void CheckAndInvokePassiveSkills(BattleDeckParam enemySide)
		{
			foreach (BattleCharacterParam bcp in decks)
			{
				bcp.CheckInvokePassiveSkill(enemySide, sharedRnd);
			}
		}

		public void ConsumeAffectedSkill()
		{
			foreach (BattleCharacterParam bcp in decks)
			{
				bcp.UpdateAffectedSkillLifeCycle();
			}
			_berserk.UpdateAffectedSkillLifeCycle();
		}

		/// <summary>
		/// Tutorial battles must not end: every member below v HP is brought back up to v.
		/// </summary>
		public void TutorialHealTAll(int v)
		{
			if (_isPool)
			{
				if (_hp < v)
				{
					_hp = v;
				}
				return;
			}
			foreach (BattleCharacterParam bcp in decks)
			{
				if (bcp.GetHP() < v)
				{
					bcp.AddHP(v - bcp.GetHP());
				}
			}
		}
	}
}

using System.Collections.Generic;

namespace DDBattle
{
	/// <summary>
	/// One turn of a battle: a queue of actors that act in order, plus every card registered this
	/// turn (attackers and sleepers that count as having acted without attacking).
	/// </summary>
	public abstract class ABattleTurn
	{
		protected BattleDeckParam playerSide;
		protected BattleDeckParam enemySide;
		protected IBattlePhaseVisualize phaseVisualize;

		protected List<BattleActor> actionQueue = new List<BattleActor>();
		protected List<BattleActor> registered = new List<BattleActor>();
		// Cards whose skill was ready when they were registered: one that uses it this turn starts its count anew at
		// the next turn end.
		protected List<BattleCharacterParam> readyCards = new List<BattleCharacterParam>();
		protected int endPlayCharaCount = 0;

		protected ABattleTurn(BattleDeckParam playerSide, BattleDeckParam enemySide, IBattlePhaseVisualize phaseVisualize)
		{
			this.playerSide = playerSide;
			this.enemySide = enemySide;
			this.phaseVisualize = phaseVisualize;
		}

		public BattleActor topChar
		{
			get
			{
				if (actionQueue.Count == 0)
				{
					return null;
				}
				return actionQueue[0];
			}
		}

		public BattleActor AddOrderChar(BattleCharacterParam card, bool isPlayer, BattleActor.BONUS_TYPE bonus)
		{
			BattleActor actor = new BattleActor(card, !isPlayer);
			card._bonusType = bonus;
			actionQueue.Add(actor);
			Register(actor);
			return actor;
		}

		public void AddSleeper(BattleCharacterParam card, bool isPlayer, BattleActor.BONUS_TYPE bonus)
		{
			card._bonusType = bonus;
			Register(new BattleActor(card, !isPlayer));
		}

		void Register(BattleActor actor)
		{
			if (actor.card.canSkill && !readyCards.Contains(actor.card))
			{
				readyCards.Add(actor.card);
			}
			registered.Add(actor);
		}

		public int GetQueueCount()
		{
			return registered.Count;
		}

		public List<BattleCharacterParam> GetQueueList()
		{
			List<BattleCharacterParam> list = new List<BattleCharacterParam>();
			foreach (BattleActor actor in registered)
			{
				list.Add(actor.card);
			}
			return list;
		}

		/// <summary>
		/// Recounts the cards registered and no longer waiting in the queue; a card registered twice (asleep and in
		/// the berserk list) counts once, and calling it again (the view's watchdog does) counts nothing twice.
		/// </summary>
		public void UpdateEndPlayCharaCount()
		{
			HashSet<BattleCharacterParam> done = new HashSet<BattleCharacterParam>();
			foreach (BattleActor actor in registered)
			{
				if (!actionQueue.Contains(actor))
				{
					done.Add(actor.card);
				}
			}
			endPlayCharaCount = done.Count;
		}

		public virtual bool IsContinuousInputMode()
		{
			return false;
		}

		public bool IsAnihilated()
		{
			return playerSide.IsAnihilated() || enemySide.IsAnihilated();
		}

		public bool IsPlayerWon()
		{
			return enemySide.IsAnihilated() && !playerSide.IsAnihilated();
		}

		public virtual bool IsOver()
		{
			return actionQueue.Count == 0;
		}

		public virtual bool IsReady()
		{
			return topChar != null;
		}

		/// <summary>
		/// The head of the queue hits a victim on the other side. A sorcerer hits with magic,
		/// every other job physically; the side damage of its neighbours' buffs is added, and a
		/// drain buff heals its side.
		/// </summary>
		public void NormalAttack(bool combo)
		{
			BattleActor actor = topChar;
			if (actor == null)
			{
				return;
			}
			BattleCharacterParam attacker = actor.card;
			BattleDeckParam ourside = actor.isEnemy ? enemySide : playerSide;
			BattleDeckParam opposite = actor.isEnemy ? playerSide : enemySide;
			BattleCharacterParam defender = opposite.ChooseVictime();
			if (defender == null)
			{
				return;
			}

			bool magic = attacker.charData.type == CONSTPARAM.DEF_chara_type.sorcerer;
			DamageAddType dat = magic ? attacker.GetMagicAttackDamage(defender) : attacker.GetPhysicAttackDamage(defender);
			int dmg = dat._damage + (magic ? attacker.SideMagicDamage() : attacker.SidePhysicDamage());

			opposite.Damage(dmg, defender.slotIndex, false);
			attacker.SetLastAttackParam(dmg, defender);
			attacker.Say("Attack " + dmg + " to " + opposite.side + defender.slotIndex + (combo ? " combo" : string.Empty));

			int drain = (int)attacker.DrainHeal(dmg);
			if (drain > 0)
			{
				ourside.Heal(drain, attacker.slotIndex);
			}

			if (actor.isEnemy)
			{
				phaseVisualize.DoEnemySideAttack(enemySide, attacker, playerSide, defender, dmg, dat._type, actor, null);
			}
			else
			{
				phaseVisualize.DoPlayerSideAttack(playerSide, attacker, enemySide, defender, dmg, dat._type, actor, null);
			}
		}

		public void ConsumeChar()
		{
			if (actionQueue.Count > 0)
			{
				actionQueue.RemoveAt(0);
			}
		}

		/// <summary>
		/// Start of a round: the effects put on both sides age by one tick, then the passive
		/// skills of both sides are applied afresh.
		/// </summary>
		public void InvokePassiveSkills()
		{
			playerSide.ConsumeAffectedSkill();
			enemySide.ConsumeAffectedSkill();
			playerSide.CheckAndInvokePassiveSkills(enemySide);
			enemySide.CheckAndInvokePassiveSkills(playerSide);
		}

		/// <summary>
		/// Counts down, once, the active-skill turn of every card that acted or slept this turn; a card whose skill
		/// was ready when it came in is not counted down (a used skill starts its count at the next turn end, an
		/// unused one stays ready).
		/// </summary>
		public virtual void UpdateSkillOnTurnEnd()
		{
			HashSet<BattleCharacterParam> counted = new HashSet<BattleCharacterParam>();
			foreach (BattleActor actor in registered)
			{
				if (!readyCards.Contains(actor.card) && counted.Add(actor.card))
				{
					actor.card.UpdateActiveSkillCount(1);
				}
			}
		}

		public void ConsumeAffectedSkill()
		{
			playerSide.ConsumeAffectedSkill();
			enemySide.ConsumeAffectedSkill();
		}

		/// <summary>
		/// One hit of the berserk wheel, at once and outside the queue: the card in the slot hits
		/// a victim with its normal damage scaled by damageBuff and the berserk skill buffs.
		/// </summary>
		public void BerserkAttack(int slot, float damageBuff, DD.BerserkMain berserkMain)
		{
			BattleCharacterParam attacker = playerSide.decks[slot];
			BattleCharacterParam defender = enemySide.ChooseVictime();
			if (defender == null)
			{
				return;
			}
			bool magic = attacker.charData.type == CONSTPARAM.DEF_chara_type.sorcerer;
			DamageAddType dat = magic ? attacker.GetMagicAttackDamage(defender) : attacker.GetPhysicAttackDamage(defender);
			float ratio = berserkMain.GetSkillBuffDamageRatio(attacker.charData.attribute, attacker.charData.type);
			int dmg = (int)(dat._damage * damageBuff * ratio);

			enemySide.Damage(dmg, defender.slotIndex, false);
			attacker.SetLastAttackParam(dmg, defender);
			attacker.Say("Berserk " + dmg + " to " + enemySide.side + defender.slotIndex);

			BattleActor actor = new BattleActor(attacker, false);
			phaseVisualize.DoPlayerSideAttack(playerSide, attacker, enemySide, defender, dmg, dat._type, actor, null);
		}
	}
}

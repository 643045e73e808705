/*
 * Builds the row of battle enemy objects from a deck and acts as their single point of contact.
 * SetDeck clears any earlier row, then spawns one object per deck member and keeps them in the
 * list. Lookups match a card to its enemy by the param object SetDeck assigned, so they find
 * nothing before SetDeck runs or after PurgeSlot. The turn, check and HP methods all loop over
 * that same list and pass each call on to every enemy.
 */
using UnityEngine;
using System.Collections.Generic;
using DDBattle;

namespace DD
{
	/// <summary>
	/// The row of dungeon enemies in a quest battle: one BattleQuestEnemy per member of the enemy
	/// side, placed at its formation position.
	/// </summary>
	public class EnemyStage : MonoBehaviour, IBattleUI
	{
		public GameObject enemyPrefab;
		public BattleScript battleController;
		public Transform AnchorUI;
		public MazeBuilder _mazeBuilder;

		private BattleDeckParam deckParam;
		private List<BattleQuestEnemy> enemies = new List<BattleQuestEnemy>();

		public void SetDeck(BattleDeckParam deck)
		{
			// Clears the earlier row first, so a second SetDeck replaces the enemies instead of
			// adding to them.
			PurgeSlot();
			deckParam = deck;
			foreach (BattleCharacterParam bcp in deck.decks)
			{
				GameObject go = Instantiate(enemyPrefab) as GameObject;
				go.SetActive(true);
				// The formation position and scale are set after the parent is assigned, because
				// assigning the parent keeps the world transform and would otherwise leave local
				// values skewed.
				go.transform.parent = transform;
				go.transform.localPosition = new Vector3(bcp.formedX, bcp.formedY, bcp.formedZ);
				go.transform.localScale = Vector3.one;
				// Example: slot index 2 gives "<prefab name>(2)", which tells sibling enemies
				// apart.
				go.name = enemyPrefab.name + "(" + bcp.slotIndex + ")";

				BattleQuestEnemy enemy = go.GetComponent<BattleQuestEnemy>();
				enemy.SetCharacterParam(bcp, battleController);
				enemy.SetSlotIndex(bcp.slotIndex);
				enemy.startUpcharId = bcp.charData.char_id;
				enemy.startUpSkillCount = bcp.turnCount;
				enemy.attributeType = bcp.charData.attribute;
				enemy.AnchorUI = AnchorUI;
				enemy._mazeBuilder = _mazeBuilder;
				enemies.Add(enemy);
			}
		}

		public BattleDeckParam GetDeck()
		{
			return deckParam;
		}

		public IBattleActorVisual FindVisual(BattleCharacterParam bcp)
		{
			return GetBattleQuestEnemy(bcp);
		}

		public GameObject FindCharObject(BattleCharacterParam bcp)
		{
			BattleQuestEnemy enemy = GetBattleQuestEnemy(bcp);
			if (enemy == null)
			{
				return null;
			}
			return enemy.gameObject;
		}

		/// <summary>
		/// Null for a card that is not one of these enemies: the battle view reads that as "the
		/// target is on the player's side".
		/// </summary>
		public Transform FindEffectSpawnTransform(BattleCharacterParam bcp)
		{
			BattleQuestEnemy enemy = GetBattleQuestEnemy(bcp);
			if (enemy == null)
			{
				return null;
			}
			return enemy._goReticle.transform;
		}

		public BattleQuestEnemy GetBattleQuestEnemy(BattleCharacterParam bcp)
		{
			// Linear search in spawn order; the first enemy whose GetBCP() equals bcp is returned,
			// and null if none matches.
			foreach (BattleQuestEnemy enemy in enemies)
			{
				if (enemy.GetBCP() == bcp)
				{
					return enemy;
				}
			}
			return null;
		}

		public BattleQuestEnemy[] GetBattleQuestEnemyAll()
		{
			return enemies.ToArray();
		}

		public void DisableReticles()
		{
			foreach (BattleQuestEnemy enemy in enemies)
			{
				enemy._goReticleImage.SetActive(false);
			}
		}

		public void TurnStartInit()
		{
			foreach (BattleQuestEnemy enemy in enemies)
			{
				enemy.TurnStartInit();
			}
		}

		public void TurnEndStateChange()
		{
			foreach (BattleQuestEnemy enemy in enemies)
			{
				enemy.TurnEndStateChange();
			}
		}

		public bool CheckDefenseActionEnd()
		{
			// Each enemy must report its defense action ended; an empty row counts as ended and
			// gives true.
			foreach (BattleQuestEnemy enemy in enemies)
			{
				if (!enemy.CheckDefenseActionEnd())
				{
					return false;
				}
			}
			return true;
		}

		public bool CheckDefenseActionEndLast()
		{
			foreach (BattleQuestEnemy enemy in enemies)
			{
				if (!enemy.CheckDefenseActionEndLast())
				{
					return false;
				}
			}
			return true;
		}

		public void UpdateSkillCount()
		{
			foreach (BattleQuestEnemy enemy in enemies)
			{
				BattleCharacterParam bcp = enemy.GetBCP();
				enemy.WinkTurnCounter(bcp.turnCount, bcp.canSkill);
			}
		}

		public void UpdateSwitchHP()
		{
			foreach (BattleQuestEnemy enemy in enemies)
			{
				// Only enemies that report a pending switch get their HP refreshed.
				if (enemy.CheckSwitchParamHp())
				{
					enemy.UpdateSwitchParamHp();
				}
			}
		}

		public void UpdateVisual()
		{
			foreach (BattleQuestEnemy enemy in enemies)
			{
				BattleCharacterParam bcp = enemy.GetBCP();
				// Puts the real HP back on each gauge and replaces any view HP that UpdateViewHP
				// lowered earlier.
				enemy.SetHP(bcp.GetHP(), bcp.GetMAXHP());
			}
		}

		/// <summary>
		/// Shows a hit on the enemy's view HP, which can reach 0 before the real HP does. The
		/// view passes null for a skill shown on the whole row.
		/// </summary>
		public void UpdateViewHP(BattleQuestEnemy enemy, int dmg)
		{
			if (enemy == null)
			{
				return;
			}
			BattleCharacterParam bcp = enemy.GetBCP();
			enemy.SetHP(bcp.CalcViewHPDamage(dmg), bcp.GetMAXHP());
		}

		public void UpdateViewHpNow(BattleQuestEnemy enemy)
		{
			if (enemy == null)
			{
				return;
			}
			BattleCharacterParam bcp = enemy.GetBCP();
			enemy.SetHP(bcp.GetHP(), bcp.GetMAXHP());
		}

		public void PurgeSlot()
		{
			foreach (BattleQuestEnemy enemy in enemies)
			{
				enemy.UnloadAssetBundle();
				// Destroy takes effect at the end of the frame, but Clear drops the references at
				// once, so lookups miss these enemies right away.
				Destroy(enemy.gameObject);
			}
			enemies.Clear();
		}
	}
}

/*
 * Carries out dungeon events for the logic layer through the IDungeonDataControle interface. Party
 * effects such as healing, damage, skill limits and statuses go to the battle deck. Map item
 * effects and enemy spawning go to the maze builder, and map-object consumption goes to the cell
 * passed in as nextCell. The bridge keeps no state beyond these three references.
 */
using System;
using UnityEngine;
using DDBattle;

namespace DD
{
    /// <summary>
    /// UIとロジックを切り離すための、ブリッジクラスです
    /// </summary>
    public class UIBridge : IDungeonDataControle
    {
        BattleDeckParam battleDeckParam;
        MazeBuilder mazeBuilder;
        /// <summary>
        /// Optional; only MapCellObjectConsume, MapCellObjectConsumeCancel and getNextAttribute
        /// read it, so those need a non-null cell.
        /// </summary>
        MazeCell nextCell;

        public UIBridge(BattleDeckParam bdp, MazeBuilder builder, MazeCell _nextCell = null)
        {
            battleDeckParam = bdp;
            mazeBuilder = builder;
            nextCell = _nextCell;
        }

        public void addHP(int value)
        {
            battleDeckParam.Heal(value);
        }

        public void addDamage(int value)
        {
            battleDeckParam.Damage(value, 0);
        }

        public void addSkillLimitCount(int val)
        {
            // Applies SkillLimitDecrease with the same value to every member returned by
            // AllMember.
            var allMember = battleDeckParam.AllMember();
            for (int i = 0; i < allMember.Count; ++i)
            {
                allMember[i].SkillLimitDecrease(val);
            }
        }

        public void addSkillLimitCount(int val, int index)
        {
            var allMember = battleDeckParam.AllMember();

            // The index wraps by member count; for example, index 5 with 3 members selects member
            // 2.
            allMember[index % allMember.Count].SkillLimitDecrease(val);
        }

        public void equipmentUpdate(int index, chara_t card, weapon_t[] weapon)
        {
            Debug.LogError("TODO hearing to Morino, How to make waepon system");
        }

        /// <summary>
        /// Picks a random status id: Random.Range with ints excludes its upper bound, so with 10
        /// entries in sd_buff the id runs from 1 to 11.
        /// </summary>
        public void addBadStatus(int index)
        {
            // 降りばんがどっちかは・・まぁランダムでいいか
            AttachBadStatus(index, UnityEngine.Random.Range(1, DATAPOOL.root.sd_buff.Length + 2));
        }

        public void addPoisonStatus(int index, int poisonTurns)
        {
            // Uses the SetBadStatus overload that also takes a turn count.
            battleDeckParam.decks[index].SetBadStatus(4, poisonTurns);
        }

        public void addPoisonStatusAll(int poisonTurns)
        {
            foreach (var member in battleDeckParam.decks)
            {
                member.SetBadStatus(4, poisonTurns);
            }
        }

        /// <summary>
        /// The single-member and whole-deck status methods act on decks, not on AllMember.
        /// </summary>
        public void AttachBadStatus(int index_of_deck, int def_buff_param)
        {
            battleDeckParam.decks[index_of_deck].SetBadStatus(def_buff_param);
        }
        public void AttachBadStatusAll(int def_buff_param)
        {
            foreach (var member in battleDeckParam.decks)
            {
                member.SetBadStatus(def_buff_param);
            }
        }

        public void DetachBadStatus(int index_of_deck, int def_buff_param)
        {
            battleDeckParam.decks[index_of_deck].ClearBadStatus(def_buff_param);
        }

        public void DetachBadStatusAll(int def_buff_param)
        {
            foreach (var member in battleDeckParam.decks)
            {
                member.ClearBadStatus(def_buff_param);
            }
        }

        public void SetGoodEffectAll(BattleCharacterParam.GOOD_EFFECT goodEffct)
        {
            foreach (var member in battleDeckParam.decks)
            {
                member.SetGoodEffect(goodEffct);
            }
        }

        public void mapItemEffect(QuestMapItemCode code)
        {
            // Codes not listed here are ignored.
            switch (code)
            {
                case QuestMapItemCode.FLOOR_SEE_ALL_MAP:
                    mazeBuilder.showMaze();
                    break;
                case QuestMapItemCode.FLOOR_SHOW_ENEMIES:
                    mazeBuilder.showEnemies();
                    break;
                case QuestMapItemCode.FLOOR_SHOW_ITEMS:
                    mazeBuilder.showItems();
                    break;
                case QuestMapItemCode.FLOOR_SHOW_ALL_MAP_ENEMIES_ITEMS:
                    mazeBuilder.showMaze();
                    mazeBuilder.showEnemies();
                    mazeBuilder.showItems();
                    break;
                case QuestMapItemCode.FLOOR_AFFECT_SLOW_TO_ALL_ENEMIES:
                    mazeBuilder.slowEnemies();
                    break;
                case QuestMapItemCode.FLOOR_WARP_TO_SOMEWHERE:
                    mazeBuilder.warpPosition();
                    break;
            }
        }

        public map_obj MapCellObjectConsume()
        {
            // The top object is read before ConsumeObject runs, so the caller receives the object
            // that was consumed.
            var obj = nextCell.topMapObj;
            nextCell.ConsumeObject();

            return obj;
        }

        public void MapCellObjectConsumeCancel()
        {
            nextCell.ConsumeObjectCancel();
        }

        public map_export_attribute_t getNextAttribute()
        {
            return nextCell.attr;
        }

        public void SpawnEnemies(int count)
        {
            mazeBuilder.SpawnEnemies(count);
        }

        public void UpdateCharaData()
        {
            mazeBuilder.UpdateCharaData(true);
        }
    }

}

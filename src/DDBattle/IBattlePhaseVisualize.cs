/*
 * Six action calls mirror each other by side, each taking the acting side's deck and card first
 * and the other side's second; two more spawn skill effects, and the last two feed the view's
 * berserk gauge and slot stop input.
 */
namespace DDBattle
{
	/// <summary>
	/// The battle logic's calls into the view (BattleScript for quests, BattleAutoScript for the
	/// arena): each attack or skill result is handed over to be shown.
	/// </summary>
	public interface IBattlePhaseVisualize
	{
		void DoPlayerSideAttack(BattleDeckParam players, BattleCharacterParam attacker, BattleDeckParam enemies, BattleCharacterParam defender, int dmg, _DAMGAE_TYPE dmgType, BattleActor actor, ActionDoneCallback cb);
		/// <summary>
		/// Passive skills carry no damage figure, damage type or actor, unlike the attack and
		/// active-skill calls around them.
		/// </summary>
		void DoPlayerSidePassiveSkill(BattleDeckParam players, BattleCharacterParam attacker, BattleDeckParam enemies, BattleCharacterParam defender, ActionDoneCallback cb);
		void DoPlayerSideActiveSkill(BattleDeckParam players, BattleCharacterParam attacker, BattleDeckParam enemies, BattleCharacterParam defender, int dmg, _DAMGAE_TYPE dmgType, BattleActor actor, ActionDoneCallback cb);
		void DoEnemySideAttack(BattleDeckParam enemies, BattleCharacterParam attacker, BattleDeckParam players, BattleCharacterParam defender, int dmg, _DAMGAE_TYPE dmgType, BattleActor actor, ActionDoneCallback cb);
		void DoEnemySidePassiveSkill(BattleDeckParam enemies, BattleCharacterParam attacker, BattleDeckParam players, BattleCharacterParam defender, ActionDoneCallback cb);
		void DoEnemySideActiveSkill(BattleDeckParam enemies, BattleCharacterParam attacker, BattleDeckParam players, BattleCharacterParam defender, int dmg, _DAMGAE_TYPE dmgType, BattleActor actor, ActionDoneCallback cb);
		void SpawnSkillEffectPrefab(BattleCharacterParam invoker, BattleCharacterParam target, staticdata.skillfix skillfix, bool forEnemy, int[] dataList);
		/// <summary>
		/// Takes one SkillTargetData per target, so a skill that hits many cards is handed over in
		/// one call instead of one per target.
		/// </summary>
		void SpawnSkillEffectPrefabAll(BattleCharacterParam invoker, SkillTargetData[] targets, staticdata.skillfix skillfix, bool forEnemy);
		void AddBerserkGauge(float addGaugeNum);
		void SlotStopTap();
	}
}

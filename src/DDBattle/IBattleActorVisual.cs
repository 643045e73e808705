namespace DDBattle
{
	/// <summary>
	/// The view of one character card (PlayerSlotChar) or enemy (BattleQuestEnemy).
	/// </summary>
	public interface IBattleActorVisual
	{
		void SetSlotIndex(int idx);
		int GetSlotIndex();
		BattleCharacterParam GetBCP();
		void SetSkillCounter(int cnt, bool canSkill = false);
		void WinkSkillCounter(int cnt);
		void SetHP(int hp, int maxhp);
		void SetAttributeType(int attr);
		void DamageAction();
		void AttackAction(System.Action<string> listenHitAction);
		bool isActionBusy { get; }
		bool isShadowed { get; }
		void ShadowOn();
		void ShadowOff();
	}
}

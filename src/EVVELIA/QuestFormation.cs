namespace EVVELIA
{
	/// <summary>
	/// One deck on the party select screen: a normal deck whose slot 5 shows the friend chosen for
	/// the quest. The friend cannot be swapped.
	/// </summary>
	public class QuestFormation : FormationParty
	{
		private quest_helper_t _friend;

		public void CreateFormationParty( int deckIndex, quest_helper_t friend )
		{
			_friend = friend;
			CreateFormationParty( deckIndex, FormationScreen._PARTY_KIND_NORMAL );
		}

		/// <summary>
		/// The slot's character: the friend's in the friend slot, null for an empty slot.
		/// </summary>
		public override chara_t GetCharaData( int index )
		{
			if( index == _SLOT_FRIEND )
			{
				return ( _friend != null ) ? _friend.chara : null;
			}
			return base.GetCharaData( index );
		}

		protected override bool CanSwap( int index )
		{
			return index != _SLOT_FRIEND && base.CanSwap( index );
		}

		protected override void UpdateSlot( int index )
		{
			chara_t chara = GetCharaData( index );
			if( index != _SLOT_FRIEND || chara == null )
			{
				base.UpdateSlot( index );
				return;
			}
			_slot[index].SetCharaData( chara, dd_DataPool.root.GetSDCharaData( chara.chara_id ) );
			_slot[index].SetActiveFriend( true );
		}
	}
}

using UnityEngine;

namespace EVVELIA
{
	/// <summary>
	/// Changes the members of the party page that opened it (the formation screen's or the quest party
	/// select's): the player's characters, each member marked with its slot. A tap on a member takes it out,
	/// a tap on another character puts it in the first free slot (a normal party keeps the friend's slot
	/// free). Decide saves the deck and goes back; Back goes back without saving.
	/// </summary>
	public class CharacterFormationChangeScreen : CharacterListScreen
	{
		int[] _charaSelect;

		public override void CreateScreen()
		{
			_charaSelect = (int[])dd_DataCommon.root._charaSelect.Clone();
			base.CreateScreen();
		}

		protected override void SetDataOne( int index )
		{
			base.SetDataOne( index );
			UpdateSlot( index );
		}

		/// <summary>
		/// Marks a member with its slot number (1 is the leader).
		/// </summary>
		void UpdateSlot( int index )
		{
			int slot = System.Array.IndexOf( _charaSelect, _charactersparamlist[index].id );
			if( slot >= 0 )
			{
				_charaList[index].SetActiveCheck( true, slot + 1 );
			}
			else
			{
				_charaList[index].SetActiveCheck( false, 0, true );
			}
		}

		public override void ButtonClicked( string btnname )
		{
			switch( btnname )
			{
			case "Button_Back":
				RootController.root.screenController.SetScreen( dd_DataCommon.root._formationchangebackscreen );
				break;
			case "Button_Sort":
				RootController.root.dialogController.SetDialog( DIALOG_ID.SORT_DIALOG, OnReleaseSortDialgChara );
				break;
			case "Button_Decide":
				// The arena tab always shows its first deck; a normal page is the one last shown.
				int kind = dd_DataCommon.root._partyKind;
				int deck = ( kind == FormationScreen._PARTY_KIND_ARENA ) ? 0 : LocalStore.lastFormationIndex;
				RootController.root.networkController.SetDeck( deck, _charaSelect, kind, 0, 5, OnSetDeck );
				break;
			default:
				int index = int.Parse( btnname.Substring( _ITEM_NAME.Length ) );
				int slot = System.Array.IndexOf( _charaSelect, _charactersparamlist[index].id );
				if( slot < 0 )
				{
					slot = FreeSlot();
					if( slot < 0 )
					{
						return;
					}
					_charaSelect[slot] = _charactersparamlist[index].id;
				}
				else
				{
					_charaSelect[slot] = 0;
				}
				UpdateSlot( index );
				break;
			}
		}

		int FreeSlot()
		{
			for( int i = 0; i < _charaSelect.Length; i++ )
			{
				if( _charaSelect[i] == 0 && ( dd_DataCommon.root._partyKind == FormationScreen._PARTY_KIND_ARENA || i != FormationParty._SLOT_FRIEND ) )
				{
					return i;
				}
			}
			return -1;
		}

		private void OnSetDeck( string result )
		{
			if( result != RCLib.RC_NORMAL )
			{
				Debug.Log( "OnSetDeck error = " + result );
				return;
			}
			RootController.root.screenController.SetScreen( dd_DataCommon.root._formationchangebackscreen );
		}
	}
}

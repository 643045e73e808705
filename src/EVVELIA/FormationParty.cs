using UnityEngine;
using System.Collections.Generic;

namespace EVVELIA
{
	/// <summary>
	/// One deck on the formation screen, normal or arena: ten slots (two rows of five) named
	/// "chara_"+slot, holding the deck's character ids. In a normal deck slot 5 is the friend's
	/// place and stays empty here; an arena deck uses all ten. In change mode a slot is selected
	/// and then swapped with another.
	/// </summary>
	public class FormationParty : MonoBehaviour
	{
		public const int _SLOT_MAX = 10;

		/// <summary> The friend's slot (normal decks only).</summary>
		public const int _SLOT_FRIEND = 5;

		private const string _SLOT_NAME = "chara_";
		private const float _SLOT_WIDTH = 120f;
		private const float _SLOT_HEIGHT = 150f;

		/// <summary> Slot prefab (dd_Character).</summary>
		public GameObject _prefabChara;

		/// <summary> Parent of the slots; the page itself when unset.</summary>
		public GameObject _parentChara;

		private int _deckIndex;
		private int _kind;
		private int[] _charaSelect;
		private GameObject[] _goSlot;
		protected dd_Character[] _slot;
		private Vector3[] _slotPos;
		private int _selectedIndex = -1;
		private int _cursorMode;

		public void CreateFormationParty( int deckIndex, int kind )
		{
			_deckIndex = deckIndex;
			_kind = kind;

			GameObject parent = ( _parentChara != null ) ? _parentChara : gameObject;
			_goSlot = new GameObject[_SLOT_MAX];
			_slot = new dd_Character[_SLOT_MAX];
			_slotPos = new Vector3[_SLOT_MAX];
			for( int i = 0; i < _SLOT_MAX; i++ )
			{
				_goSlot[i] = NGUITools.AddChild( parent, _prefabChara );
				_goSlot[i].name = _SLOT_NAME + i.ToString();
				_slotPos[i] = new Vector3( ( i % 5 - 2 ) * _SLOT_WIDTH, ( i < 5 ) ? _SLOT_HEIGHT * 0.5f : -_SLOT_HEIGHT * 0.5f, 0f );
				_goSlot[i].transform.localPosition = _slotPos[i];
				_slot[i] = _goSlot[i].GetComponent<dd_Character>();
			}

			UpdateCharaData();
			UpdateCursor( 0 );
		}

		/// <summary>
		/// Reads the deck again (after the server changed it) and redraws the slots.
		/// </summary>
		public void UpdateCharaData()
		{
			deck_t[] decks = ( _kind == FormationScreen._PARTY_KIND_ARENA ) ? DATAPOOL.root.arenadeck : DATAPOOL.root.deck;
			int[] deck = decks[_deckIndex].deck;
			_charaSelect = new int[_SLOT_MAX];
			for( int i = 0; i < _SLOT_MAX && deck != null && i < deck.Length; i++ )
			{
				_charaSelect[i] = deck[i];
			}
			_selectedIndex = -1;

			for( int i = 0; i < _SLOT_MAX; i++ )
			{
				UpdateSlot( i );
			}
			UpdateViewParam( -1 );
		}

		/// <summary>
		/// Shows the chosen value on every slot (MainStatus.VIEW_FORMATION_PARAM); -1 is the saved choice.
		/// </summary>
		public void UpdateViewParam( int param )
		{
			if( param < 0 )
			{
				param = LocalStore.ViewFormationParam;
			}

			for( int i = 0; i < _SLOT_MAX; i++ )
			{
				chara_t chara = GetCharaData( i );
				if( chara == null )
				{
					continue;
				}
				switch( (MainStatus.VIEW_FORMATION_PARAM)param )
				{
				case MainStatus.VIEW_FORMATION_PARAM.HP:
					_slot[i].ViewUpdateParam( chara.hp, dd_Number.NumberColor.PARAM_HP );
					break;
				case MainStatus.VIEW_FORMATION_PARAM.ATK:
					_slot[i].ViewUpdateParam( chara.atk, dd_Number.NumberColor.PARAM_ATK );
					break;
				case MainStatus.VIEW_FORMATION_PARAM.DEF:
					_slot[i].ViewUpdateParam( chara.def, dd_Number.NumberColor.PARAM_DEF );
					break;
				case MainStatus.VIEW_FORMATION_PARAM.SPD:
					_slot[i].ViewUpdateParam( chara.spd, dd_Number.NumberColor.PARAM_SPD );
					break;
				case MainStatus.VIEW_FORMATION_PARAM.SKILL:
					_slot[i].ViewSkillType();
					break;
				default:
					_slot[i].ViewLevel();
					break;
				}
			}
		}

		/// <summary>
		/// 0: another page is shown, 1: this page is shown, 2: change mode (cursors on the slots that can be swapped).
		/// </summary>
		public void UpdateCursor( int mode )
		{
			_cursorMode = mode;
			for( int i = 0; i < _SLOT_MAX; i++ )
			{
				_slot[i].SetCursor( mode == 2 && CanSwap( i ) );
			}
		}

		public void ResetAllSelectedChara()
		{
			_selectedIndex = -1;
			for( int i = 0; i < _SLOT_MAX; i++ )
			{
				_slot[i].SetActiveCheck( false, 0 );
				_goSlot[i].transform.localPosition = _slotPos[i];
			}
		}

		public int GetSelectedCharaIndex()
		{
			return _selectedIndex;
		}

		public void SelectChara( int index )
		{
			_selectedIndex = index;
			_slot[index].SetActiveCheck( true, 0 );
		}

		/// <summary>
		/// Swaps the characters of two slots.
		/// </summary>
		public void SwapChara( int indexA, int indexB )
		{
			int temp = _charaSelect[indexA];
			_charaSelect[indexA] = _charaSelect[indexB];
			_charaSelect[indexB] = temp;

			UpdateSlot( indexA );
			UpdateSlot( indexB );
			UpdateViewParam( -1 );
			UpdateCursor( _cursorMode );
		}

		public bool CheckEmpty( int index )
		{
			return GetCharaData( index ) == null;
		}

		/// <summary>
		/// The slot's character, null for an empty slot.
		/// </summary>
		public virtual chara_t GetCharaData( int index )
		{
			if( IsFriendSlot( index ) || _charaSelect[index] == 0 )
			{
				return null;
			}
			return dd_DataPool.root.GetCharaData( _charaSelect[index] );
		}

		/// <summary>
		/// The characters in slot order, empty slots left out.
		/// </summary>
		public chara_t[] GetCharacterList()
		{
			List<chara_t> list = new List<chara_t>();
			for( int i = 0; i < _SLOT_MAX; i++ )
			{
				chara_t chara = GetCharaData( i );
				if( chara != null )
				{
					list.Add( chara );
				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// The deck's ten character ids, as sent to the server.
		/// </summary>
		public int[] GetCharaSelect()
		{
			return (int[])_charaSelect.Clone();
		}

		/// <summary>
		/// Total HP, attack, defence and speed of the deck.
		/// </summary>
		public int[] GetTotalParamList()
		{
			int[] total = new int[4];
			for( int i = 0; i < _SLOT_MAX; i++ )
			{
				chara_t chara = GetCharaData( i );
				if( chara == null )
				{
					continue;
				}
				total[0] += chara.hp;
				total[1] += chara.atk;
				total[2] += chara.def;
				total[3] += chara.spd;
			}
			return total;
		}

		/// <summary>
		/// Drags the selected character in change mode.
		/// </summary>
		public void UpdateCharaPos( Vector2 delta )
		{
			if( _cursorMode != 2 || _selectedIndex == -1 )
			{
				return;
			}
			Vector3 pos = _goSlot[_selectedIndex].transform.localPosition;
			_goSlot[_selectedIndex].transform.localPosition = new Vector3( pos.x + delta.x, pos.y + delta.y, pos.z );
		}

		/// <summary>
		/// On release the dragged character goes back to its slot; swaps are made by taps.
		/// </summary>
		public void OnReleaseButton()
		{
			if( _selectedIndex == -1 )
			{
				return;
			}
			TweenPosition tp = TweenPosition.Begin( _goSlot[_selectedIndex], 0.1f, _slotPos[_selectedIndex] );
			tp.method = UITweener.Method.EaseOut;
		}

		private bool IsFriendSlot( int index )
		{
			return _kind != FormationScreen._PARTY_KIND_ARENA && index == _SLOT_FRIEND;
		}

		protected virtual bool CanSwap( int index )
		{
			chara_t chara = GetCharaData( index );
			return chara != null && chara.immutable == 0;
		}

		protected virtual void UpdateSlot( int index )
		{
			dd_Character slot = _slot[index];
			if( IsFriendSlot( index ) )
			{
				slot.Initialize();
				slot.SetFriend();
				return;
			}

			chara_t chara = GetCharaData( index );
			if( chara == null )
			{
				slot.Initialize();
				slot.SetEmpty();
				return;
			}
			slot.SetCharaData( chara, dd_DataPool.root.GetSDCharaData( chara.chara_id ) );
			// The first slot is the leader.
			if( index == 0 && chara.immutable == 0 )
			{
				slot.SetActiveLeader( true );
			}
		}
	}
}

using UnityEngine;
using System.Collections.Generic;

namespace EVVELIA
{
	/// <summary>
	/// Changes the weapon in one slot (DataCharacter._weaponChange) of the character on the detail screen
	/// (DataCharacter._charaData). The first entry takes the weapon off; the others are the weapons of the
	/// character's job, or of job 6 which any character holds, that no other character holds (the character's
	/// own are marked). A tap equips and goes back to the detail, as does Recommend with the first weapon the
	/// recommend dialog ranks that is listed here.
	/// </summary>
	public class CharacterEquipChangeScreen : dd_ListScreen
	{
		const int _JOB_ANY = 6;

		chara_t _charaData;
		// Entry 0 (null) is the one that takes the weapon off.
		weapon_t[] _weaponList;

		public override void CreateScreen()
		{
			_listType = dd_ListScreen.LIST_TYPE.WEAPON;
			_charaData = DataCharacter.root._charaData;
			int job = dd_DataPool.root.GetSDCharaData( _charaData.chara_id ).job;
			int[] equiped = dd_DataPool.root.GetEquipWeaponList();

			List<weapon_t> list = new List<weapon_t>();
			list.Add( null );
			foreach( weapon_t weapon in DATAPOOL.root.weapon )
			{
				staticdata.weapon sdWeapon = dd_DataPool.root.GetSDWeaponData( weapon.weapon_id );
				if( sdWeapon == null || ( sdWeapon.job != job && sdWeapon.job != _JOB_ANY ) )
				{
					continue;
				}
				if( System.Array.IndexOf( equiped, weapon.id ) < 0 || System.Array.IndexOf( _charaData.equip, weapon.id ) >= 0 )
				{
					list.Add( weapon );
				}
			}
			_weaponList = list.ToArray();
			_dataLength = _weaponList.Length;
			_dataMax = DATAPOOL.root.pc.weapon_num_max;
			_useHaveCount = false;
			_weaponIcon = new dd_WeaponIcon[_dataLength];
			base.CreateScreen();
		}

		protected override void SetDataOne( int index )
		{
			_weaponIcon[index] = _goItemList[index].GetComponent<dd_WeaponIcon>();
			_weaponIcon[index].Initialize();
			if( _weaponList[index] == null )
			{
				_weaponIcon[index].SetWeaponReleaseButton();
			}
			else
			{
				_weaponIcon[index].SetWeaponData( _weaponList[index] );
				_weaponIcon[index].SetActiveEquip( System.Array.IndexOf( _charaData.equip, _weaponList[index].id ) >= 0 );
			}
			base.SetDataOne( index );
		}

		public void ButtonClicked( string btnname )
		{
			switch( btnname )
			{
			case "Button_Back":
				RootController.root.screenController.PopScreen();
				break;
			case "Button_Sort":
				dd_DataCommon.root._sortWeaponFlag = true;
				RootController.root.dialogController.SetDialog( DIALOG_ID.SORT_DIALOG, OnReleaseSortDialgWeapon );
				break;
			case "Button_Recommend":
				RootController.root.dialogController.SetDialog( DIALOG_ID.CHARACTER_EQUIP_RECOMMEND_DIALOG, OnRecommendWeapon );
				break;
			default:
				Equip( int.Parse( btnname.Substring( _ITEM_NAME.Length ) ) );
				break;
			}
		}

		/// <summary>
		/// Puts the entry's weapon in the slot (taking it out of the character's other slot) and sends both
		/// slots, -1 for an empty one.
		/// </summary>
		void Equip( int index )
		{
			int id = ( _weaponList[index] == null ) ? CharacterDetailScreen._WEAPON_NOT_EQUIP : _weaponList[index].id;
			int[] equip = new int[CharacterDetailScreen._WEAPON_NUM];
			for( int i = 0; i < equip.Length; i++ )
			{
				equip[i] = ( i < _charaData.equip.Length && _charaData.equip[i] != id ) ? _charaData.equip[i] : CharacterDetailScreen._WEAPON_NOT_EQUIP;
			}
			equip[DataCharacter.root._weaponChange] = id;
			RootController.root.networkController.EquipWeapon( _charaData.id, equip, OnEquipWeapon );
		}

		void OnRecommendWeapon( GameObject go, string result )
		{
			go.GetComponent<DialogCharacterEquipRecommend>().OnRecommend();
			foreach( int id in DataCharacter.root._sortWeaponList )
			{
				int index = System.Array.FindIndex( _weaponList, w => w != null && w.id == id );
				if( index > 0 )
				{
					Equip( index );
					return;
				}
			}
		}

		void OnEquipWeapon( string result )
		{
			if( result != RCLib.RC_NORMAL )
			{
				Debug.Log( "OnEquipWeapon error = " + result );
				return;
			}
			RootController.root.screenController.PopScreen();
		}
	}
}

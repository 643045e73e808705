/*
 * Close buttons release the dialog and leave the list as it is; every other button is a sort
 * choice that plays the decide sound, builds the ordered id array and stores it in the shared
 * DataCharacter.root before the listener hears "recommend". With no listener the dialog releases
 * itself at once.
 */
using UnityEngine;
using System.Collections.Generic;

namespace EVVELIA
{
	/// <summary>
	/// Puts the player's weapons in order for auto-equip into DataCharacter._sortWeaponList:
	/// favourites first, then the chosen stat, strongest first; broken weapons are left out. The
	/// screen picks the first ones its character can equip and calls OnRecommend once they are on.
	/// </summary>
	public class DialogCharacterEquipRecommend : DialogBase
	{
		protected override void ButtonClicked( string buttonname )
		{
			switch( buttonname )
			{
			case "Button_Back":
			case "Button_Close":
			case "Button_No":
				RootController.root.dialogController.ReleaseDialog( this.gameObject );
				return;
			}

			RootController.root.soundController.PlaySE( DefConst.SE.DECIDE_BUTTON, false, 1.0f );

			List<weapon_t> list = new List<weapon_t>();
			foreach( weapon_t weapon in DATAPOOL.root.weapon )
			{
				// Weapons without master data are dropped here, so GetParam in the sort never
				// receives a null weapon.
				if( weapon.broken == 0 && dd_DataPool.root.GetSDWeaponData( weapon.weapon_id ) != null )
				{
					list.Add( weapon );
				}
			}
			list.Sort( delegate( weapon_t a, weapon_t b ) {
				if( ( a.fav == 1 ) != ( b.fav == 1 ) )
				{
					return a.fav == 1 ? -1 : 1;
				}
				int pa = GetParam( dd_DataPool.root.GetSDWeaponData( a.weapon_id ), buttonname );
				int pb = GetParam( dd_DataPool.root.GetSDWeaponData( b.weapon_id ), buttonname );
				// Equal stats put the higher id first: for ids 8 and 15 at the same value, 15 - 8
				// = 7 > 0, so id 15 comes first.
				return pa == pb ? b.id - a.id : pb - pa;
			} );

			int[] ids = new int[list.Count];
			for( int i = 0; i < ids.Length; i++ )
			{
				ids[i] = list[i].id;
			}
			DataCharacter.root._sortWeaponList = ids;

			if( _listener != null )
			{
				_listener( this.gameObject, "recommend" );
			}
			else
			{
				RootController.root.dialogController.ReleaseDialog( this.gameObject );
			}
		}

		public void OnRecommend()
		{
			RootController.root.dialogController.ReleaseDialog( this.gameObject );
		}

		protected override void OnCloseScreen()
		{
			RootController.root.dialogController.OnCloseScreen( this.gameObject );
		}

		private static int GetParam( staticdata.weapon weapon, string buttonname )
		{
			switch( buttonname )
			{
			case "Button_Hp":	return weapon.def_hp;
			case "Button_Atk":	return weapon.def_atk;
			case "Button_Def":	return weapon.def_def;
			case "Button_Spd":	return weapon.def_spd;
			}
			// Any button other than the four stat buttons ranks by the sum of all four stats.
			return weapon.def_hp + weapon.def_atk + weapon.def_def + weapon.def_spd;
		}
	}
}

using UnityEngine;
using System.Collections.Generic;

namespace EVVELIA
{
	/// <summary>
	/// Picks characters to discharge (sell), up to _DELETE_MAX; party members and favourites are masked and
	/// cannot be picked. The coins and orbs the picks bring are shown, and Decide asks the confirm dialog,
	/// which sells them.
	/// </summary>
	public class CharacterDeleteSelectScreen : CharacterListScreen
	{
		const int _DELETE_MAX = 10;

		public dd_Number _deleteGold;
		public dd_Number _deleteOrb;
		public UIButton _buttonDecide;

		public override void CreateScreen()
		{
			base.CreateScreen();
			UpdateDeleteGold();
		}

		protected override void SetDataOne( int index )
		{
			base.SetDataOne( index );
			_charaList[index].UpdateDeleteStatus();
		}

		public override void ButtonClicked( string btnname )
		{
			switch( btnname )
			{
			case "Button_Decide":
				DataCharacter.root._charaList = GetSelected();
				RootController.root.dialogController.SetDialog( DIALOG_ID.CHARACTER_DELETE_CONFIRM_DIALOG, OnReleaseDeleteDialog );
				break;
			default:
				base.ButtonClicked( btnname );
				break;
			}
		}

		/// <summary>
		/// A tap picks the character or lets it go.
		/// </summary>
		protected override void SelectChara( int index )
		{
			dd_Character chara = _charaList[index];
			if( chara.CheckActiveCheck() )
			{
				chara.SetActiveCheck( false, 0 );
				RootController.root.soundController.PlaySE( 3, false );
			}
			else if( !chara.IsMask && GetSelected().Count < _DELETE_MAX )
			{
				chara.SetActiveCheck( true, 0 );
				RootController.root.soundController.PlaySE( CommonSound.Action.BUTTON, false );
			}
			UpdateDeleteGold();
		}

		List<dd_Character> GetSelected()
		{
			return new List<dd_Character>( System.Array.FindAll( _charaList, c => c.CheckActiveCheck() ) );
		}

		/// <summary>
		/// The sale price of the picks, shown here and in the confirm dialog.
		/// </summary>
		void UpdateDeleteGold()
		{
			int gold = 0;
			int orb = 0;
			foreach( dd_Character chara in GetSelected() )
			{
				gold += chara.GetSDChara().sell_money;
				orb += chara.GetSDChara().sell_orb;
			}
			DataCharacter.root._deleteGold = gold;
			DataCharacter.root._deleteOrb = orb;
			_deleteGold.UpdateNumber( gold.ToString(), dd_Number.NumberColor.WHITE );
			_deleteOrb.UpdateNumber( orb.ToString(), dd_Number.NumberColor.WHITE );
			_buttonDecide.isEnabled = GetSelected().Count > 0;
		}

		void OnReleaseDeleteDialog( GameObject go, string result )
		{
			if( result == "sell" )
			{
				RootController.root.mainStatus.UpdateMoney();
				RootController.root.screenController.SetScreen( SCREEN_ID.CHARACTER_DELETE_SELECT_SCREEN );
			}
		}
	}
}

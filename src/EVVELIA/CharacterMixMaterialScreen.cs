using UnityEngine;
using System.Collections.Generic;

namespace EVVELIA
{
	/// <summary>
	/// Picks up to five materials for the base on the confirm screen. The base is not listed; party members and
	/// favourites are masked and cannot be picked. Decide hands the picks to the confirm screen in
	/// dd_DataCommon._charaSelect (0 for an empty slot); Back leaves them as they were.
	/// </summary>
	public class CharacterMixMaterialScreen : CharacterListScreen
	{
		List<int> _picks;

		public override void CreateScreen()
		{
			_picks = new List<int>();
			foreach( int id in dd_DataCommon.root._charaSelect )
			{
				if( id != 0 )
				{
					_picks.Add( id );
				}
			}
			base.CreateScreen();
		}

		protected override chara_t[] ListedCharacters()
		{
			List<chara_t> list = new List<chara_t>( base.ListedCharacters() );
			list.RemoveAll( c => c.id == dd_DataCommon.root._selectChara.id );
			return list.ToArray();
		}

		protected override void SetDataOne( int index )
		{
			base.SetDataOne( index );
			_charaList[index].UpdateDeleteStatus();
			_charaList[index].SetActiveCheck( _picks.Contains( _charactersparamlist[index].id ), 0 );
		}

		public override void ButtonClicked( string btnname )
		{
			switch( btnname )
			{
			case "Button_Back":
				RootController.root.screenController.SetScreen( SCREEN_ID.CHARACTER_MIX_CONFIRM_SCREEN );
				break;
			case "Button_Sort":
				RootController.root.dialogController.SetDialog( DIALOG_ID.SORT_DIALOG, OnReleaseSortDialgChara );
				break;
			case "Button_Decide":
				dd_DataCommon.root._charaSelect = new int[CharacterMixConfirm._MAX_MATERIAL];
				_picks.CopyTo( dd_DataCommon.root._charaSelect );
				RootController.root.screenController.SetScreen( SCREEN_ID.CHARACTER_MIX_CONFIRM_SCREEN );
				break;
			default:
				int index = int.Parse( btnname.Substring( _ITEM_NAME.Length ) );
				int id = _charactersparamlist[index].id;
				if( _picks.Remove( id ) )
				{
					_charaList[index].SetActiveCheck( false, 0 );
				}
				else if( !_charaList[index].IsMask && _picks.Count < CharacterMixConfirm._MAX_MATERIAL )
				{
					_picks.Add( id );
					_charaList[index].SetActiveCheck( true, 0 );
				}
				break;
			}
		}
	}
}

using UnityEngine;
using System.Collections.Generic;

namespace EVVELIA
{
	/// <summary>
	/// Picks up to five materials for the base on the confirm screen. The base is not listed; party members and
	/// favourites are masked and cannot be picked. Decide hands the picks to the confirm screen in
	/// dd_DataCommon._charaSelect (0 for an empty slot); Back leaves them as they were.
	/// </summary>
	public class CharacterMixMaterialScreen : CharacterListBaseScreen
	{
		chara_t[] _charactersparamlist;
		List<int> _picks;

		public override void CreateScreen()
		{
			_listType = dd_ListScreen.LIST_TYPE.CHARA;
			List<chara_t> list = new List<chara_t>( dd_DataPool.root.GetCharacterList(false) );
			list.RemoveAll( c => c.id == dd_DataCommon.root._selectChara.id );
			_charactersparamlist = list.ToArray();
			_picks = new List<int>();
			foreach( int id in dd_DataCommon.root._charaSelect )
			{
				if( id != 0 )
				{
					_picks.Add( id );
				}
			}
			_dataLength = _charactersparamlist.Length;
			_dataMax = DATAPOOL.root.pc.chara_num_max;
			_charaList = new dd_Character[_dataLength];
			base.CreateScreen();
		}

		protected override void SetDataOne( int index )
		{
			_charaList[index] = _goItemList[index].GetComponent<dd_Character>();
			_charaList[index].Initialize();
			_goItemList[index].transform.localScale = new Vector3( _CHARA_SIZE, _CHARA_SIZE, _CHARA_SIZE );
			chara_t param = _charactersparamlist[index];
			_charaList[index].SetCharaData( param, dd_DataPool.root.GetSDCharaData( param.chara_id ) );
			_charaList[index].UpdateDeleteStatus();
			_charaList[index].SetActiveCheck( _picks.Contains( param.id ), 0 );
			base.SetDataOne( index );
		}

		public void ButtonClicked( string btnname )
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

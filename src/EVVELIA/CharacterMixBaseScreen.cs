using UnityEngine;

namespace EVVELIA
{
	/// <summary>
	/// Picks the character to strengthen by fusion; the confirm screen then takes its materials.
	/// </summary>
	public class CharacterMixBaseScreen : CharacterListBaseScreen
	{
		chara_t[] _charactersparamlist;

		public override void CreateScreen()
		{
			_listType = dd_ListScreen.LIST_TYPE.CHARA;
			_charactersparamlist = dd_DataPool.root.GetCharacterList(false);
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
			base.SetDataOne( index );
		}

		public void ButtonClicked( string btnname )
		{
			switch( btnname )
			{
			case "Button_Back":
				RootController.root.screenController.SetScreen( SCREEN_ID.TOWN_TOP_SCREEN );
				break;
			case "Button_Sort":
				RootController.root.dialogController.SetDialog( DIALOG_ID.SORT_DIALOG, OnReleaseSortDialgChara );
				break;
			default:
				// A new base starts with no materials (the slots may still hold a party's deck).
				dd_DataCommon.root._selectChara = _charactersparamlist[int.Parse( btnname.Substring( _ITEM_NAME.Length ) )];
				dd_DataCommon.root._charaSelect = new int[CharacterMixConfirm._MAX_MATERIAL];
				RootController.root.screenController.SetScreen( SCREEN_ID.CHARACTER_MIX_CONFIRM_SCREEN );
				break;
			}
		}
	}
}

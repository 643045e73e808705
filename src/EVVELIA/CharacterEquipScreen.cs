using UnityEngine;

namespace EVVELIA
{
	/// <summary>
	/// The dormitory's equipment overview: the player's characters, each marked when it holds a weapon; a tap
	/// shows the detail, where the weapon slots are changed.
	/// </summary>
	public class CharacterEquipScreen : CharacterListBaseScreen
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
			_charaList[index].UpdateActiveEquip();
			base.SetDataOne( index );
		}

		/// <summary>
		/// Back from the detail: the equipment may have changed there.
		/// </summary>
		public override void OnPopScreen()
		{
			foreach( dd_Character chara in _charaList )
			{
				chara.UpdateActiveEquip();
			}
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
				CharacterListScreen.ShowDetail( int.Parse( btnname.Substring( _ITEM_NAME.Length ) ), _charactersparamlist );
				break;
			}
		}
	}
}

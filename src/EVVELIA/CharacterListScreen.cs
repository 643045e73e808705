using UnityEngine;

namespace EVVELIA
{
	/// <summary>
	/// The dormitory's list of the player's characters; a tap shows the character's detail.
	/// </summary>
	public class CharacterListScreen : CharacterListBaseScreen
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
				ShowDetail( int.Parse( btnname.Substring( _ITEM_NAME.Length ) ), _charactersparamlist );
				break;
			}
		}

		/// <summary>
		/// The detail of one listed character, its neighbours in the list a swipe away.
		/// </summary>
		public static void ShowDetail( int index, chara_t[] list )
		{
			DataCharacter.root._charaData = list[index];
			DataCharacter.root._sdChara = dd_DataPool.root.GetSDCharaData( list[index].chara_id );
			DataCharacter.root._detailType = CharacterDetailScreen._TYPE_NORMAL;
			DataCharacter.root.SetCharacterDetailList( index, list );
			RootController.root.screenController.PushScreen( SCREEN_ID.CHARACTER_DETAIL_SCREEN );
		}
	}
}

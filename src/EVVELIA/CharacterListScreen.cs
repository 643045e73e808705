using UnityEngine;

namespace EVVELIA
{
	/// <summary>
	/// The dormitory's list of the player's characters; a tap shows the character's detail.
	/// </summary>
	public class CharacterListScreen : CharacterListBaseScreen
	{
		protected chara_t[] _charactersparamlist;

		public override void CreateScreen()
		{
			_listType = dd_ListScreen.LIST_TYPE.CHARA;
			_charactersparamlist = ListedCharacters();
			_dataLength = _charactersparamlist.Length;
			_dataMax = DATAPOOL.root.pc.chara_num_max;
			_charaList = new dd_Character[_dataLength];
			base.CreateScreen();
		}

		/// <summary>
		/// The characters the list shows: all of the player's.
		/// </summary>
		protected virtual chara_t[] ListedCharacters()
		{
			return dd_DataPool.root.GetCharacterList(false);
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

		public virtual void ButtonClicked( string btnname )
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
				SelectChara( int.Parse( btnname.Substring( _ITEM_NAME.Length ) ) );
				break;
			}
		}

		/// <summary>
		/// A tap on a listed character shows its detail, its neighbours in the list a swipe away.
		/// </summary>
		protected virtual void SelectChara( int index )
		{
			DataCharacter.root._charaData = _charactersparamlist[index];
			DataCharacter.root._sdChara = dd_DataPool.root.GetSDCharaData( _charactersparamlist[index].chara_id );
			DataCharacter.root._detailType = CharacterDetailScreen._TYPE_NORMAL;
			DataCharacter.root.SetCharacterDetailList( index, _charactersparamlist );
			RootController.root.screenController.PushScreen( SCREEN_ID.CHARACTER_DETAIL_SCREEN );
		}
	}
}

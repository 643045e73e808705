/*
 * Lists the player's characters for evolution and tags each one with its evolution status. Tapping
 * a character that has an evolution target stores it in DataCharacter and opens the confirm
 * screen.
 */
using UnityEngine;

namespace EVVELIA
{
    public class CharacterKakuseiSelectScreen : CharacterListBaseScreen
    {
        public dd_ScrollBar ddsbar;
        chara_t[] _charactersparamlist;

        public override void CreateScreen()
        {
            _listType = dd_ListScreen.LIST_TYPE.CHARA;
            ddsbar.SetScrollBar(560);
            
            _charactersparamlist = dd_DataPool.root.GetCharacterList(false);
            _dataLength = _charactersparamlist.Length;
            _dataMax = DATAPOOL.root.pc.chara_num_max;
            // One dd_Character slot is made per owned character. SetDataOne fills the slots by
            // index.
            _charaList = new dd_Character[_dataLength];
            base.CreateScreen();
        }

		protected override void SetDataOne( int index )
 		{
			_charaList[index] = _goItemList[index].GetComponent<dd_Character>();
            _charaList[index].Initialize();
			_goItemList[index].transform.localScale = new Vector3(_CHARA_SIZE, _CHARA_SIZE, _CHARA_SIZE);

            staticdata.chara tempsc = dd_DataPool.root.GetSDCharaData(_charactersparamlist[index].chara_id);
            _charaList[index].SetCharaData(_charactersparamlist[index], tempsc);

            // An evolution_chara_id of 0 means there is no target ("MAX"). Otherwise the tag shows
            // whether the materials are in stock.
            if(tempsc.evolution_chara_id == 0){
                _charaList[index].SetKakusei("MAX");
            }else if(CheckItems(tempsc.evolution_item_id, tempsc.evolution_item_num)){
                _charaList[index].SetKakusei("OK");
            }else{
                _charaList[index].SetKakusei("NEEDITEM");
            }

            base.SetDataOne(index);
		}

        /// <summary>
        /// Null ids return false, and an empty array returns true. An id that GetItemData cannot
        /// find is passed over rather than failing the check. Needing 5 with 3 held returns false.
        /// </summary>
        bool CheckItems(string[] itemids, int[] itemnums)
        {
            if(itemids == null){
                return false;
            }
            for(int i = 0; i < itemids.Length; i++){
                dd_DataPool.ItemData temp = dd_DataPool.root.GetItemData(itemids[i]);
                if(temp != null && temp.num < itemnums[i]){
                    return false;
                }
            }
            return true;
        }

		public void ButtonClicked( string btnname )
		{
            int indexp;
            chara_t tempparam;
            switch( btnname )
            {
                case "Button_Back":
                    RootController.root.screenController.SetScreen(SCREEN_ID.TOWN_TOP_SCREEN);
                    break;

                case "Button_Sort":
                    RootController.root.dialogController.SetDialog(DIALOG_ID.SORT_DIALOG, OnReleaseSortDialgChara);
                    break;

                default:
                    // Any other button name is taken as _ITEM_NAME followed by a list index.
                    // "Item_" + 7 yields index 7.
                    indexp = int.Parse(btnname.Substring(_ITEM_NAME.Length));
                    tempparam = _charaList[indexp].GetCharaData();
                    staticdata.chara staticdata1 = dd_DataPool.root.GetSDCharaData(tempparam.chara_id);
                    // Characters with no target are ignored here, which matches the "MAX" tag.
                    if(staticdata1.evolution_chara_id == 0){
                        // 進化先がない場合は無視
                        return;
                    }
                    if(tempparam != null){
                        DataCharacter.root._charaData = tempparam;
                        DataCharacter.root._detailType = 0;       // CharacterDetalScreenの表示方法を、変身前で固定
                        RootController.root.screenController.SetScreen(SCREEN_ID.CHARACTER_EVOLUTION_CONFIRM_SCREEN);
                    }
                    break;
			}
		}
	}
}

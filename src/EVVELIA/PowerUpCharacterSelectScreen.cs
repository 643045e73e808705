/*
 * Lists the player's characters for power-up. CreateScreen loads the character list and its counts
 * before handing over to the base list screen, and SetDataOne binds each list item to one
 * character and its static data. Tapping an item stores that character in DataCharacter and moves
 * to the item select screen. The back, recommend and sort buttons are handled by name.
 */
using UnityEngine;

namespace EVVELIA
{
    public class PowerUpCharacterSelectScreen : CharacterListBaseScreen
	{
        [SerializeField]
        public dd_ScrollBar _sb;

        chara_t[] _charactersparamlist;

        #region process method
        public override void CreateScreen()
        {
            _listType = dd_ListScreen.LIST_TYPE.CHARA;
            _sb.SetScrollBar(560);
            _charactersparamlist = dd_DataPool.root.GetCharacterList(false);
            _dataLength = _charactersparamlist.Length;
            _dataMax = DATAPOOL.root.pc.chara_num_max;
            // Sized to the number of characters, so each list item index maps to one entry.
            _charaList=new dd_Character[_dataLength];
            base.CreateScreen();
        }

        protected override void SetDataOne(int index)
        {
            _charaList[index] = _goItemList[index].GetComponent<dd_Character>();
            _charaList[index].Initialize();
            _goItemList[index].transform.localScale = new Vector3(_CHARA_SIZE, _CHARA_SIZE, _CHARA_SIZE);
            chara_t param = _charactersparamlist[index];
            // Static data is looked up by chara_id and passed in alongside the runtime data.
            staticdata.chara sdparam = dd_DataPool.root.GetSDCharaData(param.chara_id);
            _charaList[index].SetCharaData(param, sdparam);

            base.SetDataOne(index);
        }
		#endregion
		
		#region listener method
		public void ButtonClicked(string btnname) {
			Debug.Log(btnname);
			switch(btnname) {
	            case "Button_Back":
                    RootController.root.screenController.SetScreen(SCREEN_ID.TOWN_TOP_SCREEN);
                    break;
	            case "Button_Recommend":
                    RootController.root.dialogController.SetDialog (DIALOG_ID.CHARACTER_EQUIP_RECOMMEND_DIALOG, null);
                    break;
                case "Button_Sort":
                    RootController.root.dialogController.SetDialog(DIALOG_ID.SORT_DIALOG, OnReleaseSortDialgChara);
                    break;
                default:
                    // Item names are _ITEM_NAME followed by an index into _charaList. The chosen
                    // character's data and static data are passed on through DataCharacter.
                    int dataCount = int.Parse(btnname.Substring(_ITEM_NAME.Length));
                    DataCharacter.root._charaData=_charaList[dataCount].GetCharaData();
                    DataCharacter.root._sdChara = _charaList[dataCount].GetSDChara();
                    DataCharacter.root._detailType=0;
                    RootController.root.screenController.SetScreen( SCREEN_ID.POWER_UP_ITEM_SELECT_SCREEN );
                break;
			}
		}
		#endregion
    }
}

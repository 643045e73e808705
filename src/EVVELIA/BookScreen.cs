/*
 * Drives the picture-book list screen with three tabs, characters, weapons and materials, on top
 * of dd_ListScreen. SetIconData loads the current tab's static list and sizes the grid and
 * component arrays; the base class then calls SetDataOne per cell, which binds a BookChara or
 * BookItem with an owned flag read from the matching bit field. Loading runs in coroutines started
 * with StartCoroutineAsync that jump to the Unity thread before cells are built, and changefinish
 * blocks tab changes until a rebuild ends. Tapping an owned cell opens its detail screen or
 * dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CielaSpike;

namespace EVVELIA
{
	/// <summary>
	/// Book Controllerクラス
	/// </summary>
	public class BookScreen : dd_ListScreen
	{
		private const int _TYPE_CHARACTER = 0;
		private const int _TYPE_WEAPON = 1;
		private const int _TYPE_ITEM = 2;

		private staticdata.chara[]	_characterList;
		private staticdata.weapon[]	_weaponList;
		private staticdata.item[]	_itemlList;

		private int 				_tabType;				//図鑑の種類。0:character,1:weapon,2:item

		public UIGrid	_grid;

		//タブ変更時の処理が終了したかどうか。終了するまで次のタブ変更の処理をしないようにする。
		private bool changefinish = false;

		/// <summary>
		/// Cells are not built here: the InitializeIcons coroutine calls base.CreateScreen only
		/// after SetIconData has filled the list.
		/// </summary>
		public override void CreateScreen()
		{

			RootController.root.mainStatus.SetMainMenuSelected(5);

			_listType = LIST_TYPE.CHARA;
			
			dd_ScrollBar scrollbar = contentsRoot.Find("Anchor_Top/Panel_Image/ScrollBar").GetComponent<dd_ScrollBar>();
			scrollbar.SetScrollBar(560);
			
			 _useHaveCount = false;
						
			_tabType = _TYPE_CHARACTER;

			this.StartCoroutineAsync(InitializeIcons());

        }
		

		/// <summary>
		/// The index addresses both _goItemList and the current tab's list; the owned flag is the
		/// bit numbered by the entry's zukan value in card_flag, weapon_flag or material_flag.
		/// </summary>
		protected override void SetDataOne(int index)
		{
			switch (_tabType) {
			case _TYPE_CHARACTER:				
				_goItemList[index].transform.localScale      = new Vector3(_CHARA_SIZE, _CHARA_SIZE, 1.0f);
				_charaBookList[index]                        = _goItemList[index].GetComponent<BookChara>();
				_charaBookList[index].SetCharaData(_characterList[index], dd_DataPool.root.CheckFlagToBit(DATAPOOL.root.card_flag, _characterList[index].zukan));
				break;
			case _TYPE_WEAPON:				
				_weaponBookIcon[index] = _goItemList[index].GetComponent<BookItem>();
				_weaponBookIcon[index].SetWeaponData(_weaponList[index], dd_DataPool.root.CheckFlagToBit(DATAPOOL.root.weapon_flag, _weaponList[index].zukan));
				break;
			case _TYPE_ITEM:				
				// Weapons and materials share _weaponBookIcon, which SetIconData reallocates on
				// each tab switch.
				_weaponBookIcon[index]                       = _goItemList[index].GetComponent<BookItem>();
				_weaponBookIcon[index].SetItemData(_itemlList[index], dd_DataPool.root.CheckFlagToBit(DATAPOOL.root.material_flag, _itemlList[index].zukan));
				break;
			}
			base.SetDataOne(index);
		}

		/// <summary>
		/// Characters use 116 by 190 cells, weapons and materials 120 by 120; _dataLength and
		/// _dataMax both take the list length and the component array is sized to match, keeping
		/// SetDataOne indices in range.
		/// </summary>
		private void SetIconData()
		{
			switch (_tabType) {
			case _TYPE_CHARACTER:
				_grid.cellHeight = 190.0f;
				_grid.cellWidth = 116.0f;
				
				_item2Flag = false;
				_characterList = dd_DataPool.root.GetCharaBookList();
				_dataLength = _characterList.Length;
				_dataMax = _characterList.Length;
				_charaBookList = new BookChara[_dataLength];
				break;
				
			case _TYPE_WEAPON:
				_grid.cellHeight = 120.0f;
				_grid.cellWidth = 120.0f;
				_item2Flag = true;
				_weaponList = dd_DataPool.root.GetWeaponBookList();
				_dataLength = _weaponList.Length;
				_dataMax = _weaponList.Length;
				_weaponBookIcon = new BookItem[_dataLength];
				break;

			case _TYPE_ITEM:
				_grid.cellHeight = 120.0f;
				_grid.cellWidth = 120.0f;
				_item2Flag = true;
				_itemlList = dd_DataPool.root.GetItemBookList();
				_dataLength = _itemlList.Length;
				_dataMax = _itemlList.Length;
				_weaponBookIcon = new BookItem[_dataLength];
				break;
			}
		}
		
		/// <summary>画面内のボタンを押した時の処理</summary>
		public void ButtonClicked(string btnname)
		{
			Debug.Log(btnname);
			switch(btnname){
			case "Button_Back":	//戻る
				dd_DataCommon.root._selectTownIndex = 21;

				RootController.root.screenController.SetScreen(SCREEN_ID.TOWN_TOP_SCREEN);
				break;
			case "Tab_Character": //キャラクター図鑑
				// A tab press is ignored if that tab is already shown or a previous change has not
				// finished; _tabType is set before UpdateIcons starts so SetIconData loads the new
				// list.
				if (_tabType == _TYPE_CHARACTER) { return; }

				if (!changefinish) { return; }
				changefinish = false;
				_tabType = _TYPE_CHARACTER;
				this.StartCoroutineAsync(UpdateIcons());
				break;
			case "Tab_Weapon": //装備図鑑
				if (_tabType == _TYPE_WEAPON) { return; }

				if (!changefinish) { return; }
				changefinish = false;
				_tabType = _TYPE_WEAPON;
				this.StartCoroutineAsync(UpdateIcons());
				break;
			case "Tab_Material":	//素材図鑑
				if (_tabType == _TYPE_ITEM) { return; }

				if (!changefinish) { return; }
				changefinish = false;
				_tabType = _TYPE_ITEM;
				this.StartCoroutineAsync(UpdateIcons());
				break;
			// Any other name is a cell: the digits after _ITEM_NAME give the list index, so
			// _ITEM_NAME followed by "07" selects index 7.
			default:
				//キャラクタータップ時　キャラ詳細表示
				int index = int.Parse(btnname.Substring(_ITEM_NAME.Length));
				switch (_tabType) {
				case _TYPE_CHARACTER:
					//所持フラグがたってるならキャラクター詳細に飛ぶ
					if (dd_DataPool.root.CheckFlagToBit(DATAPOOL.root.card_flag, _characterList[index].zukan)) {
						// focusIndex becomes the count of owned characters before the tapped one,
						// which is its position in haveList; owned entries at 0, 2 and 4 with
						// index 4 give focusIndex 2.
						int focusIndex = 0;
						List<staticdata.chara> haveList = new List<staticdata.chara> ();
						for (int i = 0; i < _characterList.Length; i++) {
							if (index == i) {
								focusIndex = haveList.Count;
							}
							if (dd_DataPool.root.CheckFlagToBit(DATAPOOL.root.card_flag, _characterList[i].zukan)) {
								haveList.Add(_characterList[i]);
							}
						}
                        RootController.root.soundController.PlaySE(2, false, 1.0f);
						DataCharacter.root._sdChara        = _characterList[index];
						DataCharacter.root._detailType     = 2;	//閲覧タイプ：2
						DataCharacter.root.SetCharacterDetailList(focusIndex, haveList.ToArray());
						RootController.root.screenController.PushScreen(SCREEN_ID.CHARACTER_DETAIL_SCREEN);
					}
					break;
				case _TYPE_WEAPON:
					//所持フラグがたってるならアイテム詳細に飛ぶ
					if (dd_DataPool.root.CheckFlagToBit(DATAPOOL.root.weapon_flag, _weaponList[index].zukan)) {
						// Unowned entries fall through with no sound or navigation.
						RootController.root.soundController.PlaySE(2, false, 1.0f);
						dd_DataCommon.root._sdWeaponData = _weaponList[index];
						dd_DataCommon.root._dialogType   = 1;
						RootController.root.dialogController.SetDialog(DIALOG_ID.WEAPON_DETAIL);
					}
					break;
				case _TYPE_ITEM:
					//所持フラグがたってるならアイテム詳細に飛ぶ
					if (dd_DataPool.root.CheckFlagToBit(DATAPOOL.root.material_flag, _itemlList[index].zukan)) {
						// Materials reuse the weapon detail dialog, told apart by _dialogType 2
						// instead of 1.
						RootController.root.soundController.PlaySE(2, false, 1.0f);
						dd_DataCommon.root._sdItemData = _itemlList[index];
						dd_DataCommon.root._dialogType = 2;
						RootController.root.dialogController.SetDialog(DIALOG_ID.WEAPON_DETAIL);
					}
					break;
				}
				break;
				
			}
		}

		private IEnumerator InitializeIcons(){
			
			SetIconData();
			
			// アイコンの生成
			yield return Ninja.JumpToUnity;

			// Tab changes are accepted only from here on.
			changefinish = true;
			base.CreateScreen();			
		}

		//bookscreeの初回にUpdateIcons作り直してしまうと初期化されてしまう。
		private IEnumerator UpdateIcons()
		{
			// シーンのスワイプを待つため、少し待機
			yield return new WaitForSeconds(0.15f);
			
			SetIconData();
			
			// アイコンの生成
			yield return Ninja.JumpToUnity;
			// The cells are rebuilt on the Unity thread, after SetIconData has resized the arrays.
			ResetItemListBook();

			yield return Ninja.JumpBack;
			ResetMenuVisible();
			// Until this line any tab press during the wait or rebuild is dropped.
			changefinish = true;
		}

		private void FixedUpdate()
		{
			if (!_createdScreenFlag) {
				return;
			}
			// 作成が終わっていない場合は表示切替を行わない
			if (_goItemList == null) {
				return;
			}
			
			// アイコンがない場合は表示切替を行わない
			if (_goItemList.Length <= 0) {
				return;
			}
			// 左右の端のアイコンが表示されているか否か、を切り替える
			UpdateMenuVisible(_goItemList);
		}
	}
}

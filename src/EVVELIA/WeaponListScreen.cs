/*
 * Shows the player's owned weapons, or owned items and materials, in one scrolling list, with tab
 * buttons to switch between the two. CreateScreen sets the title, loads the equipped weapon ids
 * and reads the list type left in dd_DataCommon. It then calls SetIconData, which picks the data
 * array and sizes the icon array, before the base list builds its rows; SetDataOne fills each
 * row's icon from the array for the current type. Tapping a row opens the detail dialog. The reset
 * button chains a confirm dialog, a network unequip call and a second dialog, then reloads this
 * screen on the weapon tab.
 */
using UnityEngine;


namespace EVVELIA
{
	public class WeaponListScreen : dd_ListScreen
	{
		/// <summary>
		/// SetIconData checks the toggle for the current list type, so the highlighted tab matches
		/// the rows shown.
		/// </summary>
		public UIToggle _toggleweapon;
		public UIToggle _toggleitem;
		public GameObject _panelbottom;
		public UILabel _labelwarning;
	
		/// <summary>
		/// Weapon mode reads rows from _weaponList and item or material mode from _itemlList; both
		/// are indexed by the same row index as _weaponIcon.
		/// </summary>
		weapon_t[] _weaponList;
		dd_DataPool.ItemData[] _itemlList;
		/// <summary>
		/// Total quantity summed over every item stack, not the number of rows.
		/// </summary>
		int _itemnum;
		/// <summary>
		/// Ids of the equipped weapons, reloaded on each CreateScreen and searched by
		/// CheckEquipWeapon.
		/// </summary>
		int[] _weaponEquipedList;
		
		public WeaponListScreen () : base ()
		{
		}
		
		public override void CreateScreen()
		{
			// The label is optional; its text is only replaced when both the label and client text
			// entry 199 exist.
			if (_labelwarning != null) {
				staticdata.clientText text = dd_DataPool.root.GetSDClientTextData(199);
				if (text != null) {
					_labelwarning.text = text.message;
				}
			}
		
			//タウンによってタイトルが変わる
			int index = dd_DataCommon.root._selectTownIndex;
						
	
			// Town index 17 gets one title and every other town gets the other. For the weapon,
			// item and material types, SetIconData below sets the title again, and that later
			// title is the one left showing.
			switch(index)
			{
			case 17:			
				RootController.root.screenController.SetScreenTitle("title_weapon_08");
				break;
			default:
				RootController.root.screenController.SetScreenTitle("title_weapon_02");
				break;
			}
			// This must be loaded before base.CreateScreen, because SetDataOne looks each weapon
			// up in this array.
			_weaponEquipedList = dd_DataPool.root.GetEquipWeaponList();

			dd_ScrollBar scrollbar = contentsRoot.Find("Anchor_Top/Panel_Image/ScrollBar").GetComponent<dd_ScrollBar>();
			scrollbar.SetScrollBar(350);
		
			// The list type must be set before SetIconData, which switches on it to choose the
			// data source.
			_listType = dd_DataCommon.root._listType;
			SetIconData();
			
			base.CreateScreen();
			// Only item and material lists show the summed item count.
			if (_listType != dd_ListScreen.LIST_TYPE.WEAPON) 
				 UpdateItemNumView(_itemnum);
		}
		
		/// <summary>
		/// Picks the source array for _listType and sets _dataLength (rows to build) and _dataMax
		/// (the player's capacity). It then allocates _weaponIcon with one slot per row. With an
		/// empty or null item list it sets zero rows, leaves _weaponIcon null and returns before
		/// the allocation.
		/// </summary>
		void SetIconData()
		{
			switch(_listType)
			{
			case dd_ListScreen.LIST_TYPE.WEAPON:
				_panelbottom.SetActive(true);
				RootController.root.screenController.SetDisabledSortButton(true);
				_weaponList = DATAPOOL.root.weapon;
				_dataLength = _weaponList.Length;
				_dataMax = DATAPOOL.root.pc.weapon_num_max;
				RootController.root.screenController.SetScreenTitle("title_weapon_08");
				_toggleweapon.isChecked = true;
				break;
			case dd_ListScreen.LIST_TYPE.ITEM:
			case dd_ListScreen.LIST_TYPE.MATERIAL:
				_panelbottom.SetActive(false);
				RootController.root.screenController.SetDisabledSortButton(false);
				_toggleitem.isChecked = true;
				RootController.root.screenController.SetScreenTitle("title_weapon_02");
				_itemlList = dd_DataPool.root.GetItemDataListForScreenItem(false);
				 if (_itemlList == null || _itemlList.Length == 0) {
					_dataLength = 0;
					_dataMax = DATAPOOL.root.pc.material_num_max;
					_weaponIcon = null;
					return;
				}
				// For example, two stacks of 3 and 5 give _itemnum 8 while _dataLength is 2.
				_itemnum = 0;
				for (int i = 0; i < _itemlList.Length; i++) {
					_itemnum += _itemlList[i].num;
				}
				_dataLength = _itemlList.Length;
				_dataMax = DATAPOOL.root.pc.material_num_max;
				break;
			}
			_weaponIcon = new dd_WeaponIcon[_dataLength];
		}
		
		/// <summary>
		/// Takes the icon component from the row object at the same index, resets it, then fills it
		/// from the array for the current list type.
		/// </summary>
		protected override void SetDataOne(int index)
		{
			_weaponIcon[index] = _goItemList[index].GetComponent<dd_WeaponIcon>();
		
			_weaponIcon[index].Initialize();
			
			switch(_listType)
			{
			case dd_ListScreen.LIST_TYPE.WEAPON:
				_weaponIcon[index].SetWeaponData(_weaponList[index]);
				// Equipped weapons get the equip marker; any other weapon has its mask released.
				if(CheckEquipWeapon(_weaponList[index].id) )
				{
					_weaponIcon[index].SetActiveEquip(true);
				}
				else
				{
					_weaponIcon[index].ReleaseMask();	
				}
				break;
				
			case dd_ListScreen.LIST_TYPE.ITEM:
			case dd_ListScreen.LIST_TYPE.MATERIAL:
				_weaponIcon[index].SetItemData(_itemlList[index]);
				break;
			}
			
			base.SetDataOne(index);
		}
		
		
		/// <summary>
		/// A linear scan of the equipped ids; it returns false when the array is empty.
		/// </summary>
		bool CheckEquipWeapon(int id)
		{
			foreach(int equip	in _weaponEquipedList)
			{
				if(equip == id)
				{
					return true;
				}
			}
			return	false;
		}
		
		/// <summary>
		/// Routes by button object name. Each tab case breaks at once when that tab is already
		/// active, so the list is not rebuilt needlessly.
		/// </summary>
		public	void ButtonClicked(string	btnname)
		{
			Debug.Log(btnname);
			switch(btnname)
			{
			case "Button_Back":
				RootController.root.screenController.SetScreen(SCREEN_ID.TOWN_TOP_SCREEN);
				break;
	
			case "Button_Sort":
				dd_DataCommon.root._sortWeaponFlag = true;
				RootController.root.dialogController.SetDialog(DIALOG_ID.SORT_DIALOG,OnReleaseSortDialgWeapon);
				break;
			
			case "Tab_Weapon":{//所持武器
				if (_listType == dd_ListScreen.LIST_TYPE.WEAPON) break;
				_listType = dd_ListScreen.LIST_TYPE.WEAPON;
				// SetIconData runs before ResetItemList so the new row count and arrays are in
				// place when the list is rebuilt.
				SetIconData();			
				ResetItemList();
				ResetMenuVisible();
				// Calls the sort-dialog callback with no dialog object and an empty result, the
				// same call the repair screen makes after building its list.
				OnReleaseSortDialgWeapon(null,string.Empty);
				RootController.root.screenController.SetDisabledSortButton(true);
				break;
			}
			case "Tab_Item":{//所持アイテム
				if (_listType == dd_ListScreen.LIST_TYPE.ITEM) break;
				_listType = dd_ListScreen.LIST_TYPE.ITEM;
				SetIconData();			
				ResetItemList();
				ResetMenuVisible();
				RootController.root.screenController.SetDisabledSortButton(false);
				UpdateItemNumView(_itemnum);
				break;
			}
			case "Button_Reset": {//強制的に全武器装備解除
				RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON,OnUnequip,CDIALOG_ID.UNEQUIP_ALL_WEAPON);
				break;
			}
			default:{
				// Row buttons are named _ITEM_NAME followed by the row index, so a name ending in
				// 12 parses to index 12. int.Parse throws if the rest of the name is not a number.
				int index = int.Parse(btnname.Substring(_ITEM_NAME.Length));
				
				switch(_listType)
				{
				case dd_ListScreen.LIST_TYPE.WEAPON:
					//装備から
					_selecteddetailindex = index;
						dd_DataCommon.root._weaponData = _weaponIcon[index].GetWeaponData();
				
					dd_DataCommon.root._dialogType	= 0;
					RootController.root.dialogController.SetDialog(DIALOG_ID.WEAPON_DETAIL,OnCloseWeaponDetail);
					break;
					
				case dd_ListScreen.LIST_TYPE.ITEM:
				case dd_ListScreen.LIST_TYPE.MATERIAL:
					dd_DataCommon.root._sdItemData = _itemlList[index].sd;

					// 0|2 evaluates to 2, while the weapon path passes 0. The item path gives no
					// close callback, so nothing on this screen refreshes afterward.
					dd_DataCommon.root._dialogType	= 0|2;
					RootController.root.dialogController.SetDialog(DIALOG_ID.WEAPON_DETAIL,null);
					break;

				}
				break;
				}
			}
		}
		
		public	void ButtonLongPressed(string	btnname)
		{
			
			// A long press behaves exactly like a tap.
			ButtonClicked(btnname);
		}
		
		void OnCloseWeaponDetail(GameObject go,string	result)
		{
			// The detail dialog leaves its weapon in dd_DataCommon, so its fav value is read back
			// to redraw the favorite marker.
			_weaponIcon[_selecteddetailindex].SetActiveFavorite(dd_DataCommon.root._weaponData.fav != 0);
		}
		
		void OnUnequip(GameObject go,string	buttonname)
		{
			// The confirm dialog is released first. Only Button_Yes sends the request, and any
			// other name does nothing more.
			RootController.root.dialogController.ReleaseDialog(go);
			switch(buttonname)
			{
			case "Button_Yes":
				RootController.root.networkController.UnequipAllWeapon(delegate(string obj) {
					OnUnequipAllWeapon(obj);
				});
				break;
			case "Button_No":			
				break;
			}
			
		}
		
		void OnUnequipAllWeapon(string result)
		{
			// Any result other than rc_normal is only logged, and the screen stays as it was.
			if (result != "rc_normal") {
				Debug.Log("OnUnequipAllWeapon error = " + result);
				return;
			}
			RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON,OnUnequipFinish,CDIALOG_ID.UNEQUIP_ALL_WEAPON_CHECK);
		}
		
		void OnUnequipFinish(GameObject go,string	buttonname)
		{
			// The list type is set before SetScreen, so the reloaded screen's CreateScreen opens
			// on the weapon tab.
			dd_DataCommon.root._listType = dd_ListScreen.LIST_TYPE.WEAPON;
			RootController.root.dialogController.ReleaseDialog(go);
			RootController.root.screenController.SetScreen(SCREEN_ID.WEAPON_LIST_SCREEN);
		}
	}
}

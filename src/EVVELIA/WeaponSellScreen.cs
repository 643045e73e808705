/*
 * Sells weapons in batches, or items and materials one stack at a time, with a tab for each of the
 * three list types. In weapon mode up to _DELETE_MAX weapons that are neither equipped nor
 * favorite can be ticked into _selectedList and the icons' check flags. UpdateSelectNum then masks
 * or unmasks the other rows and updates the Decide and Reset buttons, and UpdateDeleteGold totals
 * sell_money into DataCharacter._deleteGold. In item and material mode, each tap opens a quantity
 * dialog instead. The confirm and quantity dialogs report CompleteWeapon or CompleteItem; either
 * result sets the list type to reopen on and reloads this screen.
 */
using UnityEngine;
using System.Collections.Generic;


namespace EVVELIA
{
	public class WeaponSellScreen : dd_ListScreen
	{
		const int	_DELETE_MAX = 10;
		
		/// <summary>
		/// Holds one weapon id per slot, and 0 marks an empty slot.
		/// </summary>
		int[] _selectedList;
		
		weapon_t[] _weaponList;
		dd_DataPool.ItemData[] _itemList;
		/// <summary>
		/// SetIconData assigns this the same array as _itemList, so the item and material tabs show
		/// the same rows.
		/// </summary>
		dd_DataPool.ItemData[] _materialList;
		
		public dd_Number	_deleteGold;
		public UIButton _buttonReset;
		public UIButton _buttonDecide;
		
		int[] _weaponEquipedList;
		
		
		public GameObject _bottomAnchor;
		public UIPanel _uiPanelList;
		
		public UIToggle _toggleTabWeapon;
		public UIToggle _toggleTabItem;
		public UIToggle _toggleTabMaterial;
		
		/// <summary>
		/// Total quantity summed over every item stack.
		/// </summary>
		int	_itemnum;
		
		public override void CreateScreen()
		{
			Debug.Log(RootController.root.screenController.GetLastScreen());
			
			int index = dd_DataCommon.root._selectTownIndex;
			// Town 17 gets its own title. InitializedList below sets the title again for each list
			// type, and that later title is the one left showing.
			switch(index)
			{
			case 17:			
				RootController.root.screenController.SetScreenTitle("title_weapon_09");
				break;
			default:
				RootController.root.screenController.SetScreenTitle("title_weapon_05");
				break;
			}
			
			// OnReleaseSellDialog leaves this value in dd_DataCommon before reloading, so the
			// screen reopens on the tab of the finished sale.
			_listType = dd_DataCommon.root._listType;
			dd_ScrollBar scrollbar = contentsRoot.Find("Anchor_Top/Panel_Image/ScrollBar").GetComponent<dd_ScrollBar>();
			scrollbar.SetScrollBar(350);
			
			_selectedList = new int[_DELETE_MAX];
			for(int i = 0; i < _selectedList.Length;i++)
			{
				_selectedList[i] = 0;
			}
			
			_weaponEquipedList = dd_DataPool.root.GetEquipWeaponList();
			
			// SetIconData sizes the arrays and InitializedList sets the tab and bottom bar, both
			// before the base class builds the rows.
			SetIconData();
			InitializedList();
			base.CreateScreen();
			
			if (_listType != dd_ListScreen.LIST_TYPE.WEAPON) 
				UpdateItemNumView(_itemnum);
			
			
		}
		
		public override void OnOpenScreen()
		{
			
			// Weapon mode recounts the selection and the gold once the rows exist, which also sets
			// the Decide and Reset buttons.
			if(_listType == dd_ListScreen.LIST_TYPE.WEAPON )
			{			
				UpdateSelectNum();
				UpdateDeleteGold();
			
			}
			base.OnOpenScreen();
		}
		
		
		
		protected override void SetDataOne(int index)
		{
			_weaponIcon[index] = _goItemList[index].GetComponent<dd_WeaponIcon>();
			
			_weaponIcon[index].Initialize();
			
			
			switch(_listType)
			{
			case dd_ListScreen.LIST_TYPE.WEAPON:
				_weaponIcon[index].SetWeaponData(_weaponList[index]);
				
				// Equipped and favorite weapons are masked so they can't be ticked; only equipped
				// ones also show the equip marker.
				if(CheckEquipWeapon(_weaponList[index].id) )
				{
					_weaponIcon[index].SetMask();
					_weaponIcon[index].SetActiveEquip(true);
				}
				else if(_weaponList[index].fav != 0)
				{
					_weaponIcon[index].SetMask();
				}
				else
				{
					_weaponIcon[index].ReleaseMask();	
				}
				break;
				
			case dd_ListScreen.LIST_TYPE.ITEM:
				_weaponIcon[index].SetItemData(_itemList[index]);
				break;
				
			case dd_ListScreen.LIST_TYPE.MATERIAL:
				_weaponIcon[index].SetItemData(_materialList[index]);
				break;
			}
			
			
		
			
			base.SetDataOne(index);
		}
		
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
		/// Picks the source array and sets _dataLength and _dataMax, then allocates one icon slot
		/// per row. An empty or null item list gives zero rows, leaves _weaponIcon null and returns
		/// before the allocation.
		/// </summary>
		void SetIconData()
		{
			switch(_listType)
			{
			case dd_ListScreen.LIST_TYPE.WEAPON:
				{
					_weaponList = DATAPOOL.root.weapon;
					_dataLength = _weaponList.Length;
					_dataMax = DATAPOOL.root.pc.weapon_num_max;
				}
				break;
				
			case dd_ListScreen.LIST_TYPE.ITEM:
			case dd_ListScreen.LIST_TYPE.MATERIAL:			
				// This screen passes true here, whereas the list screen passes false.
				_itemList = dd_DataPool.root.GetItemDataListForScreenItem(true);
				_materialList = _itemList;
				if (_itemList == null || _itemList.Length == 0) {
					_dataLength = 0;
					_dataMax = DATAPOOL.root.pc.material_num_max;
					_weaponIcon = null;
					return;
				}
				_itemnum = 0;
				for (int i = 0; i < _itemList.Length; i++) {
					_itemnum += _itemList[i].num;
				}
				_dataLength = _itemList.Length;
				_dataMax = DATAPOOL.root.pc.material_num_max;
				break;
			}
			
			_weaponIcon = new dd_WeaponIcon[_dataLength];
		}
		
		public	void ButtonClicked(string	btnname)
		{
			Debug.Log(btnname);
			switch(btnname)
			{

			case "Tab_Weapon":{
				if (_listType == dd_ListScreen.LIST_TYPE.WEAPON) break;
				// Switching to weapons also runs InitializedList, which clears every selection
				// slot before the list is rebuilt.
				_listType = dd_ListScreen.LIST_TYPE.WEAPON;
				SetIconData();
				InitializedList();
				ResetItemList();
				OnReleaseSortDialgWeapon(null,string.Empty);
				
				UpdateSelectNum();
				UpdateDeleteGold();

				break;
			}
			case "Tab_Item":{
				if (_listType == dd_ListScreen.LIST_TYPE.ITEM) break;
				_listType = dd_ListScreen.LIST_TYPE.ITEM;
				SetIconData();
				InitializedList();
				ResetItemList();
				// Only the item tab refreshes the item count; the material tab does not call
				// UpdateItemNumView.
				UpdateItemNumView(_itemnum);
				break;
			}
			case "Tab_Material":{
				if (_listType == dd_ListScreen.LIST_TYPE.MATERIAL) break;
				_listType = dd_ListScreen.LIST_TYPE.MATERIAL;
				SetIconData();
				InitializedList();
				ResetItemList();
				break;
			}
			case "Button_Back":			
				RootController.root.screenController.SetScreen(SCREEN_ID.TOWN_TOP_SCREEN);
				break;
			
			// Collects the checked icons' weapons for the confirm dialog, together with the
			// _deleteGold total that UpdateDeleteGold has already stored.
			case "Button_Decide":
				
				//CreateWeaponParamList
				List<weapon_t>	select = new List<weapon_t>();
				
				for(int i = 0; i < _weaponIcon.Length;i++)
				{
					if(_weaponIcon[i].CheckActiveCheck())
					{
						select.Add(_weaponIcon[i].GetWeaponData());
					}
				}
				
				DataCharacter.root._weaponList = select;				
				RootController.root.dialogController.SetDialog(DIALOG_ID.WEAPON_DELETE_CONFIRM_DIALG,OnReleaseSellDialog);
				break;
				
			case "Button_Reset":
				
				ResetSelect();
				
				UpdateSelectNum();
				UpdateDeleteGold();

				break;
				
			case "Button_Sort":

				dd_DataCommon.root._sortWeaponFlag = true;
				RootController.root.dialogController.SetDialog(DIALOG_ID.SORT_DIALOG,OnReleaseSortDialgWeapon);
				
				break;
			
			default:
				int	index = int.Parse(btnname.Substring(_ITEM_NAME.Length));
				switch(_listType)
				{
				case dd_ListScreen.LIST_TYPE.WEAPON:
					{
						weapon_t selectedweaponparam = _weaponIcon[index].GetWeaponData();

						// A weapon can be ticked only when it is unchecked, not equipped and not a
						// favorite. It goes into the first empty slot; if none is empty, the loop
						// ends with nothing changed.
						if(!_weaponIcon[index].CheckActiveCheck() && 
							!_weaponIcon[index].CheckActiveEquip() &&
							!_weaponIcon[index].CheckActiveFavorite())
						{//選択できる
							for(int i = 0; i < _selectedList.Length;i++)
							{
								if(_selectedList[i] == 0)
								{
									_selectedList[i] = selectedweaponparam.id;
									
									_weaponIcon[index].SetActiveCheck(true,0);	
									
									UpdateSelectNum();
									UpdateDeleteGold();
									RootController.root.soundController.PlaySE(2,false);
									break;
								}
							}
						}
						else
						{
							// Any other tap unchecks the weapon only if its id is found in a slot.
							// A masked equipped or favorite weapon that was never ticked is left
							// as it was.
							for(int i = 0; i < _selectedList.Length;i++)
							{
								Debug.Log("_selectedList[i]:"+_selectedList[i]+" selectedweaponparam.id:"+selectedweaponparam.id);
								
								if(_selectedList[i] == selectedweaponparam.id)
								{
									_selectedList[i] = 0;
				
									_weaponIcon[index].SetActiveCheck(false,0);
									
									UpdateSelectNum();
									UpdateDeleteGold();
									RootController.root.soundController.PlaySE(3,false);
									break;
								}
							}
						}
					}
					break;
					
				case dd_ListScreen.LIST_TYPE.ITEM:
					dd_DataCommon.root._itemData = _itemList[index];
					// The quantity dialog starts at 1 in sell mode and reports back through
					// OnReleaseSellDialog.
					DialogItemUpDown._nowNum = 1;
					DialogItemUpDown._type = DialogItemUpDown.TYPE.SELL_ITEM;
					
					RootController.root.dialogController.SetDialog(DIALOG_ID.ITEM_UP_DOWN_DIALOG,OnReleaseSellDialog);
					break;
				
				case dd_ListScreen.LIST_TYPE.MATERIAL:
					dd_DataCommon.root._itemData = _materialList[index];
					DialogItemUpDown._nowNum = 1;
					DialogItemUpDown._type = DialogItemUpDown.TYPE.SELL_ITEM;
					
					RootController.root.dialogController.SetDialog(DIALOG_ID.ITEM_UP_DOWN_DIALOG,OnReleaseSellDialog);
					break;

				}
				break;

			}
		}
		
		public	void ButtonLongPressed(string	btnname)
		{
			if(btnname.Contains(_ITEM_NAME))
			{
				int	index = int.Parse(btnname.Substring(_ITEM_NAME.Length));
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
					dd_DataCommon.root._sdItemData = _itemList[index].sd;
					
					// 0|2 evaluates to 2, while the weapon path passes 0.
					dd_DataCommon.root._dialogType	= 0|2;
					RootController.root.dialogController.SetDialog(DIALOG_ID.WEAPON_DETAIL,null);
					break;

				}
			}
		}
		
		void OnCloseWeaponDetail(GameObject go,string	result)
		{
			// Reads back the fav value the detail dialog may have changed. A weapon that is now a
			// favorite or equipped is unticked, masked and recounted; otherwise its mask is
			// released.
			_weaponIcon[_selecteddetailindex].SetActiveFavorite(dd_DataCommon.root._weaponData.fav != 0);
			if( dd_DataCommon.root._weaponData.fav != 0 ||
				_weaponIcon[_selecteddetailindex].CheckActiveEquip())
			{
				_weaponIcon[_selecteddetailindex].SetMask();
				_weaponIcon[_selecteddetailindex].SetActiveCheck(false,0);			
				
				UpdateSelectNum();
				UpdateDeleteGold();
			}
			else
			{
				_weaponIcon[_selecteddetailindex].ReleaseMask();	
			}
		}
		
		void ResetSelect()
		{
			for(int i = 0; i < _selectedList.Length;i++)
			{
				_selectedList[i] = 0;
			}
			
			for(int i = 0; i < _weaponIcon.Length;i++)
			{
				_weaponIcon[i].SetActiveCheck(false,0);
			}
		}
		
		
		
		/// <summary>
		/// Counts checked icons. At exactly _DELETE_MAX it masks every unchecked icon; otherwise it
		/// unmasks every icon that is neither equipped nor favorite.
		/// </summary>
		void UpdateSelectNum()
		{
			int	num = 0;
			foreach(dd_WeaponIcon icon in _weaponIcon)
			{
				if(icon.CheckActiveCheck())
				{
					num++;
				}
			}
			
			if(num == _DELETE_MAX)
			{
				foreach(dd_WeaponIcon icon in _weaponIcon)
				{
					if(!icon.CheckActiveCheck())
					{
						icon.SetMask();
					}
				}
			}
			else
			{
				foreach(dd_WeaponIcon icon in _weaponIcon)
				{
					if( !icon.CheckActiveEquip()  &&
						!icon.CheckActiveFavorite()	)
					{
						icon.ReleaseMask();
					}
				}
			}
			
			UpdateDecideButton();
		}
		
		/// <summary>
		/// Sums sell_money over the checked icons, for example 100 + 100 + 250 = 450. It stores the
		/// sum in _deleteGold and always shows it in white.
		/// </summary>
		void UpdateDeleteGold()
		{
			int	coin = 0;
			foreach(dd_WeaponIcon icon in _weaponIcon)
			{
				if(icon.CheckActiveCheck())
				{
					coin += icon.GetSDWeapon().sell_money;
				}
			}
			
			DataCharacter.root._deleteGold = coin;
			
			_deleteGold.UpdateNumber(coin.ToString(),dd_Number.NumberColor.WHITE);
			
		}
		/// <summary>
		/// Decide and Reset are both enabled exactly when at least one icon is checked.
		/// </summary>
		void UpdateDecideButton()
		{
			bool isenabled = false;
			foreach(dd_WeaponIcon icon in _weaponIcon)
			{
				if(icon.CheckActiveCheck())
				{
					isenabled = true;
					break;
				}
			}
			_buttonDecide.isEnabled = isenabled;
			_buttonReset.isEnabled = isenabled;
		}
		
		void OnReleaseSellDialog(GameObject go,string result)
		{
			// Setting _listType before SetScreen makes the new CreateScreen open on the matching
			// tab. CompleteItem always reopens on the item tab, including after a material sale,
			// since both tabs use this callback.
			if (result == "CompleteWeapon") {
				RootController.root.mainStatus.MainStatusUpdate();
				dd_DataCommon.root._listType = dd_ListScreen.LIST_TYPE.WEAPON;
				RootController.root.screenController.SetScreen(SCREEN_ID.WEAPON_SELL_SCREEN);
			}
			if (result == "CompleteItem") {
				RootController.root.mainStatus.MainStatusUpdate();
				dd_DataCommon.root._listType = dd_ListScreen.LIST_TYPE.ITEM;
				RootController.root.screenController.SetScreen(SCREEN_ID.WEAPON_SELL_SCREEN);
			}
		}
		
		void InitializedList()
		{

			// Weapon mode clears the selection slots and turns on _useHaveCount. The tab toggle
			// and its sprite alpha are set only while _createdScreenFlag is false.
			switch(_listType)
			{
			case dd_ListScreen.LIST_TYPE.WEAPON:{
				for(int i = 0; i < _selectedList.Length;i++)
				{
					_selectedList[i] = 0;
				}
				_useHaveCount = true;
				_bottomAnchor.SetActive(true);
				RootController.root.screenController.SetDisabledSortButton(true);
				RootController.root.screenController.SetScreenTitle("title_weapon_09");
				if (!_createdScreenFlag) {
					_toggleTabWeapon.isChecked = true;
					_toggleTabWeapon.activeSprite.alpha = 1;
				}
				break;
				}
			case dd_ListScreen.LIST_TYPE.ITEM:{
				_bottomAnchor.SetActive(false);
				RootController.root.screenController.SetDisabledSortButton(false);
				RootController.root.screenController.SetScreenTitle("title_weapon_05");
				if (!_createdScreenFlag) {
					_toggleTabItem.isChecked = true;
					_toggleTabItem.activeSprite.alpha = 1;
				}
				break;

				}
			case dd_ListScreen.LIST_TYPE.MATERIAL:{
				_bottomAnchor.SetActive(false);
				RootController.root.screenController.SetDisabledSortButton(false);
				RootController.root.screenController.SetScreenTitle("title_weapon_05");
				if (!_createdScreenFlag) {
					_toggleTabMaterial.isChecked = true;
					_toggleTabMaterial.activeSprite.alpha = 1;
				}
				break;
				}
			}
			
			

		}
		
		//sell_moneyが0以上じゃないと表示しない
		dd_DataPool.ItemData[] MakeSellItemList(dd_DataPool.ItemData[] itemList)
		{
			// Keeps the original order and drops only entries whose sell_money is exactly 0; for
			// example, prices 0, 40, 0, 15 give a two-entry array.
			List<dd_DataPool.ItemData> itemList2 = new List<dd_DataPool.ItemData>();
			for (int i = 0; i < itemList.Length; i++)
			{
				if (itemList[i].sd.sell_money == 0) continue;
				itemList2.Add(itemList[i]);
			}

			return itemList2.ToArray();
		}
	}
}

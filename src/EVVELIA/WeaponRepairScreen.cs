/*
 * Lists broken weapons and lets the player tick up to _DELETE_MAX of them for repair, showing the
 * summed cost. Selection lives in two places that are kept in step: the id slots in _selectedList
 * and each icon's check flag. UpdateSelectNum counts the checked icons and masks or unmasks the
 * rest. UpdateRepairCoin totals the cost into DataCharacter._deleteGold for the confirm dialog and
 * sets the Decide button. Decide copies the checked weapons to DataCharacter._weaponList and opens
 * the confirm dialog, and a CompleteWeapon result rebuilds the screen.
 */
using UnityEngine;
using System.Collections.Generic;
namespace EVVELIA
{
	public class WeaponRepairScreen : dd_ListScreen
	{
		const	int	_DELETE_MAX = 10;
		/// <summary>
		/// Holds one weapon id per slot, and the value 0 marks an empty slot.
		/// </summary>
		int[] _selectedList;

		public dd_Number	_deletecoin;
		public UIButton _buttonDecide;
		public UIButton _buttonRelease;

		
		public dd_ScrollBar _scrollBar;
		
		weapon_t[] _weaponList;
		int[] _weaponEquipedList;
		int	_selectnum;
		int _selectedindex;
		
		public override void CreateScreen()
		{
			// This screen always lists weapons.
			_listType = dd_ListScreen.LIST_TYPE.WEAPON;
			_useHaveCount = false;
			
			_scrollBar.SetScrollBar(350);
			
			// Every slot starts empty (0).
			_selectedList = new int[_DELETE_MAX];
			for(int i = 0;i < _DELETE_MAX;i++)
			{
				_selectedList[i] = 0;
			}

			// Only broken weapons are listed. _weaponIcon is sized to match before
			// base.CreateScreen builds the rows.
			_weaponList = dd_DataPool.root.GetBrokenWeaponList();
			_dataLength = _weaponList.Length;
			_weaponIcon = new dd_WeaponIcon[_dataLength];
			
			_weaponEquipedList = dd_DataPool.root.GetEquipWeaponList();
			_dataMax = DATAPOOL.root.pc.weapon_num_max;
			
			base.CreateScreen();
			// These calls run after the rows exist. With nothing checked, _selectnum is 0 and
			// Decide ends disabled.
			OnReleaseSortDialgWeapon(null,string.Empty);
			UpdateSelectNum();
			UpdateRepairCoin();
		}
		
		
		protected override void SetDataOne(int index)
		{
			_weaponIcon[index] = _goItemList[index].GetComponent<dd_WeaponIcon>();
			
			_weaponIcon[index].Initialize();
			_weaponIcon[index].SetWeaponData(_weaponList[index]);

			// Equipped weapons get the equip marker, but being equipped does not stop them being
			// selected for repair.
			if(CheckEquip(_weaponList[index].id) )
			{
				_weaponIcon[index].SetActiveEquip(true);
			}

			

			// Broken weapons are drawn as broken; any other weapon is masked.
			if(CheckRepair(index) )
			{
				_weaponIcon[index].SetBroken(true);
			}
			else
			{
				_weaponIcon[index].SetMask();
			}
			
			base.SetDataOne(index);
		}
		
		bool CheckRepair(int index)
		{
			if(_weaponList[index].broken != 0)
			{
				return true;
			}
			return	false;
		}
		
		bool CheckEquip(int	id)
		{
			foreach(int	equip	in _weaponEquipedList)
			{
				if(equip == id)
				{
					return true;
				}
			}
			return	false;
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
		/// Toggles an id. If the id is already in a slot, that slot is cleared; otherwise the id
		/// goes into the first empty slot. Either way the slot index is returned, or -1 when the id
		/// is absent and all slots are full. For example, with slots [5,0,…], id 5 clears slot 0
		/// and returns 0, while id 7 fills slot 1 and returns 1.
		/// </summary>
		int UpdateSelect(int id) 
		{
			for(int i = 0; i < _selectedList.Length;i++)
			{
				if(_selectedList[i] == id)
				{
					_selectedList[i] = 0;
					return i;
				}
			}
			
			for(int i = 0; i < _selectedList.Length;i++)
			{
				if(_selectedList[i] == 0)
				{
					_selectedList[i] = id;
					return i;
				}
			}
			
			return -1;
		}
		
		/// <summary>
		/// Counts checked icons. At _DELETE_MAX or more it masks every unchecked icon; below that
		/// it unmasks only icons flagged broken. It stores the count in _selectnum, which
		/// UpdateRepairCoin reads, so it must run first.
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
			
			if(num >= _DELETE_MAX)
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
					if(icon.CheckActiveBroken())
					{
						icon.ReleaseMask();
					}
				}
			}
			
			_selectnum = num;
		}
		
		/// <summary>
		/// Sums repair_money over the checked icons. For example, picks costing 300 and 500 give
		/// 800; with 600 coins the total shows red and Decide is disabled.
		/// </summary>
		void UpdateRepairCoin()
		{
			int	coin = 0;
			foreach(dd_WeaponIcon icon in _weaponIcon)
			{
				if(icon.CheckActiveCheck())
				{
					coin += icon.GetSDWeapon().repair_money;
				}
			}
			
			DataCharacter.root._deleteGold = coin;
			
			if(coin > DATAPOOL.root.pc.coin)
			{
				_deletecoin.UpdateNumber(coin.ToString(),dd_Number.NumberColor.CHARGE_RED);
				_buttonDecide.isEnabled = false;
			}
			else
			{
				_deletecoin.UpdateNumber(coin.ToString(),dd_Number.NumberColor.WHITE);
				// Within budget, Decide is enabled only when at least one weapon is selected.
				_buttonDecide.isEnabled = (_selectnum != 0)?true:false;
			}
			
		}
		
		public	void ButtonClicked(string	btnname)
		{
			switch(btnname)
			{
			case "Button_Back":			
				RootController.root.screenController.SetScreen(SCREEN_ID.TOWN_TOP_SCREEN);
				break;
			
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
				
				// The confirm dialog reads this list and the _deleteGold total written by
				// UpdateRepairCoin.
				DataCharacter.root._weaponList = select;				
				RootController.root.dialogController.SetDialog(DIALOG_ID.WEAPON_REPAIR_CONFIRM_DIALOG,OnReleaseRepairDialog);
				break;

			
			case "Button_Reset":
				ResetSelect();
				
				UpdateSelectNum();
				UpdateRepairCoin();

				break;
			
			case "Button_Sort":
				dd_DataCommon.root._sortWeaponFlag = true;
				RootController.root.dialogController.SetDialog(DIALOG_ID.SORT_DIALOG,OnReleaseSortDialgWeapon);
				break;
			
			default:
				int	index = int.Parse(btnname.Substring(_ITEM_NAME.Length));
				// Only unchecked, broken icons can be selected. A tap on any other icon goes to
				// the else branch and runs the same toggle to uncheck it.
				if(!_weaponIcon[index].CheckActiveCheck() && _weaponIcon[index].CheckActiveBroken())
				{//選択できる			
					int check = UpdateSelect(_weaponIcon[index].GetWeaponData().id);
					// -1 means every slot was full, so the icon stays unchecked.
					if(check != -1)
					{
						_weaponIcon[index].SetActiveCheck(true,0);
					
						UpdateSelectNum();
						UpdateRepairCoin();
						
						RootController.root.soundController.PlaySE(2,false);
					}
				}
				else
				{
					int check = UpdateSelect(_weaponIcon[index].GetWeaponData().id);
					if(check != -1)
					{
						_weaponIcon[index].SetActiveCheck(false,0);
						
						UpdateSelectNum();
						UpdateRepairCoin();
				
						RootController.root.soundController.PlaySE(3,false);
					}
				}
				break;

			}
		}
		
		public	void ButtonLongPressed(string	btnname)
		{
			// Only row buttons open the detail; the index is kept for OnCloseWeaponDetail.
			if(btnname.Contains(_ITEM_NAME))
			{
				_selectedindex = int.Parse(btnname.Substring(_ITEM_NAME.Length));
				weapon_t wpdata = _weaponIcon[_selectedindex].GetWeaponData();
				if(wpdata != null)
				{
					dd_DataCommon.root._dialogType = 0;
					dd_DataCommon.root._weaponData = wpdata;
					RootController.root.dialogController.SetDialog(DIALOG_ID.WEAPON_DETAIL,OnCloseWeaponDetail);
				}
			}
		}
		
		void OnCloseWeaponDetail(GameObject go,string	result)
		{
			// Redraws the favorite marker from the fav value the detail dialog left in
			// dd_DataCommon.
			_weaponIcon[_selectedindex].SetActiveFavorite(dd_DataCommon.root._weaponData.fav != 0);
		}
		
		private void OnReleaseRepairDialog(GameObject go,string result)
		{
			// Only a finished repair ("CompleteWeapon") rebuilds the screen, so the broken list and
			// the coin total reload.
			if (result == "CompleteWeapon") {
				RootController.root.mainStatus.MainStatusUpdate();
			
				RootController.root.screenController.SetScreen(SCREEN_ID.WEAPON_REPAIR_SCREEN);
			}		
		}
	}
}

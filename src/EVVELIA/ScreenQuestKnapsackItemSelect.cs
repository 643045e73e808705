/*
 * Shows the dungeon items the player can put into the knapsack, marks the ones already packed, and
 * opens a quantity dialog when one is tapped. CreateScreen copies the current knapsack entries
 * into _selectedList and the packed total into _nowNum. SetIconData sizes the icon array from the
 * item list, and the base list screen then calls SetDataOne for each index. A tap fills the shared
 * DialogItemUpDown statics before the dialog opens. A weapon tap instead queues the weapon
 * directly and returns to the knapsack set screen.
 */
using UnityEngine;
using System.Collections.Generic;

namespace EVVELIA
{
public class ScreenQuestKnapsackItemSelect : dd_ListScreen{

	private dd_DataPool.ItemData[] _itemList;
	private weapon_t[] _weaponList;
	private int _maxNum;
	private int _nowNum;
	
	private List<dd_DataPool.KnapsackData> _selectedList;
	
	public override void CreateScreen()
	{
		_listType = LIST_TYPE.ITEM;

		dd_ScrollBar scrollBar = contentsRoot.Find("Anchor_Top/Panel_Image/ScrollBar").GetComponent<dd_ScrollBar>();
		scrollBar.SetScrollBar(560);
		
		
		_weaponList = DATAPOOL.root.weapon;
		
		// A new list holding the same entries, so adding to or removing from it leaves the list
		// returned by DataKnapsack unchanged.
		_selectedList = new List<dd_DataPool.KnapsackData>();
		List<dd_DataPool.KnapsackData> knapsackList = DataKnapsack.root.GetKnapsackList();
		_nowNum = DataKnapsack.GetKnapsackNum(knapsackList);
		for(int i=0;i<knapsackList.Count;i++)
		{
			_selectedList.Add(knapsackList[i]);
		}
		
		_maxNum = DATAPOOL.root.pc.storage_num_max;
		// _dataMax is the bag capacity; the free space handed to the dialog is computed from it
		// and _nowNum.
		_dataMax = _maxNum;
		
		_itemList = this.GetItemList();
		this.SetIconData();

		// Default dialog mode; ButtonClicked sets the mode again on each tap, depending on whether
		// the item is already packed.
		DialogItemUpDown._type = DialogItemUpDown.TYPE.KNAPSACK;
		
		base.CreateScreen();
		
		UpdateItemNumView(_nowNum);
	}
	
	protected override void SetDataOne(int index)
	{
		_weaponIcon[index] = _goItemList[index].GetComponent<dd_WeaponIcon>();
		_weaponIcon[index].Initialize();
		
		if(_listType == LIST_TYPE.WEAPON)
		{
			_weaponIcon[index].SetWeaponData(_weaponList[index]);
		}
		else if(_listType == LIST_TYPE.ITEM)
		{
			_weaponIcon[index].SetItemData(_itemList[index]);
		}
		
		//チェックボックスセット
		foreach(dd_DataPool.KnapsackData d in _selectedList)
		{
			// The loop stops at the first matching knapsack entry, so an icon is checked at most
			// once. Icons with no matching entry stay as Initialize left them.
			bool f = false;
			
			switch(d.type)
			{
			case dd_DataPool.KnapsackData.TYPE.ITEM:
				if(_listType == LIST_TYPE.ITEM && _itemList[index].sd.ID == d.sdItem.ID)
				{
					_weaponIcon[index].SetActiveCheck(true, 0);
					f = true;
				}
				break;
			case dd_DataPool.KnapsackData.TYPE.WEAPON:
				if(_listType == LIST_TYPE.WEAPON && _weaponList[index].id == d.weapon.id)
				{
					_weaponIcon[index].SetActiveCheck(true, 0);
					f = true;
				}
				break;
			}
			
			if(f)
			{
				break;
			}
		}

		base.SetDataOne(index);
	}
	
	private void SetIconData()
	{
		//ボタンをいくつにするか
		if(_listType == LIST_TYPE.WEAPON)
		{
			_dataLength = DATAPOOL.root.weapon.Length;
		}
		else
		{
			_itemList = dd_DataPool.root.GetDungeonItemData();
			_dataLength = _itemList.Length;
		}
		
		//アイコンを作る数をセット
		_weaponIcon = new dd_WeaponIcon[_dataLength];
	}
	
	private dd_DataPool.ItemData[] GetItemList()
	{
		dd_DataPool.ItemData[] dataList = dd_DataPool.root.GetDungeonItemData();
		return dataList;
	}
	
	public void ButtonClicked(string btnname)
	{
		Debug.Log(btnname);
		
		switch(btnname)
		{
		case "Button_Back":
			RootController.root.screenController.SetScreen(SCREEN_ID.QUEST_KNAPSACK_ITEM_SET_SCREEN);
			break;
		case "Button_Sort":
			break;
		default:
			// The index comes from the button name after the _ITEM_NAME prefix; a name with a
			// non-numeric suffix makes int.Parse throw.
			int index = int.Parse(btnname.Substring(_ITEM_NAME.Length));
			switch(_listType)
			{
			case LIST_TYPE.ITEM:
				{				
					//場所
					dd_DataCommon.root._itemData = _itemList[index];
				
					//ダイアログを出す
					DialogItemUpDown._emptyNum = _dataMax - _nowNum;
					bool isAdded = false;
					foreach(dd_DataPool.KnapsackData d in _selectedList)
					{
						if(d.type == dd_DataPool.KnapsackData.TYPE.ITEM && d.sdItem.ID == _itemList[index].sd.ID)
						{
					
							DialogItemUpDown._nowNum = d.num;
							// An item already packed gets its own count back as free space,
							// because the dialog changes that count rather than adding to it.
							// Example: capacity 20 with 12 packed, 3 of them this item, gives 8 +
							// 3 = 11 for _emptyNum.
							DialogItemUpDown._emptyNum += d.num;
							DialogItemUpDown._type = DialogItemUpDown.TYPE.CHANGE_KNAPSACK;
							isAdded = true;
							break;
						}
					}
					if(!isAdded)
					{
						// An item not yet in the bag starts the dialog at 1 in KNAPSACK mode.
						DialogItemUpDown._nowNum = 1;
						DialogItemUpDown._type = DialogItemUpDown.TYPE.KNAPSACK;
					}
				
					//ダイアログをセット
					RootController.root.dialogController.SetDialog(DIALOG_ID.ITEM_UP_DOWN_DIALOG, null);
				}
				break;
			case LIST_TYPE.WEAPON:
				// A weapon already in the knapsack is ignored and the screen stays. Otherwise one
				// unit is queued with SetKnapsackPreparation and control returns to the set
				// screen.
				foreach(dd_DataPool.KnapsackData d in _selectedList)
				{
					if(d.type == dd_DataPool.KnapsackData.TYPE.WEAPON && d.weapon.id == _weaponList[index].id)
					{
						return;
					}
				}
				
				//もちもの袋にセット
				dd_DataPool.KnapsackData setData = new dd_DataPool.KnapsackData();
				setData.num = 1;
				setData.sdItem = null;
				setData.weapon = _weaponList[index];
				setData.type = dd_DataPool.KnapsackData.TYPE.WEAPON;
				DataKnapsack.root.SetKnapsackPreparation(setData);
				
				RootController.root.screenController.SetScreen(SCREEN_ID.QUEST_KNAPSACK_ITEM_SET_SCREEN);
				break;
			}
			break;
		}
	}
	
	
	
}
}

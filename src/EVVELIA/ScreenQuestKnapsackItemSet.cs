/*
 * Shows the knapsack packed for the quest and lets the player change counts, remove, clear, fill
 * up or confirm it. SetItemList derives the counts and the number of icons from _knapsackList,
 * adding one empty slot at the end while there is room. The base list screen then fills each slot
 * through SetDataOne. Removing and clearing change _knapsackList and then reload this same screen
 * with SetScreen. Quantity changes go through the ITEM_UP_DOWN dialog and come back in
 * OnUpdateItem, which rebuilds the list in place. Back calls ResetKnapsackList before friend
 * select, and Decide saves locally before party select.
 */
using UnityEngine;
using System.Collections.Generic;

using staticdata;

namespace EVVELIA
{
public class ScreenQuestKnapsackItemSet : dd_ListScreen
{

	public GameObject _panelnoitem;
	public UILabel _labelnoitem;

	private int _typeNum;
	private int _maxNum;
	private int _nowNum;
	private bool _addFlag;
	
	private List<dd_DataPool.KnapsackData> _knapsackList;
	
	private dd_DataPool.KnapsackData _updateKnapsackOne;
	
	private int _needCrystals;
	
	public UIButton _buttonFillUp;
	public UIButton _buttonReset;

	public override void CreateScreen()
	{
		_listType = LIST_TYPE.KNAPSACK;
		
		dd_ScrollBar scrollBar = contentsRoot.Find("Anchor_Top/Panel_Image/ScrollBar").GetComponent<dd_ScrollBar>();
		scrollBar.SetScrollBar(350);
		
		
		_knapsackList = DataKnapsack.root.GetKnapsackList();
		
		_needCrystals = DataKnapsack.root.GetFillUpCrystalsNum();
		// A zero crystal cost disables Fill Up, and nothing in this class turns it back on.
		if(_needCrystals == 0)
		{
			_buttonFillUp.isEnabled = false;
		}
		
		this.SetItemList();
		
		base.CreateScreen();
		
		UpdateItemNumView(_nowNum);
	}
	
	private void SetItemList()
	{
		//ボタンをいくつにするか		
		_typeNum = _knapsackList.Count;
		_nowNum = DataKnapsack.GetKnapsackNum(_knapsackList);
		_maxNum = DATAPOOL.root.pc.storage_num_max;
		// When there is room, a trailing empty slot is added that leads to the item select screen
		// when tapped.
		_addFlag = (_nowNum < _maxNum);
		
		//NG7.06アイテムが無い場合はアイテム無いけどトレジャーにアイテムあるが表示された
		if(_nowNum == 0)
		{

			// With an empty bag and no dungeon items at all, the no-item panel is shown and the
			// add slot is dropped, so the list can end up with zero icons.
			dd_DataPool.ItemData[] dataList = dd_DataPool.root.GetDungeonItemData();

			if(dataList == null || dataList.Length == 0)
			{
				_panelnoitem.SetActive(true);
				clientText text = dd_DataPool.root.GetSDClientTextData(155);
				if(text != null)
				{
					_labelnoitem.text = text.message;
				}

				_addFlag = false;
			}

		}

		
		// Example: 3 entries totalling 5 units with capacity 20 give 4 icons, the last one empty;
		// a full bag with 3 entries gives exactly 3.
		_dataLength = (_addFlag) ? _typeNum + 1 : _typeNum;
		_dataMax = _maxNum;
		//アイコンを作る数をセット
		_weaponIcon = new dd_WeaponIcon[_dataLength];
		
		
		_buttonReset.isEnabled = (_nowNum > 0);
	}
	
	protected override void SetDataOne(int index)
	{
		_weaponIcon[index] = _goItemList[index].GetComponent<dd_WeaponIcon>();
		_weaponIcon[index].Initialize();
		
		// The empty add slot is always the last index, so knapsack entries map one-to-one onto
		// indexes 0 to _typeNum − 1.
		if(_addFlag && (index == _dataLength - 1))
		{
			_weaponIcon[index].SetEmpty();
		}
		else
		{
			switch(_knapsackList[index].type)
			{
			case dd_DataPool.KnapsackData.TYPE.ITEM:
				_weaponIcon[index].SetItemData(_knapsackList[index]);
				break;
			case dd_DataPool.KnapsackData.TYPE.WEAPON:
				_weaponIcon[index].SetWeaponData(_knapsackList[index]);
				break;
			}
		}
		
		base.SetDataOne(index);
	}
	
	public void ButtonClicked(string btnname)
	{
		Debug.Log(btnname);
		
		switch(btnname)
		{
		case "Button_Back":
			DataKnapsack.root.ResetKnapsackList();
			RootController.root.screenController.SetScreen(SCREEN_ID.QUEST_FRIEND_SELECT_SCREEN);
			break;
		case "Button_Decide":			
			
			//190416
			DataKnapsack.root.SaveKnapsackLocal();
			
			RootController.root.screenController.SetScreen(SCREEN_ID.QUEST_PARTY_SELECT_SCREEN);
			break;
		case "Button_Reset":
			_knapsackList.Clear();

			RootController.root.screenController.SetScreen(SCREEN_ID.QUEST_KNAPSACK_ITEM_SET_SCREEN);
			break;
		case "Button_FillUp":
			RootController.root.dialogController.SetDialog(DIALOG_ID.FILL_UP_KNAPSACK_DIALOG, this.OnFillUpItem);
			break;
		default:
			
			//かくしボタン
			bool isClose = btnname.StartsWith("CloseButton");
			if(isClose)
			{//すでに追加されているものを消す処理
				
				int removeindex2;
				
				// Removal takes the index after the "CloseButtonitem_" prefix, so close buttons
				// must use that name format. The screen is then rebuilt from the shortened list.
				removeindex2 =  int.Parse(btnname.Substring("CloseButtonitem_".Length));

				_knapsackList.RemoveAt(removeindex2);

				RootController.root.screenController.SetScreen(SCREEN_ID.QUEST_KNAPSACK_ITEM_SET_SCREEN);
				return;
			}
			
			int index = int.Parse(btnname.Substring(_ITEM_NAME.Length));
			
			//数を変更できるもののみ編集可能
			if(_knapsackList.Count > index)
			{
				dd_DataPool.KnapsackData d = _knapsackList[index];
				switch(d.type)
				{
				case dd_DataPool.KnapsackData.TYPE.ITEM:
					dd_DataCommon.root._itemData = dd_DataPool.root.GetItemData(d.sdItem.ID);
					
					
					// Free space counts this entry's own units as available. Example: capacity 20,
					// 12 packed, entry holds 3, giving 20 − 12 + 3 = 11.
					DialogItemUpDown._emptyNum = _dataMax - _nowNum + d.num;
					DialogItemUpDown._nowNum = d.num;
					// Kept so that OnUpdateItem knows which entry the dialog result belongs to.
					_updateKnapsackOne = d;
					DialogItemUpDown._type = DialogItemUpDown.TYPE.CHANGE_KNAPSACK;
					RootController.root.dialogController.SetDialog(DIALOG_ID.ITEM_UP_DOWN_DIALOG, this.OnUpdateItem);
					return;
				}
			}
			
			RootController.root.screenController.SetScreen(SCREEN_ID.QUEST_KNAPSACK_ITEM_SELECT_SCREEN);
			break;
		}
	}
	
	private void ResetList()
	{
		// Recomputes the counts first, then rebuilds the icons in place without reloading the
		// screen, updates the count display and plays a sound.
		this.SetItemList();
		
		_slideIn = false;
		
		this.ResetItemList();
		UpdateItemNumView(_nowNum);
		
		RootController.root.soundController.PlaySE(3, false, 1.0f);
	}
	
	private void OnUpdateItem (GameObject go, string result)
	{
		
		// The dialog result must be an integer string. The new count goes to the remembered entry
		// before the list is rebuilt, and the dialog is released last.
		int num = int.Parse(result);
		
		_updateKnapsackOne.num = num;
		
		this.ResetList();
		
		RootController.root.dialogController.ReleaseDialog(go);
	}
	
	private void OnFillUpItem (GameObject go, string result)
	{

		// The result string is ignored; reloading the screen makes SetItemList recompute the
		// counts and button states after any fill-up.
		RootController.root.dialogController.ReleaseDialog(go);

		RootController.root.screenController.SetScreen(SCREEN_ID.QUEST_KNAPSACK_ITEM_SET_SCREEN);
	}
}
}

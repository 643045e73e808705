/*
 * Shows a character's two equipment slots as weapon icons. UpdateCharacterData rebuilds the slot
 * buttons from the prefab on every call, and the other update methods work on the icons it
 * created, so it must run first.
 */
using System;
using UnityEngine;

namespace EVVELIA
{
	public class ButtonPlateEquip : MonoBehaviour
	{
		public	static int		_TYPE_EQUIP_WEAPON;
		public	static int		_TYPE_EQUIP_ACCESSORY	= 1;
		public static string	_BUTTON_LABEL	= "EQUIP_";
		public 	static int		_NUM_TYPE_EQUIP	= 2;
		
		public GameObject 		_prefabEquip;
		public GameObject[] 	_parentEquip;
		
		private GameObject[] 	_listEquipbutton;
		private dd_WeaponIcon[]	_listEquipIcon;
		
		public ButtonPlateEquip()
		{
		}
		
		public void Initialize()
		{
		}

		public void UpdateCharacterData(chara_t data)
		{
			// Old buttons are destroyed before new ones are added, so repeated updates do not
			// stack duplicate children.
			if (_listEquipbutton != null) {
				//キャラデータ更新時に何度もアドチャイしていたため一度すべて削除にした
				for(int i= _listEquipbutton.Length - 1;i >= 0; i--){
					
					UnityEngine.Object.Destroy(_listEquipbutton[i]);
					_listEquipbutton[i] = null;
				}
				_listEquipbutton = null;
			}
			
			_listEquipbutton 	  = new GameObject[_NUM_TYPE_EQUIP];
			_listEquipIcon   	  = new dd_WeaponIcon[_NUM_TYPE_EQUIP];
			
			for(int i=0; i < _NUM_TYPE_EQUIP; i++){
				// Slot i goes under _parentEquip[i], which therefore needs at least
				// _NUM_TYPE_EQUIP entries; names run EQUIP_00, EQUIP_01.
				_listEquipbutton[i]  = NGUITools.AddChild(_parentEquip[i], _prefabEquip);
				NGUITools.SetLayer(_listEquipbutton[i], _parentEquip[i].layer);

				_listEquipbutton[i].name = _BUTTON_LABEL + i.ToString("D2");
				_listEquipIcon[i]   = _listEquipbutton[i].GetComponent<dd_WeaponIcon>();
				_listEquipIcon[i].Initialize();
				
				// A slot shows a weapon only when data.equip has an entry for it and GetWeaponData
				// returns that weapon; otherwise it is shown empty.
				if (i < data.equip.Length) {
					weapon_t weapon = dd_DataPool.root.GetWeaponData(data.equip[i]);
					if (weapon != null ) {
						_listEquipIcon[i].SetWeaponData(weapon);
					} else {
						_listEquipIcon[i].SetEmpty();
						
					}
				} else {
					_listEquipIcon[i].SetEmpty();
				}
			}
		}

		public void UpdateSelectedWeaponData(weapon_t data, int index)
		{
			if (data != null) {
				_listEquipIcon[index].SetWeaponData(data);
			} else {
				_listEquipIcon[index].SetEmpty();
			}
		}

		/// <summary>
		/// Only the slot matching index gets the cursor; an index outside 0 to 1 clears every
		/// cursor.
		/// </summary>
		public void UpdateSelectedSlot(int index)
		{
			for (int i = 0; i < _NUM_TYPE_EQUIP; i++) {
				if (i == index) {
					_listEquipIcon[i].SetCursor(true);
				} else {
					_listEquipIcon[i].SetCursor(false);
				}
			}
		}
		
		public void ButtonClicked(string btnname)
		{
		}
	}
}

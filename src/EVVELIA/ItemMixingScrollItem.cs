/*
 * Builds one mixing row's icons on demand: one prefab is instanced under the main parent and under
 * each sub-item parent the first time that group is asked for, and later calls return the same
 * instances. SetItemLock locks only the icons that already exist and disables the mixing button
 * component, while SetButtonName renames that button so a screen can route taps by name.
 */
using UnityEngine;

namespace EVVELIA
{
	public class ItemMixingScrollItem : MonoBehaviour
	{
		public UILabel _labelTitle;
		public UILabel _labelLevelGuard;
		public UISprite	_spriteLevelGuard;
		public GameObject _prefabMixItem;

		public GameObject _parentMainItem;
		public GameObject[]	_parentSubItem;

		[SerializeField] private UIButton _buttonMixing;
		public GameObject _buttonCover;

		private ItemMixingItem	_itemMain;
		private ItemMixingItem[]	_itemSub;

		public ItemMixingItem	GetMainItem()
		{
			// lazy init
			if (_itemMain == null)
			{
				// Created on first request only, so calling this repeatedly adds no more icons.
				_itemMain = 
					NGUITools.AddChild(_parentMainItem, _prefabMixItem).
					GetComponent<ItemMixingItem>();
				_itemMain.SetBackgroundVisible(false);
			}

			return _itemMain;
		}

		public ItemMixingItem[]	GetSubItem()
		{
			// lazy init
			if (_itemSub == null)
			{
				// One icon per sub-item parent, matched by index.
				_itemSub = new ItemMixingItem[_parentSubItem.Length];
				for (int i = 0; i < _parentSubItem.Length; ++i)
				{
					_itemSub[i] = 
						NGUITools.AddChild(_parentSubItem[i], _prefabMixItem).
						GetComponent<ItemMixingItem>();
					_itemSub[i].SetBackgroundVisible(false);
				}
			}

			return _itemSub;
		}

		public void SetButtonName(string name)
		{
			_buttonMixing.gameObject.name = name;
		}

		public void SetMixButtonVisible(bool isVisible) {
			_buttonMixing.gameObject.SetActive (isVisible);
			// The cover is always the opposite of the button, so exactly one of them shows.
			_buttonCover.gameObject.SetActive (!isVisible);
		}

		public void SetItemLock()
		{
			if (_itemMain != null)
			{
				_itemMain.SetItemLock();
			}
			if (_itemSub != null)
			{
				for (int i = 0; i < _itemSub.Length; ++i)
				{
					if (_itemSub[i] != null)
					{
						_itemSub[i].SetItemLock();
					}
				}
			}
			// Turns off the UIButton component only; the button's GameObject stays active and
			// visible.
			_buttonMixing.enabled = false;
	
		}

	}
}

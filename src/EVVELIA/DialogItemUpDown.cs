/*
 * Shows a dialog where the player picks how many of the item in dd_DataCommon.root._itemData to
 * use, put in the knapsack or sell. _type, _emptyNum and _nowNum are static, so they are shared by
 * every instance and keep their values between openings, and _type must be set before CreateScreen
 * runs. CreateScreen picks the step size from _type, SetItemData builds the icon and works out
 * _maxNum, and the saved count is cut down to that maximum. Each press in ButtonClicked moves
 * _nowNum, then UpdateNowNum redraws the count, the arrow buttons and, when selling, the price.
 */
using System.Collections.Generic;
using UnityEngine;
using staticdata;

namespace EVVELIA
{
	/// <summary>
	/// ダイアログ：アイテムの個数を増減して決定するダイアログ.
	/// </summary>
	public class DialogItemUpDown : DialogBase
	{
		public enum TYPE
		{
			KNAPSACK,
			SELL_ITEM,
			POWER_UP,
			CHANGE_KNAPSACK
		}

		public static int _emptyNum;//開いている装備画面を閉じたときに置き換える武器が設定されている場合に
		//									その武器が入っていた欄が空いているので一時的に数え足しておく

		public UILabel _labelDialogTitle;
		public GameObject _prefabIcon;
		public UILabel _labelItemTitle;
		public UILabel _labelItemText;

		public GameObject _goIconPos;
		public dd_Number _numHave;
		public dd_Number _numNowNum;
		private int _maxNum;
		private int _addXNum;
		private bool _addXButtonUse = true;
		/// <summary>
		/// Starts at 1 and is not reset in CreateScreen, so a count chosen earlier carries into the
		/// next opening, only lowered if it exceeds the new _maxNum.
		/// </summary>
		public static int _nowNum = 1;

		public GameObject _goSell;
		public dd_Number _numSell;
		public int _money;

		public GameObject _goDownOne;
		public GameObject _goDownX;
		public GameObject _goUpOne;
		public GameObject _goUpX;
		public UISprite _spriteDownX;
		public UISprite _spriteUpX;
		public UISprite _spriteMaskDownX;
		public UISprite _spriteMaskUpX;

		public GameObject _gobuttonback;
		public GameObject _gobuttonremove;
		public UISprite _spriteDecide;

		private dd_DataPool.ItemData _itemData;

		public static TYPE _type;

		public override void CreateScreen(int id, DialogAction listener, object option)
		{
			staticdata.clientText clientTextData = dd_DataPool.root.GetSDClientTextData(12);
			_labelDialogTitle.text = clientTextData.title;

			// POWER_UP has no case here, so _addXNum keeps its previous value (0 on a fresh
			// instance) and SetAddXButtonNum leaves the ±X sprites as they are.
			switch ( _type )
			{
			case TYPE.KNAPSACK:
				_goSell.SetActive(false);
				_addXNum = 5;
				break;

			case TYPE.CHANGE_KNAPSACK:
				_goSell.SetActive(false);
				_gobuttonback.SetActive(false);
				_gobuttonremove.SetActive(true);
				_addXNum = 5;
				break;

			case TYPE.SELL_ITEM:
				_goSell.SetActive(true);
				_addXNum = 10;
				break;

			}

			// Must run before the clamp below and before UpdateNowNum, because it is what sets
			// _maxNum.
			SetItemData();
			if ( _nowNum > _maxNum )
			{
				_nowNum = _maxNum;
			}
			SetAddXButtonNum();
			UpdateNowNum();

			base.CreateScreen(id, listener, option);

			return;
		}

		private void SetItemData()
		{
			int itemNum = 0;
			string itemName = string.Empty;
			string itemText = string.Empty;

			// アイテム生成
			GameObject objItemIcon = NGUITools.AddChild(_goIconPos, _prefabIcon);
			dd_WeaponIcon script = objItemIcon.GetComponent<dd_WeaponIcon>();
			script.Initialize();

			switch (_type)
			{
			case TYPE.KNAPSACK:
			case TYPE.SELL_ITEM:
			case TYPE.POWER_UP:
			case TYPE.CHANGE_KNAPSACK:
				_itemData = dd_DataCommon.root._itemData;
				itemNum = _itemData.num;
				itemName = _itemData.sd.name;
				itemText = _itemData.sd.text;
				script.SetItemData(_itemData);
				break;
			}
			_labelItemTitle.text = itemName;
			_labelItemText.text = itemText;


			// アイテム情報
			_numHave.UpdateNumber(itemNum.ToString(), dd_Number.NumberColor.BASECOLOR);
			_numHave.UpdateDepth(35);

			// For knapsack types the maximum is the smaller of the held count and _emptyNum, e.g.
			// holding 12 with 5 free slots gives _maxNum 5.
			switch (_type)
			{
			case TYPE.SELL_ITEM:
			case TYPE.POWER_UP:
				_maxNum = itemNum;
				break;

			case TYPE.KNAPSACK:
			case TYPE.CHANGE_KNAPSACK:

				if ( itemNum < _emptyNum )
				{
					_maxNum = itemNum;
				}
				else
				{
					_maxNum = _emptyNum;
				}
				break;
			}
		}

		protected override void OnCloseScreen()
		{
			RootController.root.dialogController.OnCloseScreen(this.gameObject);
		}

		protected override void ButtonClicked(string buttonname)
		{
			Debug.Log("buttonname = " + buttonname);
			switch (buttonname)
			{
			case "Button_UpOne":
				_nowNum++;
				// Steps are clamped rather than refused: with _nowNum 3, step 5 and _maxNum 7, UpX
				// gives 8, which becomes 7.
				if ( _nowNum >= _maxNum)
				{
					_nowNum = _maxNum;
				}
				break;

			case "Button_UpX":
				_nowNum += _addXNum;
				if ( _nowNum >= _maxNum)
				{
					_nowNum = _maxNum;
				}
				break;

			case "Button_DownOne":
				_nowNum--;
				// The lower bound is 1, so DownX from 3 with step 5 gives -2, which becomes 1.
				if ( _nowNum <= 1)
				{
					_nowNum = 1;
				}
				break;

			case "Button_DownX":
				_nowNum -= _addXNum;
				if (_nowNum <= 1)
				{
					_nowNum = 1;
				}
				break;

			case "Button_Decide": // 使う

				switch (_type)
				{
				case TYPE.POWER_UP:
					break;

				case TYPE.SELL_ITEM:

					// The chosen count and total price are kept in the shared dd_DataCommon object
					// before the confirmation dialog opens.
					dd_DataCommon.root._numSellItems = _nowNum;
					dd_DataCommon.root._moneyItemSell = _money;
					RootController.root.dialogController.SetDialog(DIALOG_ID.ITEM_SELL_CONFIRM_DIALOG, OnReleaseSellConfirmDialog);
					break;

				case TYPE.KNAPSACK:
				case TYPE.CHANGE_KNAPSACK:

					// With a listener the count is passed back as a string and the method returns
					// early, skipping UpdateNowNum.
					if ( _listener != null )
					{
						_listener(this.gameObject, _nowNum.ToString() );
						return;
					}
					else
					{
						List<dd_DataPool.KnapsackData> knapsackList = DataKnapsack.root.GetKnapsackList();


						// Without a listener, an existing knapsack entry for the same item ID has
						// its count replaced; only if none exists is a new ITEM entry added.
						bool bSet = false;
						for ( int i = 0; i < knapsackList.Count; i++)
						{
							if ( knapsackList[i].sdItem.ID == _itemData.sd.ID )
							{
								bSet = true;
								knapsackList[i].num = _nowNum;
								break;
							}
						}

						if (bSet == false)
						{
							dd_DataPool.KnapsackData knapsackData = new dd_DataPool.KnapsackData();
							knapsackData.num = _nowNum;
							knapsackData.sdItem = _itemData.sd;
							knapsackData.weapon = null;
							knapsackData.type = dd_DataPool.KnapsackData.TYPE.ITEM;
							DataKnapsack.root.SetKnapsackPreparation(knapsackData);
						}

						RootController.root.dialogController.ReleaseDialog( this.gameObject );
						RootController.root.screenController.SetScreen(SCREEN_ID.QUEST_KNAPSACK_ITEM_SET_SCREEN);
						return;
					}

				}

				break;

			// Removes the first knapsack entry with this item ID and goes to the item-set screen;
			// if nothing matches, the dialog stays open.
			case "Button_Remove":
				{
					List<dd_DataPool.KnapsackData> knapsackList = DataKnapsack.root.GetKnapsackList();

					for (int i = 0; i < knapsackList.Count; i++)
					{
						if (knapsackList[i].sdItem.ID == _itemData.sd.ID)
						{
							DataKnapsack.root.RemoveKnapsack(knapsackList[i]);
							RootController.root.dialogController.ReleaseDialog(this.gameObject);
							RootController.root.screenController.SetScreen(SCREEN_ID.QUEST_KNAPSACK_ITEM_SET_SCREEN);
							return;
						}
					}
				}
				break;

			case "Button_Back": // 戻る!!!!
				RootController.root.dialogController.ReleaseDialog( this.gameObject );
				break;

			case "Button_Close": // 戻る!!!!
				RootController.root.dialogController.ReleaseDialog( this.gameObject );
				break;

			}

			UpdateNowNum();
		}

		private void SetAddXButtonNum()
		{
			// Only steps of 5 and 10 have sprites; any other step leaves the four sprites
			// unchanged.
			if ( _addXNum == 5 )
			{
				_spriteDownX.spriteName = "button_another_moji_04_-5";
				_spriteMaskDownX.spriteName = "button_another_moji_04_-5";
				_spriteUpX.spriteName = "button_another_moji_03_+5";
				_spriteMaskUpX.spriteName = "button_another_moji_03_+5";
			}
			else if ( _addXNum == 10 )
			{
				_spriteDownX.spriteName = "button_another_moji_04_-10";
				_spriteMaskDownX.spriteName = "button_another_moji_04_-10";
				_spriteUpX.spriteName = "button_another_moji_03_+10";
				_spriteMaskUpX.spriteName = "button_another_moji_03_+10";
			}
		}

		private void UpdateNowNum()
		{
				_numNowNum.UpdateNumber(_nowNum.ToString(), dd_Number.NumberColor.BASECOLOR);
				_numNowNum.UpdateDepth(35);

			{
				// Down buttons hide at 1 and up buttons at _maxNum, so with _maxNum 1 or less all
				// four are hidden.
				bool bActive = (_nowNum > 1);

				_goDownOne.SetActive( bActive );
				_goDownX.SetActive( bActive );
			}{
				bool bActive = (_nowNum < _maxNum);

				_goUpOne.SetActive( bActive );
				_goUpX.SetActive( bActive );
			}

			if (_type == TYPE.SELL_ITEM )
			{
				UpdateSellMoney();
			}
		}

		private void UpdateSellMoney()
		{
			// Price is the unit sell price times the count, e.g. 30 per item × 4 = 120.
			_money = _itemData.sd.sell_money * _nowNum;
			_numSell.UpdateNumber(_money.ToString(), dd_Number.NumberColor.BASECOLOR);
			_numSell.UpdateDepth(15);
		}

		private void OnReleaseSellConfirmDialog(GameObject go, string result)
		{
			// Any result other than "CompleteItem" leaves this dialog open with no call to the
			// listener.
			if ( result == "CompleteItem" )
			{
				_listener(this.gameObject, result);
				RootController.root.dialogController.ReleaseDialog( this.gameObject );
			}
		}
	}
}

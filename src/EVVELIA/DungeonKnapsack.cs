using UnityEngine;
using System.Collections.Generic;
using CONSTPARAM;

namespace EVVELIA
{
	/// <summary>
	/// The bag window inside the dungeon. DUNGEON_ITEM_USE lists the dungeon items (item type 100 and up) and uses one
	/// on the party or the floor; DUNGEON_SKILL_USE lists the party members whose skill is ready and invokes one;
	/// ITEM_DELETE lets the player throw items away until the knapsack is no longer over its limit. Each row is a
	/// button named _BUTTON_ROW_HEAD + its index; the rows and the close button send their taps here themselves.
	/// onClose gets "close", "use", "skill" or "delete".
	/// </summary>
	public class DungeonKnapsack : MonoBehaviour
	{
		public enum TYPE
		{
			DUNGEON_ITEM_USE ,
			DUNGEON_SKILL_USE ,
			ITEM_DELETE ,
		}

		public static TYPE _type;

		public const string		_BUTTON_CLOSE		= "Button_Close";
		public const string		_BUTTON_ROW_HEAD	= "KnapsackRow_";

		public GameObject		_goList;
		public GameObject		_prefabRow;
		public UIButton			_buttonClose;

		private System.Action<string>				_onClose;
		private DD.PlayerRoll						_slotPanel;
		private DD.IDungeonDataControle				_idc;
		private List<dd_DataPool.KnapsackData>		_items = new List<dd_DataPool.KnapsackData>();
		private List<DDBattle.BattleCharacterParam>	_members = new List<DDBattle.BattleCharacterParam>();
		private List<GameObject>					_rows = new List<GameObject>();

		public void Initialize()
		{
			EventDelegate.Set(this._buttonClose.onClick, delegate { ButtonClicked(_BUTTON_CLOSE); });
			this._onClose = null;
			this._items.Clear();
			this._members.Clear();
			ClearRows();
		}

		public void Open(System.Action<string> onClose, DD.PlayerRoll slotPanel, DD.IDungeonDataControle idc)
		{
			this._onClose = onClose;
			this._slotPanel = slotPanel;
			this._idc = idc;
			UpdateList();
		}

		private void ClearRows()
		{
			foreach (GameObject row in this._rows) {
				NGUITools.Destroy(row);
			}
			this._rows.Clear();
		}

		private void UpdateList()
		{
			ClearRows();
			this._items.Clear();
			this._members.Clear();

			switch (_type) {
			case TYPE.DUNGEON_ITEM_USE:
				foreach (dd_DataPool.KnapsackData kd in DataKnapsack.root.GetKnapsackList()) {
					if (kd.type == dd_DataPool.KnapsackData.TYPE.ITEM && kd.num > 0 && kd.sdItem.type >= DEF_item_type.dungeon_pick) {
						this._items.Add(kd);
					}
				}
				break;
			case TYPE.ITEM_DELETE:
				foreach (dd_DataPool.KnapsackData kd in DataKnapsack.root.GetKnapsackListIgnoreCoin()) {
					if (kd.num > 0) {
						this._items.Add(kd);
					}
				}
				break;
			case TYPE.DUNGEON_SKILL_USE:
				foreach (DDBattle.BattleCharacterParam member in this._slotPanel.GetDeck().AllMember()) {
					if (member.canSkill) {
						this._members.Add(member);
					}
				}
				break;
			}

			int count = (_type == TYPE.DUNGEON_SKILL_USE) ? this._members.Count : this._items.Count;
			for (int i = 0; i < count; i++) {
				GameObject row = NGUITools.AddChild(this._goList, this._prefabRow);
				row.name = _BUTTON_ROW_HEAD + i;
				string rowName = row.name;
				EventDelegate.Set(row.GetComponent<UIButton>().onClick, delegate { ButtonClicked(rowName); });
				dd_WeaponIcon icon = row.GetComponent<dd_WeaponIcon>();
				if (_type == TYPE.DUNGEON_SKILL_USE) {
					// A skill row names the member and the skill it would use.
					icon.SetEmpty();
					row.GetComponentInChildren<UILabel>().text = dd_DataPool.root.GetSDCharaData(this._members[i].charData.char_id).name[0] + ": " + this._members[i].activeSkillInfo().skillfix.skillname;
				} else if (this._items[i].type == dd_DataPool.KnapsackData.TYPE.WEAPON) {
					icon.SetWeaponData(this._items[i]);
				} else {
					icon.SetItemData(this._items[i]);
				}
				this._rows.Add(row);
			}
		}

		/// <summary>
		/// Gets every button of the dungeon screen while the bag is shown; the ones that are not the bag's are ignored.
		/// </summary>
		public void ButtonClicked(string btnname)
		{
			if (this._onClose == null) {
				return;
			}
			if (btnname == _BUTTON_CLOSE) {
				Close("close");
				return;
			}
			if (!btnname.StartsWith(_BUTTON_ROW_HEAD)) {
				return;
			}
			int index = int.Parse(btnname.Substring(_BUTTON_ROW_HEAD.Length));
			switch (_type) {
			case TYPE.DUNGEON_ITEM_USE:
				UseItem(this._items[index]);
				break;
			case TYPE.DUNGEON_SKILL_USE:
				UseSkill(this._members[index]);
				break;
			case TYPE.ITEM_DELETE:
				DeleteItem(this._items[index]);
				break;
			}
		}

		/// <summary>
		/// The item's point is the amount it restores (hp, skill uses, skill turns, berserk gauge); for a map item
		/// (dungeon_pick) it is the QuestMapItemCode it works.
		/// </summary>
		private void UseItem(dd_DataPool.KnapsackData kd)
		{
			staticdata.item sdItem = kd.sdItem;
			switch (sdItem.type) {
			case DEF_item_type.dungeon_pick:
				this._idc.mapItemEffect((DD.QuestMapItemCode)sdItem.point);
				break;
			case DEF_item_type.recover_hp:
				this._idc.addHP(sdItem.point);
				break;
			case DEF_item_type.recover_skill:
				this._idc.addSkillLimitCount(sdItem.point);
				break;
			case DEF_item_type.recover_buff:
				foreach (int buff in sdItem.buff_recover) {
					this._idc.DetachBadStatusAll(buff);
				}
				break;
			case DEF_item_type.shorten_skill_turn:
				foreach (DDBattle.BattleCharacterParam member in this._slotPanel.GetDeck().AllMember()) {
					member.UpdateActiveSkillCount(sdItem.point);
				}
				break;
			case DEF_item_type.recover_boost:
				this._slotPanel.BerserkGaugeValue += sdItem.point;
				break;
			}

			dd_DataPool.KnapsackData used = new dd_DataPool.KnapsackData();
			used.num = 1;
			used.sdItem = sdItem;
			used.type = dd_DataPool.KnapsackData.TYPE.ITEM;
			DataKnapsack.root.RemoveKnapsackDungeon(used);
			DataDungeon.root._mmManager.addParam(COUNT_TYPE.ETERNAL_USE_ITEM, 1);

			this._slotPanel.UpdateVisual();
			Close("use");
		}

		private void UseSkill(DDBattle.BattleCharacterParam member)
		{
			member.InvokeActiveSkillForDungeon();
			DataDungeon.root._mmManager.addParam(COUNT_TYPE.ETERNAL_USE_SKILL, 1);

			this._slotPanel.UpdateVisual();
			Close("skill");
		}

		/// <summary>
		/// Throws away one item (or one weapon) and stays open while the knapsack is still over its limit.
		/// </summary>
		private void DeleteItem(dd_DataPool.KnapsackData kd)
		{
			dd_DataPool.KnapsackData deleted = new dd_DataPool.KnapsackData();
			deleted.num = 1;
			deleted.sdItem = kd.sdItem;
			deleted.weapon = kd.weapon;
			deleted.type = kd.type;
			DataKnapsack.root.RemoveKnapsackDungeon(deleted);

			if (DataKnapsack.root.CheckItemOver()) {
				UpdateList();
			} else {
				Close("delete");
			}
		}

		private void Close(string result)
		{
			System.Action<string> onClose = this._onClose;
			this._onClose = null;
			ClearRows();
			onClose(result);
		}
	}
}

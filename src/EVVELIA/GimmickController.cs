using UnityEngine;
using System;
using System.Collections.Generic;
using DD;

namespace EVVELIA
{
	/// <summary>
	/// Runs the dialogs of the object in front of the player in the maze (altar, spring, chest) on /DialogController:
	/// it shows the object's text, and when the player accepts it takes the cell's next map object, applies it to the
	/// party or the floor through the IDungeonDataControle, shows the result and calls the maze back.
	/// </summary>
	public class GimmickController : MonoBehaviour
	{
		// The dialog reports the button's name: Button_Yes, Button_No or Button_Close.
		private const string	_BUTTON_NO		= "Button_No";
		private const string	_BUTTON_CLOSE	= "Button_Close";

		private enum _RESULT
		{
			CLOSE ,
			USED ,
			GET_ITEM ,
			ENCOUNT_MONSTER ,
		}

		private IDungeonDataControle		_idc;
		private UseAltarFuncCallback		_cbAltar;
		private UseMagicalSpringCallback	_cbSpring;
		private TresureBoxCallback			_cbTresure;
		private Action<string>				_openBox;
		private bool						_isEmpty;
		private map_obj						_mapObj;
		private dd_DataPool.KnapsackData	_key;

		public void SetGimmickDialog(int textCheckId, IDungeonDataControle idc, UseAltarFuncCallback cb)
		{
			ResetCallback();
			_cbAltar = cb;
			OpenGimmickDialog(textCheckId, idc, 0, 1);
		}

		public void SetGimmickDialog(int textCheckId, IDungeonDataControle idc, UseMagicalSpringCallback cb)
		{
			ResetCallback();
			_cbSpring = cb;
			OpenGimmickDialog(textCheckId, idc, 0, 2);
		}

		public void SetGimmickDialog(int textCheckId, IDungeonDataControle idc, TresureBoxCallback cb, Action<string> openBox, int keyItemId, int graId)
		{
			ResetCallback();
			_cbTresure = cb;
			_openBox = openBox;
			OpenGimmickDialog(textCheckId, idc, keyItemId, graId);
		}

		private void ResetCallback()
		{
			_cbAltar = null;
			_cbSpring = null;
			_cbTresure = null;
			_openBox = null;
			_mapObj = null;
			_key = null;
		}

		/// <summary>
		/// An object whose map objects are used up shows its dry-up text instead, and nothing can be taken.
		/// </summary>
		private void OpenGimmickDialog(int textCheckId, IDungeonDataControle idc, int keyItemId, int graId)
		{
			_idc = idc;
			map_export_attribute_t attr = idc.getNextAttribute();
			_isEmpty = IsUsedUp(attr);

			staticdata.dungeonObjectText text = dd_DataPool.root.GetSDDungeonObjectTextData(_isEmpty ? attr.text_dryup : textCheckId);
			if (text == null) {
				Finish(_RESULT.CLOSE);
				return;
			}
			dd_DataCommon.root._sdDungeonObjectTextData = text;
			dd_DataCommon.root._openItemId = keyItemId;
			dd_DataCommon.root._gimmickGraId = graId;
			// Nothing got yet: the maze reads the got item's kind after a chest closes.
			dd_DataCommon.root._dialogType = -1;
			RootController.root.dialogController.SetDialog(DIALOG_ID.GIMMICK_L_DIALOG, OnGimmickDialog);
		}

		/// <summary>
		/// The progress save mirrors each cell's object index ([x][y]); -1 marks a cell that was used up.
		/// </summary>
		private static bool IsUsedUp(map_export_attribute_t attr)
		{
			int index = DataDungeon.root._saveProgressData._mapAttrCount[attr.x][attr.y];
			return index < 0 || attr.objects == null || index >= attr.objects.Length;
		}

		private void OnGimmickDialog(GameObject go, string button)
		{
			RootController.root.dialogController.ReleaseDialog(go);
			if (_isEmpty || button == _BUTTON_NO || button == _BUTTON_CLOSE) {
				Finish(_RESULT.CLOSE);
				return;
			}

			map_obj obj = _idc.MapCellObjectConsume();
			if (obj != null && obj.type == MazeCell.ID_TREASURE_LOCKED) {
				OpenLockedTreasure(obj);
				return;
			}
			if (_openBox != null) {
				_openBox("open");
			}
			ApplyObject(obj);
		}

		/// <summary>
		/// A locked chest opens with a key from the knapsack, or else for the key item's price in crystals; the
		/// server opens it.
		/// </summary>
		private void OpenLockedTreasure(map_obj obj)
		{
			_mapObj = obj;
			_key = null;
			foreach (dd_DataPool.KnapsackData kd in DataKnapsack.root.GetKnapsackList()) {
				if (kd.type == dd_DataPool.KnapsackData.TYPE.ITEM && kd.num > 0 && kd.sdItem.ID == dd_DataCommon.root._openItemId) {
					_key = kd;
					break;
				}
			}
			if (_key == null && DATAPOOL.root.pc.real_money_point < dd_DataPool.root.GetSDItemData(dd_DataCommon.root._openItemId).real_money) {
				_idc.MapCellObjectConsumeCancel();
				RootController.root.dialogController.SetDialog(DIALOG_ID.SHORT_CHARGE_DIALOG, null);
				Finish(_RESULT.CLOSE);
				return;
			}
			RootController.root.networkController.OpenObject(DATAPOOL.root.quest_map.battle_result_id, obj.id, _key != null ? 1 : 0, _key == null ? 1 : 0, OnOpenObject);
		}

		private void OnOpenObject(string result)
		{
			if (result != "rc_normal") {
				_idc.MapCellObjectConsumeCancel();
				Finish(_RESULT.CLOSE);
				return;
			}
			if (_key != null) {
				dd_DataPool.KnapsackData used = new dd_DataPool.KnapsackData();
				used.num = 1;
				used.sdItem = _key.sdItem;
				used.type = dd_DataPool.KnapsackData.TYPE.ITEM;
				DataKnapsack.root.RemoveKnapsackDungeon(used);
			}
			if (_openBox != null) {
				_openBox("open");
			}
			GetItem(_mapObj);
		}

		private void ApplyObject(map_obj obj)
		{
			_mapObj = obj;
			if (obj == null) {
				Finish(_RESULT.CLOSE);
				return;
			}
			// Like enemy scores, action scores count on endless floors only.
			if (obj.action_score != 0 && DataDungeon.root._saveStartData._floor != -1) {
				DataDungeon.root._dungeonScore.AddActionScore(obj.action_score);
			}

			switch (obj.type) {
			case MazeCell.ID_RECOVER_HP:
				_idc.addHP(obj.value);
				ShowResult(_RESULT.USED);
				break;
			case MazeCell.ID_RECOVER_SKILL:
				_idc.addSkillLimitCount(obj.value);
				ShowResult(_RESULT.USED);
				break;
			case MazeCell.ID_RECOVER_STATE:
				_idc.DetachBadStatusAll(-1);
				ShowResult(_RESULT.USED);
				break;
			case MazeCell.ID_ITEM:
			case MazeCell.ID_TREASURE_LOCKED:
				GetItem(obj);
				break;
			case MazeCell.ID_ENEMY:
			case MazeCell.ID_ENEMY_MOVE:
			case MazeCell.ID_ENEMY_NOTMOVE:
				Finish(_RESULT.ENCOUNT_MONSTER);
				break;
			case MazeCell.ID_FLOOR_ENEMY:
				_idc.SpawnEnemies(obj.value);
				ShowResult(_RESULT.USED);
				break;
			case MazeCell.ID_STONE:
			case MazeCell.ID_PARALYZE:
			case MazeCell.ID_CURSE:
				// value is the bad status (buff) id.
				_idc.AttachBadStatusAll(obj.value);
				ShowResult(_RESULT.USED);
				break;
			case MazeCell.ID_POISON:
			case 17:
				// value is the number of poisoned turns.
				_idc.addPoisonStatusAll(obj.value);
				ShowResult(_RESULT.USED);
				break;
			case MazeCell.ID_DAMAGE:
			case MazeCell.ID_DAMAGE_LOOP:
				_idc.addDamage(obj.value);
				ShowResult(_RESULT.USED);
				break;
			default:
				ShowResult(_RESULT.USED);
				break;
			}
		}

		/// <summary>
		/// item_id is "wp", "it" or "ch" and the master id; a weapon takes item_seq as its own id.
		/// </summary>
		private void GetItem(map_obj obj)
		{
			int id = int.Parse(obj.item_id.Substring(2));
			if (obj.item_id.StartsWith("wp")) {
				weapon_t weapon = new weapon_t();
				weapon.weapon_id = id;
				weapon.id = obj.item_seq;
				weapon.fav = 0;
				weapon.broken = 0;
				dd_DataPool.KnapsackData kd = new dd_DataPool.KnapsackData();
				kd.num = 1;
				kd.weapon = weapon;
				kd.type = dd_DataPool.KnapsackData.TYPE.WEAPON;
				kd.sdItem = null;
				DataKnapsack.root.SetKnapsackDungeon(kd);
				DataDungeon.root._mmManager.addParam(COUNT_TYPE.ETERNAL_WEAPON, 1);

				dd_DataCommon.root._dialogType = DialogGimmickItemGet._TYPE_WEAPON;
				dd_DataCommon.root._weaponData = weapon;
			} else if (obj.item_id.StartsWith("it")) {
				staticdata.item sdItem = dd_DataPool.root.GetSDItemData(id);
				dd_DataPool.KnapsackData kd = new dd_DataPool.KnapsackData();
				kd.num = obj.item_num;
				kd.weapon = null;
				kd.type = dd_DataPool.KnapsackData.TYPE.ITEM;
				kd.sdItem = sdItem;
				DataKnapsack.root.SetKnapsackDungeon(kd);
				// Item 3 is gold.
				if (sdItem.ID == 3 && DataDungeon.root._saveStartData._floor != -1) {
					DataDungeon.root._dungeonScore.AddGoldScore(obj.item_num);
				}

				dd_DataPool.ItemData itemData = new dd_DataPool.ItemData();
				itemData.sd = sdItem;
				itemData.num = obj.item_num;
				dd_DataCommon.root._dialogType = DialogGimmickItemGet._TYPE_ITEM;
				dd_DataCommon.root._itemData = itemData;
			} else {
				DataKnapsack.root.SetKnapsackChara(id.ToString());
				dd_DataCommon.root._dialogType = -1;
				Finish(_RESULT.GET_ITEM);
				return;
			}

			// The item dialog uses the object's own text when it has one, else the chest's text.
			staticdata.dungeonObjectText text = dd_DataPool.root.GetSDDungeonObjectTextData(obj.text);
			if (text != null) {
				dd_DataCommon.root._sdDungeonObjectTextData = text;
			}
			RootController.root.dialogController.SetDialog(DIALOG_ID.GIMMICK_GET_ITEM_DIALOG, delegate(GameObject go, string button) {
				RootController.root.dialogController.ReleaseDialog(go);
				Finish(_RESULT.GET_ITEM);
			});
		}

		/// <summary>
		/// Shows the object's result text (map_obj.text), if it has one, before calling back; the dialog names a bad
		/// status from DataDungeon._mapObj.
		/// </summary>
		private void ShowResult(_RESULT result)
		{
			staticdata.dungeonObjectText text = dd_DataPool.root.GetSDDungeonObjectTextData(_mapObj.text);
			if (text == null) {
				Finish(result);
				return;
			}
			dd_DataCommon.root._sdDungeonObjectTextData = text;
			DataDungeon.root._mapObj = _mapObj;
			RootController.root.dialogController.SetDialog(DIALOG_ID.GIMMICK_S_DIALOG, delegate(GameObject go, string button) {
				RootController.root.dialogController.ReleaseDialog(go);
				Finish(result);
			});
		}

		private void Finish(_RESULT result)
		{
			if (_cbAltar != null) {
				UseAltarFuncCallback cb = _cbAltar;
				_cbAltar = null;
				if (result == _RESULT.ENCOUNT_MONSTER) {
					cb(AltarEvent.ENCOUNT_MONSTER);
				} else if (result == _RESULT.CLOSE) {
					cb(AltarEvent.CLOSE);
				} else {
					cb(AltarEvent.USED);
				}
			} else if (_cbSpring != null) {
				UseMagicalSpringCallback cb = _cbSpring;
				_cbSpring = null;
				cb(result == _RESULT.CLOSE ? MagicalSpringEvent.CLOSE : MagicalSpringEvent.USED);
			} else if (_cbTresure != null) {
				TresureBoxCallback cb = _cbTresure;
				_cbTresure = null;
				if (result == _RESULT.ENCOUNT_MONSTER) {
					cb(TresureBoxEvent.ENCOUNT_MONSTER);
				} else if (result == _RESULT.CLOSE) {
					cb(TresureBoxEvent.CLOSE);
				} else {
					cb(TresureBoxEvent.GET_ITEM);
				}
			}
		}
	}
}

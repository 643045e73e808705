/*
 * Tracks the items and weapons carried on a dungeon run through one shared static instance.
 * Preparation checks each requested entry against stock in dd_DataPool. What is available goes
 * into the knapsack, and the rest goes into shortage and fill-up lists, along with a running
 * crystal total. SetDungeonStart clears the get/delete logs and captures party equipment, and
 * later gets and removals update both the knapsack and those logs. State is copied out with
 * SetSaveProgressData and restored with SetLoadProgressData; for dungeons of type 8001 the
 * knapsack also round-trips through a comma-separated local string.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DataKnapsack
{
	//最初に作って、それを元にケアするんだぜ、共通
	//後で足したりすることもあるだろうから、
	//個ポケとかの時も使えるようにしたいね、多分いらんではあるが

	//所持しているアイテム最初に作って、それをもとにチェックするんだぜ
	private List<EVVELIA.dd_DataPool.KnapsackData> _knapsackList = null;

	//初期化時にクエストの消費分と、stockを比較してたりなかったら入るんだよ
	private List<EVVELIA.dd_DataPool.KnapsackData> _shortageList = null;
	/// <summary>
	/// Refillable part of the shortage: only items with nonzero real_money are added here, and
	/// weapons never are.
	/// </summary>
	private List<EVVELIA.dd_DataPool.KnapsackData> _fillUpList = null;
	/// <summary>
	/// One array per deck slot holding two equipment IDs as strings, with an empty string for no
	/// equipment; null until SetDungeonStart or SetLoadProgressData runs.
	/// </summary>
	private string[][] _partyEquipList = null;
	/// <summary>
	/// Filled by BackUpKnapsackList and set back to null by ResetKnapsackList.
	/// </summary>
	private List<EVVELIA.dd_DataPool.KnapsackData> _backupknapsacklist = null;

	//ダンジョン時に使うよ
	private List<int> _weaponGetList = null;
	private List<int> _weaponDeleteList = null;
	/// <summary>
	/// Flat pairs of an "it"-prefixed item ID followed by the quantity as text, e.g. "it7","2";
	/// _itemDeleteList uses the same layout.
	/// </summary>
	private List<string> _itemGetList = null;
	private List<string> _itemDeleteList = null;
	/// <summary>
	/// Unlike the other logs, this one survives SetDungeonStart and is cleared only by
	/// ClearDataKnapsack or a progress load.
	/// </summary>
	private List<string> _charaGetList = null;

	public DataKnapsack()
	{
		_knapsackList = new List<EVVELIA.dd_DataPool.KnapsackData>();
		_shortageList = new List<EVVELIA.dd_DataPool.KnapsackData>();
		_fillUpList = new List<EVVELIA.dd_DataPool.KnapsackData>();
		_weaponGetList = new List<int>();
		_weaponDeleteList = new List<int>();
		_itemGetList = new List<string>();
		_itemDeleteList = new List<string>();
		_charaGetList = new List<string>();
	}

	/// <summary>
	//シングルトン
	/// </summary>
	public static readonly DataKnapsack root = new DataKnapsack();

	/// <summary>
	/// 登録したアイテムをクリアする
	/// </summary>
	public void ClearDataKnapsack()
	{
		// The shortage and fill-up lists and the crystal total are not reset here;
		// LoadKnapsackLocal resets them.
		this._knapsackList.Clear();
		this._weaponGetList.Clear();
		this._weaponDeleteList.Clear();
		this._itemGetList.Clear();
		this._itemDeleteList.Clear();
		this._charaGetList.Clear();
	}

	public int[] GetWeaponGetList()
	{
		return this._weaponGetList.ToArray();
	}

	public int[] GetWeaponDeleteList()
	{
		return this._weaponDeleteList.ToArray();
	}

	public string[] GetItemGetList()
	{
		return this._itemGetList.ToArray();
	}

	public string[] GetItemCharaGetList()
	{
		// Each character is appended as the pair "ch"+ID and "1", keeping the ID/count layout, so
		// item log {"it7","2"} plus character "42" gives {"it7","2","ch42","1"}.
		List<string> strlist = new List<string>(this.GetItemGetList());
		foreach (string str in this.GetKnapsackChara())
		{
			strlist.Add("ch" + str);
			strlist.Add("1");
		}
		return strlist.ToArray();
	}

	public string[] GetItemDeleteList()
	{
		return this._itemDeleteList.ToArray();
	}

	/// <summary>
	/// Sums quantities, not entries: entries with num 3 and 4 give 7, while the parameterless
	/// overload counts entries.
	/// </summary>
	public static int GetKnapsackNum(List<EVVELIA.dd_DataPool.KnapsackData> knapsackList)
	{
		int num = 0;
		for (int i = 0; i < knapsackList.Count; i++)
		{
			num += knapsackList[i].num;
		}
		return num;
	}

	public List<EVVELIA.dd_DataPool.KnapsackData> GetKnapsackList()
	{
		// Returns the live list, so a caller's changes alter the knapsack itself.
		return this._knapsackList;
	}

	public void BackUpKnapsackList()
	{
		// A new list of the same entry references, kept so ResetKnapsackList can restore this
		// entry set.
		this._backupknapsacklist = new List<EVVELIA.dd_DataPool.KnapsackData>();
		for (int i = this._knapsackList.Count, j = 0; j < i; j++)
		{
			this._backupknapsacklist.Add(this._knapsackList[j]);
		}
	}

	public void ResetKnapsackList()
	{
		// Must follow BackUpKnapsackList; each backup can be restored once, and without one the
		// knapsack becomes null.
		this._knapsackList = this._backupknapsacklist;
		this._backupknapsacklist = null;
	}

	public List<EVVELIA.dd_DataPool.KnapsackData> GetKnapsackListIgnoreCoin()
	{
		List<EVVELIA.dd_DataPool.KnapsackData> list = new List<EVVELIA.dd_DataPool.KnapsackData>();
		foreach (EVVELIA.dd_DataPool.KnapsackData knapsackData in this._knapsackList)
		{
			// ITEM entries with ID 3 are skipped; all other entries, weapons included, are
			// returned.
			if (knapsackData.type == EVVELIA.dd_DataPool.KnapsackData.TYPE.ITEM && knapsackData.sdItem.ID == 3) {
				continue;
			}
			list.Add(knapsackData);
		}
		return list;
	}

	public bool CheckItemOver()
	{
		// A sum equal to storage_num_max is not over; only a larger sum returns true.
		if (GetKnapsackNum (this.GetKnapsackListIgnoreCoin ()) <= DATAPOOL.root.pc.storage_num_max) {
			return false;
		}
		return true;
	}

	public void SetKnapsack(EVVELIA.dd_DataPool.KnapsackData item)
	{
		// Weapons are appended without merging, so each one stays its own entry.
		if (item.type == EVVELIA.dd_DataPool.KnapsackData.TYPE.WEAPON)
		{
			this._knapsackList.Add(item);
		}
		else
		{
			for (int j = 0; j < this._knapsackList.Count; j++)
			{
				// Items merge into the first ITEM entry with the same ID; that stored entry is
				// changed in place and the passed item is dropped.
				if (this._knapsackList[j].type == EVVELIA.dd_DataPool.KnapsackData.TYPE.ITEM && this._knapsackList[j].sdItem.ID == item.sdItem.ID) {
					this._knapsackList[j].num += item.num;
					return;
				}
			}
			// With no match the passed object itself is stored, so later merges change it.
			this._knapsackList.Add(item);
		}
	}

	public List<EVVELIA.dd_DataPool.KnapsackData> GetShortageList()
	{
		return this._shortageList;
	}

	public void SetShortage(EVVELIA.dd_DataPool.KnapsackData item)
	{
		if (item.type == EVVELIA.dd_DataPool.KnapsackData.TYPE.WEAPON)
		{
			this._shortageList.Add(item);
		}
		else
		{
			for (int j = 0; j < this._shortageList.Count; j++)
			{
				if (this._shortageList[j].type == EVVELIA.dd_DataPool.KnapsackData.TYPE.ITEM && this._shortageList[j].sdItem.ID == item.sdItem.ID)
				{
					this._shortageList[j].num += item.num;
					return;
				}
			}
			this._shortageList.Add(item);
		}
	}

	public List<EVVELIA.dd_DataPool.KnapsackData> GetFillUpList()
	{
		return this._fillUpList;
	}

	/// <summary>
	/// Running sum of real_money times quantity over fill-up additions; reset only in
	/// LoadKnapsackLocal.
	/// </summary>
	private int _numFillUpCrystals = 0;

	public void SetFillUp(EVVELIA.dd_DataPool.KnapsackData item)
	{
		if (item.type == EVVELIA.dd_DataPool.KnapsackData.TYPE.WEAPON)
		{
			return;
		}
		for (int j = 0; j < this._fillUpList.Count; j++)
		{
			if (this._fillUpList[j].type == EVVELIA.dd_DataPool.KnapsackData.TYPE.ITEM && this._fillUpList[j].sdItem.ID == item.sdItem.ID) {
				this._fillUpList[j].num += item.num;
				// For example, real_money 2 and num 3 adds 6 to the total.
				this._numFillUpCrystals += item.sdItem.real_money * item.num;
				return;
			}
		}
		// A new entry is kept only when real_money is nonzero, so a free item adds neither an
		// entry nor crystals.
		if (item.sdItem.real_money == 0)
		{
			return;
		}
		this._fillUpList.Add(item);
		this._numFillUpCrystals += item.sdItem.real_money * item.num;
	}

	public int GetFillUpCrystalsNum()
	{
		return this._numFillUpCrystals;
	}

	public bool SetKnapsackPreparation(EVVELIA.dd_DataPool.KnapsackData item)
	{
		bool result = true;
		// Separate copy, so a shortfall can be stored without sharing the caller's object.
		EVVELIA.dd_DataPool.KnapsackData knapsackData = new EVVELIA.dd_DataPool.KnapsackData();
		knapsackData.num = item.num;
		knapsackData.sdItem = item.sdItem;
		knapsackData.type = item.type;
		knapsackData.weapon = item.weapon;
		if (item.type == EVVELIA.dd_DataPool.KnapsackData.TYPE.ITEM)
		{
			int itemNum = EVVELIA.dd_DataPool.root.GetItemNum(item.sdItem.ID);
			// Requesting 5 with 3 in stock gives itemNum 3 and num 2.
			int num = item.num - itemNum;
			if (itemNum == 0)
			{
				result = false;
				this.SetShortage(knapsackData);
				this.SetFillUp(knapsackData);
			}
			else if (itemNum < item.num)
			{
				result = false;
				// Partial stock: the caller's item is cut to the 3 available and stored, while the
				// copy carries the missing 2 to shortage and fill-up.
				item.num = itemNum;
				this.SetKnapsack(item);
				knapsackData.num = num;
				this.SetShortage(knapsackData);
				this.SetFillUp(knapsackData);
			}
			else
			{
				this.SetKnapsack(item);
			}
		}
		else if (item.type == EVVELIA.dd_DataPool.KnapsackData.TYPE.WEAPON)
		{
			// A weapon is available only if its id is found in dd_DataPool; otherwise it is
			// recorded as short, and SetFillUp then ignores it.
			weapon_t weaponData = EVVELIA.dd_DataPool.root.GetWeaponData(item.weapon.id);
			if (weaponData == null)
			{
				result = false;
				this.SetShortage(knapsackData);
				this.SetFillUp(knapsackData);
			}
			else
			{
				this.SetKnapsack(item);
			}
		}
		// False whenever any part was short; entries of any other type are neither stored nor
		// reported and still give true.
		return result;
	}

	public void SetKnapsackDungeon(EVVELIA.dd_DataPool.KnapsackData item)
	{
		if (item.type == EVVELIA.dd_DataPool.KnapsackData.TYPE.ITEM)
		{
			this._itemGetList.Add("it" + item.sdItem.ID.ToString());
			this._itemGetList.Add(item.num.ToString());
		}
		else if (item.type == EVVELIA.dd_DataPool.KnapsackData.TYPE.WEAPON)
		{
			this._weaponGetList.Add(item.weapon.id);
		}
		this.SetKnapsack(item);
	}

	public void SetKnapsackChara(string charaId)
	{
		this._charaGetList.Add(charaId);
	}

	public string[] GetKnapsackChara()
	{
		return this._charaGetList.ToArray();
	}

	public void RemoveKnapsackDungeon(EVVELIA.dd_DataPool.KnapsackData item)
	{
		if (item.type == EVVELIA.dd_DataPool.KnapsackData.TYPE.ITEM)
		{
			this._itemDeleteList.Add("it" + item.sdItem.ID.ToString());
			this._itemDeleteList.Add(item.num.ToString());
		}
		else if (item.type == EVVELIA.dd_DataPool.KnapsackData.TYPE.WEAPON)
		{
			this._weaponDeleteList.Add(item.weapon.id);
		}
		// The full requested amount is logged before RemoveKnapsack applies it.
		this.RemoveKnapsack(item);
	}

	public void RemoveKnapsack(EVVELIA.dd_DataPool.KnapsackData item)
	{
		int num = -1;
		for (int i = 0; i < this._knapsackList.Count; i++)
		{
			if (item.type == EVVELIA.dd_DataPool.KnapsackData.TYPE.ITEM && this._knapsackList [i].type == EVVELIA.dd_DataPool.KnapsackData.TYPE.ITEM) {
				if (this._knapsackList[i].sdItem.ID == item.sdItem.ID)
				{
					// The entry is removed only at exactly zero; a negative result is logged and
					// the entry stays in the list.
					this._knapsackList[i].num -= item.num;
					if (this._knapsackList[i].num == 0)
					{
						num = i;
					}
					else if (this._knapsackList[i].num < 0)
					{
						UnityEngine.Debug.LogError("Item remove over ID = " + this._knapsackList[i].sdItem.ID.ToString() + " num = " + this._knapsackList[i].num.ToString());
					}
					break;
				}
			}
			else if (item.type == EVVELIA.dd_DataPool.KnapsackData.TYPE.WEAPON && this._knapsackList[i].type == EVVELIA.dd_DataPool.KnapsackData.TYPE.WEAPON && this._knapsackList[i].weapon.id == item.weapon.id)
			{
				// A weapon with the same id is removed whole, whatever its num.
				num = i;
				break;
			}
		}
		if (num != -1)
		{
			this._knapsackList.RemoveAt(num);
		}
	}

	//ここからチェック関係の処理だよ

	/// <summary>
	/// きゅうじょ
	/// </summary>
	public void SaveKnapsackLocal()
	{
		// Only dungeons of type 8001 are saved; otherwise the stored string is left as it was.
		if (DataDungeon.root._saveStartData._SelectedDungeon._sdDungeon.type != 8001) {
			return;
		}
		Debug.Log ("SaveKnapsackLocal");
		List<string> saveList = new List<string> ();
		foreach (EVVELIA.dd_DataPool.KnapsackData kd in _knapsackList) {
			string idStr = string.Empty;
			if (kd.type == EVVELIA.dd_DataPool.KnapsackData.TYPE.ITEM) {
				idStr = "it" + kd.sdItem.ID;
			} else if (kd.type == EVVELIA.dd_DataPool.KnapsackData.TYPE.WEAPON) {
				idStr = "ws" + kd.weapon.id;
			}
			saveList.Add (idStr);
			saveList.Add (kd.num.ToString ());
		}
		string saveStr = string.Empty;
		for (int i = 0; i < saveList.Count; i++) {
			// Commas go between elements but not after the last, so item 7 x2 and weapon 15 x1
			// give "it7,2,ws15,1".
			string spStr = saveList.Count - 1 == i ? string.Empty : ",";
			saveStr += saveList [i] + spStr;
		}
		EVVELIA.LocalStore.KnapsackData = saveStr;
	}

	public bool LoadKnapsackLocal()
	{
		// Other dungeon types report success and leave every list untouched.
		if (DataDungeon.root._saveStartData._SelectedDungeon._sdDungeon.type != 8001) {
			return true;
		}
		Debug.Log ("LoadKnapsackLocal");
		bool isClearData = true;
		// データをクリア
		this._knapsackList.Clear();
		this._shortageList.Clear();
		this._fillUpList.Clear();
		// The crystal total restarts because the preparation calls below rebuild the fill-up list.
		this._numFillUpCrystals = 0;

		// 獲得データを取得
		string loadStr = EVVELIA.LocalStore.KnapsackData;
		// An empty string splits into one element, so max is 0 and true comes back with an empty
		// knapsack; an odd trailing element is ignored.
		string[] resultStrAry = loadStr.Split(new char[] {','});
		for (int i = 0, max = resultStrAry.Length / 2; i < max; i++) {
			string resultStr = resultStrAry [i * 2];
			int numInt = int.Parse (resultStrAry [i * 2 + 1]);
			// Substring(2) strips the two-letter prefix, and int.Parse throws on malformed text.
			int idInt = int.Parse (resultStr.Substring (2));
			bool enableKnapsackSet = true;
			Debug.Log ("LoadKnapsackLocal( " + resultStr + " num:" + numInt + " id:" + idInt);

			// 武器
			if (resultStr.IndexOf("ws") >= 0)
			{
				weapon_t wp = EVVELIA.dd_DataPool.root.GetWeaponData(idInt);
				if (wp == null)
				{
					// Unknown weapons get a placeholder with weapon_id -1; SetKnapsackPreparation
					// still finds no data for that id and files it under shortage.
					wp = new weapon_t ();
					wp.id = idInt;
					wp.weapon_id = -1;
					wp.fav = 0;
					wp.broken = 0;
				}
				EVVELIA.dd_DataPool.KnapsackData item = new EVVELIA.dd_DataPool.KnapsackData();
				item.num = numInt;
				item.sdItem = null;
				item.type = EVVELIA.dd_DataPool.KnapsackData.TYPE.WEAPON;
				item.weapon = wp;

				enableKnapsackSet = SetKnapsackPreparation(item);
			}
			// アイテム
			if (resultStr.IndexOf("it") >= 0)
			{
				EVVELIA.dd_DataPool.KnapsackData item = new EVVELIA.dd_DataPool.KnapsackData();
				item.num = numInt;
				item.sdItem = EVVELIA.dd_DataPool.root.GetSDItemData (idInt);
				item.type = EVVELIA.dd_DataPool.KnapsackData.TYPE.ITEM;
				item.weapon = null;

				enableKnapsackSet = SetKnapsackPreparation(item);
			}

			// クリアされたデータがあるか（ここに表示されている物自体はクリアデータではない）
			if (isClearData && !enableKnapsackSet) {
				// Once any entry comes back short, the result stays false for the rest of the
				// loop.
				isClearData = false;
			}
		}
		return isClearData;
	}

	/// <summary>
	/// ここからしたダンジョン内で倉庫の保存に使用する処理だよ
	/// </summary>
	/// <param name="deckId">Dec identifier.</param>
	public void SetDungeonStart(int deckId)
	{
		// Knapsack contents and the character log are kept; only the four get/delete logs restart.
		this._weaponGetList.Clear();
		this._weaponDeleteList.Clear();
		this._itemGetList.Clear();
		this._itemDeleteList.Clear();

		this.SetDeckEquipIDStartDungeon(deckId);
	}

	private void SetDeckEquipIDStartDungeon(int deckId)
	{
		deck_t deck_t = DATAPOOL.root.deck[deckId];
		int equipnum = 2;
		this._partyEquipList = new string[deck_t.deck.Length][];
		for (int i = 0; i < deck_t.deck.Length; i++)
		{
			this._partyEquipList[i] = new string[equipnum];
			// The friend slot gets empty strings whatever that character wears.
			if (deck_t.friend != i)
			{
				chara_t charaData = (EVVELIA.dd_DataPool.root.GetCharaData(deck_t.deck[i]));
				for (int j = 0; j < equipnum; j++)
				{
					// Missing character data, a missing or short equip array, or an equip value of
					// -1 all give an empty string, so equip {12, -1} yields {"12", ""}.
					if (charaData == null || charaData.equip == null || j >= charaData.equip.Length) {
						//クリアリスタートとかだと、装備はあるし、アイテムはない
						//そのため、、requestEquip送っても、settupに吸われてしまう
						// 装備登録したけど、
						this._partyEquipList [i] [j] = string.Empty;
					}else if (charaData.equip [j] == -1) {
						//クリアリスタートとかだと、装備はあるし、アイテムはない
						//そのため、、requestEquip送っても、settupに吸われてしまう
						// 装備登録したけど、
						this._partyEquipList [i] [j] = string.Empty;
					}
					else
					{
						this._partyEquipList[i][j] = charaData.equip[j].ToString();
					}
				}
			}
			else
			{
				for (int k = 0; k < equipnum; k++)
				{
					this._partyEquipList[i][k] = string.Empty;
				}
			}
		}
	}

	public string[][] GetEquipList()
	{
		return this._partyEquipList;
	}

	/// <summary>
	/// アイテム数取得
	/// </summary>
	/// <returns></returns>
	public int GetKnapsackNum()
	{
		// Counts entries, not quantities, and treats a null list as 0.
		if (this._knapsackList == null) {
			return 0;
		}
		return this._knapsackList.Count;
	}

	/// <summary>
	/// コイン以外のアイテム数取得
	/// </summary>
	/// <returns></returns>
	public int GetKnapsackItemNum()
	{
		int num = 0;
		foreach (EVVELIA.dd_DataPool.KnapsackData knapsackData in this._knapsackList)
		{
			// Same ID 3 exclusion as GetKnapsackListIgnoreCoin, but it sums quantities.
			if (knapsackData.type == EVVELIA.dd_DataPool.KnapsackData.TYPE.ITEM && knapsackData.sdItem.ID == 3) {
				continue;
			}
			num += knapsackData.num;
		}
		return num;
	}

	/// <summary>
	/// お金の数
	/// </summary>
	/// <returns></returns>
	public int GetMoney()
	{
		int num = 0;
		foreach (EVVELIA.dd_DataPool.KnapsackData knapsackData in this._knapsackList)
		{
			// Quantity of the first ITEM entry with ID 3, or 0 when there is none.
			if (knapsackData.type == EVVELIA.dd_DataPool.KnapsackData.TYPE.ITEM && knapsackData.sdItem.ID == 3) {
				num = knapsackData.num;
				break;
			}
		}
		return num;
	}

	/// <summary>
	/// スコア体によりスコア加算
	/// </summary>
	/// <returns></returns>
	public int GetScoreItemScoreSum()
	{
		int num = 0;
		foreach (EVVELIA.dd_DataPool.KnapsackData knapsackData in this._knapsackList)
		{
			// convert_score is added once per matching entry, not multiplied by num.
			if (knapsackData.type == EVVELIA.dd_DataPool.KnapsackData.TYPE.ITEM && knapsackData.sdItem.convert_item_flg == 1) {
				num += knapsackData.sdItem.convert_score;
			}
		}
		return num;
	}

	public void SetSaveProgressData(DataProgressDungeonData saveData)
	{
		// The lists become new arrays holding the same entry objects, while the equipment array is
		// handed over as is.
		saveData._knapsackList = this._knapsackList.ToArray();
		saveData._partyEquipList = this._partyEquipList;
		saveData._itemGetList = this._itemGetList.ToArray();
		saveData._itemDeleteList = this._itemDeleteList.ToArray();
		saveData._weaponGetList = this._weaponGetList.ToArray();
		saveData._weaponDeleteList = this._weaponDeleteList.ToArray();
		saveData._charaGetList = this._charaGetList.ToArray();
	}

	/// <summary>
	/// これ呼ばれるたびに一回ごとに作るかも、データを消費しないのに、子の倉庫の元になる所
	/// これで作ったデータをバックアップとって多分大丈夫なはず
	/// </summary>
	/// <param name="saveData">Save data.</param>
	public void SetLoadProgressData(DataProgressDungeonData saveData)
	{
		// Each list is rebuilt from the save's arrays, and a null array leaves that list empty;
		// shortage and fill-up state is not touched.
		this._knapsackList.Clear();
		if (saveData._knapsackList != null) {
			foreach (EVVELIA.dd_DataPool.KnapsackData knapsackData in saveData._knapsackList) {
				this._knapsackList.Add (knapsackData);
			}
		}
		//装備は何の加工もしないんだよ
		this._partyEquipList = saveData._partyEquipList;
		this._itemGetList.Clear();
		if (saveData._itemGetList != null) {
			foreach (string itemGet in saveData._itemGetList) {
				this._itemGetList.Add (itemGet);
			}
		}
		this._itemDeleteList.Clear();
		if (saveData._itemDeleteList != null) {
			foreach (string itemDelete in saveData._itemDeleteList) {
				this._itemDeleteList.Add (itemDelete);
			}
		}
		this._weaponGetList.Clear();
		if (saveData._weaponGetList != null) {
			foreach (int weaponGet in saveData._weaponGetList) {
				this._weaponGetList.Add (weaponGet);
			}
		}
		this._weaponDeleteList.Clear();
		if (saveData._weaponDeleteList != null) {
			foreach (int weaponDelete in saveData._weaponDeleteList) {
				this._weaponDeleteList.Add (weaponDelete);
			}
		}
		this._charaGetList.Clear();
		if (saveData._charaGetList != null) {
			foreach (string charaId in saveData._charaGetList) {
				this._charaGetList.Add (charaId);
			}
		}
	}

}

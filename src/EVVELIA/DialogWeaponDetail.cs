/*
 * Builds a detail dialog for one of four cases read from dd_DataCommon.root._dialogType: an owned
 * weapon, a weapon from the book, an item, or a material whose drop dungeons are listed.
 * CreateScreen stores its arguments and switches the item case to the material case when
 * GetDungeonList finds any dungeon for the item. For materials it first fetches the quest list
 * over the network if none is cached. OnGetQuestList then fills the panels and only afterwards
 * calls base.CreateScreen with the saved arguments. Material rows are named "FLOOR_<index>" so
 * ButtonClicked can map a click back to _dungeonlist and jump to quest selection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// ウエポン詳細ダイアログ
namespace EVVELIA {
public class DialogWeaponDetail : DialogBase {

	/// <summary>
	/// Compared with dd_DataCommon.root._dialogType; CreateScreen also sets _TYPE_MATERIAL itself
	/// when an item has at least one drop dungeon.
	/// </summary>
	public const int _TYPE_WEAPON_HAVE = 0;
	public const int _TYPE_WEAPON_BOOK = 1;
	public const int _TYPE_ITEM		= 2;
	public const int _TYPE_MATERIAL	= 3;

	// ダンジョンデータ
	public class DungeonData {
		/// <summary>
		/// Copies the master dungeon_type, or is 3 for entries built from sd_item2endless;
		/// ButtonClicked stores it minus one as _recoverDungeonType.
		/// </summary>
		public int dungeontype;
		public staticdata.dungeon dungeon;
		/// <summary>
		/// Floor for type-3 entries: it replaces $num$ in the stage name and is compared with the
		/// portal value. It is 0 for ordinary dungeons.
		/// </summary>
		public int num;
	}

	// ウエポンプレハブ
	public GameObject _prefabweapon;

	// ウエポンパネル
	public GameObject _panelweapon;

	// お気に入りボタンオブジェクト
	public GameObject _gofavorite;

	// お気に入りマーク
	public UISprite _spritefavorite;

	// ウエポンパラメータオブジェクト
	public GameObject _goparams;

	// ウエポンパラメータ４種類
	public dd_Number[] _numparams;

	// アイコン位置
	public GameObject _goweaponicon;

	// ウエポン名
	public UILabel _labelweaponname;

	// 詳細説明
	public UILabel _labelweapondetail;

	// 素材パネル
	public GameObject _panelmaterial;

	// 素材リストパネル
	public GameObject _panelmateriallist;

	// スクロールビュー
	public UIScrollView _scrollview;

	// 素材リストスクロールバー
	public UISlider _sliderbar;

	// 素材アイコン位置
	public GameObject _gomaterialicon;

	// 素材名
	public UILabel _labelmaterialname;

	// 素材詳細説明
	public UILabel _labelmaterialdetail;

	// ウエポンパラメータデータ
	weapon_t _weaponparam;

	// ウエポンマスタデータ
	staticdata.weapon _weapondata;

	// アイコン
	dd_WeaponIcon _iconweapon;

	// 素材データ
	staticdata.item _itemdata;

	// 素材リスト
	staticdata.dungeon[] _floorlist;

	// 素材リスト２
	DungeonData[] _dungeonlist;

	// ウエポンデータ取得タイプ.
	int _type;

	// ステージプレハブ
	public GameObject _stageprefabs;

	// ダイアログ作成時の保存変数
	int _dialogid = 0;
	/// <summary>
	/// Kept so OnGetQuestList, which may run later as a network callback, can pass the same values
	/// to base.CreateScreen.
	/// </summary>
	DialogAction _dialoglistener = null;
	object _dialogoption = null;
	
	///////////////////////////////////////////////////////////////////////////////
	// ダイアログ作成
	public override void CreateScreen(int id, DialogAction listener, object option)
	{
		_dialogid = id;
		_dialoglistener = listener;
		_dialogoption = option;
		
		// _type may be rewritten below, so the dialog keeps its own copy instead of rereading the
		// shared value.
		_type = dd_DataCommon.root._dialogType;
		// An item with at least one drop dungeon is shown as a material. GetDungeonList returns
		// null rather than an empty array when nothing matches, and null keeps the plain item
		// layout.
		if(_type == _TYPE_ITEM){
			_dungeonlist = GetDungeonList();
			if(_dungeonlist != null){
				_type = _TYPE_MATERIAL;
			}
		}
		if(_type == _TYPE_MATERIAL){
			// Material rows need quest availability, so with no cached list the dialog waits for
			// GetQuestList and continues in OnGetQuestList. The return skips the direct call
			// below.
			if(DATAPOOL.root.quest_available == null){
				RootController.root.networkController.GetQuestList(OnGetQuestList);
				return;
			}
		}
		
		// Every other case, and materials with a cached list, continues at once with the success
		// code passed by hand.
		OnGetQuestList("rc_normal");
	}
	
	///////////////////////////////////////////////////////////////////////////////
	// ダンジョンリスト取得コールバック
	void OnGetQuestList(string result)
	{
		// On any result other than "rc_normal" it logs and returns before base.CreateScreen, so
		// none of the panels below are filled.
		if(result != "rc_normal"){
			Debug.Log("OnGetQuestList error = " + result);
			return;
		}

		switch(_type){
		case _TYPE_WEAPON_HAVE:
			_panelmaterial.SetActive(false);
			_panelmateriallist.SetActive(false);
			// Owned weapons carry per-instance data used by the favorite toggle; the master record
			// is looked up by its weapon_id.
			_weaponparam = dd_DataCommon.root._weaponData;
			_weapondata = dd_DataPool.root.GetSDWeaponData(_weaponparam.weapon_id);
			SetWeaponData();
			UpdateFavoriteButton();
			break;

		case _TYPE_WEAPON_BOOK:
			_panelmaterial.SetActive(false);
			_panelmateriallist.SetActive(false);
			_gofavorite.SetActive(false);
			// Book entries have only master data, so the favorite button is hidden and
			// _weaponparam is not set here.
			_weapondata = dd_DataCommon.root._sdWeaponData;
			SetWeaponData();
			break;

		case _TYPE_ITEM:
			_panelmaterial.SetActive(false);
			_panelmateriallist.SetActive(false);
			_gofavorite.SetActive(false);
			_goparams.SetActive(false);
			// With the parameter block hidden, the icon is moved to x = 0 while its y and z are
			// kept.
			Vector3 weaponicons = _goweaponicon.transform.localPosition;
			_goweaponicon.transform.localPosition = new Vector3(0,weaponicons.y,weaponicons.z);
			_itemdata = dd_DataCommon.root._sdItemData;
			SetItemData();
			break;

		case _TYPE_MATERIAL:
			// The weapon panel is hidden; the material panel, with its own icon anchor and labels,
			// shows the item.
			_panelweapon.SetActive(false);
			_itemdata = dd_DataCommon.root._sdItemData;
			SetMaterialData();
			break;
		}

		base.CreateScreen(_dialogid, _dialoglistener, _dialogoption);
	}
	
	///////////////////////////////////////////////////////////////////////////////
	// ダンジョンリスト取得
	DungeonData[] GetDungeonList()
	{
		// Dungeon master rows refer to items by the ID prefixed with "it", so the same form is
		// built for the comparison.
		string itemid = "it" + dd_DataCommon.root._sdItemData.ID;
		int dungeonsize = DATAPOOL.root.sd_dungeon.Length;
		List<DungeonData> dungeonlist = new List<DungeonData>();
		for(int i = 0; i < dungeonsize; i++){
			// Type-3 rows from sd_dungeon are skipped; type-3 entries come only from the
			// sd_item2endless table below.
			if(DATAPOOL.root.sd_dungeon[i].dungeon_type == 3){
				continue;
			}
			if(DATAPOOL.root.sd_dungeon[i].item_id == itemid){
				DungeonData d = new DungeonData();
				d.dungeontype = DATAPOOL.root.sd_dungeon[i].dungeon_type;
				d.dungeon = DATAPOOL.root.sd_dungeon[i];
				d.num = 0;
				dungeonlist.Add(d);
			}
		}

		// 無限回廊データ取得
		if(DATAPOOL.root.pc.progress >= 1 && DATAPOOL.root.sd_item2endless != null){
			// Runs only when pc.progress is at least 1 and the table exists. The first row that
			// matches the item and has non-empty dungeon_id and floor arrays adds one entry per
			// dungeon_id; the break stops after that row.
			for(int i = 0; i < DATAPOOL.root.sd_item2endless.Length; i++){
				if(DATAPOOL.root.sd_item2endless[i] == null){
					continue;
				}
				if(DATAPOOL.root.sd_item2endless[i].ID != itemid){
					continue;
				}
				if(DATAPOOL.root.sd_item2endless[i].dungeon_id == null){
					continue;
				}
				if(DATAPOOL.root.sd_item2endless[i].dungeon_id.Length == 0){
					continue;
				}
				if(DATAPOOL.root.sd_item2endless[i].floor == null){
					continue;
				}
				if(DATAPOOL.root.sd_item2endless[i].floor.Length == 0){
					continue;
				}
				// floor is read with the same index j, so it must be at least as long as
				// dungeon_id.
				for(int j = 0; j < DATAPOOL.root.sd_item2endless[i].dungeon_id.Length; j++){
					DungeonData d = new DungeonData();
					d.dungeontype = 3;	// ENDLESS
					d.dungeon = dd_DataPool.root.GetSDDungeonData(DATAPOOL.root.sd_item2endless[i].dungeon_id[j]);
					d.num = DATAPOOL.root.sd_item2endless[i].floor[j];
					dungeonlist.Add(d);
				}
				break;
			}
		}

		// Null signals that the item has no drop source; CreateScreen relies on this to choose
		// between the item and material layouts.
		if(dungeonlist.Count == 0){
			return null;
		}
		return dungeonlist.ToArray();
	}

	///////////////////////////////////////////////////////////////////////////////
	// ボタンイベント
	protected override void ButtonClicked(string buttonname)
	{
		switch(buttonname){
		case "Button_Back":
		case "Button_Close":
			RootController.root.dialogController.ReleaseDialog(gameObject);
			break;

		case "Button_Favorite":
		{
			// Toggles the flag: a current fav of 0 sends 1, and any other value sends 0.
			int fav = 0;
			if(_weaponparam.fav == 0){
				fav = 1;
			}
			// The mark is refreshed only in OnSetWeaponFavorite, from whatever _weaponparam.fav
			// holds when that callback runs.
			RootController.root.networkController.SetWeaponFavorite(_weaponparam.id, fav , OnSetWeaponFavorite);
			break;
		}

		default:
			// Row names are "FLOOR_" plus the index into _dungeonlist, set in SetMaterialData; for
			// example, "FLOOR_2" selects _dungeonlist[2].
			if(buttonname.Contains("FLOOR_")){
				// Input is masked before the screen stack is replaced below.
				RootController.root.screenController.SetScreenMask2nd(true);

				int floornum = int.Parse(buttonname.Substring("FLOOR_".Length));
				DataDungeon.root._selectfloorid = _dungeonlist[floornum].dungeon.ID;
				DataDungeon.root._selectfloornum = _dungeonlist[floornum].num;
				// Stored minus one, so an entry of type 3 becomes 2.
				DataDungeon.root._recoverDungeonType = _dungeonlist[floornum].dungeontype - 1;
				
				// Every screen is popped before the quest select screen is set.
				RootController.root.screenController.PopScreenAll();
				RootController.root.screenController.SetScreen(SCREEN_ID.QUEST_SELECT_SCREEN);
			}
			break;
		}
	}

	///////////////////////////////////////////////////////////////////////////////
	// ウエポンのお気に入り設定完了コールバック
	void OnSetWeaponFavorite(string result)
	{
		// On failure the mark keeps its previous sprite.
		if(result != "rc_normal"){
			Debug.Log("OnSetWeaponFavorite error = " + result);
			return;
		}

		UpdateFavoriteButton();
	}

	///////////////////////////////////////////////////////////////////////////////
	// ウエポンマスタデータをセット
	void SetWeaponData()
	{
		// アイコン
		GameObject goChild = NGUITools.AddChild(_goweaponicon, _prefabweapon);
		// The new icon is put on the anchor's layer so it is drawn with the rest of the dialog.
		NGUITools.SetLayer(goChild, _goweaponicon.layer);
		_iconweapon = goChild.GetComponent<dd_WeaponIcon>();
		_iconweapon.Initialize();
		_iconweapon.SetWeaponData(_weapondata);
		
		// ステータス
		_numparams[0].UpdateNumber(_weapondata.def_hp.ToString(), dd_Number.NumberColor.BASECOLOR, false);
		// Each of the four displays keeps its current colour (BASECOLOR changes nothing) and its
		// digits get depths from 15 upward. The index order is hp, spd, atk, def.
		_numparams[0].UpdateDepth(15);
		_numparams[1].UpdateNumber(_weapondata.def_spd.ToString(), dd_Number.NumberColor.BASECOLOR, false);
		_numparams[1].UpdateDepth(15);
		_numparams[2].UpdateNumber(_weapondata.def_atk.ToString(), dd_Number.NumberColor.BASECOLOR, false);
		_numparams[2].UpdateDepth(15);
		_numparams[3].UpdateNumber(_weapondata.def_def.ToString(), dd_Number.NumberColor.BASECOLOR, false);
		_numparams[3].UpdateDepth(15);

		// ウエポン名と詳細説明
		_labelweaponname.text = _weapondata.name;
		_labelweapondetail.text = _weapondata.text;
	}
	
	///////////////////////////////////////////////////////////////////////////////
	// ウエポンのお気に入りボタン表示更新
	void UpdateFavoriteButton()
	{
		// A fav of 1 shows the cancel sprite; any other value shows the entry sprite.
		_spritefavorite.spriteName = (_weaponparam.fav == 1) ? "button_moji_04_favorite_cancel" : "button_moji_04_favorite_entry";
	}

	///////////////////////////////////////////////////////////////////////////////
	// アイテムマスタデータをセット
	void SetItemData()
	{
		Debug.Log("SetItemData.id: " + _itemdata.ID);

		// アイテムアイコン
		GameObject goChild = NGUITools.AddChild(_goweaponicon, _prefabweapon);
		// Uses the same icon prefab as weapons, filled with item data instead.
		NGUITools.SetLayer(goChild, _goweaponicon.layer);
		_iconweapon = goChild.GetComponent<dd_WeaponIcon>();
		_iconweapon.Initialize();
		_iconweapon.SetItemData(_itemdata);
		
		// アイテム名と詳細説明
		_labelweaponname.text = _itemdata.name;
		_labelweapondetail.text = _itemdata.text;
	}
	
	///////////////////////////////////////////////////////////////////////////////
	// 素材マスタデータをセット
	void SetMaterialData()
	{
		Debug.Log("SetMaterialData.id: " + _itemdata.ID);

		// アイテムアイコン
		GameObject goChild = NGUITools.AddChild(_gomaterialicon, _prefabweapon);
		// The icon goes under the material anchor, since _panelweapon is hidden in this case.
		NGUITools.SetLayer(goChild, _gomaterialicon.layer);
		_iconweapon = goChild.GetComponent<dd_WeaponIcon>();
		_iconweapon.Initialize();
		_iconweapon.SetItemData(_itemdata);
		
		// アイテム名と詳細説明
		_labelmaterialname.text = _itemdata.name;
		_labelmaterialdetail.text = _itemdata.text;

		// 素材ステージリストのアルファ設定
		TweenAlpha.Begin(_panelmateriallist, 0.0f, DialogBase.FRAME_CLOSE);

		// 素材ステージリストのセットアップ
		for(int i = 0; i < _dungeonlist.Length; i++){
			// One row per _dungeonlist entry. The name "FLOOR_<i>" and Initialize(i) tie it to the
			// list index that ButtonClicked reads.
			DungeonDataSet floordata = new DungeonDataSet();
			floordata._sdDungeon = _dungeonlist[i].dungeon;
			// Availability comes from the quest list that CreateScreen made sure was loaded before
			// this runs.
			floordata._available = dd_DataPool.root.GetQuestAvailable(_dungeonlist[i].dungeon.ID);
			floordata._itemid = "it" + dd_DataCommon.root._sdItemData.ID;
			
			GameObject go = NGUITools.AddChild(_panelmateriallist, _stageprefabs);
			NGUITools.SetLayer(go, _panelmateriallist.layer);
			go.name = "FLOOR_" + i.ToString();
			QuestButtonStage btnstage = go.GetComponent<QuestButtonStage>();
			btnstage.Initialize(i);
			btnstage.UpdateStage(floordata);

			// For type 3, $num$ in the stage name is replaced by the floor, so num 25 puts 25
			// there. Floors above the player's portal value are masked as ????? and disabled.
			if(_dungeonlist[i].dungeontype == 3){
				string remainname = _dungeonlist[i].dungeon.stagename;
				remainname = remainname.Replace("$num$", _dungeonlist[i].num.ToString());
				btnstage.UpdateName(remainname);
				Debug.Log("floordata._available.portal:" + floordata._available.portal); 
				if(floordata._available.portal < _dungeonlist[i].num){
					btnstage.UpdateNewActive(false);
					btnstage.UpdateName(	"?????");
					btnstage.UpdateButton(false);
				}
			}
			else{
				// Other dungeons are masked and disabled when their availability status is -2.
				if(floordata._available.status == -2){
					btnstage.UpdateNewActive(false);
					btnstage.UpdateName(	"?????");
					btnstage.UpdateButton(false);
				}
			}
		}

		// The list was set to alpha 0 above; CheckScroll lays it out over the next frames and
		// fades it back in.
		StartCoroutine("CheckScroll");
	}

	///////////////////////////////////////////////////////////////////////////////
	// スクロールリスト位置を調整する
	IEnumerator CheckScroll()
	{
		// Each yield waits one frame, so the grid sees the newly added rows and the scroll view
		// measures the repositioned grid.
		yield return null;
		_panelmateriallist.GetComponent<UIGrid>().Reposition();
		yield return null;
		_scrollview.ResetPosition();
		yield return null;
		
		// When the content fits, the scroll view is disabled so it cannot be dragged.
		if(!_scrollview.canMoveVertically){
			_scrollview.enabled = false;
		}

		// スクロールリストのアルファ設定
		TweenAlpha.Begin(_panelmateriallist, 0.2f, 1.0f);
	}
}
}

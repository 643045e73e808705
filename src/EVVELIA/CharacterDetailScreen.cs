/*
 * Shows one character at a time from a swipeable list, filling name labels, attribute and weapon
 * icons, skill text, level and stats, and equip-slot buttons. CreateScreen builds the character
 * list from DataCharacter, adds one CharacterView child per entry and draws entry 0. Update
 * watches which child the centering helper has centered, reads its index back from the object
 * name, reloads _charaData and _sdChara and redraws. It also frees textures of views that have
 * moved off to the right. _type is set once at creation and decides which buttons show and which
 * refreshes run. Button handlers push the equip screen, open dialogs or send network requests, and
 * their callbacks reload the data and redraw.
 */
using UnityEngine;
using System.Collections.Generic;

namespace EVVELIA
{
	public class CharacterDetailScreen : ScreenBase
	{		
		/// <summary>
		/// Display modes read from DataCharacter.root._detailType. Only NORMAL enables equip and
		/// favorite buttons. FRIEND shows static weapon data read-only. BOOK and LEVEL_1 build
		/// characters from static data through CreateCharacterData.
		/// </summary>
		public const int _TYPE_NORMAL   	= 0;
		public const int _TYPE_FRIEND		= 1;
		public const int _TYPE_BOOK			= 2;
		public const int _TYPE_LEVEL_1		= 3;

		private const string _ANCHOR		= "Anchor";
		private const string _ANCHOR_TOP	= "Anchor_Top";
		private const string _ANCHOR_BOTTTOM= "Anchor_Bottom";
		/// <summary>
		/// Number of equip slots. Slot buttons are named _BUTTON_LABEL plus a two-digit index, such
		/// as "EQUIP_01", and the default branch of ButtonClicked parses that index back.
		/// </summary>
		public const int _WEAPON_NUM   		= 2;
		public const int _WEAPON_NOT_EQUIP	= -1;
		private const string _BUTTON_LABEL  = "EQUIP_";
		/// <summary>
		/// Indexed directly by _sdChara.attribute. Entry 0 is empty, so attribute 0 gives an empty
		/// sprite name, and a value above 7 throws IndexOutOfRangeException.
		/// </summary>
		public static string[] _ATTRIBUTE_ICON_NAME = new string[]
		{
			string.Empty,
			"atr_icon_fire_b",
			"atr_icon_water_b",
			"atr_icon_earth_b",
			"atr_icon_thunder_b",
			"atr_icon_wind_b",
			"atr_icon_light_b",
			"atr_icon_dark_b"
		};
		public static string[] _ATTRIBUTE_ICON_S_NAME = new string[]
		{
			string.Empty,
			"atr_icon_fire_s",
			"atr_icon_water_s",
			"atr_icon_earth_s",
			"atr_icon_thunder_s",
			"atr_icon_wind_s",
			"atr_icon_light_s",
			"atr_icon_dark_s"
		};
		public static string[] _ATTRIBUTE_LABEL_NAME = new string[]
		{
			string.Empty,
			"attribute_moji_fire",
			"attribute_moji_water",
			"attribute_moji_earth",
			"attribute_moji_thunder",
			"attribute_moji_wind",
			"attribute_moji_light",
			"attribute_moji_dark"
		};
		/// <summary>
		/// Indexed by _sdChara.job, valid from 0 to 6. SetViewData appends "_b" to the icon name.
		/// </summary>
		public static string[] _WEAPON_ICON_NAME = new string[]
		{
			string.Empty,
			"icon_weapon_04",
			"icon_weapon_05",
			"icon_weapon_01",
			"icon_weapon_02",
			"icon_weapon_03",
			"icon_weapon_06"
		};
		public static string[] _WEAPON_LABEL_NAME = new string[]
		{
			string.Empty,
			"icon_weapon_label_04",
			"icon_weapon_label_05",
			"icon_weapon_label_01",
			"icon_weapon_label_02",
			"icon_weapon_label_03",
			"icon_weapon_label_06"
		};
		/// <summary>
		/// Indexed by _charaData.type, not by static data, so valid types run from 0 to 8.
		/// </summary>
		public static string[] _CHARA_TYPE_ICON_NAME = new string[]
		{
			"icon_type_standard",	// 標準型
			"icon_type_protector",	// 守護型
			"icon_type_fighterpng",	// 攻撃型
			"icon_type_guardian",	// 守護型
			"icon_type_sorcerer",	// 魔術型
			"icon_type_resister",	// 抵抗型
			"icon_type_speedster",	// 敏速型
			"icon_type_elite",		// 特殊型
			"icon_type_standard",	// 新規追加など
		};

		public static string[] _ATTRIBUTE_NAME = new string[]
		{
			string.Empty,
			"FIRE",
			"WATER",
			"EARTH",
			"THUNDER",
			"WIND",
			"LIGHT",
			"DARK",
		};
		
		public static string[] _JOB_NAME = new string[]
		{
			string.Empty,
			"SWORD",
			"SPEAR",
			"HITTING",
			"BOW",
			"CANE",
		};
		
		public UnityEngine.GameObject 	_prefabItem;	
		// ウエポン出力先
		public GameObject[]				_parent;
		// ウエポン出力格納用
		private GameObject[]			_btns_menu;
		/// <summary>
		/// Parallel to _btns_menu, but filled only by InitializeWeaponData, which runs only in
		/// NORMAL mode. In other modes it stays null and UpdateWeaponData returns at once.
		/// </summary>
		private dd_WeaponIcon[]			_icons;
		// チャラの名前
		public UILabel					_labelName;
		// 称号
		public UILabel					_labelTitle;
		// 名前英語
		public UILabel					_labelNameEng;
		// 称号英語
		public UILabel					_labelTitleEng;
		// 属性アイコン
		public UISprite _spriteAtr;
		// 武器アイコン
		public UISprite _spriteWeapon;
		// スキル名（リーダー）
		public UILabel 					_labelSkillNameL;
		// スキル説明（リーダー）
		public UILabel 					_labelSkillDetailL;
		// スキル名（アタック）
		public UILabel 					_labelSkillName;
		// スキル説明（アタック）
		public UILabel 					_labelSkillDetail;	
		// キャラテクスチャ出力先
		public GameObject 				_goTextureChara;
		// キャラテクスチャ出力格納用
		public UITextureWithAlpha 		_textureChara;
		// キャラ影テクスチャ出力先
		public GameObject 				_goTextureCharaShadow;
		// キャラ影テクスチャ出力格納用
		public UITextureWithAlpha 		_textureCharaShadow;
		// レベル
		public dd_Number 				_numLevel;
		// 覚醒
		public GameObject[]				_goAwake;		//0:逆三角 1:四角
		// HP
		public dd_Number 				_numbersHp;
		// SPD
		public dd_Number 				_numbersAtk;
		// STR
		public dd_Number 				_numbersDef;
		// INT
		public dd_Number 				_numbersMag;
		// RES
		public dd_Number				_numbersRes;
		// AGI
		public dd_Number 				_numbersSpd;
		// 装備ボタン
		public GameObject 				_goButtonEquip;		// 入れ替え表示装備ボタン

		//データ
		private chara_t 				_charaData; // キャラデータ本体
		/// <summary>
		/// Together with _charaData, this is the character currently drawn. CreateScreen, Update on
		/// a recenter and OnRecommendEquipWeapon all reassign it.
		/// </summary>
		private staticdata.chara		_sdChara; // キャラクターのスタティック情報
		
		// お気に入り
		private bool 					isFavorite;
		public GameObject 				_goButtonFavoriteOn;
		public GameObject 				_goButtonFavoriteOff;
		public dd_Number 				_numSkillNum;
		public dd_Number 				_numTurnArena;
		public dd_Number 				_numTurnDungeon;


		// リーダー用スキル属性アイコン
		public UI2DSprite 				_2dspweaponlabel;
		// スキル属性アイコン
		public UI2DSprite 				_2dspattributelabel;

		// キャラレアリティ
		public UI2DSprite 				_2dsprarity;
		// キャラクラス名
		public UI2DSprite _2dspcharacterlabel;
		// キャラクターのEXP
		public UISlider _expgauge;
		// キャラの最大レベル
		public GameObject 				_gomaxlevel;
		public dd_Number 				_nummaxlevel;
		
		
		
		/// <summary>
		/// Fixed in CreateScreen and never changed afterwards.
		/// </summary>
		private int _type; // キャラのリスト場所によって表記を変えるため
		public UnityEngine.GameObject 	_prefabcharacter;

		public GameObject 				_parentcharacterlist;
		public GameObject 				_panelcharacter;
		public UIWrapContent 			_characterwrap;
		public UICenterOnChildForWrapContent _centeron;
		private GameObject 				_centerobject;
		/// <summary>
		/// One child per list entry, named "Character_" plus a three-digit index, which Update
		/// parses to find the centered entry.
		/// </summary>
		private GameObject[] 			_charactergolist;
		private chara_t[] 				_characterlist;
		public GameObject 				_panelarrow;
		private CharacterView[] 		_characterviewlist;
		/// <summary>
		/// Stays -1 until Update first sees a centered object. The arrow buttons wrap it, so Left
		/// from -1 still lands on the last entry.
		/// </summary>
		private int 					_centerindex = -1;

		// 装備の操作画面から戻ってきたときに曲をかえない
		private bool 					_cancelse;

		// データプールにあるキャラデータを取得
		public override void CreateScreen()
		{
			// The list comes back non-null when a caller prepared it earlier. ReleasePopScreen
			// clears it again.
			_type = DataCharacter.root._detailType;
			_characterlist = DataCharacter.root.GetCharacterDetailList();
			
			// With no prepared list, NORMAL and FRIEND wrap the single DataCharacter._charaData.
			// BOOK and LEVEL_1 convert every static character when a static list exists, or else
			// only DataCharacter._sdChara.
			if(_characterlist == null){
				// 自キャラか図鑑のキャラかによって違う
				switch(_type){
				case _TYPE_NORMAL:
				case _TYPE_FRIEND:
					DataCharacter.root.SetCharacterDetailList(DataCharacter.root._charaData);
					_characterlist = DataCharacter.root.GetCharacterDetailList();
					break;
				case _TYPE_BOOK:
				case _TYPE_LEVEL_1:
					staticdata.chara[] sdAllChara = DataCharacter.root.GetSDCharacterDetailList();
					if(sdAllChara != null){
						_characterlist = new chara_t[sdAllChara.Length];
						for(int lp=0;lp<sdAllChara.Length;lp++){
							_characterlist[lp] = CreateCharacterData(sdAllChara[lp],_type);
						}
					}else{
						_sdChara  = DataCharacter.root._sdChara;
						DataCharacter.root.SetCharacterDetailList(CreateCharacterData(_sdChara,_type));
						_characterlist = DataCharacter.root.GetCharacterDetailList();
					}
					break;
				}
			}

			// Each entry gets its own child, so 12 characters make "Character_000" through
			// "Character_011".
			_charactergolist = new GameObject[_characterlist.Length];

			_characterviewlist = new CharacterView[_characterlist.Length];
			for(int lp=0;lp<_characterlist.Length;lp++){

				_charactergolist[lp] = NGUITools.AddChild(_parentcharacterlist, _prefabcharacter);
				NGUITools.SetLayer(_charactergolist[lp], _parentcharacterlist.layer);
				_charactergolist[lp].name = "Character_"+lp.ToString("D3");

				_characterviewlist[lp] = _charactergolist[lp].GetComponent<CharacterView>();
			}

			// With a single entry, swiping and the arrows are turned off because there is nothing
			// to move to.
			if(_characterlist.Length == 1){
				_panelcharacter.GetComponent<UIScrollView>().enabled = false;
				_panelarrow.SetActive(false);
			}else{
				SwipeSettings.UpdateMomemtumAmount(_panelcharacter);

				_panelarrow.SetActive(true);
			}

			// Draws entry 0 first. Update redraws whichever entry gets centered later. In NORMAL
			// mode, InitializeWeaponData must run before UpdateWeaponData, which needs _icons.
			switch(_type){
			case _TYPE_NORMAL:
				_charaData = _characterlist[0];
				_sdChara  = dd_DataPool.root.GetSDCharaData(_charaData.chara_id);			
				UpdateFavorite();
				InitializeWeaponData();
				UpdateWeaponData();
				break;
			case _TYPE_FRIEND:
				_charaData = _characterlist[0];
				_sdChara  = dd_DataPool.root.GetSDCharaData(_charaData.chara_id);
				SetWeaponDataFriend();

				_goButtonEquip.SetActive(false);
				_goButtonFavoriteOn.SetActive(false);
				_goButtonFavoriteOff.SetActive(false);
				break;
			case _TYPE_BOOK:
			case _TYPE_LEVEL_1:
				_charaData = _characterlist[0];
				_sdChara  = dd_DataPool.root.GetSDCharaData(_charaData.chara_id);
				_goButtonEquip.SetActive(false);
				_goButtonFavoriteOn.SetActive(false);
				_goButtonFavoriteOff.SetActive(false);
				break;
			}

			// Both calls need _charaData and _sdChara, which the switch above has just set.
			SetViewData();
			UpdateStatus();
			base.CreateScreen();		
		}
		

		public override void OnOpenScreen()
		{
			base.OnOpenScreen();
		}
		/// <summary>
		/// Restores the swipe threshold, then recenters so the centered object settles.
		/// </summary>
		public override void OnFinishScreen()
		{
			// 数字がぼやけないように綺麗になるまでかかる処理を削除する
			_centeron.nextPageThreshold = SwipeSettings.NEXTPAGE_THRESHOLD;
			_centeron.Recenter();
			
			base.OnFinishScreen();
		}
		/// <summary>
		/// Runs when a pushed screen, such as the equip change screen, is popped, so the slots and
		/// stats show the new equipment.
		/// </summary>
		public override void OnPopScreen()
		{
			RefreshWeaponParam();
		}

		private void SetViewData()
		{
			// Only the English name and title are filled. The localized labels are cleared.
			CharacterLevelUpScreen.SetCharaName(_labelTitleEng,_labelNameEng,_sdChara);
			
			
			_labelName.text = string.Empty;
			_labelTitle.text = string.Empty;


			_spriteAtr.spriteName = _ATTRIBUTE_ICON_NAME[_sdChara.attribute];
			_2dspattributelabel.sprite2D = Resources.Load<Sprite> ("icon_label/eng/" + _ATTRIBUTE_LABEL_NAME[_sdChara.attribute]);

			_spriteWeapon.spriteName = _WEAPON_ICON_NAME[_sdChara.job]+"_b";
			_2dspweaponlabel.sprite2D = Resources.Load<Sprite> ("icon_label/eng/" + _WEAPON_LABEL_NAME[_sdChara.job]);

			// Rarity is zero-padded to two digits, so rarity 5 loads
			// "rarity/icon_rarity_chara_detail_05".
			_2dsprarity.sprite2D = Resources.Load<Sprite> ("rarity/icon_rarity_chara_detail_"+_sdChara.rarity.ToString("D2"));

			_2dspcharacterlabel.sprite2D = Resources.Load<Sprite> ("icon_label/"+_CHARA_TYPE_ICON_NAME[_charaData.type]);

			Debug.Log("_charaData.awake:" + _charaData.awake);

			// l_skill fills the leader labels and a_skill the attack labels. A missing record
			// leaves that pair empty.
			staticdata.skillfix skillLeft = dd_DataPool.root.GetSDSkillFixData(_sdChara.l_skill);
			staticdata.skillfix skillRight   = dd_DataPool.root.GetSDSkillFixData(_sdChara.a_skill);
			//スキル表記
			string nameskill=string.Empty;
			string detailskill=string.Empty;
			if(skillLeft != null){
				nameskill = skillLeft.skillname;
				detailskill = skillLeft.text;
			}
			_labelSkillNameL.text = nameskill;
			_labelSkillDetailL.text = detailskill;

			nameskill=string.Empty;
			detailskill=string.Empty;
			// Limit count and the two wait turns are written only when the attack skill exists.
			// Otherwise the numbers keep whatever the previous character set.
			if(skillRight != null){
				nameskill = skillRight.skillname;
				detailskill = skillRight.text;
				_numSkillNum.UpdateNumber (skillRight.limitnum.ToString(), dd_Number.NumberColor.BASECOLOR,false);
				_numSkillNum.UpdateDepth (15);
				_numTurnArena.UpdateNumber (skillRight.waitturn_arena.ToString(), dd_Number.NumberColor.BASECOLOR,false);
				_numTurnArena.UpdateDepth (15);
				_numTurnDungeon.UpdateNumber (skillRight.waitturn.ToString(), dd_Number.NumberColor.BASECOLOR,false);
				_numTurnDungeon.UpdateDepth (15);

			}
			_labelSkillName.text = nameskill;
			_labelSkillDetail.text = detailskill;
			
			CharacterLevelUpScreen.SetParamNum(_numLevel,_charaData.level,15);			

			CharacterLevelUpScreen.SetCharaExpBar(_expgauge, _charaData.exp, _charaData, _sdChara, 0);
			// Maximum level comes from the data pool for this character and static record, and is
			// drawn at depth 30.
			int Maxlevel = dd_DataPool.root.GetCharaMaxLevel(_charaData, _sdChara, -1);

			_nummaxlevel.UpdateNumber (Maxlevel.ToString(), dd_Number.NumberColor.BASECOLOR,false);
			_nummaxlevel.UpdateDepth (30);

			CharacterLevelUpScreen.SetParamAwake(_goAwake,_charaData,_sdChara);							
		}
		
		/// <summary>
		/// Creates _WEAPON_NUM buttons, one under each _parent entry, so _parent needs at least
		/// that many elements. Each button's drag is forwarded to the character panel's scroll view
		/// so swiping over a slot still moves the list.
		/// </summary>
		private void InitializeWeaponData ()
		{
			int num = _WEAPON_NUM;
			_btns_menu = new GameObject[num];
			_icons = new dd_WeaponIcon[num];
			for (int lp=0;lp<_WEAPON_NUM;lp++){
				_btns_menu[lp] = NGUITools.AddChild(_parent[lp], _prefabItem);
				NGUITools.SetLayer(_btns_menu[lp], _parent[lp].layer);
				_btns_menu[lp].name = _BUTTON_LABEL + lp.ToString ("D2");
				_icons[lp] = _btns_menu[lp].GetComponent<dd_WeaponIcon>();

				_btns_menu[lp].GetComponent<UIDragScrollView>().scrollView = _panelcharacter.GetComponent<UIScrollView>();
			}
		}
		
		/// <summary>
		/// Slot lp shows a weapon only when equip has that index and the pool finds the weapon.
		/// Otherwise the slot is empty.
		/// </summary>
		private void UpdateWeaponData()
		{
			if(_icons == null){
				return;
			}
			for(int lp=0;lp<_WEAPON_NUM;lp++){
				if(_icons[lp] == null){
					continue;
				}
				_icons[lp].Initialize();
				if(lp < _charaData.equip.Length){
					weapon_t weaponData = dd_DataPool.root.GetWeaponData(_charaData.equip[lp]);
					if(weaponData != null){
						_icons[lp].SetWeaponData(weaponData);
					}else{
						_icons[lp].SetEmpty();
					}
				}else{
					_icons[lp].SetEmpty();
				}

				// In NORMAL mode a slot gets a cursor only when CheckNotDataFlag is true and
				// CheckWeaponCursor finds a candidate weapon for that slot.
				if(_type == _TYPE_NORMAL){
					if(_icons[lp].CheckNotDataFlag() && CheckWeaponCursor(lp) == true){
						_icons[lp].SetCursor(true);
					}else{
						_icons[lp].SetCursor(false);
					}
				}
			}
			UpdateItems ();
		}
		
		/// <summary>
		/// Creates the buttons and fills them in one pass without keeping the icons in _icons.
		/// </summary>
		private void SetWeaponDataNormal()
		{
			int num = _WEAPON_NUM;
			_btns_menu = new GameObject[num];
			for (int lp=0;lp<num;lp++){
				_btns_menu[lp] = NGUITools.AddChild(_parent[lp], _prefabItem);
				NGUITools.SetLayer(_btns_menu[lp], _parent[lp].layer);
				_btns_menu[lp].name = _BUTTON_LABEL + lp.ToString ("D2");
				dd_WeaponIcon icon = _btns_menu[lp].GetComponent<dd_WeaponIcon>();
				icon.Initialize();
				if(lp < _charaData.equip.Length){
					weapon_t weaponData = dd_DataPool.root.GetWeaponData(_charaData.equip[lp]);
					if(weaponData != null){
						icon.SetWeaponData(weaponData);
					}else{
						icon.SetEmpty();
					}
				}else{
					icon.SetEmpty();
				}
			}
			UpdateItems ();
		}

		/// <summary>
		/// Reads static weapon records instead of owned weapons. A slot with no index or no record
		/// is hidden rather than shown empty, and _icons stays null.
		/// </summary>
		private void SetWeaponDataFriend()
		{
			int num = _WEAPON_NUM;
			_btns_menu = new GameObject[num];
			for (int lp=0;lp<num;lp++){
				_btns_menu[lp] = NGUITools.AddChild(_parent[lp], _prefabItem);
				NGUITools.SetLayer(_btns_menu[lp], _parent[lp].layer);
				_btns_menu[lp].name = _BUTTON_LABEL + lp.ToString ("D2");
				dd_WeaponIcon icon = _btns_menu[lp].GetComponent<dd_WeaponIcon>();
				icon.Initialize();

				if(lp < _charaData.equip.Length){
					staticdata.weapon weaponSdData = dd_DataPool.root.GetSDWeaponData(_charaData.equip[lp]);
					if(weaponSdData != null){
						icon.SetWeaponData(weaponSdData);
					}else{
						_btns_menu[lp].SetActive(false);
					}	
				}else{
					_btns_menu[lp].SetActive(false);
				}
			}
		}
		
		// ボタンを押したら（ボタン毎に違う処理を書く場合に使用）
		public void ButtonClicked(string btnname)
		{
			Debug.Log("btnname = "+btnname);
			
			switch(btnname)
			{
			// Pops this screen. If the main status was hidden for it, clears the flag and restores
			// the main status and back button.
			case "Button_Back":
					RootController.root.screenController.PopScreen();
	
					if(DataCharacter.root._invisibleMainStatusFlag == true){
						DataCharacter.root._invisibleMainStatusFlag = false;

						RootController.root.screenController.SetMainStatus(false);
						RootController.root.screenController.RemoveBackButton();
					}
				break;
			case "Button_Recommend":
					RootController.root.dialogController.SetDialog(DIALOG_ID.CHARACTER_EQUIP_RECOMMEND_DIALOG, new DialogAction(OnRecommendWeapon));
				break;
			// Wraps around. With 5 entries, Left from index 0 centers index 4.
			case "Button_Left":
					int indexleft = _centerindex - 1;

					
					if(indexleft < 0){
						indexleft = _charactergolist.Length - 1;
					}

					// Suppresses the swipe sound for the recenter this button causes.
					_cancelse = true;
					_centeron.CenterOn(_charactergolist[indexleft].transform);
				break;
			// With 5 entries, Right from index 4 wraps to index 0.
			case "Button_Right":
					int indexright = _centerindex + 1;

					
					if(indexright >= _charactergolist.Length){
						indexright = 0;
					}

					_cancelse = true;
					_centeron.CenterOn(_charactergolist[indexright].transform);
				break;
			case "Button_FavoriteOn":
			case "Button_FavoriteOff":
				// Both favorite buttons toggle the local flag and play a different sound for each
				// direction before sending the new value.
				isFavorite = isFavorite ? false : true;

				// SE：お気に入り解除
				if(isFavorite == true){						
					RootController.root.soundController.PlaySE(2);
				}else{
					RootController.root.soundController.PlaySE(3);
				}

				// The buttons are redrawn only in OnSetFavorite after a successful reply.
				RootController.root.networkController.SetCharaFavorite(_charaData.id, isFavorite?1:0, OnSetFavorite);
				break;
			default:
				// Any other name is taken as a slot button. "EQUIP_01" gives 1, and a name not of
				// that form makes int.Parse throw.
				int num = int.Parse(btnname.Substring(_BUTTON_LABEL.Length));

				switch(_type)
				{
				case _TYPE_NORMAL:
					// Hands the slot and character to DataCharacter for the equip change screen.
					// OnPopScreen refreshes the display after it returns.
					DataCharacter.root._weaponChange = num;
					DataCharacter.root._charaData = _charaData;
					RootController.root.screenController.PushScreen(SCREEN_ID.CHARACTER_EQUIP_CHANGE_SCREEN);
					break;

				case _TYPE_FRIEND:

					// The weapon detail dialog reads its weapon from dd_DataCommon, so it is set
					// before the dialog opens.
					dd_DataCommon.root._sdWeaponData = dd_DataPool.root.GetSDWeaponData(_charaData.equip[num]);
					dd_DataCommon.root._dialogType = 1;
					RootController.root.dialogController.SetDialog(DIALOG_ID.WEAPON_DETAIL, null);

					break;
				case _TYPE_BOOK:
				case _TYPE_LEVEL_1:
				// 何もしない
					break;
				}

				break;
			}					
		}
		
		/// <summary>
		/// Any result other than "rc_normal" is only logged and the buttons stay as they were.
		/// </summary>
		private void OnSetFavorite (string result)
		{
			if(result != "rc_normal"){
				Debug.Log("OnSetFavorite error = "+result);
				return;
			}
			
			UpdateFavorite();
			
		}
		
		private void UpdateItems()
		{
			int num = _btns_menu.Length;
			for(int lp=0;lp<num;lp++){

			}
		}
		
		/// <summary>
		/// Writes the six stats of _charaData in the base color. It is re-run after equipment
		/// changes because equipment alters them.
		/// </summary>
		private void UpdateStatus()
		{
			dd_Number.NumberColor color = dd_Number.NumberColor.BASECOLOR;
			_numbersHp.UpdateNumber(_charaData.hp.ToString(), color,false);
			_numbersSpd.UpdateNumber(_charaData.spd.ToString(), color,false);
			_numbersAtk.UpdateNumber(_charaData.atk.ToString(), color,false);
			_numbersDef.UpdateNumber(_charaData.def.ToString(), color,false);
			_numbersMag.UpdateNumber(_charaData.mag.ToString(), color,false);
			_numbersRes.UpdateNumber(_charaData.res.ToString(), color,false);
		}

		/// <summary>
		/// Does nothing outside NORMAL mode. Rebuilds isFavorite from _charaData.fav rather than
		/// from the toggled value. When the character is a favorite the Off button shows, otherwise
		/// the On button.
		/// </summary>
		private void UpdateFavorite()
		{
			if(_type != _TYPE_NORMAL){
				return;
			}
			
			isFavorite = _charaData.fav == 1;
			_goButtonFavoriteOn.SetActive(false);
			_goButtonFavoriteOff.SetActive(false);
			if(isFavorite == true){
				_goButtonFavoriteOff.SetActive(true);
			}else{
				_goButtonFavoriteOn.SetActive(true);
			}	
		}

		// 装備おすすめ
		// もっともいい武器を自動装着してしまう
		// お気に入りの武器を優先して装着する
		private void OnRecommendWeapon(GameObject go,string result)
		{
			// 送る武器リスト（順列）を作るためのリストを取得
			int[] weaponIDList = DataCharacter.root._sortWeaponList;

			// 自キャラにすでに装備してある武器を除く
			int[] newEquipList = {-1,-1};
			// 装備してある武器
			int[] equipList = dd_DataPool.root.GetEquipWeaponList();

			// Walks the sorted weapon list once with a shared cursor. Each slot takes the next
			// weapon that is not in the equipped list and whose static job matches the character's
			// job. The cursor moves past the chosen weapon before the break, so the second slot
			// cannot reuse it. For example, with list [10, 11, 12] where 10 is equipped elsewhere
			// and 11 and 12 match, the result is {11, 12}. Slots left at -1 are sent that way when
			// the list runs out.
			int wplp = 0;
			for(int charaEquipSlot=0; charaEquipSlot < newEquipList.Length; charaEquipSlot++)
			{
				newEquipList[charaEquipSlot] = -1;

				for(; wplp<weaponIDList.Length; wplp++)
				{
					// 武器のジョブを取得
					staticdata.weapon weaponSdData = dd_DataPool.root.GetSDWeaponData(
						dd_DataPool.root.GetWeaponData(weaponIDList[wplp]).weapon_id);

					if(CheckWeponEquiped(equipList, weaponIDList[wplp]) == false
					   && weaponSdData != null && weaponSdData.job == _sdChara.job)
					{
						newEquipList[charaEquipSlot] = weaponIDList[wplp];
						wplp++;
						break;
					}
				}
			}

			// 武器を装備する
			RootController.root.networkController.EquipWeapon(_charaData.id, newEquipList, OnRecommendEquipWeapon);
		}

		// 指定した武器IDが装備リストに含まれているかどうか
		private bool CheckWeponEquiped(int[] equipedList, int weaponID)
		{
			// Linear scan. An empty list returns false.
			for(int lp=0; lp < equipedList.Length; lp++){
				if(equipedList[lp] == weaponID){
					return true;
				}
			}
			return false;
		}

		private void OnRecommendEquipWeapon(string result)
		{
			// On failure, only logs and leaves the display unchanged.
			if(result != "rc_normal"){
				Debug.Log("OnRecommendEquipWeapon error = "+result);
				return;
			}


			// 最新のキャラデータを取得
			_charaData = dd_DataPool.root.GetCharaData(_charaData.id);
			// DataCharacter特定キャラ情報を更新
			DataCharacter.root._charaData = _charaData;

			// データを更新
			for (int lp=0;lp<_WEAPON_NUM;lp++){
				// Redraws the slots through the button components rather than _icons, and no
				// cursor is set here.
				_btns_menu[lp].name = _BUTTON_LABEL + lp.ToString ("D2");
				dd_WeaponIcon icon = _btns_menu[lp].GetComponent<dd_WeaponIcon>();
				icon.Initialize();
				if(lp < _charaData.equip.Length){
					weapon_t weaponData = dd_DataPool.root.GetWeaponData(_charaData.equip[lp]);
					if(weaponData != null){
						icon.SetWeaponData(weaponData);
					}else{
						icon.SetEmpty();
					}
				}else{
					icon.SetEmpty();
				}
			}

			// ステータス更新
			UpdateStatus();

			// Expects the recommend dialog to still be the current dialog when the reply arrives.
			DialogCharacterEquipRecommend recommend = RootController.root.dialogController.GetCurrentDialog().transform.GetComponent<DialogCharacterEquipRecommend>();
			recommend.OnRecommend();
			
		}


		/// <summary>
		/// BOOK builds the character with GetMaxCharaData and LEVEL_1 with GetMinCharaData. Any
		/// other type returns null.
		/// </summary>
		private chara_t CreateCharacterData(staticdata.chara sdChara,int type)
		{
			switch(type)
			{
			// 図鑑
			case _TYPE_BOOK:	return dd_DataPool.root.GetMaxCharaData(sdChara);
			// システム
			case _TYPE_LEVEL_1:	return dd_DataPool.root.GetMinCharaData(sdChara);
			}
			return null;
		}


		// 武器の装备から戻ってきたとき（ポップ）にキャラ、スキルなどの表示を更新
		public void RefreshWeaponParam()
		{
			// 自キャラ詳細の時以外は更新不要
			if(_type != _TYPE_NORMAL){
				return;
			}

			UpdateWeaponData();		// 装備ウエポンの画像を更新
			UpdateStatus();			// 装備ウエポンによって変化するステータスを更新
		}
		
		public void Update ()
		{
			// Runs every frame but redraws only when the centered object changes.
			if(_centeron.centeredObject == null){
				return;
			}

			GameObject go = _centeron.centeredObject;
			if(go != _centerobject)
			{
				// 再描画処理 
				string idxstr = go.name;
				// Recovers the list index from the child name, so "Character_012" gives 12.
				_centerindex = int.Parse(idxstr.Substring("Character_".Length));

				_charaData = _characterlist[_centerindex];
				_sdChara  = dd_DataPool.root.GetSDCharaData(_charaData.chara_id);

				UpdateFavorite();
				UpdateWeaponData();
				SetViewData();
				UpdateStatus();

				// centerオブジェクトが初期状態では鳴らさない
				if(_centerobject != null){
					if(_cancelse == true){
						_cancelse = false;
					}else{
						RootController.root.soundController.PlaySE(4);
					}
				}

				go.GetComponent<CharacterView>().UpdateCharacter(_characterlist[_centerindex]);

			}
			_centerobject = go;

			if(_characterviewlist != null)
			{
				// Collects the texture IDs of views placed beyond x 20. It then drops IDs also
				// used by a view at or left of 20, purges what remains, and releases every view
				// beyond 20. For example, A(x 0, "g1"), B(x 40, "g1") and C(x 60, "g2") purge only
				// "g2", but B and C are both released.
				List<string> releaselist = new List<string>();
				int max = _characterviewlist.Length;
				string  graid = string.Empty;
				float 	xpos = 0.0f;
				for(int lp=0;lp<max;lp++)
				{
					graid = _characterviewlist[lp].GetGraID();
					if(graid == string.Empty){
						continue;
					}
					xpos = _characterviewlist[lp].GetPosition();
					if(xpos > 20.0f){
						if(releaselist.Contains(graid) == false){
							releaselist.Add(graid);
						}
					}
				}

				for(int lp=0;lp<max;lp++){
					graid = _characterviewlist[lp].GetGraID();
					if(graid == string.Empty){
						continue;
					}
					xpos = _characterviewlist[lp].GetPosition();
					if(xpos <= 20.0f){
						if(releaselist.Contains(graid) == true){
							releaselist.Remove(graid);
						}
					}
				}

				if(releaselist.Count > 0)
				{
					for(int lp=0;lp<releaselist.Count;lp++){
						ScreenController.PurgeTexture(releaselist[lp]);
					}
				}

				for(int lp=0;lp<max;lp++){
					graid = _characterviewlist[lp].GetGraID();
					if(graid == string.Empty){
						continue;
					}
					xpos = _characterviewlist[lp].GetPosition();
					if(xpos > 20.0f){
						_characterviewlist[lp].Release();
					}
				}
			}

		}

		public override void ReleasePopScreen()
		{
			Debug.Log("CharacterDetailScreen.ReleasePopScreen");

			// Clears the shared detail list so the next CreateScreen builds it again.
			DataCharacter.root.ReleaseCharacterDetailList();
		}


		// カーソルを表示すべき武器があるかどうかの判定
		private bool CheckWeaponCursor(int slotindex)
		{
			// Looks for an owned weapon that is not equipped and has a static record. It returns
			// true when that weapon's job matches the character's job on slot 0, or when its job
			// is 6 on any slot.
			int[] weaponIDList = dd_DataPool.root.GetWeaponIDList();
			if(weaponIDList == null){
				return false;
			}

			 int[] equipWeaponList = dd_DataPool.root.GetEquipWeaponList();

			for(int lp=0; lp<weaponIDList.Length; lp++){

				if(CheckWeponEquiped(equipWeaponList, weaponIDList[lp]) == true){
					continue;
				}

				// 武器のデータを取得
				weapon_t weaponData = dd_DataPool.root.GetWeaponData(weaponIDList[lp]);
				if(weaponData == null){
					continue;
				}
				int weaponSdID = weaponData.weapon_id;
				
				// 武器のジョブを取得
				staticdata.weapon weaponSdData = dd_DataPool.root.GetSDWeaponData(weaponSdID);
				if(weaponSdData == null){
					continue;
				}
				
				// ここへ来て始めてカーソルをつける判断の条件を記述
				if(slotindex == 0 && weaponSdData.job == _sdChara.job){
					return true;
				}
				
				if(weaponSdData.job == 6){
					return true;
				}

			}

			return false;

		}
	}
}

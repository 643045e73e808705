/*
 * Process-wide store for state passed between screens. Covers the selected deck and characters,
 * merge previews, gacha choices, shop picks, town requests, missions and navigation targets. One
 * screen writes fields on the shared root instance, and the next screen reads them after
 * SetScreen, as the debug screens do with _selectTownIndex and ChangeScreen does with the gacha
 * fields. Fields set to -1 mean "nothing selected". selectDeckIndex replaces that -1 with the
 * player's current deck. CheckEquipWeapon works only on the id array that
 * InitializeEquipWeaponList last stored.
 */
using UnityEngine;
using System.Collections.Generic;
using EVVELIA;
using CONSTPARAM;

namespace EVVELIA
{
    public class dd_DataCommon
    {
        /// <summary>
        /// DebugCheckDialog passes the literal 560, which equals this value, to its scroll bar.
        /// </summary>
        public const int _SCROLL_BAR_SIZE_L = 560;
        public const int _SCROLL_BAR_SIZE_S = 350;
        public const float _SCROLL_BAR_SIZE_L_BOTTOM = 100;
        public const float _SCROLL_BAR_SIZE_S_BOTTOM = 250;

        /// <summary>
        /// Gacha effect variants for _selectedgachatype.
        /// </summary>
        public class GACHA_TYPE
        {
            public const int _FRIEND = 0;
            public const int _MAGIC = 1;
            public const int _SW2 = 2;
            public const int _SW3 = 3;
            public const int _SW4 = 4;
            public const int _SW5 = 5;
        }

        /// <summary>
        /// Town top screens (_selectTownIndex) the main menu opens: the adventure guild (the
        /// barracks) and the sub menu behind it.
        /// </summary>
        public enum SelectTownType
        {
            /// <summary>
            /// Each member takes its number from the matching DEF_building_type value.
            /// </summary>
            ADVENTURE_GUILD = DEF_building_type.barracks,
            BEHIND_OF_ADVENTURE_GUILD = DEF_building_type.submenu,
        }

        public static bool _GDC_NOT_USE_FLAG = false;
        /// <summary>
        /// A single static instance is created when the type is first used. Nothing here resets it,
        /// so every field keeps its value until some screen overwrites it.
        /// </summary>
        public static readonly dd_DataCommon root = new dd_DataCommon();

        public int _partyKind = 0; //どのパーティを編集するのか（フォーメーションで使用）
        public int[] _charaSelect; //キャラの選択状態
        public SCREEN_ID _formationchangebackscreen;//フォーメーション画面から戻る際の遷移先
        /// <summary>
        /// A value of -1 makes the selectDeckIndex getter fall back to the player's current deck.
        /// </summary>
        public int _selectDeckIndex = -1;//現在使用しているデッキ
        public MainStatus.SORT _sortID;

        public chara_t _selectChara;//単体選択のキャラ
        public chara_t[] _selectCharaList;//複数選択のキャラ
        public staticdata.chara[] _SDselectCharaList;//選択キャラのマスター
        public int _selectbasecharaawake;   //素材選択のエボルユーザーの限界突破数
        public int _mergebaselevel;         //ベースのレベル
        public int _mergebaseexp;           //ベースの経験値（総量）
        public float _mergebaseexprate;         //ベースの経験ゲージ
        public int _mergeresultlevel;       //性格素材でくっさせた後のレベル
        public int _mergeresultexp;         //性格素材でくっさせた後の経験値
        public float _mergeresultexprate;         //性格素材でくっさせた後の経験ゲージ
        /// <summary>
        /// Both parameter arrays have a fixed length of 4 and are allocated once with the instance.
        /// </summary>
        public int[] _mergebaseparam = new int[4];//ベースのパラメータ
        public int[] _mergeresultparam = new int[4];//合成結果のパラメータ
        public int _mergemaxlevel;  //合成完了レベルの値（キャラが持ってるものをこのまえで使われてる場合他から呼ぶとき注意）

        public WeaponEvolutionSelectScreen.EvolWeapon _selectWeaponEvol;
        public gacha_group_t _selectedgachagroup;
        public gacha_t[] _selectGachaList; //現在のガチャでできること
        public int _selectegachaid = -1;//クリック前の検索に使う idではない
        public string _selectGachaNeedItem = string.Empty;
        /// <summary>
        /// ChangeScreen writes the link's screen type here for every gacha variant, and resets
        /// _selectegachaid to -1.
        /// </summary>
        public int _selectegachatype = -1;//ガチャの種類
        public box_gacha_t _selectGachaBox;  //ボックスガチャ
        public stepup_t _selectGachaStep;  //ステップアップガチャ
        public int _selectedgachatype = -1;//ガチャの種類
        public int FREE_BUILD_TYPE = 10;  //むしするタウン建物タイプ　月餅は１のはず
        public int FREE_GACHA_ID = 1;

        /// <summary>
        /// グローバルナビゲーションメニューで表示する建物のID（pc.add_openraidbossの中身）
        /// </summary>
        public int _selectTownIndex = 1;
        /// <summary>
        /// トップ画面かどうかの判定
        /// </summary>
        public bool _istoppage = true;
        public bool _informationnow = true;

        public int _selectMixID = 1;//合成所やどうぐやでつかう
        public int _selectMixCount = 1;//合成所やどうぐやでつかう

        public bool _sortWeaponFlag;
        public int _dialogType;
        public staticdata.weapon _sdWeaponData;
        public staticdata.item _sdItemData;
        public weapon_t _weaponData;
        public staticdata.dungeonObjectText _sdDungeonObjectTextData;
        public int _openItemId;
        public int _gimmickGraId;
        public float _mapScrollPosition = 0.5f;
        public dd_DataPool.ItemData _itemData;
        public int _numSellItems;//売るアイテムの個数
        public int _moneyItemSell;//売るお金の数
        public dd_ListScreen.LIST_TYPE _listType;

        //オデュム
        public bool _firstodeum = true;
        public int _selectodeumid = -1;//もらうとき

        //オートウィンドウ制御（控え室の中に）
        public bool _lockmapscroll = false;

        //エンディング
        public bool _endingmode = false;
        /// <summary>
        /// The list is created once with the instance and reused for the whole process.
        /// </summary>
        public List<string> talkList = new List<string>();

        public bool _iskirakira = false;//上位テーブル開放の際に星強調表示を行うか

        /// <summary>
        /// ガチャは無料かどうか
        /// </summary>
        public bool _isFriendGacha;

        public town_order_t townrequest;//受注したり対応する情報
        public int requestrewardgold;
        public int requestrewardexp;
        public int requestrewardfp;
        public int requesttype;
        public string requesttitle;
        public string requestresultmessage;
        public int requestcharaid;
        public int beforerequestexp;
        public int beforerequestgold;

        //ゴールドやエメラルドの購入でつかう
        public int selectshoplisttype;
        public int selectshoprefreshtime;
        public int selectshoplistindex;
        public string selectshoplistitemid;
        public int selectshoplistitemnum;
        public int selectshoplistitemprice;

        public int beforeLevel;//フィーバー画面で使うユーザーのレベルを暫定保持
        public int levelupNum;//フィーバーで使う　何レベル上がったか//ガチャの広告で使う
        /// <summary>
        /// -1 marks that no advertisement location is set.
        /// </summary>
        public int useadtype = -1;//広告で使用する場所

        public bool isCanteenOpen;//食堂が開放されているか

        public mission_t scoreMission;//合計点数系のミッション
        public mission_t floorMission;//フロア到達数系のミッション

        public map_obj rewardData;//モリゾーフ武器交換所用

        public int[] equipweaponlist;

        //進化
        public WeaponEvolutionSelectScreen.EvolutionWeapon _evolutionweapon;
        public string[] evolutiongraphicids; //進化前の武器グラフィックＩＤの１番

        public int itemovertype;
        public bool isViewOdeum = false;
        public int kiraposition;

        public bool friendlistBack2Map;
        public int friendlisttype = 0;

        /// <summary>
        /// Gets the select deck index.
        /// </summary>
        /// <value>The select deck index.</value>
        public int selectDeckIndex
        {
            get
            {
                // With -1 stored, the getter returns pc.current_deck if the player data is loaded,
                // or 0 if not. For example, with current_deck 2 it returns 2, and after setting 1
                // it returns 1. Setting -1 brings the fallback back.
                if (_selectDeckIndex == -1)
                    if (DATAPOOL.root.pc != null)
                        return DATAPOOL.root.pc.current_deck;
                    else
                        return 0;
                else
                    return _selectDeckIndex;
            }
            set
            {
                _selectDeckIndex = value;
            }
        }

        public bool iosjudge = true;
        public void InitializeEquipWeaponList()
        {
            // The field keeps whatever array this call returned until the method is called again.
            equipweaponlist = dd_DataPool.root.GetEquipWeaponList();
        }

        /// <summary>
        /// A linear scan by weapon id that returns false when the list is null or empty. A
        /// non-empty list requires a non-null weaponparam.
        /// </summary>
        public bool CheckEquipWeapon(weapon_t weaponparam)
        {
            if (equipweaponlist == null || equipweaponlist.Length == 0)
                return false;

            foreach (int id in equipweaponlist)
            {
                if (id == weaponparam.id)
                    return true;
            }
            return false;
        }

        public void OpenChargeCrystal()
        {
            // Both branches open CHARGE_SELECT_DIALOG with no listener, so the charge type does
            // not change which dialog appears.
            if (LocalStore.ChargeType == IAP.MEDIA.IAP_NOT_USE)
            {
                RootController.root.dialogController.SetDialog(DIALOG_ID.CHARGE_SELECT_DIALOG, null);
            }
            else
            {
                RootController.root.dialogController.SetDialog(DIALOG_ID.CHARGE_SELECT_DIALOG, null);
            }

        }
    }
}

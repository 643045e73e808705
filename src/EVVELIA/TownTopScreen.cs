/*
 * Builds the top menu screen for whichever town building is selected. The screen reads the
 * building's pooled data, refetching the town index from the network when that data is missing or
 * the building is at level 0. It then picks a per-facility implementation of
 * TownTopScreenInterface by building type. That implementation supplies the title sprite, ticker
 * text id and button descriptions, which this screen turns into a vertically stacked scroll list.
 * Clicks on back and mix-finish are handled here and every other button name is passed to the
 * facility implementation. The facility classes at the end of the file switch screens, open
 * dialogs or chain network requests for their own buttons.
 */
using UnityEngine;
using staticdata;

namespace EVVELIA
{
    /// <summary>
    /// Screen controller whose state (_selectTownIndex, _town, the building-max flag and the ticker
    /// message) is filled in by CreateScreen or its network callback and read later by the button
    /// and pop handlers.
    /// </summary>
    public class TownTopScreen : ScreenBase
    {
        #region TownTopScreenInterface

        /// <summary>
        /// Describes one menu button; TownTopScreen.InitButtonList turns each instance into a
        /// TownTopButton child of the scroll list.
        /// </summary>
        public class InvokeScreenMap
        {
            /// <summary>
            /// Becomes the GameObject name of the created button and is the same constant that the
            /// facility's ButtonClicked switches on, so both sides must use identical strings.
            /// </summary>
            public string _buttonName;
            /// <summary>
            /// Sprite for the button title; InitButtonList also compares it to fixed sprite names
            /// to hide the upgrade, serial and theater buttons.
            /// </summary>
            public string _spriteName;
            /// <summary>
            /// Client text id for the description label; -1 skips the lookup, and if the lookup
            /// yields nothing _labelText is shown instead.
            /// </summary>
            public int _labelid;
            public string _labelText;
            /// <summary>
            /// Passed unchanged to TownTopButton.SetDisable.
            /// </summary>
            public bool _isDisabled;

            public InvokeScreenMap(string buttonName, string spriteName, int labelid, string labelText, bool isDisabled)
            {
                _buttonName = buttonName;
                _spriteName = spriteName;
                _labelid = labelid;
                _labelText = labelText;
                _isDisabled = isDisabled;
            }
        }

        /// <summary>
        /// Contract each facility implements so TownTopScreen can build and dispatch its menu
        /// without knowing the facility.
        /// </summary>
        public interface TownTopScreenInterface
        {
            /// <summary>
            /// Called once per InitButtonList; the array order is the on-screen order from top to
            /// bottom.
            /// </summary>
            InvokeScreenMap[] CreateInvokeScreenMap();
            /// <summary>
            /// Receives every button name that TownTopScreen.ButtonClicked does not handle itself
            /// (anything but Button_Back and Button_MixFinish).
            /// </summary>
            void ButtonClicked(string buttonname);
            /// <summary>
            /// Sprite name passed to UpdateTitle when the screen is built and again in OnPopScreen.
            /// </summary>
            string titleSprite { get;}
            /// <summary>
            /// Client text id that InitializeScreen looks up for the ticker message; if the lookup
            /// returns null no ticker is set.
            /// </summary>
            int tickerId { get;}
        }

        #endregion

        #region 施設ごとの処理
        /// <summary>
        /// Lookup table indexed by (int)build.type in InitializeScreen, so the slot order must
        /// follow the integer values of the building type. Slots left null have no top screen here.
        /// </summary>
        readonly TownTopScreenInterface[] list = {
            null,  // TOWN_TYPE_TOWNHALL
            null,  // TOWN_TYPE_FORTRESS
            null,  // TOWN_TYPE_BARRACKS
            null,  // TOWN_TYPE_BLACKMARKET
            null,  // TOWN_TYPE_COLISEUM

            new TownTopScreenWarehouse(),  // TOWN_TYPE_STORE
            new TownTopScreenHerbalist(),  // TOWN_TYPE_HERBALIST
            new TownTopScreenDormitory(),  // TOWN_TYPE_DORMITORY
            new TownTopScreenCanteen(),  // TOWN_TYPE_CANTEEN
            null,  // TOWN_TYPE_LIBRARY

            new TownTopScreenItemShop(), // TOWN_TYPE_ITEMSHOP
            new TownTopScreenGoldsmith(), // TOWN_TYPE_GOLDSMITH
            null,  // TOWN_TYPE_RUNESHOP
            null,  // TOWN_TYPE_REST
            new TownTopScreenBlacksmith(),  // TOWN_TYPE_BLACKSMITH

            null,  // TOWN_TYPE_MAGICSHOP
            new TownTopScreenAlchemist(),  // TOWN_TYPE_ALCHEMIST
            new TownTopScreenArmory(),  // TOWN_TYPE_ARMORY
            null,  // TOWN_TYPE_CARPENTER
            null,  // TOWN_TYPE_JOBLIST

            null,  // TOWN_TYPE_BOOK
            new TownTopScreenSubMenu(),  // TOWN_TYPE_OPTION
        };
        #endregion

        #region ボタン名定義
        private const string ITEM_MIX = "Button_ITEM_MIX";
        #endregion

        #region 定数定義
        private const string BUILDING_UPGRADE = "Button_BuildingUpgrade";
        #endregion

        #region 変数定義
        /// <summary>
        /// Vertical gap added between stacked buttons; with button height h the n-th shown button
        /// (counting from 0) sits at y = -(h + _margin) * n.
        /// </summary>
        public float _margin = 5f;
        public ScenarioPlayerSmall _scenarioPlayer;
        public dd_Number _numberLevel;
        public UIScrollView _parentButtonList;
        public GameObject _prefabButtonItem;
        public UISprite _spriteMixFinish;
        public GameObject _panelbuildinglevel;

        /// <summary>
        /// Copied from dd_DataCommon in CreateScreen and used as the key for building data, mix
        /// finish time and the per-type capacity checks in ButtonClicked.
        /// </summary>
        private int _selectTownIndex;
        /// <summary>
        /// Facility implementation chosen in InitializeScreen; stays null when the building is
        /// level 0, so the button handlers rely on the screen having been built for a level above
        /// 0.
        /// </summary>
        private TownTopScreenInterface _town;
        private string towntitle = string.Empty;
        /// <summary>
        /// Set when the building's next_id is 0; InitButtonList then drops the upgrade button.
        /// </summary>
        private bool buildingmax = false;
        /// <summary>
        /// Marks that the building data has already been refetched once; this stops a level-0
        /// building from looping on GetTownIndex and sends it to the map instead.
        /// </summary>
        private bool _useGetTownIndex = false;
        /// <summary>
        /// Kept so OnPopScreen can restore the ticker; stays null if the client text lookup failed.
        /// </summary>
        private string _tickermessage;
        #endregion

        #region ScreenBase
        /// <summary>
        /// Entry point: if building data is not pooled yet, it waits for GetTownIndex and continues
        /// in OnGetBuildingData, so base.CreateScreen only runs after InitializeScreen finishes.
        /// </summary>
        public override void CreateScreen()
        {
            _selectTownIndex = dd_DataCommon.root._selectTownIndex;
            // Index 7 selects main menu entry 1 and index 21 selects entry 5; any other index
            // leaves the main menu selection as it is.
            switch (_selectTownIndex)
            {
                case 7:
                    RootController.root.mainStatus.SetMainMenuSelected(1);
                    break;
                case 21:
                    RootController.root.mainStatus.SetMainMenuSelected(5);
                    break;
            }
            town_building_t build = dd_DataPool.root.GetBuildingData(_selectTownIndex);
            if (build == null)
            {
                // Returns without calling base.CreateScreen; the callback finishes the setup.
                RootController.root.networkController.GetTownIndex(OnGetBuildingData);
                return;
            }
            InitializeScreen(build);
        }

        /// <summary>
        /// Network callback shared by both fetch paths; on any result other than rc_normal it only
        /// logs, so the screen stays uninitialized.
        /// </summary>
        private void OnGetBuildingData(string result)
        {
            if (result != "rc_normal")
            {
                Debug.Log("OnGetBuildingData error = " + result);
                return;
            }
            // Set before InitializeScreen so that a building still at level 0 after the refresh
            // goes to the map instead of fetching again.
            _useGetTownIndex = true;
            // If the refreshed pool still has no entry for this index, build is null here.
            town_building_t build = dd_DataPool.root.GetBuildingData(_selectTownIndex);
            InitializeScreen(build);
        }

        /// <summary>
        /// Builds the UI for a level-above-0 building, or for level 0 refetches once and then falls
        /// back to the map screen.
        /// </summary>
        private void InitializeScreen(town_building_t build)
        {
            // A next_id of 0 means no upgrade follows, so the upgrade button is hidden later.
            if (build.next_id == 0)
            {
                buildingmax = true;
            }
            // Lv.0の場合はマップに戻る
            if (build.level > 0)
            {
                // Picks the facility by building type; the title, ticker and button list all come
                // from this object.
                _town = list[(int)build.type];
                towntitle = _town.titleSprite;
                RootController.root.mainStatus.UpdateTitle(towntitle);
                // Ticker is set and initialized only when the text exists; OnPopScreen also starts
                // it.
                clientText clientdata = dd_DataPool.root.GetSDClientTextData(_town.tickerId);
                if (clientdata != null)
                {
                    _tickermessage = clientdata.message;
                    RootController.root.mainStatus.SetTickerText(new string[] { _tickermessage });
                    RootController.root.mainStatus.InitTicker();
                }

                // Order matters: InitButton and InitButtonList read _selectTownIndex and _town,
                // which are set just above.
                InitLevel(build);
                InitButton();
                InitButtonList();
                // The static building record, found by the pooled building's id, supplies the
                // speaker character and the first scenario line shown at a fixed position.
                building sdbuilding = dd_DataPool.root.GetSDBuildingData(build.id);
                chara sdchara = dd_DataPool.root.GetSDCharaData(sdbuilding.chara_id);
                Vector3 pos = new Vector3(-193, -166, 0);
                _scenarioPlayer.SetScenario(sdchara, sdbuilding.text[0], pos, false);
            }
            else
            {
                // First time at level 0 with pooled data: refresh from the network and let
                // OnGetBuildingData call this method again.
                if (!_useGetTownIndex)
                {
                    RootController.root.networkController.GetTownIndex(OnGetBuildingData);
                    return;
                }
                // Already refreshed and still level 0: leave for the map; base.CreateScreen below
                // still runs on this path.
                RootController.root.screenController.SetScreen(SCREEN_ID.MAP_SCREEN);
            }
            base.CreateScreen();
        }

        public override void OnOpenScreen()
        {
            base.OnOpenScreen();
        }

        /// <summary>
        /// Runs when the screen on top is popped; it puts back this facility's title and, if a
        /// ticker message was loaded, resets and starts the ticker.
        /// </summary>
        public override void OnPopScreen()
        {
            //タイトル更新
            RootController.root.mainStatus.UpdateTitle(towntitle);
            Debug.Log("OnPopScreen:" + _tickermessage);
            if (!string.IsNullOrEmpty(_tickermessage))
            {
                RootController.root.mainStatus.SetTickerText(new string[] { _tickermessage });
                RootController.root.mainStatus.InitTicker();
                RootController.root.mainStatus.StartTicker();
            }   
        }
        #endregion

        #region パーツの初期化系
        /// <summary>
        /// レベルの初期化
        /// </summary>
        private void InitLevel(town_building_t build)
        {
            //サブメニューは建物レベルは表示しません
            if (build.type == TownType.TOWN_TYPE_OPTION)
            {
                // The sub-menu shows no building level, so the whole level panel is hidden and the
                // number is not updated.
                _panelbuildinglevel.SetActive(false);
                return;
            }
            // Sets the color to white, then draws the level digits with BASECOLOR at depth 10.
            _numberLevel.color = dd_Number.NumberColor.WHITE;
            _numberLevel.UpdateNumber(build.level.ToString(), dd_Number.NumberColor.BASECOLOR);
            _numberLevel.UpdateDepth(10);
        }

        /// <summary>
        /// ボタンの初期化
        /// </summary>
        private void InitButton()
        {
            // Reads the pooled building again by index rather than taking the one passed to
            // InitializeScreen.
            town_building_t build = dd_DataPool.root.GetBuildingData(_selectTownIndex);
            bool visible = false;
            // Only the first mix entry is checked; with no entries the finish sprite stays hidden.
            if (0 < build.mix.Length)
            {
                int finishTime = dd_DataPool.root.GetTotalMixFinishTime(_selectTownIndex, build.mix[0].id, build.mix[0].num);
                long totaltime = build.mix_begin + finishTime;
                // Shows the finish sprite once start plus total time is before the client clock,
                // e.g. mix_begin 1000 and finishTime 300 show it at client time 1301 but not at
                // 1300.
                visible = totaltime < RootController.root.mainStatus.GetClientTime();
            }
            _spriteMixFinish.gameObject.SetActive(visible);
        }

        /// <summary>
        /// ボタンリストの初期化
        /// </summary>
        private void InitButtonList()
        {

            // Builds a fresh button list from the facility's descriptors and skips some entries by
            // sprite name.
            var info = _town.CreateInvokeScreenMap();
            // Counts only the buttons actually created, so skipped entries leave no gap in the
            // layout.
            var cnt = 0;
            for (var i = 0; i < info.Length; i++)
            {
                // Drops the upgrade button when the building is at its last level.
                if (buildingmax && info[i]._spriteName == "button_moji_05_upgrade")
                {
                    continue;
                }
                // When the iosjudge flag is set, the serial-code and theater buttons are left out.
                if (dd_DataCommon.root.iosjudge)
                {
                    switch(info[i]._spriteName)
                    {
                        case "button_moji_05_submenu_serial":
                        case "button_moji_05_theater":
                            continue;
                    }
                }
                clientText labelinfo = null;

                // -1 means use the hard-coded label text directly.
                if (info[i]._labelid != -1)
                {
                    labelinfo = dd_DataPool.root.GetSDClientTextData(info[i]._labelid);
                }
                var go = NGUITools.AddChild(_parentButtonList.gameObject, _prefabButtonItem).GetComponent<TownTopButton>();
                // The object name becomes the button id checked later by ButtonClicked.
                go.gameObject.name = info[i]._buttonName;
                go.SetTitleSpriteName(info[i]._spriteName);
                // Client text wins over the descriptor text; _labelText is used only when there is
                // no id or the lookup returned null.
                if (labelinfo != null)
                {
                    Debug.Log("viewtext:" + labelinfo.message);
                    go.SetMessageLabelText(labelinfo.message);
                }
                else
                {
                    go.SetMessageLabelText(info[i]._labelText);
                }
                go.SetDisable(info[i]._isDisabled);
                // Lets dragging a button scroll the list.
                go.GetComponent<UIDragScrollView>().scrollView = _parentButtonList;
                var pos = go.transform.localPosition;
                pos.x = 0;
                // Example: buttons 100 high with margin 5 give y = 0, -105, -210 for the first
                // three created buttons.
                pos.y = -go.GetSize().y * cnt - _margin * cnt;
                go.transform.localPosition = pos;
                cnt++;
            }
            // Called after all buttons are added so the scroll bar and the reset position take the
            // full list into account.
            _parentButtonList.verticalScrollBar.GetComponent<dd_ScrollBar>().SetScrollBar(560);
            _parentButtonList.ResetPosition();
            UIScrollView scroll = _parentButtonList.GetComponent<UIScrollView>();
            // During the EVOLUTION_WAIT tutorial phase the list is locked.
            if (RootController.root.tutorialController.GetPhase() == TutorialController.TUTORIAL_PHASE.EVOLUTION_WAIT)
            {
                scroll.enabled = false;
            }
            // Also disables scrolling when the content does not need to move vertically.
            if (!scroll.canMoveVertically)
            {
                scroll.enabled = false;
            }
        }
        #endregion

        #region Buttonコールバック
        /// <summary>
        /// Handles back and mix-finish itself and hands every other name to the current facility.
        /// </summary>
        private void ButtonClicked(string buttonname)
        {
            switch (buttonname)
            {
                case "Button_Back":
                    RootController.root.screenController.SetScreen(SCREEN_ID.MAP_SCREEN);
                    break;

                // For mix finish, checks inventory room first; if the relevant count is at its
                // maximum, it shows the over-capacity dialog and does not open the mix finish
                // dialog.
                case "Button_MixFinish":
                    switch (_selectTownIndex)
                    {
                        // The selected index is compared with building type values, so these
                        // checks only fire when the two share the same number.
                        case TownType.TOWN_TYPE_BLACKSMITH:
                        case TownType.TOWN_TYPE_ALCHEMIST:
                            // Blacksmith and alchemist results count as items, limited by
                            // material_num_max.
                            if (dd_DataPool.root.GetTotalItemNum() >= DATAPOOL.root.pc.material_num_max)
                            {
                                dd_DataCommon.root.itemovertype = (int)OverItemType.Item;
                                RootController.root.dialogController.SetDialog(DIALOG_ID.ITEM_OVER_DIALOG, null);
                                return;
                            }
                            break;
                        case TownType.TOWN_TYPE_GOLDSMITH:
                            // Goldsmith results count as weapons, limited by weapon_num_max.
                            if (dd_DataPool.root.GetTotalWeaponNum() >= DATAPOOL.root.pc.weapon_num_max)
                            {
                                dd_DataCommon.root.itemovertype = (int)OverItemType.Weapon;
                                RootController.root.dialogController.SetDialog(DIALOG_ID.ITEM_OVER_DIALOG, null);
                                return;
                            }
                            break;
                    }
                    // Any other facility, or a check that passed, goes straight to the finish
                    // dialog.
                    RootController.root.dialogController.SetDialog(DIALOG_ID.MIX_FINISH_DIALOG, OnMixFinishDialog);
                    break;

                default:
                    _town.ButtonClicked(buttonname);
                    break;
            }
        }
        #endregion


        /// <summary>
        /// Result handler of the mix finish dialog; whatever the result, it hides the finish sprite
        /// afterwards.
        /// </summary>
        private void OnMixFinishDialog(GameObject go, string result)
        {
            switch (result)
            {
                case "Button_Close":
                    // On close, if storage now holds more than its maximum, the player is sent to
                    // the map screen.
                    if (DATAPOOL.root.pc.storage_num_max < dd_DataPool.root.GetStorageNum())
                    {
                        RootController.root.screenController.SetScreen(SCREEN_ID.MAP_SCREEN);
                    }
                    break;
                default:
                    break;
            }
            _spriteMixFinish.gameObject.SetActive(false);
        }
    }

    #region 施設ごとの処理
    /// <summary>
    /// Warehouse menu: item list, item sale and upgrade.
    /// </summary>
    public class TownTopScreenWarehouse : TownTopScreen.TownTopScreenInterface
    {
        #region ボタン名定義
        private const string LIST = "Button_LIST";
        private const string SALE = "Button_Sale";
        #endregion

        #region 定数定義
        private const string BUILDING_UPGRADE = "Button_Upgrade";
        #endregion
        /// <summary>
        /// Every call returns new descriptors; the upgrade entry is the one InitButtonList hides at
        /// max level.
        /// </summary>
        public TownTopScreen.InvokeScreenMap[] CreateInvokeScreenMap()
        {
            return new TownTopScreen.InvokeScreenMap[]
            {
                new TownTopScreen.InvokeScreenMap(LIST,  "button_moji_05_item_list", 92, "アイテムを確認できます",false),
                new TownTopScreen.InvokeScreenMap(SALE,  "button_moji_05_item_sell", 93, "不要なアイテムを売却します",false),
                new TownTopScreen.InvokeScreenMap(BUILDING_UPGRADE,  "button_moji_05_upgrade", 83, "建物をアップグレードします",false),
            };
        }

        public void ButtonClicked(string buttonname)
        {
            switch (buttonname)
            {
                case LIST:
                    // Both item screens reuse the weapon list screens, switched to item mode by
                    // setting the list type before the screen change.
                    dd_DataCommon.root._listType = dd_ListScreen.LIST_TYPE.ITEM;
                    RootController.root.screenController.SetScreen(SCREEN_ID.WEAPON_LIST_SCREEN);
                    break;

                case SALE:
                    dd_DataCommon.root._listType = dd_ListScreen.LIST_TYPE.ITEM;
                    RootController.root.screenController.SetScreen(SCREEN_ID.WEAPON_SELL_SCREEN);
                    break;
				case BUILDING_UPGRADE:
					RootController.root.screenController.SetScreen(SCREEN_ID.BUILDING_UPGRADE_SCREEN);
					break;
            }
        }

        public string titleSprite
        {
            get { return "title_townmap_top_09"; }
        }
        public int tickerId
        {
            get { return 145; }
        }
    }

    /// <summary>
    /// Herbalist menu: buy items, mix items and upgrade.
    /// </summary>
    public class TownTopScreenHerbalist : TownTopScreen.TownTopScreenInterface
    {
        #region ボタン名定義
        private const string ITEM_SHOP = "Button_ItemShop";
        private const string ITEM_MIX = "Button_ItemMix";
        #endregion

        #region 定数定義
        private const string BUILDING_UPGRADE = "Button_Upgrade";
        #endregion

        public TownTopScreen.InvokeScreenMap[] CreateInvokeScreenMap()
        {
            return new TownTopScreen.InvokeScreenMap[]
            {
                new TownTopScreen.InvokeScreenMap(ITEM_SHOP,  "button_moji_05_item_buy", 94, "アイテムの購入ができます",false),
                new TownTopScreen.InvokeScreenMap(ITEM_MIX,  "button_moji_05_item_mix", 95, "アイテムの調合ができます",false),
                new TownTopScreen.InvokeScreenMap(BUILDING_UPGRADE,  "button_moji_05_upgrade", 83, "建物をアップグレードします",false),
            };
        }

        public void ButtonClicked(string buttonname)
        {
            switch (buttonname)
            {
                case ITEM_SHOP:
                    RootController.root.screenController.SetScreen(SCREEN_ID.ITEM_SHOP_SCREEN);
                    break;
                case ITEM_MIX:
                    RootController.root.screenController.SetScreen(SCREEN_ID.ITEM_MIXING_SCREEN);
                    break;
				case BUILDING_UPGRADE:
					RootController.root.screenController.SetScreen(SCREEN_ID.BUILDING_UPGRADE_SCREEN);
					break;
            }
        }

        public string titleSprite
        {
            get { return "title_townmap_top_01"; }
        }
        public int tickerId
        {
            get { return 146; }
        }
    }

    /// <summary>
    /// Dormitory menu with the character management actions plus upgrade.
    /// </summary>
    public class TownTopScreenDormitory : TownTopScreen.TownTopScreenInterface
    {
        #region ボタン名定義
        private const string ORGANIZATION = "Button_Organization";
        private const string STRENGTHENING = "Button_Strengthening";
        private const string EVOLUTION = "Button_Evolution";
        private const string REFINING = "Button_Refining";
        private const string DISCHANGE = "Button_Dischange";
        private const string MAGIC = "Button_Magic";
        private const string CHARACTER_LIST = "Button_List";

        #endregion

        #region 定数定義
        private const string BUILDING_UPGRADE = "Button_Upgrade";
        #endregion

        public TownTopScreen.InvokeScreenMap[] CreateInvokeScreenMap()
        {
            // Fixed to true, so the equip entry always uses label id 88, the change-equipment text
            // and is enabled; the other branches are never taken.
            var iosjudge = true;
            return new TownTopScreen.InvokeScreenMap[]
            {
                new TownTopScreen.InvokeScreenMap(ORGANIZATION,  "button_moji_05_formation", 85, "ブレイカーを編成します",false),
                new TownTopScreen.InvokeScreenMap(STRENGTHENING,  "button_moji_05_strength", 86, "ブレイカーを強化します",false),
                new TownTopScreen.InvokeScreenMap(EVOLUTION,  "button_moji_05_awakening", 87, "ブレイカーを進化します",false),
                new TownTopScreen.InvokeScreenMap(REFINING,  "button_moji_05_equip", iosjudge ? 88 : 84, iosjudge ? "装備を変更することができます" : "ダンジョングリアで解放されます",iosjudge ? false: true),
                new TownTopScreen.InvokeScreenMap(DISCHANGE,  "button_moji_05_discharge", 89, "不要なブレイカーを解雇します",false),
                new TownTopScreen.InvokeScreenMap(MAGIC,  "button_moji_05_masic_stone", 90, "ルーンを使用して強化します",false),
				new TownTopScreen.InvokeScreenMap(CHARACTER_LIST,  "button_moji_05_breakers_list", 91, "ブレイカー一覧",false),
				new TownTopScreen.InvokeScreenMap(BUILDING_UPGRADE,  "button_moji_05_upgrade", 83, "建物をアップグレードします",false),
            };
        }

        /// <summary>
        /// Each button name maps to one screen change; names not listed do nothing.
        /// </summary>
        public void ButtonClicked(string buttonname)
        {
            switch (buttonname)
            {
                case ORGANIZATION:
                    RootController.root.screenController.SetScreen(SCREEN_ID.CHARACTER_FORMATAION_SCREEN);
                    break;

                case STRENGTHENING:
                    RootController.root.screenController.SetScreen(SCREEN_ID.CHARACTER_MIX_BASE_SCREEN);
                    break;

                case EVOLUTION:
                    RootController.root.screenController.SetScreen(SCREEN_ID.CHARACTER_EVOLUTION_SELECT_SCREEN);
                    break;

                case REFINING:
                    RootController.root.screenController.SetScreen(SCREEN_ID.CHARACTER_EQUIP_SCREEN);
                    break;

                case DISCHANGE:
                    RootController.root.screenController.SetScreen(SCREEN_ID.CHARACTER_DELETE_SELECT_SCREEN);
                    break;

                case MAGIC:
                    RootController.root.screenController.SetScreen(SCREEN_ID.POWER_UP_CHARACTER_SELECT_SCREEN);
                    break;
                case CHARACTER_LIST:
                    RootController.root.screenController.SetScreen(SCREEN_ID.CHARACTER_LIST_SCREEN);
                    break;
				case BUILDING_UPGRADE:
					RootController.root.screenController.SetScreen(SCREEN_ID.BUILDING_UPGRADE_SCREEN);
					break;

                default:
                    break;
            }
        }

        public string titleSprite
        {
            get { return "title_townmap_top_08"; }
        }
        public int tickerId
        {
            get { return 147; }
        }
    }

    /// <summary>
    /// Canteen menu: request list, orb-for-item exchange and upgrade.
    /// </summary>
    public class TownTopScreenCanteen : TownTopScreen.TownTopScreenInterface
    {
        #region ボタン名定義
        private const string REQUEST_LIST = "Button_RequestList";
        private const string _BUTTON_POINT_CHANGE = "BUTTON_POINT_CHANGE";
        #endregion

        #region 定数定義
        private const string BUILDING_UPGRADE = "Button_Upgrade";
        #endregion

        /// <summary>
        /// The request list entry has empty text and relies on label id 105; point exchange is
        /// marked disabled while the player level is below 6.
        /// </summary>
        public TownTopScreen.InvokeScreenMap[] CreateInvokeScreenMap()
        {
            return new TownTopScreen.InvokeScreenMap[]
            {
                new TownTopScreen.InvokeScreenMap(REQUEST_LIST,  "button_moji_05_request_list", 105, string.Empty,false),
                new TownTopScreen.InvokeScreenMap(_BUTTON_POINT_CHANGE,  "button_moji_05_submenu_pointexchange", 109, "オーブをアイテムに交換します",DATAPOOL.root.pc.level < 6 ? true : false),
				new TownTopScreen.InvokeScreenMap(BUILDING_UPGRADE,  "button_moji_05_upgrade", 83, "建物をアップグレードします",false),
            };
        }

        public void ButtonClicked(string buttonname)
        {
            switch (buttonname)
            {
                case REQUEST_LIST:
                    RootController.root.screenController.SetScreen(SCREEN_ID.REQUESTLIST_SCREEN);
                    break;
				case BUILDING_UPGRADE:
					RootController.root.screenController.SetScreen(SCREEN_ID.BUILDING_UPGRADE_SCREEN);
					break;
                case _BUTTON_POINT_CHANGE:
                    // The exchange screen opens only after the exchange index request succeeds, in
                    // OnGetExchageIndex.
                    RootController.root.networkController.GetExchageIndex(OnGetExchageIndex);
                    break;
            }
        }
        /// <summary>
        /// Success opens the exchange screen; other results are only logged, so the player stays on
        /// this screen.
        /// </summary>
        public void OnGetExchageIndex(string result)
        {
            if (result != "rc_normal")
            {
                Debug.Log("OnGetFriendList error = " + result);
                return;
            }
            RootController.root.screenController.SetScreen(SCREEN_ID.EXCHANGE_SCREEN);
        }
        public string titleSprite
        {
            get { return "title_townmap_top_12"; }
        }
        public int tickerId
        {
            get { return 148; }
        }
    }

    /// <summary>
    /// Item shop menu: buy items and upgrade.
    /// </summary>
    public class TownTopScreenItemShop : TownTopScreen.TownTopScreenInterface
    {
        #region ボタン名定義
        private const string ITEM_SHOP = "Button_ItemShop";
        #endregion

        #region 定数定義
        private const string BUILDING_UPGRADE = "Button_Upgrade";
        #endregion

        public TownTopScreen.InvokeScreenMap[] CreateInvokeScreenMap()
        {
            return new TownTopScreen.InvokeScreenMap[]
            {
                new TownTopScreen.InvokeScreenMap(ITEM_SHOP,  "button_moji_05_item_buy", 101, "アイテムの購入ができます",false),
				new TownTopScreen.InvokeScreenMap(BUILDING_UPGRADE,  "button_moji_05_upgrade", 83, "建物をアップグレードします",false),
            };
        }

        public void ButtonClicked(string buttonname)
        {
            switch (buttonname)
            {
                case ITEM_SHOP:
                    RootController.root.screenController.SetScreen(SCREEN_ID.ITEM_SHOP_SCREEN);
                    break;
				case BUILDING_UPGRADE:
					RootController.root.screenController.SetScreen(SCREEN_ID.BUILDING_UPGRADE_SCREEN);
					break;
            }
        }

        public string titleSprite
        {
            get { return "title_townmap_top_04"; }
        }
        public int tickerId
        { 
            get { return 149; }
        }
    }

    /// <summary>
    /// Goldsmith menu: buy items, make accessories and upgrade.
    /// </summary>
    public class TownTopScreenGoldsmith : TownTopScreen.TownTopScreenInterface
    {
        #region ボタン名定義
        private const string CREATE_ITEM = "Button_CreateItem";
        #endregion

        #region 定数定義
        private const string BUILDING_UPGRADE = "Button_Upgrade";
        private const string ITEM_SHOP = "Button_ItemShop";
        #endregion

        public TownTopScreen.InvokeScreenMap[] CreateInvokeScreenMap()
        {
            return new TownTopScreen.InvokeScreenMap[]
            {
                new TownTopScreen.InvokeScreenMap(ITEM_SHOP,  "button_moji_05_item_buy", 101, "アイテムの購入ができます",false),
                new TownTopScreen.InvokeScreenMap(CREATE_ITEM,  "button_moji_05_accessory_make", 104, "アクセサリの作成ができます",false),
				new TownTopScreen.InvokeScreenMap(BUILDING_UPGRADE,  "button_moji_05_upgrade", 83, "建物をアップグレードします",false),
            };
        }

        public void ButtonClicked(string buttonname)
        {
            switch (buttonname)
            {
                case ITEM_SHOP:
                    RootController.root.screenController.SetScreen(SCREEN_ID.ITEM_SHOP_SCREEN);
                    break;
                // Accessory making opens the same mixing screen the herbalist uses for item
                // mixing.
                case CREATE_ITEM:
                    RootController.root.screenController.SetScreen(SCREEN_ID.ITEM_MIXING_SCREEN);
                    break;
				case BUILDING_UPGRADE:
					RootController.root.screenController.SetScreen(SCREEN_ID.BUILDING_UPGRADE_SCREEN);
					break;
            }
        }

        public string titleSprite
        {
            get { return "title_townmap_top_06"; }
        }
        public int tickerId
        {
            get { return 150; }
        }
    }

    /// <summary>
    /// Sub-menu (option facility): news, friends, exchange, book, settings, help, invite, data
    /// transfer, inquiry, terms and credits. Its InitLevel path hides the building level.
    /// </summary>
    public class TownTopScreenSubMenu : TownTopScreen.TownTopScreenInterface
    {
        #region ボタン名定義
        private const string _BUTTON_NEWS = "BUTTON_NEWS";
        private const string _BUTTON_FRIEND = "BUTTON_FRIEND";
        private const string _BUTTON_POINT_CHANGE = "BUTTON_POINT_CHANGE";
        private const string _BUTTON_BOOK = "BUTTON_BOOK";
        private const string _BUTTON_OPTION = "BUTTON_OPTION";
        private const string _BUTTON_HELP_LIST = "BUTTON_HELP_LIST";
        private const string _BUTTON_INVITE = "BUTTON_INVITE";
        private const string _BUTTON_HANDING_OVER = "BUTTON_HANDING_OVER";
        private const string _BUTTON_INQUIRY = "BUTTON_INQUIRY";
        private const string _BUTTON_RULE = "BUTTON_RULE";
        private const string _BUTTON_CB_MOREAPPS = "BUTTON_CB_MOREAPPS";
        private const string _BUTTON_CB_REWARDVIDEO = "BUTTON_CB_REWARDVIDEO";
        private const string _BUTTON_DEBUG = "BUTTON_DEBUG";
        private const string _BUTTON_DEBUG_CHARALIST = "BUTTON_DEBUG_CHARALIST";
        private const string _BUTTON_DEBUG_EFFECT = "BUTTON_DEBUG_EFFECT";
        private const string _BUTTON_DEBUG_ENDING = "BUTTON_DEBUG_ENDING";
        private const string _BUTTON_CREDITS = "BUTTON_CREDITS";
        private const string _BUTTON_DEBUG_REQUEST = "BUTTON_DEBUG_REQUEST";
        private const string _BUTTON_DEBUG_GETUSERDATA = "_BUTTON_DEBUG_GETUSERDATA";
        private const string _BUTTON_DEBUG_SMARTBEAT = "_BUTTON_DEBUG_SMARTBEAT";
		private const string _BUTTON_DEBUG_DIALOG  = "BUTTON_DEBUG_DIALOG";
        #endregion
        /// <summary>
        /// Point exchange is disabled below player level 6, the same rule the canteen uses; the
        /// invite entry is one of the sprites dropped when iosjudge is set.
        /// </summary>
        public TownTopScreen.InvokeScreenMap[] CreateInvokeScreenMap()
        {
            bool tutorialflg = DATAPOOL.root.pc.progress == (int)TUTORIAL_PROGRESS.FREAST;
            VersionCheck version = new VersionCheck();
            return new TownTopScreen.InvokeScreenMap[]
            {
                new TownTopScreen.InvokeScreenMap(_BUTTON_NEWS,  "button_moji_05_submenu_information", 107, "最新の情報を確認できます",false),
                new TownTopScreen.InvokeScreenMap(_BUTTON_FRIEND,  "button_moji_05_friend", 108, "フレンドの一覧が見れます",false),
                new TownTopScreen.InvokeScreenMap(_BUTTON_POINT_CHANGE,  "button_moji_05_submenu_pointexchange", 109, "オーブをアイテムに交換します",DATAPOOL.root.pc.level < 6 ? true : false),
                new TownTopScreen.InvokeScreenMap(_BUTTON_BOOK,  "button_moji_05_submenu_book", 110, "図鑑を見ることができます",false),
                new TownTopScreen.InvokeScreenMap(_BUTTON_OPTION,  "button_moji_05_option", 111, "オプション周りの調整ができます",false),
                new TownTopScreen.InvokeScreenMap(_BUTTON_HELP_LIST,  "button_moji_05_submenu_help", 112, "ヘルプの確認ができます",false),
                new TownTopScreen.InvokeScreenMap(_BUTTON_INVITE,  "button_moji_05_submenu_serial", 113, "招待コードの入力ができます",false),
                new TownTopScreen.InvokeScreenMap(_BUTTON_HANDING_OVER,  "button_moji_05_submenu_modelchange", 114, "データ引き継ぎができます",false),
                new TownTopScreen.InvokeScreenMap(_BUTTON_INQUIRY,  "button_moji_05_submenu_inquiry", 115, "お困りのときにご確認ください",false),
                new TownTopScreen.InvokeScreenMap(_BUTTON_RULE,  "button_moji_05_submenu_privacy", 116, "利用規約についての確認ができます",false),
				new TownTopScreen.InvokeScreenMap(_BUTTON_CREDITS,  "button_moji_05_submenu_credit", 117, "クレジット画面",false),
            };
        }

        /// <summary>
        /// Buttons either open a web view dialog, switch or push a screen, or start a network
        /// request whose callback continues the flow.
        /// </summary>
        public void ButtonClicked(string buttonname)
        {
            switch (buttonname)
            {
                case _BUTTON_NEWS:
                    // The web view reads its address from a static field, so the field must be set
                    // before the dialog opens.
                    WebViewDialog._webviewURL = DefConst.NEWS_URL;
                    RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_WEBVIEW, null);
                    break;

                case _BUTTON_FRIEND:
                    // Friend list type 0 with back-to-map off, set before the friend screen opens.
                    dd_DataCommon.root.friendlisttype = 0;
                    dd_DataCommon.root.friendlistBack2Map = false;
                    RootController.root.screenController.SetScreen(SCREEN_ID.FRIEND_SCREEN);
                    break;

                case _BUTTON_BOOK:
                    RootController.root.screenController.SetScreen(SCREEN_ID.BOOK_SCREEN);
                    break;

                case _BUTTON_HELP_LIST:
                    WebViewDialog._webviewURL = DefConst.HELP_URL;
                    RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_WEBVIEW, null);
                    break;

                case _BUTTON_OPTION:
                    // Option, invite, credits and model change are pushed rather than set; when
                    // they pop, OnPopScreen restores this screen's title and ticker.
                    RootController.root.screenController.PushScreen(SCREEN_ID.OPTION_SETTING_SCREEN);
                    break;

                case _BUTTON_INVITE:
                    RootController.root.screenController.PushScreen(SCREEN_ID.SERIAL_SCREEN);
                    break;

                case _BUTTON_POINT_CHANGE:
                    RootController.root.networkController.GetExchageIndex(OnGetExchageIndex);
                    break;

                case _BUTTON_HANDING_OVER:
                    // If a transfer code and password are already stored, the model change screen
                    // opens at once without network calls.
                    if (DATAPOOL.root.transfer != null && !string.IsNullOrEmpty(DATAPOOL.root.transfer.code) && !string.IsNullOrEmpty(DATAPOOL.root.transfer.password))
                    {
                        OnGetModelChangePassword("rc_normal");
                        return;
                    }

                    // Otherwise the chain is code request, then a password request if needed, then
                    // the model change screen.
                    RootController.root.networkController.GetModelChangeCode(OnGetModelChangeCode);
                    break;

                case _BUTTON_INQUIRY:
                    // The inquiry mail is created only after the transfer index request succeeds.
                    RootController.root.networkController.GetTransferIndex(OnGetTransferIndex);
                    break;

                case _BUTTON_RULE:
                    WebViewDialog._webviewURL = DefConst.TERMS_URL;
                    RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_WEBVIEW, null);
                    break;
                    
                case _BUTTON_CREDITS:
                    // Credits opened from here run in non-ending mode.
                    dd_DataCommon.root._endingmode = false;
                    RootController.root.screenController.PushScreen(SCREEN_ID.CREDITS_SCREEN);
                    break;

                // Both of these button names have empty cases and do nothing.
                case _BUTTON_CB_MOREAPPS:
                    break;

                case _BUTTON_CB_REWARDVIDEO:
                    break;
            }
        }

        public UnityEngine.Object crashMe()
        {
            return null;
        }

        /// <summary>
        /// On success, starts a VGThread whose body wraps CreateInquiryMail in a UnityFuncHolder
        /// and hands it to UnityTask.Exec; the true it returns is not used here.
        /// </summary>
        public void OnGetTransferIndex(string result)
        {
            if (result != "rc_normal")
            {
                Debug.Log("OnGetTransferIndex erro = " + result);
                return;
            }
            EvvaVo.VGThread.CreateThread(() =>
            {
                var holder = new EvvaVo.UnityFuncHolder<bool>(() =>
                {
                    InquiryAndPolicy.CreateInquiryMail();
                    return true;
                });
                EvvaVo.UnityTask.Exec(holder);
            });
        }
        /// <summary>
        /// Same as the canteen version: on success the exchange screen opens, otherwise the result
        /// is only logged.
        /// </summary>
        public void OnGetExchageIndex(string result)
        {
            if (result != "rc_normal")
            {
                Debug.Log("OnGetFriendList error = " + result);
                return;
            }
            RootController.root.screenController.SetScreen(SCREEN_ID.EXCHANGE_SCREEN);
        }

        /// <summary>
        /// After a successful code request, skips the password request when a password is already
        /// stored.
        /// </summary>
        public void OnGetModelChangeCode(string result)
        {
            if (result != "rc_normal")
            {
                Debug.Log("OnGetModelChangeCode error = " + result);
                return;
            }

            if (!string.IsNullOrEmpty(DATAPOOL.root.transfer.password))
            {
                OnGetModelChangePassword("rc_normal");
                return;
            }

            RootController.root.networkController.GetModelChangePassword(OnGetModelChangePassword);
        }
        /// <summary>
        /// Final step of the transfer chain; the default argument lets the shortcut paths call it
        /// directly as a success.
        /// </summary>
        public void OnGetModelChangePassword(string result = "rc_normal")
        {
            if (result != "rc_normal")
            {
                Debug.Log("OnGetModelChangePassword error = " + result);
                return;
            }

            RootController.root.screenController.PushScreen(SCREEN_ID.MODELCHANGE_SCREEN);
        }

        public string titleSprite
        {
            get { return "title_submenu_01"; }
        }
        public int tickerId
        {
            get { return 154; }
        }
    }

    /// <summary>
    /// Theater menu with a single movie entry whose click takes no action.
    /// </summary>
    public class TownTopScreenTheater : TownTopScreen.TownTopScreenInterface
    {
        #region ボタン名定義
        private const string SELECTMOVIE = "Button_Movie";
        #endregion

        public TownTopScreen.InvokeScreenMap[] CreateInvokeScreenMap()
        {
            return new TownTopScreen.InvokeScreenMap[]
            {
                new TownTopScreen.InvokeScreenMap(SELECTMOVIE,  "button_moji_05_weapon_evolution", 106, string.Empty,false),
            };
        }

        public void ButtonClicked(string buttonname)
        {
            switch (buttonname)
            {
                case SELECTMOVIE:
                    break;
            }
        }

        public string titleSprite
        {
            get { return "title_townmap_top_07"; }
        }
        public int tickerId
        {
            // Uses the same ticker text id as the sub-menu.
            get { return 154; }
        }
    }
    #endregion
}

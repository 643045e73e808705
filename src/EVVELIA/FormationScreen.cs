/*
 * Drives the party formation screen for two party kinds, dungeon and arena. Each kind has its own
 * horizontally scrolled list of deck pages and its own page dots, and CreateScreen builds both
 * once. Arrays are indexed by party kind and their lists by deck slot, with _partyKind and
 * _currentIndex picking the active page. Once _updateStartFlag is set, Update reads the current
 * page from the panel's scroll position every frame, which drives cursors, dots, page buttons and
 * the total power figure. Taps either open the change screen or, in change mode, swap two slots
 * and send the deck to the server, and the dungeon page is kept in LocalStore across visits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace EVVELIA
{
	public class FormationScreen : ScreenBase
	{
        private const string _LIST_PASS = "Anchor/Panel_PartyList";
        private const string _LIST_ARENA_PASS = "Anchor/Panel_PartyListArena";
        private const string _HEADER_PASS = "Anchor/Panel_Header";

        /// <summary>
        /// Party kinds double as indexes into every per-kind array in this class, and
        /// _PARTY_KIND_MAX is the length of those arrays.
        /// </summary>
        public const int _PARTY_KIND_NORMAL = 0;
        public const int _PARTY_KIND_ARENA = 1;
        public const int _PARTY_KIND_MAX = 2;

        [SerializeField]
		public GameObject _prefabParty = null;
        /// <summary>
        /// Per-kind arrays hold the list panel, the party GameObjects and their FormationParty
        /// components, filled in deck-slot order so that index j is deck j in both lists.
        /// </summary>
        private GameObject[] _panelPartyList = null;
        private List<GameObject>[] _goPartyList = null;
        private List<FormationParty>[] _partyList = null;
        
        [SerializeField]
        public dd_Number _deckNum = null;

        //現在何ページ目
        private int _currentIndex;
        //編成できるデッキ数
        private int _deckMax;
        //定位置に寄せる機能を持ったUIScrollView
        private UICenterOnChild[] _centerChild = null;
        //更新開始フラグ
        private bool _updateStartFlag;
        /// <summary>
        /// Width of one deck page in panel units. Page j sits at x = 740 * j, and UpdateDeckNum
        /// turns the panel offset back into a page number with it.
        /// </summary>
        private const float _SCREEN_WIDTH = 740.0f;
        private bool test;

        /// <summary>
        /// Active party kind, used as the first index into every per-kind array.
        /// </summary>
        private int _partyKind;

        [SerializeField]
        public UISprite _spritePartyType = null;

        //合計戦闘力用
        private int _currenttotalparam;
        /// <summary>
        /// Start and end values of the total power animation after a recommendation: F is taken
        /// from _currenttotalparam and T is recomputed from the reloaded party.
        /// </summary>
        private int _viewtotalparamF;
        private int _viewtotalparamT;        
        [SerializeField]
        public dd_Number _numtotalparam = null;

        //登録ポイント表示用
        [SerializeField]
		public GameObject _prefabPoint = null;
        [SerializeField]
        public GameObject[] _goParentPoint = null;
        //サムネイル格納用リスト
        private List<UISprite>[] _spritePointList;

        //入れ替え用ボタン
        [SerializeField]
        public GameObject _panelchange = null;
        [SerializeField]
        public GameObject _panelarrow = null;
        [SerializeField]
        public UIButton _buttonright = null;
        [SerializeField]
        public UIButton _buttonleft = null;
        [SerializeField]
        public GameObject _gobuttonright = null;
        [SerializeField]
        public GameObject _gobuttonleft = null;

        //編成モードフラグ
        private bool _changemode;
        /// <summary>
        /// Page to centre the dungeon list on when it is first shown. It is set to -1 once
        /// StartMoveList has used it, and Tab_Dungeon checks for -1 so the centring is not done
        /// twice.
        /// </summary>
        private int _initformationindex;

        #region process method
        public override void CreateScreen()
        {
            // Applies swipe tuning to the dungeon list panel and its centring child only.
            SwipeSettings.UpdateMomemtumAmount(contentsRoot.Find(_LIST_PASS).gameObject);
            SwipeSettings.UpdateNextPageThreshold(contentsRoot.Find(_LIST_PASS + "/UICenterOnChild").gameObject);

            RootController.root.mainStatus.UpdateSort(MainStatus.SORT.VIEW_PARAMS);

            dd_DataCommon.root._formationchangebackscreen = SCREEN_ID.CHARACTER_FORMATAION_SCREEN;
            _updateStartFlag = false;
            _partyKind = dd_DataCommon.root._partyKind;
            // Restores the dungeon page saved earlier; the arena list always starts at page 0.
            _currentIndex = LocalStore.lastFormationIndex;
            if (_partyKind == _PARTY_KIND_ARENA)
            {
                _currentIndex = 0;
            }
            _initformationindex = _currentIndex;
            Debug.Log("_currentIndex:" + _currentIndex);


            // Must be allocated before InitPartyList runs, because it fills this array per kind;
            // _centerChild below is handled the same way.
            _panelPartyList = new GameObject[_PARTY_KIND_MAX];
            
            //表示パーティの編成時ティッカーテキストを表示する
            SetFormationTicker(_partyKind);
                
            UIToggle[] toggleheader=new UIToggle[_PARTY_KIND_MAX]
                {
                    contentsRoot.Find( "Anchor/Panel_Header/Tab_Dungeon").GetComponent<UIToggle>(),
                    contentsRoot.Find( "Anchor/Panel_Header/Tab_Arena").GetComponent<UIToggle>()
                };

            //編成数
            int[] deckMaxList = new int[_PARTY_KIND_MAX]
                {
                    DATAPOOL.root.deck.Length,
                    DATAPOOL.root.arenadeck.Length
                };

            _goPartyList=new List<GameObject>[_PARTY_KIND_MAX]
                {
                    new List<GameObject>(),
                    new List<GameObject>()
                };
            _partyList=new List<FormationParty>[_PARTY_KIND_MAX]
                {
                    new List<FormationParty>(),
                    new List<FormationParty>()
                };
            _spritePointList = new List<UISprite>[_PARTY_KIND_MAX]
                {
                    new List<UISprite>(),
                    new List<UISprite>()
                };
            // Page count of the active kind; for example, three dungeon decks give pages 0 to 2.
            _deckMax = deckMaxList[_partyKind];
            _centerChild = new UICenterOnChild[(int)_PARTY_KIND_MAX];
            //リストの生成
            for (int i = 0; i < (int)_PARTY_KIND_MAX; i++)
            {
                // Both kinds are built up front, so switching tabs only toggles visibility. Only
                // the active kind's header tab starts on.
                InitPartyList(i, deckMaxList[i]);
                if (i == _partyKind)
                {
                    toggleheader[i].startsActive=true;
                    continue;
                }
                toggleheader[i].startsActive=false;
            }

            //表示パーティ設定
            SetViewParty(_partyKind);

            //ページ切替ボタン更新
            UpdatePageSelctButton();

            //合計体力・攻撃力
            UpdateCharaParamAll(_currentIndex);

            //入れ替え用ボタン表示・非表示切替
            _panelchange.SetActive(false);

            // Arena data may not be loaded yet. In that case base.CreateScreen and the per-frame
            // page tracking wait for OnGetArenaInfo.
            if (_partyKind == _PARTY_KIND_ARENA&&dd_DataPool.root.GetArenaInfo()==null)
            {
                //アリーナ情報取得
                RootController.root.networkController.GetArenaInfo(OnGetArenaInfo);
            }
            else
            {
                //通常処理
                    base.CreateScreen();
                    // From here on, Update calls UpdateDeckNum every frame.
                    _updateStartFlag = true;
            }
        }

        /// <summary>
        /// パーティ編成で使用する関数
        /// </summary>
        public static void SetFormationTicker(int partyKind)
        {
            // Any kind other than arena uses the dungeon text. When the text entry is missing, the
            // ticker is left as it was.
            string ticker = string.Empty;
            staticdata.clientText sdClientText = null;
            if(partyKind == FormationScreen._PARTY_KIND_ARENA){
                sdClientText = dd_DataPool.root.GetSDClientTextData(SD_CLIENT_TEXT_ID.ARENA_PARTY_TICKAR_TEXT);
            }
            else{
                sdClientText = dd_DataPool.root.GetSDClientTextData(SD_CLIENT_TEXT_ID.DUNGEON_PARTY_TICKAR_TEXT);
            }
            
            if(sdClientText != null){
                ticker = sdClientText.message;
                // The ticker takes an array, so a single message is passed, and the ticker is then
                // reset and started.
                RootController.root.mainStatus.SetTickerText(new string[]{ticker});
                RootController.root.mainStatus.InitTicker();
                RootController.root.mainStatus.StartTicker();
            }
        }

        /// <summary>
        /// Completes CreateScreen once arena info arrives. On a non-normal result it only logs, so
        /// base.CreateScreen does not run and _updateStartFlag stays false.
        /// </summary>
        private void OnGetArenaInfo(string result)
        {
            if (result != RCLib.RC_NORMAL)
            {
                Debug.Log("OnGetArenaInfo error = " + result);
                return;
            }

            // Refreshes the shown arena party now that arena data exists.
            _partyList[_partyKind][_currentIndex].UpdateCharaData();

            base.CreateScreen();
            _updateStartFlag = true;
        }

        /// <summary>
        /// パーティリストの生成
        /// </summary>
        private void InitPartyList(int kind, int deckMax)
        {
            // The path array is indexed by kind, so its order matches the 0 and 1 kind constants.
            string[] listpass = new string[2] { _LIST_PASS, _LIST_ARENA_PASS };
            GameObject goPartyListParent = contentsRoot.Find( listpass[kind]+"/UICenterOnChild").gameObject;
            _panelPartyList[kind] = contentsRoot.Find( listpass[kind]).gameObject;
            for (int i = 0; i < deckMax; i++)
            {
                // One prefab is created per deck slot. Each child takes the panel's layer, and
                // CreateFormationParty receives its slot and kind.
                _goPartyList[kind].Add(NGUITools.AddChild(goPartyListParent, _prefabParty));
                NGUITools.SetLayer(_goPartyList[kind][i], _panelPartyList[kind].layer);
                _partyList[kind].Add(_goPartyList[kind][i].GetComponent<FormationParty>());
                _partyList[kind][i].CreateFormationParty(i, kind);
            }
            _centerChild[kind] = goPartyListParent.GetComponent<UICenterOnChild>();

            //現在地調整
            if (kind==(int)_PARTY_KIND_NORMAL&&_partyKind != (int)_PARTY_KIND_NORMAL)
            {
                // When the screen opens in arena mode, the dungeon list is still placed on the
                // saved page: that item is put at 740 * index and centred on, so index 2 gives x =
                // 1480.
                int index=LocalStore.lastFormationIndex;
                _goPartyList[kind][index].transform.localPosition = new Vector3(_SCREEN_WIDTH * index, 0, 0);
                _centerChild[kind].CenterOn(_goPartyList[kind][index].transform);
            }

            // Indicator dots are 20 apart. Dungeon dots start at -20 and arena dots at 0, so three
            // dungeon dots sit at -20, 0 and 20.
            float margin = 20.0f;
            float basePos = (kind == _PARTY_KIND_NORMAL ? -margin : 0.0f);
            for (int i = 0; i < deckMax; i++)
            {
                GameObject goPoint = NGUITools.AddChild(_goParentPoint[kind], _prefabPoint);
                float xpos = basePos + ((float)i * margin);
                goPoint.transform.localPosition = new Vector3(xpos, 0, 0);
                _spritePointList[kind].Add(goPoint.GetComponent<UISprite>());
            }

            //チュートリアルにかかわる初期化
            switch (RootController.root.tutorialController.GetPhase()){
                // During these deck-edit tutorial phases, scrolling is disabled so the list stays
                // on its page.
                case TUTORIAL_PHASE.DECKEDIT1:
                case TUTORIAL_PHASE.DECKEDIT2:
                    _panelPartyList[kind].GetComponent<UIScrollView>().enabled=false;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Centres the dungeon list once on the page chosen at open time. It does nothing in arena
        /// mode or before the centring components exist.
        /// </summary>
        public override void StartMoveList()
        {
            if (_partyKind == _PARTY_KIND_NORMAL && _centerChild != null && _centerChild[_partyKind] != null)
            {
                //画面スクロール位置を再計算
                if (_initformationindex != DATAPOOL.root.deck.Length - 1)
                {
                    // Unless the saved page is the last one, the scroll view is reset and dragged
                    // to its horizontal end before centring.
                    UIScrollView panelscroll = _panelPartyList[0].GetComponent<UIScrollView>();
                    panelscroll.ResetPosition();
                    panelscroll.SetDragAmount(1.0f, 0.0f, false);
                }
                // Syncs _currentIndex, the dots and the page buttons from the current panel
                // position before centring.
                UpdateDeckNum();
                _centerChild[_PARTY_KIND_NORMAL].CenterOn(_goPartyList[_PARTY_KIND_NORMAL][_initformationindex].transform);
                // Marks the initial centring as done; Tab_Dungeon reads -1 and skips calling this
                // again.
                _initformationindex = -1;
            }
        }

        public override void OnOpenScreen()
        {
            // Entering this screen advances the first deck-edit tutorial step before the base open
            // logic runs.
            if( RootController.root.tutorialController.GetPhase() == TUTORIAL_PHASE.DECKEDIT1)
            {
                RootController.root.tutorialController.NextTutorial( string.Empty );
            }
            base.OnOpenScreen();
        }

        public override void OnFinishScreen()
        {
            base.OnFinishScreen();
        }

        public override void BackUpScreen()
        {
            Debug.Log("_currentIndex:" + _currentIndex);
            // Only the dungeon page is persisted, because arena always reopens at page 0.
            if (_partyKind == _PARTY_KIND_NORMAL)
            {
                LocalStore.lastFormationIndex = _currentIndex;
            }
        }

        public override void OnCloseScreen()
        {
            base.OnCloseScreen();
        }
		#endregion
		
		#region listener method
		/// <summary>
		/// Dispatches by button name. Any name not listed must be "chara_" followed by a slot
		/// number.
		/// </summary>
		public void ButtonClicked(string btnname) {
			switch(btnname) {
	           case "Button_Sort":
                    // Advances the shown stat and applies it to every party page of both kinds,
                    // not just the visible one.
                    int sortparamid = RootController.root.mainStatus.NextViewFormationParam();
                    for (int i = 0; i < _partyList.Length; i++)
                    {
                        for (int j = 0; j < _partyList[i].Count; j++)
                        {
                            _partyList[i][j].UpdateViewParam(sortparamid);
                        }
                    }
                    break;

                // Leaves change mode: clears the selection, shows the arrows, re-enables scrolling
                // and puts the page cursor back to 1.
                case "Button_Ok":
		            _panelchange.SetActive(false);
                    _panelarrow.SetActive(true);
                    _changemode=false;
                    _goPartyList[_partyKind][_currentIndex].GetComponent<FormationParty>().ResetAllSelectedChara();
                    _panelPartyList[_partyKind].GetComponent<UIScrollView>().enabled=true;
                    _partyList[_partyKind][_currentIndex].UpdateCursor(1);
                    break;
	           // Enters change mode. Scrolling is disabled so the page cannot change while two
	           // slots are being swapped.
	           case "Button_Form":
		            _panelchange.SetActive(true);
                    _panelarrow.SetActive(false);
                    _changemode=true;
                    _panelPartyList[_partyKind].GetComponent<UIScrollView>().enabled=false;
                    _partyList[_partyKind][_currentIndex].UpdateCursor(2);
		            break;
	           case "Button_Recommend":
			        RootController.root.dialogController.SetDialog(DIALOG_ID.CHARACTER_FORMATION_RECOMMEND_DIALOG, OnRecommendChara);
                    break;
	           case "Tab_Arena":

                    // Saves the dungeon page before leaving it, since Tab_Dungeon restores the
                    // page from LocalStore.
                    if (_partyKind == _PARTY_KIND_NORMAL)
                    {
                        LocalStore.lastFormationIndex = _currentIndex;
                    }
                    SetFormationTicker(FormationScreen._PARTY_KIND_ARENA);
                    // Without arena info, the switch is deferred to OnGetArenaInfo2. Per-frame
                    // tracking is paused meanwhile, because _partyKind is still normal while
                    // _currentIndex is already 0.
                    if (dd_DataPool.root.GetArenaInfo() == null)
                    {
                        _updateStartFlag = false;
                        _currentIndex = 0;
                        RootController.root.networkController.GetArenaInfo(OnGetArenaInfo2);
                    }
                    else
                    {
                        // Immediate switch, running the same steps as OnGetArenaInfo2 except the
                        // party data refresh.
                        _deckMax = DATAPOOL.root.arenadeck.Length;
                        _partyKind = _PARTY_KIND_ARENA;
                        _currentIndex = 0;
                        SetViewParty(_partyKind);
                        UpdatePageSelctButton();
                        var goArenaParty = _goPartyList[_partyKind][_currentIndex].GetComponent<FormationParty>();
                        goArenaParty.ResetAllSelectedChara();
                        UpdateCharaParamAll(_currentIndex);
                        _partyList[_partyKind][_currentIndex].UpdateCursor(1);
                    }
                    break;
	        case "Tab_Dungeon":
                    _deckMax = DATAPOOL.root.deck.Length;
                    _partyKind = _PARTY_KIND_NORMAL;
                    // Restores the saved dungeon page; the arena page is never saved.
                    _currentIndex = LocalStore.lastFormationIndex;
                    //表示パーティの編成時ティッカーテキストを表示する
                    SetFormationTicker(_partyKind);
                    SetViewParty(_partyKind);
                    UpdatePageSelctButton();
                    var goPartyNormal = _goPartyList[_partyKind][_currentIndex].GetComponent<FormationParty>();
                    goPartyNormal.ResetAllSelectedChara();
                    UpdateCharaParamAll(_currentIndex);
                    // If the screen first opened in arena mode, the dungeon list has not been
                    // centred yet, so it is centred now on the restored page.
                    if (_initformationindex != -1)
                    {
 
                        _initformationindex = _currentIndex;
                        StartMoveList();
                    }
                    break;

                // Left and right only centre the list on the neighbouring page. _currentIndex
                // changes later, when UpdateDeckNum reads the new scroll position.
                case "Button_Left":
                    if(_currentIndex>0){
		                RootController.root.soundController.PlaySE(SOUND_ID.PUSHBUTTON_SWITCH_SE, false, 1.0f);
		                _centerChild[_partyKind].CenterOn(
		                    _goPartyList[_partyKind][_currentIndex - 1].transform);
                    }
                    break;
                case "Button_Right":
                    // Right stops at the last page, _deckMax - 1.
                    if(_currentIndex<_deckMax-1){
                        RootController.root.soundController.PlaySE(SOUND_ID.PUSHBUTTON_SWITCH_SE, false, 1.0f);
		                _centerChild[_partyKind].CenterOn(
		                    _goPartyList[_partyKind][_currentIndex + 1].transform);
                    }
                    break;
                
                case "Button_Back":
                    if (_partyKind == _PARTY_KIND_NORMAL)
                    {
                        LocalStore.lastFormationIndex = _currentIndex;
                    }

                    RootController.root.screenController.SetScreen(
                        RootController.root.screenController.GetLastScreen());
                    break;
                    
                default:
                    if (_partyKind == _PARTY_KIND_NORMAL)
                    {
                        LocalStore.lastFormationIndex = _currentIndex;
                    }

			        // The current selection and party kind are handed to the change screen through
			        // shared data.
			        dd_DataCommon.root._charaSelect = _partyList[_partyKind][_currentIndex].GetCharaSelect();
                    dd_DataCommon.root._partyKind=_partyKind;
                    // Slot number taken from the name, so "chara_3" gives 3. A non-numeric suffix
                    // makes int.Parse throw.
                    int pos = int.Parse(btnname.Substring("chara_".Length));
                    
                    var goparty = _goPartyList[_partyKind][_currentIndex].GetComponent<FormationParty>();
            
                    bool checkempty = goparty.CheckEmpty(pos);
                    // Outside change mode, every tap opens the change screen, whether the slot is
                    // empty or not.
                    if(!_changemode){
    			        RootController.root.soundController.PlaySE(SOUND_ID.PUSHBUTTON_SWITCH_SE, false, 1.0f);
                        RootController.root.screenController.SetScreen(SCREEN_ID.CHARACTER_FORMATAION_CHANGE_SCREEN);
                        break;
                    }
                    // In change mode, empty slots are ignored.
                    if (checkempty)
                    {
                        break;
                    }
                    
                    chara_t data=goparty.GetCharaData(pos);
                    // Slots whose chara has a non-zero immutable value cannot be selected or
                    // swapped.
                    if(data==null||data.immutable==0){
                        // The first tap selects a slot. A second tap on the same slot deselects
                        // it; on another slot it swaps the two and sends the new order to the
                        // server.
                        if (goparty.GetSelectedCharaIndex() == -1)
                        {
                            Debug.Log("index:" + pos);
                            RootController.root.soundController.PlaySE(SOUND_ID.PUSHBUTTON_SWITCH_SE, false, 1.0f);
                            goparty.SelectChara(pos);
                        }
                        else
                        {
                            RootController.root.soundController.PlaySE(SOUND_ID.PUSHBUTTON_SWITCH_SE_2, false, 1.0f);
                            if(pos==goparty.GetSelectedCharaIndex())
                            {
                                goparty.ResetAllSelectedChara();
                                // Returns rather than breaks, so no deck is sent when the same
                                // slot is tapped twice.
                                return;
                            }
                            goparty.SwapChara(pos, goparty.GetSelectedCharaIndex());
                            goparty.ResetAllSelectedChara();
                            // OnSetDeck only logs failures, and the local swap stays in place
                            // either way.
                            RootController.root.networkController.SetDeck(_currentIndex, _partyList[_partyKind][_currentIndex].GetCharaSelect(),_partyKind,0, 5, OnSetDeck);
                        }
                    }
                break;
			}
		}

        /// <summary>
        /// Finishes the deferred arena tab switch. On failure it logs and returns, leaving
        /// _partyKind unchanged and _updateStartFlag false.
        /// </summary>
        private void OnGetArenaInfo2(string result)
        {
            if (result != RCLib.RC_NORMAL)
            {
                Debug.Log("OnGetArenaInfo error = " + result);
                return;
            }

            _deckMax = DATAPOOL.root.arenadeck.Length;
            _partyKind = _PARTY_KIND_ARENA;
            _currentIndex = 0;
            SetViewParty(_partyKind);
            UpdatePageSelctButton();
            var goArenaParty = _goPartyList[_partyKind][_currentIndex].GetComponent<FormationParty>();
            goArenaParty.ResetAllSelectedChara();
            _partyList[_partyKind][_currentIndex].UpdateCharaData();
            UpdateCharaParamAll(_currentIndex);
            _partyList[_partyKind][_currentIndex].UpdateCursor(1);
            // Resumes the per-frame page tracking that Tab_Arena paused.
            _updateStartFlag = true;
        }
        

        /// <summary>
        /// Opens the detail screen for the long-pressed slot. Empty slots and charas with a
        /// non-zero immutable value do nothing.
        /// </summary>
        public void ButtonLongPressed(string btnname)
        {
            int pos = int.Parse(btnname.Substring("chara_".Length));
            var goparty = _goPartyList[_partyKind][_currentIndex].GetComponent<FormationParty>();
            chara_t data=goparty.GetCharaData(pos);
            if(data!=null&&data.immutable!=0){
                return;
            }
            if (data != null)
            {

                RootController.root.soundController.PlaySE(SOUND_ID.PUSHBUTTON_SWITCH_SE, false, 1.0f);
                   
                DataCharacter.root._charaData = data;
                DataCharacter.root._detailType=0;
                // Finds the chara's position in the party list by id, so the detail list starts on
                // that chara; it falls back to 0 if no id matches.
                chara_t[] characterlist=goparty.GetCharacterList();
                int setindex=0;
                for(int i=0;i<characterlist.Length;i++)
                {
                    if(characterlist[i].id==data.id)
                    {
                        setindex=i;
                        break;
                    }
                }
                DataCharacter.root.SetCharacterDetailList(setindex,goparty.GetCharacterList());
                RootController.root.screenController.PushScreen(SCREEN_ID.CHARACTER_DETAIL_SCREEN);	            
            
            }
        }

        /// <summary>
        /// Resets the shown stat to -1 on every party page of both kinds.
        /// </summary>
        public override void OnPopScreen()
        {
            for (int i = 0; i < _partyList.Length; i++)
            {
                for (int j = 0; j < _partyList[i].Count; j++)
                {
                    _partyList[i][j].UpdateViewParam(-1);
                }
            }
        }
        /// <summary>
        /// Forwards drag movement to the party on the current page.
        /// </summary>
        public void ButtonMove(Vector2 delta)
        {
            _partyList[_partyKind][_currentIndex].UpdateCharaPos(delta);
        }

        public void ButtonPress(bool isDown)
        {
            Debug.Log("isDown = " + isDown);
            // Only releases are forwarded to the party; presses are just logged.
            if(!isDown)
            {
                _partyList[_partyKind][_currentIndex].OnReleaseButton();
            }
        }
        
		#endregion

        #region custom method

        /// <summary>
        /// Shows the panel and dots of the given kind, hides those of the other kind, and sets the
        /// party-type sprite.
        /// </summary>
        private void SetViewParty(int kind)
        {
            for (int i = 0; i < (int)_PARTY_KIND_MAX; i++)
            {
                if (kind == i)
                {
                    _panelPartyList[i].SetActive(true);
                    _goParentPoint[i].SetActive(true);
                    if (kind == 0)
                    {
                        _spritePartyType.spriteName = "breakers_partymember_dungeon";
                    }
                    else
                    {
                        _spritePartyType.spriteName = "breakers_partymember_arena";
                    }
                    continue;
                }
                _panelPartyList[i].SetActive(false);
                _goParentPoint[i].SetActive(false);
            }
        }


        private void OnSetDeck(string result)
		{
			// Failures are only logged, and a success needs no further work.
			if( result != RCLib.RC_NORMAL ) {
				Debug.Log("OnSetDeck error = " + result);
				return;
			}
		}

        /// <summary>
        /// Runs UpdateDeckNum each frame only after screen creation has finished and while no arena
        /// fetch is pending.
        /// </summary>
        void Update()
        {
            if (_updateStartFlag)
            {
                UpdateDeckNum();
            }
        }

        /// <summary>
        /// Reads the current page from the list panel's x offset, then updates cursors, total
        /// power, dots, page buttons and the page number.
        /// </summary>
        private void UpdateDeckNum()
        {
            int num = 0;
            float posX = _panelPartyList[_partyKind].transform.localPosition.x;
            // Clamps x to the range from -(740 * (_deckMax - 1)) to 0, so overscrolling cannot
            // select a page that does not exist.
            if (posX > 0)
            {
                posX = 0;
            }
            else if (posX < -(_SCREEN_WIDTH * (_deckMax - 1)))
            {
                posX = -(_SCREEN_WIDTH * (_deckMax-1));
            }
            // Rounds to the nearest page. For example, x = -1000 gives (1000 + 370) / 740 = 1.85,
            // which is page 1, and x = -1200 gives page 2.
            num = (int)((Mathf.Abs(posX) + _SCREEN_WIDTH/2) / _SCREEN_WIDTH);

            //0:ノーマルパーティ 1:アリーナパーティ
            bool checkparty=(_partyKind == _PARTY_KIND_ARENA) ? true : false;
            // In arena mode, _currentIndex is forced to 0 before the comparison, so the party
            // whose selection gets cleared is the first arena page.
            if (checkparty)
            {
                _currentIndex = 0;
            }
            GameObject goParty = _goPartyList[_partyKind][_currentIndex];
            FormationParty party = goParty.GetComponent<FormationParty>();
            
            // On a page change, the old page's selection is cleared and the total is recalculated
            // for the new page. Cursor 1 goes to the new page and every other page of both kinds
            // gets 0.
            if (num != _currentIndex)
            {
                party.ResetAllSelectedChara();
                UpdateCharaParamAll(num);
                for (int i = 0; i < _partyList.Length; i++)
                {
                    for (int j = 0; j < _partyList[i].Count; j++)
                    {
                        if(i==_partyKind&&j==num)
                        {
                            _partyList[i][j].UpdateCursor(1);
                            continue;

                        }
                        _partyList[i][j].UpdateCursor(0);
                    }
                }
            }

			_currentIndex = num;
            // The current page's dot uses the page01 sprite and every other dot uses page02.
            for (int i = 0; i < _deckMax;i++ )
            {
                if (i == _currentIndex)
                {
                    _spritePointList[_partyKind][i].spriteName = "mypage_banner_page01";
                    _spritePointList[_partyKind][i].MakePixelPerfect();
                    continue;
                }
                _spritePointList[_partyKind][i].spriteName = "mypage_banner_page02";
                _spritePointList[_partyKind][i].MakePixelPerfect();
            }

            //ページ切替ボタン更新
            UpdatePageSelctButton();

            // The shown number is 1-based, so page 0 displays 1.
            num++;

            _deckNum.UpdateNumber(num.ToString(), dd_Number.NumberColor.WHITE, false );
		}

        /// <summary>
        /// Shows the total for a page and keeps it in _currenttotalparam, which is the start value
        /// for the recommendation animation.
        /// </summary>
        private void UpdateCharaParamAll(int deckNum)
        {
            int allParam = CalcCharaParamAll(deckNum);
            _numtotalparam.UpdateNumber(allParam.ToString(), dd_Number.NumberColor.BASECOLOR, false);
            _numtotalparam.UpdateDepth(30);
            _currenttotalparam = allParam;
        }

        private int CalcCharaParamAll(int deckNum)
        {
            GameObject goParty = _goPartyList[_partyKind][deckNum];
            FormationParty party = goParty.GetComponent<FormationParty>();
            int[] totalparams = party.GetTotalParamList();
            // Sums the first four totals and divides by 100 with truncation, so 12345 + 6789 + 100
            // + 50 = 19284 gives 192. The list must have at least four entries.
            int allParam = totalparams[0]+totalparams[1]+totalparams[2]+totalparams[3];
            allParam /= 100;
            return allParam;
        }


        private void UpdatePageSelctButton()
        {
            // A single page disables both buttons. Page 0 disables only left, the last page
            // disables only right, and any page in between enables both.
            if (_currentIndex == 0 && _deckMax == 1)
            {
                _buttonleft.isEnabled = false;
                _buttonright.isEnabled = false;
                return;
            }
            if (_currentIndex == 0)
            {
                _buttonleft.isEnabled=false;
                _buttonright.isEnabled = true;
                return;
            }
            if (_currentIndex == _deckMax-1)
            {
                _buttonleft.isEnabled = true;
                _buttonright.isEnabled = false;
                return;
            }
                _buttonleft.isEnabled = true;
                _buttonright.isEnabled = true;
        }

        /// <summary>
        /// Builds a ten-slot selection from the recommended list and sends it as the deck on the
        /// current page.
        /// </summary>
        private void OnRecommendChara(GameObject go, string result)
        {
            int[] charaSelectNow = _partyList[_partyKind][_currentIndex].GetCharaSelect();
			int[] charaSelectNew = DataCharacter.root._sortCharaList;
            int[] charaSelectList = new int[10];
            int sortcharaoffset = 0;//ソート用配列とリストで位置が違うので、オフセット分ずらします
            
            for(int i=0;i<charaSelectList.Length;i++){
                charaSelectList[i]=0;
            }
            FormationParty party = _goPartyList[_partyKind][_currentIndex].GetComponent<FormationParty>();

            for (int i = 0; i < charaSelectList.Length; i++)
            {
                // Arena slots are filled in order from the recommended list, and 0 is used once
                // the list runs out.
                if (_partyKind == _PARTY_KIND_ARENA)
                {
                    if (charaSelectNew.Length > sortcharaoffset)
                    {
                        charaSelectList[i] = charaSelectNew[sortcharaoffset];
                    }
                    else
                    {
                        charaSelectList[i] = 0;
                    }
                    sortcharaoffset++;
                    continue;
                }

                // In dungeon mode, slot 5 stays 0 and consumes no recommended entry.
                if (i == 5)
                {
                    continue;//隊長枠
                }
                chara_t data = party.GetCharaData(i);
                // Slots holding a chara with a non-zero immutable value keep their current entry
                // and consume no recommended one. For example, recommended a, b, c with slot 1
                // fixed gives a, current, b, c, then 0 in slots 4 to 9.
                if (data != null && data.immutable != 0)
                {
                    //リンクキャラクター
                    charaSelectList[i] = charaSelectNow[i];
                    continue;
                }
                if (charaSelectNew.Length > sortcharaoffset)
                {
                    charaSelectList[i] = charaSelectNew[sortcharaoffset];
                }
                else
                {
                    charaSelectList[i] = 0;
                }
                sortcharaoffset++;
            }

            RootController.root.networkController.SetDeck(_currentIndex, charaSelectList, _partyKind,0, 5, OnRecommendSetDeck);
        }

        /// <summary>
        /// After the server accepts the deck, notifies the open recommend dialog, reloads the party
        /// and animates the total from the old value to the new one. On failure it only logs.
        /// </summary>
        private void OnRecommendSetDeck(string result)
        {
            if (result != RCLib.RC_NORMAL)
            {
                Debug.Log("OnRecommendSetDeck error = " + result);
                return;
            }

            DialogCharacterFormationRecommend recommend=RootController.root.dialogController.GetCurrentDialog().transform.GetComponent<DialogCharacterFormationRecommend>();
            recommend.OnRecommend();

            _partyList[_partyKind][_currentIndex].UpdateCharaData();
            _viewtotalparamF = _currenttotalparam;
            _viewtotalparamT = CalcCharaParamAll(_currentIndex);
            if (_viewtotalparamF != _viewtotalparamT)
            {
                // The coroutine is started by name, so renaming CountupTotalParam breaks this
                // call.
                StartCoroutine("CountupTotalParam");
                return;
            }

            // Both the animated path and the unchanged path end in FinishCountupParams.
            FinishCountupParams();
        }

        /// <summary>
        /// Waits 0.25 s, shows the new total, scales it from 1.5 down to 1 over 0.3 s, waits for
        /// that to end and then finishes.
        /// </summary>
        private IEnumerator CountupTotalParam()
        {
            yield return new WaitForSeconds(0.25f);
            _numtotalparam.UpdateNumber(_viewtotalparamT.ToString(), dd_Number.NumberColor.BASECOLOR, false);
            _numtotalparam.UpdateDepth(30);
            var script = TweenScale.Begin(_numtotalparam.gameObject, 0.3f, new Vector3(1.0f, 1.0f, 1.0f));
            script.from=new Vector3(1.5f, 1.5f, 1.0f);
            yield return new WaitForSeconds(0.3f);

            FinishCountupParams();
        }

        /// <summary>
        /// Moves the tutorial on when it is in the second deck-edit phase.
        /// </summary>
        private void FinishCountupParams()
        {
            //チュートリアルにかかわる更新
            if (RootController.root.tutorialController.GetPhase() ==  TUTORIAL_PHASE.DECKEDIT2)
            {
                RootController.root.tutorialController.NextTutorial( string.Empty );
            }
        }

        #endregion
    }
}

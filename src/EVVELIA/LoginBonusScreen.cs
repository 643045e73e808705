/*
 * Shows one login bonus per visit and plays a short timed sequence before handing over to the next
 * screen. A bonus is taken out of DATAPOOL.root.login_bonus, and the screen records whether more
 * remain. It builds the character's dialogue lines and fills one numbered panel per reward on the
 * sheet, marking earlier rewards as received. It also shows today's reward enlarged with its name.
 * Two seconds later a chain of tweens runs: a white flash reveals today's reward, the panel and
 * title move out, and the reward box and character slide in. Each step starts the next from its
 * completion callback. Only after the chain reaches TweenFinished do button taps advance the
 * dialogue. Past the last line, gotoNextScreen reopens this screen for a further bonus or moves on
 * to the map or information screen.
 */
namespace EVVELIA
{
    using System;
    using UnityEngine;

    public class LoginBonusScreen : ScreenBase
    {
        /// <summary>
        /// Prefix added to every name passed to FindGameObject, so callers give paths relative to
        /// this node.
        /// </summary>
        private const string Anchor_TopStr = "Anchor/LoginBonus/";
        private login_bonus_t current_loginbonus;
        public GameObject panel_object;
        public GameObject item_icon_object;
        public GameObject item_number_object;
        public GameObject character_icon;
        public GameObject white_panel_object;
        public GameObject panel_character_object;
        public GameObject character_gameObject;
        public GameObject panel_fukidasi_object;
        public GameObject panel_fukidasi_name_object;
        public GameObject chara_name_label_object;
        public GameObject chara_message_label_object;
        public ScenarioPlayerSmall _scenarioPlayer;
        /// <summary>
        /// Number of dialogue lines built in InitializeLoginBonusView: 2 without a tomorrow line, 3
        /// with one.
        /// </summary>
        private int maxTextCount;
        /// <summary>
        /// Index of the dialogue line on show. OnTweenSlideInCharacterEnd raises it to 1, and taps
        /// raise it further.
        /// </summary>
        private int nowTextCount;
        /// <summary>
        /// Starts at TweenDisable (0), so ButtonClicked ignores taps until the tween chain sets
        /// TweenFinished.
        /// </summary>
        private TweenAnimationState currentTweenAnimationState;
        /// <summary>
        /// These three fields are filled only for the panel at item_index and are used in
        /// OnTweenStartEnd to reveal today's reward.
        /// </summary>
        private GameObject todaysRewardItemObject;
        private dd_Character todayRewardItemChara;
        private GameObject todaysRewardItemNumberObject;
        private staticdata.chara sdchara;
        /// <summary>
        /// Set to true only in getNextLoginBonus, when another non-null bonus remains after the one
        /// taken. gotoNextScreen then reopens this screen.
        /// </summary>
        private bool hasNextBonus;

        private void Start()
        {
        }

        private void Update()
        {
        }

        public override void CreateScreen()
        {
            // With no bonus data it navigates straight on. base.CreateScreen still runs in both
            // branches.
            if (DATAPOOL.root.login_bonus == null || DATAPOOL.root.login_bonus.Length == 0)
            {
                UnityEngine.Debug.LogError("LoginBonusDataError");
                this.gotoNextScreen();
            }
            else
            {
                this.InitializeLoginBonusView();
            }
            base.CreateScreen();
        }

        private void InitializeLoginBonusView()
        {
            LocalStore.SNSGacha = 0;
            // getNextLoginBonus nulls the entry it returns in the pool. That is why a reopened
            // screen shows the following bonus instead of this one.
            this.current_loginbonus = this.getNextLoginBonus();
            login_bonus_t nowLoginBonusT = this.current_loginbonus;
            if (this.current_loginbonus == null)
            {
                this.gotoNextScreen();
                return;
            }
            if (this.panel_object == null)
            {
                UnityEngine.Debug.LogError("panel_objectIsNull");
                this.gotoNextScreen();
            }
            string[] scenarioTextData = null;
            // The leading empty line is shown first. The slide-in step advances the player once,
            // to today's text at index 1, and tomorrow's text, if any, follows on a tap.
            if (nowLoginBonusT.tomorrow != null)
            {
                scenarioTextData = new string[] { string.Empty, nowLoginBonusT.today, nowLoginBonusT.tomorrow };
            }
            else
            {
                scenarioTextData = new string[] { string.Empty, nowLoginBonusT.today };
            }
            this.nowTextCount = 0;
            this.maxTextCount = scenarioTextData.Length;
            this.sdchara = dd_DataPool.root.GetSDCharaData(nowLoginBonusT.chara_id);
            this.character_gameObject.GetComponent<ScenarioChara>().SetCharaData(this.sdchara);
            this._scenarioPlayer.SetScenario(
                this.sdchara,
                scenarioTextData,
                this.character_gameObject.transform.localPosition,
                false);
            GameObject RewardBG = this.FindGameObject("RewardBG");
            GameObject Title = this.FindGameObject("Title");
            GameObject PanelBG = this.FindGameObject("PanelBG");
            GameObject PanelChara = this.FindGameObject("Panel_Chara");
            string rewardBG_spriteName = string.Empty;
            string title_spriteName = string.Empty;
            string panelBG_spriteName = string.Empty;
            // Types 1 to 3 pick a sprite set. Any other type leaves the names empty, so the checks
            // below leave those sprites unchanged.
            switch (nowLoginBonusT.type)
            {
                case 1:
                    rewardBG_spriteName = "top_login_reward_sitaji_01";
                    title_spriteName = "top_login_bonus_title_01";
                    panelBG_spriteName = "top_login_sitaji_01";
                    break;

                case 2:
                    rewardBG_spriteName = "top_login_reward_sitaji_02";
                    title_spriteName = "top_login_bonus_title_02";
                    panelBG_spriteName = "top_login_sitaji_02";
                    break;

                case 3:
                    rewardBG_spriteName = "top_login_reward_sitaji_03";
                    title_spriteName = "top_login_bonus_title_03";
                    panelBG_spriteName = "top_login_sitaji_03";
                    break;

                default:
                    break;
            }
            if (RewardBG != null && !string.IsNullOrEmpty(rewardBG_spriteName))
            {
                UISprite sprite_RewardBG = RewardBG.GetComponent<UISprite>();
                sprite_RewardBG.spriteName = rewardBG_spriteName;
            }
            if (Title != null && !string.IsNullOrEmpty(title_spriteName))
            {
                UISprite sprite_Title = Title.GetComponent<UISprite>();
                sprite_Title.spriteName = title_spriteName;
            }
            if (PanelBG != null && !string.IsNullOrEmpty(panelBG_spriteName))
            {
                UISprite sprite_PanelBG = PanelBG.GetComponent<UISprite>();
                sprite_PanelBG.spriteName = panelBG_spriteName;
            }
            int loop_count = 0;
            // Panels are found by 1-based, two-digit names: loop_count 0 looks up
            // "PanelBG/ReceivedPanel01". The first missing panel ends the loop, so sheet items
            // beyond the last panel get no panel.
            foreach (item_t itemdata in nowLoginBonusT.sheet)
            {
                string panelGameObjectName = "PanelBG/ReceivedPanel" + (loop_count + 1).ToString("D2");
                GameObject ReceivedPanel = this.FindGameObject(panelGameObjectName);
                UIWidget receivedWidget = null;
                if (ReceivedPanel == null)
                {
                    UnityEngine.Debug.LogError("ReceivedPanelIsNotFound.");
                    break;
                }
                receivedWidget = ReceivedPanel.transform.Find("GetItem").GetComponent<UIWidget>();
                // The reward icon goes one depth below the panel's GetItem widget, so the received
                // mark draws over it. The number added below sits one depth above that widget.
                var newItemObject = this.AddRewardItemView(ReceivedPanel, itemdata, receivedWidget.depth - 1);
                // Rewards before item_index count as already received and show the mark. For
                // example, with item_index 2, panels 01 and 02 show it. Panel 03 is today's and
                // stays hidden until the flash ends.
                var row_color = loop_count < nowLoginBonusT.item_index ? true : false;
                dd_Character newCharaComp = null;
                if (row_color)
                {
                    receivedWidget.gameObject.SetActive(true);
                    if (itemdata.item_id.StartsWith("ch"))
                    {
                        newCharaComp = newItemObject.GetComponent<dd_Character>();
                        if (newCharaComp != null)
                        {
                            newCharaComp.MaskRarity();
                        }
                    }
                }
                else
                {
                    receivedWidget.gameObject.SetActive(false);
                }
                // This check runs after the icon has been added. It stops the loop when neither
                // icon prefab is assigned.
                if (this.item_icon_object == null && this.character_icon == null)
                {
                    UnityEngine.Debug.LogError("IconIsNull");
                    break;
                }
                GameObject item_number_object_Instance = NGUITools.AddChild(ReceivedPanel, this.item_number_object);
                if (item_number_object_Instance != null)
                {
                    dd_Number number = item_number_object_Instance.GetComponent<dd_Number>();
                    if (number != null)
                    {
                        // The day number matches the panel name, e.g. "03" for loop_count 2, drawn
                        // in the ORANGE2 colour.
                        number.UpdateNumber((loop_count + 1).ToString("D2"), dd_Number.NumberColor.ORANGE2, true);
                        number.UpdateDepth(receivedWidget.depth + 1);
                        number.gameObject.transform.localPosition = new Vector3(47f, 34f, 0f);
                    }
                }
                // Today's panel: the white flash overlay is placed on it at depth 30 with alpha 0,
                // so it stays invisible until the first tween. Its GetItem mark and day number are
                // kept to be swapped in OnTweenStartEnd.
                if (loop_count == nowLoginBonusT.item_index)
                {
                    this.white_panel_object.transform.position = ReceivedPanel.transform.position;
                    UISprite spriteWhite = this.white_panel_object.GetComponent<UISprite>();
                    spriteWhite.depth = 30;
                    this.todaysRewardItemObject = receivedWidget.gameObject;
                    this.todaysRewardItemNumberObject = item_number_object_Instance;
                    this.white_panel_object.GetComponent<UISprite>().alpha = 0f;
                    if (itemdata.item_id.StartsWith("ch"))
                    {
                        this.todayRewardItemChara = newItemObject.GetComponent<dd_Character>();
                    }
                }
                loop_count++;
            }
            //ボーナス表示
            GameObject RewardIcon = this.FindGameObject("RewardBG/RewardIcon");
            // The same sheet entry is shown again in the reward box at depth 2. item_index must be
            // a valid index into sheet, both here and at the name lookup below.
            this.AddRewardItemView(RewardIcon, nowLoginBonusT.sheet[nowLoginBonusT.item_index], 2);
            GameObject RewardItemNameLabel = this.FindGameObject("RewardBG/RewardItemNameLabel");
            UILabel label_RewardItemName = RewardItemNameLabel.GetComponent<UILabel>();
            GameObject RewardItemNameTitle = this.FindGameObject("RewardBG/RewardItemNameTitle");
            UILabel label_RewardItemTitle = RewardItemNameTitle.GetComponent<UILabel>();
            label_RewardItemTitle.text = string.Empty;
            var item_id = nowLoginBonusT.sheet[nowLoginBonusT.item_index].item_id;
            // The name is chosen by id prefix. Only a character also gets a title, and both labels
            // are moved up to make room for it. Any other prefix leaves the name label unchanged.
            if(item_id.StartsWith("it"))
            {
                var item = dd_DataPool.root.GetSDItemData(item_id);
                label_RewardItemName.text = item.name;
            }
            else if(item_id.StartsWith("wp"))
            {
                var weapon = dd_DataPool.root.GetSDWeaponData(item_id);
                label_RewardItemName.text = weapon.name;
            }
            else if(item_id.StartsWith("ch"))
            {
                // convertCharIdToInt drops the two-letter prefix. Unlike in AddRewardItemView, a
                // parse failure here is not caught.
                var chara = dd_DataPool.root.GetSDCharaData(this.convertCharIdToInt(item_id));
                label_RewardItemName.text = chara.name[0];
                label_RewardItemTitle.text = chara.title[0];
                label_RewardItemTitle.transform.localPosition = new Vector3(0f, 62f, 0f);
                RewardItemNameLabel.transform.localPosition = new Vector3(0f, 98f, 0f);
            }


            if (this.chara_name_label_object != null)
            {
                // The speaker name comes from the bonus's chara_id, not from the reward.
                this.chara_name_label_object.GetComponent<UILabel>().text = this.sdchara.name[0];
            }
            if (this.chara_message_label_object != null)
            {
                this.chara_message_label_object.GetComponent<UILabel>().text = " ";
            }
            // Invoke finds the method by name, so this string must match StartTweenAnimation
            // exactly.
            Invoke("StartTweenAnimation", 2.0f);
        }

        private void StartTweenAnimation()
        {
            this.currentTweenAnimationState = TweenAnimationState.TweenStart;
            this.SetupTweenAnimation(this.currentTweenAnimationState);
        }

        /// <summary>
        /// Each state starts its tweens, and a completion callback moves to the next state.
        /// TweenStart leads to OnTweenStartEnd and, 0.6 s later, to TweenMovePanel. That leads to
        /// OnTweenMovePanelEnd and TweenSlideInCharacter, then to OnTweenSlideInCharacterEnd and
        /// TweenFinished.
        /// </summary>
        private void SetupTweenAnimation(TweenAnimationState currentState)
        {
            switch (currentState)
            {
                case TweenAnimationState.TweenStart:
                    // Fades the flash overlay from its current alpha, 0 as set during
                    // initialization, to 1 over 0.2 s.
                    TweenAlpha TweenAlpha = TweenAlpha.Begin(this.white_panel_object, 0.2f, 0f);
                    TweenAlpha.to = 1f;
                    EventDelegate.Set(TweenAlpha.onFinished, new EventDelegate.Callback(this.OnTweenStartEnd));
                    break;
                case TweenAnimationState.TweenMovePanel:
                    float time_TweenMovePanel = 0.25f;
                    GameObject panelBG = this.FindGameObject("PanelBG");
                    // TweenPosition.Begin starts from the current local position. The target
                    // passed in is then replaced by to.Set, so PanelBG moves to (2, -312) over
                    // 0.25 s.
                    TweenPosition TweenPositionTweenMovePanel = TweenPosition.Begin(panelBG, time_TweenMovePanel, new Vector3(2f, 0f, 0f));
                    TweenPositionTweenMovePanel.to.Set(2f, -312f, 0f);
                    GameObject Title = this.FindGameObject("Title");
                    TweenPosition TweenPositionTitle = TweenPosition.Begin(Title, time_TweenMovePanel, new Vector3(0f, 150f, 0f));
                    TweenPositionTitle.to.Set(0f, 400f, 0f);
                    // Only the title tween advances the chain. Both tweens last 0.25 s, so they
                    // end together.
                    EventDelegate.Set(TweenPositionTitle.onFinished, new EventDelegate.Callback(this.OnTweenMovePanelEnd));
                    break;
                case TweenAnimationState.TweenSlideInCharacter:
                    float time_TweenSlideInCharacter = 0.27f;
                    GameObject RewardBG = this.FindGameObject("RewardBG");
                    // All four slide-ins last 0.27 s, and only the reward box's completion
                    // advances the state. Each target is set through to.Set after Begin.
                    TweenPosition TweenPositionRewardBG = TweenPosition.Begin(RewardBG, time_TweenSlideInCharacter, RewardBG.transform.localPosition);
                    TweenPositionRewardBG.to.Set(-107f, 202f, 0f);
                    EventDelegate.Set(TweenPositionRewardBG.onFinished, new EventDelegate.Callback(this.OnTweenSlideInCharacterEnd));
                    TweenPosition TweenPositionPanelChara = TweenPosition.Begin(this.panel_character_object, time_TweenSlideInCharacter, this.panel_character_object.transform.localPosition);
                    TweenPositionPanelChara.to.Set(0f, 400f, 0f);
                    TweenPosition TweenPositionPanelFukidashiName = TweenPosition.Begin(this.panel_fukidasi_name_object, time_TweenSlideInCharacter, this.panel_fukidasi_name_object.transform.localPosition);
                    TweenPositionPanelFukidashiName.to.Set(-133f, -5f, 0f);
                    TweenPosition TweenPositionPanelFukidashi = TweenPosition.Begin(this.panel_fukidasi_object, time_TweenSlideInCharacter, this.panel_fukidasi_object.transform.localPosition);
                    TweenPositionPanelFukidashi.to.Set(-14f, -84f, 0f);
                    break;
            }
        }

        private void OnTweenStartEnd()
        {
            // Once the flash ends, the overlay is hidden, today's received mark is shown and its
            // day number is destroyed. The mark appears under the spot the flash covered.
            this.white_panel_object.SetActive(false);
            if (this.todaysRewardItemObject != null)
            {
                this.todaysRewardItemObject.SetActive(true);
                if (this.todayRewardItemChara != null)
                {
                    this.todayRewardItemChara.MaskRarity();
                }
            }
            if (this.todaysRewardItemNumberObject != null)
            {
                UnityEngine.Object.Destroy(todaysRewardItemNumberObject);
                this.todaysRewardItemNumberObject = null;
            }
            Invoke("StartTweenMovePanel", 0.6f);
        }
        private void StartTweenMovePanel()
        {
            this.currentTweenAnimationState = TweenAnimationState.TweenMovePanel;
            this.SetupTweenAnimation(this.currentTweenAnimationState);
        }

        private void OnTweenMovePanelEnd()
        {
            this.currentTweenAnimationState = TweenAnimationState.TweenSlideInCharacter;
            SetupTweenAnimation(this.currentTweenAnimationState);
        }

        /// <summary>
        /// Marks the chain finished, so ButtonClicked starts handling taps. At this point
        /// nowTextCount is 1 and today's text is on show.
        /// </summary>
        private void OnTweenSlideInCharacterEnd()
        {
            this.nowTextCount++;
            this._scenarioPlayer.NextButtonPressed();
            this.currentTweenAnimationState = TweenAnimationState.TweenFinished;
        }

        /// <summary>
        /// Drops the first two characters of a "ch" or "it" id and parses the rest, so "ch12" gives
        /// 12. Other prefixes log an error and return -1. A non-numeric remainder makes int.Parse
        /// throw.
        /// </summary>
        private int convertCharIdToInt(string item_id)
        {
            int ret_id = -1;
            if (item_id.StartsWith("ch") || item_id.StartsWith("it"))
            {
                item_id = item_id.Remove(0, 2);
                ret_id = int.Parse(item_id);
            }
            else
            {
                UnityEngine.Debug.LogError("convertItemIdToIntError.");
            }
            return ret_id;
        }

        /// <summary>
        /// Adds the icon prefab that matches the id prefix. "it" and "wp" use item_icon_object
        /// through dd_WeaponIcon. "ch" uses character_icon, scaled to 0.8, lowered by 20 and drawn
        /// at the given depth. Any other prefix adds nothing and returns null. A failed lookup is
        /// logged and leaves the icon empty.
        /// </summary>
        private GameObject AddRewardItemView(GameObject parentGameObject, item_t itemData, int depth)
        {
            GameObject retGameObject = null;
            Transform itemBG = parentGameObject.transform.Find("GetItem/Sprite_IconMask");
            UISprite itemBGSprite = null;
            if (itemBG != null)
            {
                itemBGSprite = itemBG.GetComponent<UISprite>();
            }
            if (itemData.item_id.StartsWith("it"))
            {
                retGameObject = NGUITools.AddChild(parentGameObject, this.item_icon_object);
                if (retGameObject != null)
                {
                    dd_WeaponIcon wicon = retGameObject.GetComponent<dd_WeaponIcon>();
                    if (wicon != null)
                    {
                        try
                        {
                            staticdata.item sdItem = dd_DataPool.root.GetSDItemData(itemData.item_id);
                            dd_DataPool.ItemData iData = new dd_DataPool.ItemData();
                            iData.sd = sdItem;
                            iData.num = itemData.num;
                            wicon.Initialize();
                            wicon.SetItemData(iData);
                        }
                        catch (Exception)
                        {
                            Debug.LogWarning("InvalidBonusItem " + itemData);
                            wicon.SetEmpty();
                        }
                    }
                }
            }
            else if (itemData.item_id.StartsWith("ch"))
            {
                retGameObject = NGUITools.AddChild(parentGameObject, this.character_icon);
                if (retGameObject != null)
                {
                    dd_Character cicon = retGameObject.GetComponent<dd_Character>();
                    if (cicon != null)
                    {
                        try
                        {
                            cicon.Initialize();
                            cicon.gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
                            cicon.gameObject.transform.localPosition = new Vector3(0f, -20f, 0f);
                            int charid = this.convertCharIdToInt(itemData.item_id);
                            staticdata.chara sdChara = dd_DataPool.root.GetSDCharaData(charid);
                            cicon.SetCharaData(sdChara);
                            cicon.SetCharaTextureDepth(depth);
                            cicon.InactiveCharaParam();
                        }
                        catch (Exception)
                        {
                            Debug.LogWarning("InvalidBonusChara " + itemData);
                            cicon.SetEmpty();
                        }
                    }
                }
                // Only character rewards change the GetItem mask sprite and its size and position.
                if (itemBGSprite != null)
                {
                    itemBGSprite.spriteName = "breakers_black_mask_02";
                    itemBGSprite.MakePixelPerfect();
                    itemBGSprite.gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                    itemBGSprite.gameObject.transform.localPosition = new Vector3(0f, 4f, 0f);
                }
            }
            else if (itemData.item_id.StartsWith("wp"))
            {
                retGameObject = NGUITools.AddChild(parentGameObject, this.item_icon_object);
                if (retGameObject != null)
                {
                    dd_WeaponIcon wicon = retGameObject.GetComponent<dd_WeaponIcon>();
                    if (wicon != null)
                    {
                        try
                        {
                            staticdata.weapon sdWeapon = dd_DataPool.root.GetSDWeaponData(itemData.item_id);
                            wicon.Initialize();
                            wicon.SetWeaponData(sdWeapon);
                        }
                        catch (Exception)
                        {
                            Debug.LogWarning("InvalidBonusItem " + itemData);
                            wicon.SetEmpty();
                        }
                    }
                }
            }
            return retGameObject;
        }

        /// <summary>
        /// Returns null for an empty name. Transform.Find returns null for a missing child, so
        /// reading .gameObject throws. That exception is logged, and null is returned.
        /// </summary>
        private GameObject FindGameObject(string gameObjectName)
        {
            GameObject retGameObject = null;
            if (string.IsNullOrEmpty(gameObjectName))
            {
                return retGameObject;
            }
            try
            {
                retGameObject = this.contentsRoot.Find(Anchor_TopStr + gameObjectName).gameObject;
            }
            catch (Exception e)
            {
                Debug.LogError("FindGameObjectError " + gameObjectName);
                Debug.LogException(e);
            }
            return retGameObject;
        }

        /// <summary>
        /// Takes the first non-null entry and nulls it in the pool. Any later non-null entry sets
        /// hasNextBonus. For example, [A, null, B] returns A, leaves [null, null, B] and sets
        /// hasNextBonus.
        /// </summary>
        private login_bonus_t getNextLoginBonus()
        {
            login_bonus_t retVal_login_bonus_t = null;
            if (DATAPOOL.root.login_bonus != null)
            {
                for (int i = 0; i < DATAPOOL.root.login_bonus.Length; i++)
                {
                    if (DATAPOOL.root.login_bonus[i] != null)
                    {
                        if (retVal_login_bonus_t == null)
                        {
                            retVal_login_bonus_t = DATAPOOL.root.login_bonus[i];
                            DATAPOOL.root.login_bonus[i] = null;
                        }
                        else
                        {
                            this.hasNextBonus = true;
                        }
                    }
                }
            }
            return retVal_login_bonus_t;
        }

        /// <summary>
        /// A queued bonus takes priority. Otherwise tutorial phase 9999 leads to the map when
        /// GetMugenTutorial() is 1 and to the information screen otherwise. Any other phase leads
        /// to the map.
        /// </summary>
        private void gotoNextScreen()
        {
            if (this.hasNextBonus)
            {
                RootController.root.screenController.SetScreen(SCREEN_ID.LOGINBONUS_SCREEN);
            }
            else if (RootController.root.tutorialController.GetPhase() == 9999)
            {
                if (LocalStore.GetMugenTutorial() == 1)
                {
                    RootController.root.screenController.SetScreen(SCREEN_ID.MAP_SCREEN);
                }
                else
                {
                    RootController.root.screenController.SetScreen(SCREEN_ID.INFORMATION_SCREEN);
                }
            }
            else
            {
                RootController.root.screenController.SetScreen(SCREEN_ID.MAP_SCREEN);
            }
        }

        /// <summary>
        /// Declared with new, so it hides the base ButtonClicked instead of overriding it. A call
        /// made through a ScreenBase reference reaches the base version.
        /// </summary>
        public new void ButtonClicked(string buttonName)
        {
            if (buttonName == "Button_Back")
            {
                return;
            }
            Debug.Log(buttonName + " clicked.");
            // A tap advances the count first. If NextButtonPressedPlusCheck returns false, the
            // step is undone. For example, with 3 lines and the count at 1, a tap moves it to 2.
            // The next tap makes it 3, and if the check succeeds the screen moves on.
            if (this.currentTweenAnimationState == TweenAnimationState.TweenFinished)
            {
                this.nowTextCount++;
                if (this.nowTextCount >= this.maxTextCount)
                {
                    if (!this._scenarioPlayer.NextButtonPressedPlusCheck())
                    {
                        this.nowTextCount--;
                    }
                    else
                    {
                        this.gotoNextScreen();
                    }
                }
                else if (!this._scenarioPlayer.NextButtonPressedPlusCheck())
                {
                    this.nowTextCount--;
                }
            }
        }
        /// <summary>
        /// TweenDisable is the default value, held from creation until StartTweenAnimation runs.
        /// </summary>
        private enum TweenAnimationState
        {
            TweenDisable = 0,
            TweenStart = 1,
            TweenMovePanel = 2,
            TweenSlideInCharacter = 3,
            TweenFinished = 4
        }
    }
}

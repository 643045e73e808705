/*
 * Drives the game's home screen, which switches between a "mypage" view (leader character, menu
 * icons, banners) and a scrollable town map of building buttons. Set-up is an asynchronous chain:
 * CreateScreen requests the town index; OnTownIndex either detours to the login-bonus screen or
 * loads the leader's art. OnGetTexture and OnSetCharacterIcon continue the chain, and it ends in
 * OnSetLeaderTexture, which fills buttons, badges and banners and only then calls
 * base.CreateScreen. After that, Update polls crafting timers, scrolls the icon strip,
 * auto-advances banners and refreshes the map arrows every frame, while ButtonClicked dispatches
 * taps. Switching views runs ChangeScreen's tweens, guarded by isNowTransition. The chosen view
 * and map scroll are kept in dd_DataCommon.root, so a reload of MAP_SCREEN restores them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace EVVELIA
{
	/// <summary>
	/// Several methods reload this same screen through SetScreen(SCREEN_ID.MAP_SCREEN) after
	/// writing _istoppage and _mapScrollPosition, so per-visit state lives in dd_DataCommon.root
	/// rather than in these fields.
	/// </summary>
	public class MapScreen : ScreenBase
	{
		public MapButton					_accessory;
		public MapButton					_weapon;
		public MapButton					_blacksmith;
		public MapButton					_market;
		public MapButton					_port;
		public MapButton					_dungeon;
		public MapButton					_arena;
		public MapButton					_stockroom;
		public MapButton					_medicine;
		public MapButton					_dormitory;
		public MapButton					_juwel;
		public MapButton					_gacha;
		public MapButton					_refinegold;
		public MapButton					_meetingplace;
		public MapButton					_church;
		public MapButton					_toolshop;
		public MapButton					_bar;

		public MapBadgeButton				_buttonInfomation;
		public MapBadgeButton				_buttonMission;
		public MapBadgeButton				_buttonPresent;
		public MapBadgeButton				_buttonFriend;
		
		public GameObject					_emblemDungeon;
		public GameObject					_emblemArena;
		public GameObject					_emblemSummon;
		public GameObject					_emblemBreakers;
		public GameObject					_targetEmblemDungeon;
		public GameObject					_targetEmblemArena;
		public GameObject					_targetEmblemSummon;
		public GameObject					_targetEmblemBreakers;

		/// <summary>
		/// Mypage-side emblem positions, read once in CreateScreen before any tween moves the
		/// emblems; MoveEmblem and TransitionButton tween between these and the matching
		/// _targetEmblem positions.
		/// </summary>
		private Vector3						_posEmblemDungeon;
		private Vector3						_posEmblemArena;
		private Vector3						_posEmblemSummon;
		private Vector3						_posEmblemBreakers;

		/// <summary>
		/// Resting positions captured in CreateScreen: ChangeScreen slides the menu icon panel 460
		/// units left of the first, and ChangeToggleButton slides the toggle 160 units left of the
		/// second and back.
		/// </summary>
		private Vector3						_pospanelmenuicon;
		private Vector3						_postogglebutton;

		public GameObject					_panelmenuicon;
		public GameObject					_panelcharacter;
		public GameObject					_panelcharaicons;
		public GameObject					_buttontogglepos;
		public GameObject					_buttontoggle;
		public GameObject					_buttonmaptoggle;
		public GameObject					_buttontoggleimage;
		public GameObject					_paneltopbutton;

		public UIScrollView					_mapScrollView;
		public GameObject					_panel_Map;
		/// <summary>
		/// Map sprites tinted together by ChangeMapColor: grey in the mypage view, white on the
		/// map.
		/// </summary>
		public GameObject[]					_spritemap;

		public GameObject					_goArenaB;
		public UISprite						_spArenaS;

		public GameObject					_panellwf;
		public GameObject					_buttonArena;

		/// <summary>
		/// Building type whose unlock effect is playing; CheckUnlockBuilding sets it and OnUnlock
		/// reads it when the effect ends.
		/// </summary>
		private int							unlockbuilding = -1;

		public UICenterOnChild				_centeron;

		public UIScrollView					_bannerscrollview;
		public UICenterOnChild				_bannercenteron;

		public GameObject					_gokirakira;
		public GameObject					_goodeum;
		public GameObject					_goactiveodeum;
		public GameObject					_goactiveodeumforodeum;

		public GameObject					_gobuttonmapL;
		public GameObject					_gobuttonmapR;
		public UIButton						_uibuttonmapL;
		public UIButton						_uibuttonmapR;

		/// <summary>
		/// Three centring anchors, indexed 0 to 2 by CenterOnMap to match the page index kept in
		/// _mappositionindex.
		/// </summary>
		public GameObject[]					_gomapposition;

		private readonly Vector3			_toggleButtonInPos = new Vector3(-240, 307, 0);
		private readonly Vector3			_toggleButtonOutPos = new Vector3(-400, 307, 0);
		private readonly Vector3			_arenaButtonMypagePos = new Vector3(3, 175, 0);
		private readonly Vector3			_arenaButtonMapPos = new Vector3(153, 137, 0);
		private readonly Vector3			_breakerButtonMypagePos = new Vector3(3, 14, 0);
		private readonly Vector3			_breakerButtonMapPos = new Vector3(-44, -15, 0);
		private readonly Vector3			_dungeonButtonMypagePos = new Vector3(-188, 175, 0);
		private readonly Vector3			_dungeonButtonMapPos = new Vector3(73, 285, 0);
		private readonly Vector3			_gachaButtonMypagePos = new Vector3(-190, 16, 0);
		private readonly Vector3			_gachaButtonMapPos = new Vector3(-152, 175, 0);
		/// <summary>
		/// StartTransitionScreen picks from and to endpoints from the _4miniButton and _charaImage
		/// pairs according to the direction of the switch.
		/// </summary>
		private readonly Vector3			_4miniButtonMypagePos = new Vector3(-290, 330, 0);
		private readonly Vector3			_4miniButtonMapPos = new Vector3(-750, 330, 0);
		private readonly Vector3			_charaImageMypagePos = new Vector3(0, 0, 0);
		private readonly Vector3			_charaImageMapPos = new Vector3(700, 0, 0);
		
		/// <summary>
		/// SetMapCenterButtonsOnOff places the glowing odeum icon at one of these, chosen at random
		/// each time the map buttons are shown.
		/// </summary>
		private readonly Vector3[]			_KIRAKIRA_POS = {new Vector3(678, -108, 0), new Vector3(820, 18, 0), new Vector3(632, 106, 0), new Vector3(546, 280, 0)};

		/// <summary>
		/// Map page 0, 1 or 2, or -1 while map scrolling is locked; UpdateMapArrow recomputes it
		/// every frame from the panel position.
		/// </summary>
		private int							_mappositionindex = 1;

		const string						MapCenterPass = "Anchor/Panel_Map/UICenterOnChild/Map_Center/";
		const string						_PanelCharaList = "Anchor_Top/Panel_CharaList/";
		const string						_PanelCharaIcon = "Anchor_Top/Panel_CharaList/Panel_CharaIcon";

		const float							ToggleTransitionOutTime = 0.1f;	
		const float							ToggleTransitionInTime = 0.1f;
		const float							TransitionScreenTime = 0.18f;	//MAP<->詰問のカメラ移動時間

		const float							CHANGESCREENFRAME = 0.18f;
		const float							CHANGETOGGLEBUTON = 0.1f;

		/// <summary>
		/// Set when a toggle tap starts ChangeScreen and cleared at the end of the
		/// ChangeToggleButton coroutine; further toggle taps are ignored while it is set.
		/// </summary>
		private bool						isNowTransition;	//状態遷移アニメ中はtrue

		/// <summary>
		/// True while the mypage view is showing. OnChange flips it only when the menu panel's
		/// tween finishes, so during a switch it still names the view being left.
		/// </summary>
		private bool						istop = true;
		private string						togglebuttonlabel = string.Empty;

		// タイマー設定済みの建物タイプ
		private int[]						_mixbuilding = {DefConst.TOWN_BUILD_TYPE_ACCESSORY, DefConst.TOWN_BUILD_TYPE_FORGE, DefConst.TOWN_BUILD_TYPE_REFINEGOLD};

		private string						leadergraid;	//main見合わせる時にはリーダーのgraid必須なので取っておく

		/// <summary>
		/// Crystal cost of finishing construction now. SetBuildingScreen computes it and
		/// OnBuildInstantCheck reads it once the confirmation dialog returns.
		/// </summary>
		private int							buildinstantcrystal;

		/// <summary>
		/// Runs parallel to _mixbuilding: entry i holds the finish time of building
		/// _mixbuilding[i]'s crafting queue, or -1 when there is nothing to watch. Update builds it
		/// on its first pass after the screen is created.
		/// </summary>
		private int[]						_mixchecktime;

		/// <summary>
		/// Banner last tapped; ButtonClicked sets it and OnGetGachaList matches gacha groups
		/// against its linkcondition.
		/// </summary>
		private banner_t					_selectbanner;

		private dd_EventPlayer				_unlockplayer;

		private AudioSource					_asBirdSE;
		private bool						_birdSE = false;

		const string _BANNER_LIST_PASS = "Anchor_Bottom/Panel_Banner";	//バナーが入っているpass
		const string _BANNER_BG_PASS = "Anchor_Bottom/Panel_Banner_Bg";	//バナードットが入っているpass

		/// <summary>
		/// Set by the banner arrow buttons, which already play a sound, so UpdateBannerPoint skips
		/// one sound when the requested banner arrives.
		/// </summary>
		private bool					_cancelse = false;

		GameObject						_goLeaderTexture;
		GameObject						_goLeaderShadowTexture;
		
		/// <summary>
		/// Grows by one every frame in Update and drives the horizontal drift of the character icon
		/// strip.
		/// </summary>
		float							_BGCharaX;

		//==============================
		// Banner
		//==============================
		private banner_t[]				bannerlist;				// バナーのリスト
		public GameObject				_prefabBanner;			// バナー表示用のプレハブ
		public GameObject				_prefabBunnerPoint;		// バナー丸ポイントのプレハブ
		private GameObject				_goBannerPanel;			// 大元の親
		private UICenterOnChild			_cocBanner;				// センタリング用コンポーネント
		private GameObject[]			_goBannerList;			// 各バナー
		private UISprite[]				_spriteBannerPointList;	// 各丸ポイント
		private UIButton[]				_buttonbanner;			// 各バナーのボタン
		public GameObject				_goPresentBadge;		// プレゼントボックスの通知
		
		private int						_bannerMax;				// バナー数
		/// <summary>
		/// Starts at -1 after InitBanner, so the first UpdateBannerPoint always redraws the dots
		/// and plays no sound.
		/// </summary>
		private int						_bannerNum;				// 現在のバナー番号
		/// <summary>
		/// Banner i sits at x = i * 590 inside the scroll panel, and its dot sits at x = 165 + i *
		/// 20, y = -358; the third banner (i = 2), for example, is at x 1180 with its dot at x 205.
		/// </summary>
		const float _SCREEN_WIDTH = 590.0f;				// 画面横幅
		const float _START_POS_X = 165.0f;				// ポイント開始位置X
		const float _START_POS_Y = -358.0f;				// ポイント開始位置Y
		const float _BANNER_WIDTH = 20.0f;				// ポイント間隔
		/// <summary>
		/// Counts seconds since the last page change; UpdateBannerPos advances one banner when it
		/// reaches 5 and holds it at zero while a banner is touched, a dialog is open or the
		/// network is busy.
		/// </summary>
		private float					_bannerMoveTimer;		// バナーの自動送り用のタイマー

		/// <summary>
		/// Banner index asked for by an arrow button, or -1 when none is pending; UpdateBannerPoint
		/// uses it to decide whether to play the page-change sound.
		/// </summary>
		private int						_targetbannernum = -1;
		
		/// <summary>
		/// Building button names are this prefix plus the building type, and banner names are the
		/// banner prefix plus a two-digit index; ButtonClicked's default branch parses the number
		/// back from the name.
		/// </summary>
		private new readonly string		PREFIX_BUTTON_NAME_BUILD = "Button_Map_";
		private new readonly string		PREFIX_BUTTON_NAME_BANNER = "Button_Banner_";
		
		/// <summary>
		/// Finishes synchronously only the parts that need no server data: swipe tuning, resting
		/// positions and the tutorial target. The rest of set-up waits for the town index answer,
		/// and base.CreateScreen runs at the end of OnSetLeaderTexture instead of here.
		/// </summary>
		public override void CreateScreen()
		{
			// Base-class slide duration, set before the chain below reaches base.CreateScreen.
			SLIDE_MOVE_FRAME = 0.30f;

			RootController.root.networkController.SetNetworkMask(true);

			RootController.root.mainStatus.UpdateMoney();
			RootController.root.mainStatus.SetMainMenuSelected(0);

			//マップページめくりViewのスワイプ設定
			SwipeSettings.UpdateMomemtumAmount(_panel_Map);
			SwipeSettings.UpdateNextPageThreshold(_centeron);
			//キャラ詳細バナーのスワイプ設定
			SwipeSettings.UpdateMomemtumAmount(_bannerscrollview);
			SwipeSettings.UpdateNextPageThreshold(_bannercenteron);

			// Captured before any tween runs; later transitions rely on these as the mypage
			// endpoints.
			_posEmblemDungeon = _emblemDungeon.transform.localPosition;
			_posEmblemArena = _emblemArena.transform.localPosition;
			_posEmblemSummon = _emblemSummon.transform.localPosition;
			_posEmblemBreakers = _emblemBreakers.transform.localPosition;

			_pospanelmenuicon = _panelmenuicon.transform.localPosition;
			_postogglebutton = _buttontogglepos.transform.localPosition;

			// In the toggle-unlock tutorial phase the tutorial controller is pointed at the toggle
			// button.
			int currentPhase = RootController.root.tutorialController.GetPhase();
			switch(currentPhase)
			{
				case DefConst.PHASE_UNLOCK_MAP_SCREEN_TOGGLE:
					RootController.root.tutorialController.SetTargetButton(_buttontoggle);
					break;
			}

			// The network mask set above stays on until OnSetLeaderTexture or OnGetLoginBonus
			// turns it off.
			RootController.root.networkController.GetTownIndex(OnTownIndex);
		}

		/// <summary>
		/// Second step of set-up. On success it decides between the login-bonus detour and loading
		/// the leader character's texture, whose callback continues to OnGetTexture.
		/// </summary>
		void OnTownIndex(string result)
		{
			// Any result other than "rc_normal" is logged and the chain stops here.
			if(result.Equals("rc_normal") ==false)
			{
				Debug.LogError("OnTownIndex Error result = " + result);
				return;
			}

			//View画面beginが必要だが、初期ログインのチュートリアル時には不要。
			LocalStore.viewuid = DATAPOOL.root.pc.invite_code;

			// Even when a login bonus is due, the listed tutorial phases skip it so the tutorial
			// flow is not interrupted.
			bool islgb = dd_DataPool.root.CheckLoginBonus();

			int currentPhase = RootController.root.tutorialController.GetPhase();

			switch(currentPhase)
			{
				case DefConst.PHASE_UNLOCK_MAP_SCREEN_TOGGLE:
				case 1900:
				case 2100:
					islgb = false;
					break;
			}

			// With a bonus due, OnGetLoginBonus either leaves for the bonus screen or requests the
			// town index again, which re-enters this method and asks CheckLoginBonus once more.
			if(islgb)
			{
				RootController.root.networkController.GetLoginBonus(OnGetLoginBonus);
			}
			else
			{
				//編成からリーダーのgraid取得
				int formno = LocalStore.lastFormationIndex;
				// The leader is found through the last used formation: the formation's leader slot
				// indexes its deck, giving the character uid, and the character's static data
				// supplies gra_id.
				int leaderpos = DATAPOOL.root.deck[formno].leader;
				int leaderuid = DATAPOOL.root.deck[formno].deck[leaderpos];
				
				//リーダーキャラの取得
				chara_t chara = dd_DataPool.root.GetCharaData(leaderuid);
				staticdata.chara sd_chara = dd_DataPool.root.GetSDCharaData(chara.chara_id);
				this.leadergraid = sd_chara.gra_id;
				
				// The texture is requested under "chara" plus the leader's gra_id; the callback
				// ignores the loaded texture and only moves the chain on.
				VGAssetBundleOnDemandLoader.GetTextureLoader(
					"chara" + this.leadergraid
					,(System.Func<Texture2D> texture) =>
					{
						this.OnGetTexture();
					}
				);
			}
		}

		/// <summary>
		/// Result of the login-bonus request; with bonus entries present it leaves for
		/// LOGINBONUS_SCREEN, otherwise it returns to OnTownIndex by requesting the town index
		/// again.
		/// </summary>
		public void OnGetLoginBonus(string result)
		{
			if(result.Equals("rc_normal"))
			{
				// ログインボーナスを受け取っていたらダイアログを出して貰う
				if(DATAPOOL.root.login_bonus != null && DATAPOOL.root.login_bonus.Length > 0)
				{
					// Flag set before leaving for the bonus screen; the network mask is lifted
					// first so the next screen is not blocked.
					dd_DataCommon.root._informationnow = true;

					RootController.root.networkController.SetNetworkMask(false);
					RootController.root.screenController.SetScreen(SCREEN_ID.LOGINBONUS_SCREEN);
				}
				else
				{
					// No bonus entries came back, so the normal set-up path is taken through a
					// fresh town index request.
					RootController.root.networkController.GetTownIndex(OnTownIndex);
				}
			}
			else
			{
				Debug.LogError("OnGetLoginBonusError " + result);
			}
		}
		
		/// <summary>
		/// Third step: fills the character icon list, whose completion callback moves on to
		/// OnSetCharacterIcon.
		/// </summary>
		void OnGetTexture()
		{
			Transform transformCharaIcon = contentsRoot.Find(_PanelCharaIcon);
			CharaIconList charaiconlist = transformCharaIcon.GetComponent<CharaIconList>();
			charaiconlist.SetCharaIcon(OnSetCharacterIcon);

		}

		/// <summary>
		/// Fourth step: keeps the leader and shadow texture objects in fields, because
		/// OnSetLeaderTexture later adds them to the slide-in lists.
		/// </summary>
		void OnSetCharacterIcon(string result)
		{
			//リーダー
			_goLeaderTexture = contentsRoot.Find("Anchor/Panel_Chara/Texture").gameObject;
			UITextureWithAlpha uitexturealpha = _goLeaderTexture.GetComponent<UITextureWithAlpha>();
			
			//影
			_goLeaderShadowTexture = contentsRoot.Find("Anchor/Panel_Chara/ShadowMove").gameObject;
			UITextureWithAlpha uitexturealphashadow = contentsRoot.Find("Anchor/Panel_Chara/ShadowMove/Texture_Shadow").GetComponent<UITextureWithAlpha>();
			
			// Loads the leader art by the gra_id saved in OnTownIndex; its callback,
			// OnSetLeaderTexture, is the last step of set-up.
			ScreenController.SetCharaTexture(uitexturealpha, uitexturealphashadow, leadergraid, OnSetLeaderTexture);
		}
		
		/// <summary>
		/// Last set-up step. It configures each town building's button, the four badges and the
		/// banners, then puts the screen into the mypage or map view, handles the locked arena,
		/// lifts the network mask and finally calls base.CreateScreen.
		/// </summary>
		void OnSetLeaderTexture(string result)
		{
			foreach(town_building_t town_building in DATAPOOL.root.town_building)
			{
				if(town_building == null)
				{
					continue;
				}

				MapButton mapbutton = GetMapButtonFromType(town_building.type);
				if(mapbutton == null)
				{
					continue;
				}

				mapbutton.SetLevel(town_building.level);
				mapbutton.SetButtonName(this.PREFIX_BUTTON_NAME_BUILD + town_building.type);

				// open_time -1 means the building is not built yet and leftTime stays 0; 0 also
				// leaves 0; any other value is an end time turned into seconds remaining.
				int leftTime = 0;
				// An unbuilt button is enabled only when the player's level reaches the next
				// stage's player_lv and, for point-sealed stages, pc.progress is at least 1.
				if(town_building.open_time == -1)
				{
					staticdata.building sd_building = dd_DataPool.root.GetSDBuildingData(town_building.next_id);
					if(DATAPOOL.root.pc.level < sd_building.player_lv)
					{
						mapbutton.SetButtonEnabeld(false);
					}
					else if(sd_building.seal_flg == DefConst.CHANGE_STATE_FLAG_BUILD_OPEN_BY_POINT
							&& DATAPOOL.root.pc.progress < 1)
					{
						mapbutton.SetButtonEnabeld(false);
					}
					else
					{
						mapbutton.SetButtonEnabeld(true);
					}
				}
				else if(town_building.open_time != 0)
				{
					// Example: open_time 1000 with client time 940 gives SetTime(60).
					leftTime = town_building.open_time - RootController.root.mainStatus.GetClientTime();
				}
				
				// Called for every matched building, so buttons of buildings that are built or
				// unbuilt get 0.
				mapbutton.SetTime(leftTime);
			}

			// Each badge is hidden first and shown again only with a positive count, so a stale
			// badge from an earlier visit is cleared.
			this._buttonInfomation.SetBadgeVisible(false);
			this._buttonMission.SetBadgeVisible(false);
			int missionNum = dd_DataPool.root.GetMisseionAvailableNum();
			if(missionNum>0)
			{
				this._buttonMission.SetBadgeNumber(missionNum);
				this._buttonMission.SetBadgeVisible(true);
			}
			this._buttonPresent.SetBadgeVisible(false);
			int presentNum = dd_DataPool.root.GetPresentReceivedNum();
			if(presentNum > 0)
			{
				this._buttonPresent.SetBadgeNumber(presentNum);
				this._buttonPresent.SetBadgeVisible(true);
			}
			
			this._buttonFriend.SetBadgeVisible(false);
			int friendnum = dd_DataPool.root.GetFriendRequestNum();
			if(friendnum>0)
			{
				this._buttonFriend.SetBadgeNumber(friendnum);
				this._buttonFriend.SetBadgeVisible(true);
			}
			
			InitBanner();

			// The view comes from the value saved before the last reload; tutorial phases 2100 and
			// 2200 force the map view.
			this.istop = dd_DataCommon.root._istoppage;

			int currentphase = RootController.root.tutorialController.GetPhase();
			switch(currentphase)
			{
				case 2100:
				case 2200:
					this.istop = false;
					break;
			}
			
			// A duration of 0 applies the grey or white tint at once instead of tweening it.
			ChangeMapColor(this.istop, 0f);
			if(this.istop == true)
			{
				this._buttontoggle.SetActive(false);
				this._buttonmaptoggle.SetActive(true);
			}
			else
			{
				this._buttontoggle.SetActive(true);
				this._buttonmaptoggle.SetActive(false);
			}
			
			// Mypage view: leader and shadow are queued to slide in from 640 units, the mypage
			// panels are shown, and the map buttons are hidden.
			if(this.istop == true)
			{
				List<SlideInObject> list = new List<SlideInObject>();
				list.Add(new SlideInObject(_goLeaderTexture, 640));
				_slideInObjectAll.Add(list);
				
				List<SlideInObject> listshadow = new List<SlideInObject>();
				listshadow.Add(new SlideInObject(_goLeaderShadowTexture, 640));
				_slideInObjectAll.Add(listshadow);

				this._paneltopbutton.SetActive(true);
				this._panelcharacter.SetActive(true);
				this._panelcharaicons.SetActive(true);
				this._panelmenuicon.SetActive(true);
				
				SetMapCenterButtonsOnOff(false);
				
				// ScrollViewを有効化してScrollView中央に移動→ScrollViewを無効化
				{
					// The scroll view is switched on only long enough to apply the centre value
					// 0.5, then switched off, so the map stays centred and cannot be dragged
					// behind the mypage.
					SetMapScrollViewOnOff(true);
					
					this._mapScrollView.horizontalScrollBar.value = 0.5f;
					this._mapScrollView.UpdatePosition();

					SetMapScrollViewOnOff(false);
				}
			}
			else
			{
				this._paneltopbutton.SetActive(false);
				this._panelcharacter.SetActive(false);
				this._panelcharaicons.SetActive(false);
				this._panelmenuicon.SetActive(false);
				
				SetMapCenterButtonsOnOff(true);
				
				// ScrollViewを有効化して前回の位置に移動→ScrollをDataCommonのpositionに設定する事でロックを可能に
				{
					// Map view: the scroll value saved before the reload is restored, and dragging
					// stays off when dd_DataCommon.root._lockmapscroll is set.
					SetMapScrollViewOnOff(true);
					
					this._mapScrollView.horizontalScrollBar.value = dd_DataCommon.root._mapScrollPosition;
					this._mapScrollView.UpdatePosition();

					SetMapScrollViewOnOff(dd_DataCommon.root._lockmapscroll == false);
				}
			}
				
			// While the arena is not yet unlocked, its overlay, the "off" sprite and a disabled
			// button are shown and the main status is told the arena is locked; OnUnlock reverses
			// all four.
			if(LocalStore.isOpenArena == 0)
			{
				_goArenaB.SetActive(true);
				_spArenaS.spriteName = "mypage_menubutton_L_arena_off";
				this._arena.SetButtonEnabeld(false);

				RootController.root.mainStatus.SetArenaLock(true);
			}
			
			// The mask set in CreateScreen is lifted only now that every request of the chain has
			// been answered.
			RootController.root.networkController.SetNetworkMask(false);
			
			DataCharacter.root.isUpdateFormation = true;

			// The restore's receipt calls come once the map's own calls are answered: the network controller
			// hands each answer to the listener of the last call made.
			RootController.root.mainStatus.CheckStroe();
			
			// The base set-up runs last, after every async step, so it sees fully configured
			// buttons and the slide-in lists built above.
			base.CreateScreen();
		}

		/// <summary>
		/// In the toggle-unlock tutorial phase it advances the tutorial; otherwise a pending
		/// building unlock effect plays first and base.OnOpenScreen waits for OnUnlock.
		/// </summary>
		public override void OnOpenScreen()
		{
			int currentPhase = RootController.root.tutorialController.GetPhase();
			switch(currentPhase)
			{
				case DefConst.PHASE_UNLOCK_MAP_SCREEN_TOGGLE:
					{
						RootController.root.tutorialController.NextTutorial(string.Empty);

						base.OnOpenScreen();
					}
					break;
				default:
					{
						// When an unlock effect has started, returning here leaves
						// base.OnOpenScreen to OnUnlock.
						if( CheckUnlockBuilding() )
						{
							return;
						}
						
						base.OnOpenScreen();
					}
					break;
			}
		}
		
		//ここで建物の解放が起きているか確認
		private bool CheckUnlockBuilding()
		{
			// Only the arena is checked: it unlocks when LocalStore.isOpenArena is 0 and the
			// player is level 4 or higher. Returns true when an unlock effect was started.
			bool ret=false;
			
			//ここで解放アニメーションが必要な建物をカウントする
			if(LocalStore.isOpenArena == 0 && DATAPOOL.root.pc.level>=4)
			{
				// The effect name is "unlock_building_" plus the building type number, and
				// OnUnlock is called when it ends.
				unlockbuilding = (int)dd_DataPool.TOWN_BUILD_TYPE.arena;
				// The effect's end callback, OnUnlock, runs the follow-up.
				RootController.root.effectController.SetUnlock("unlock_building_"+unlockbuilding.ToString(), OnUnlock);
				ret = true;
			}
			
			return ret;
		}
		
		void OnUnlock(string result)
		{
			// After the effect is released, the building is marked open and CheckUnlockBuilding
			// runs again. For the arena, isOpenArena is now 1, so the check returns false and
			// base.OnOpenScreen runs; a further unlock would instead start another effect and come
			// back here.
			RootController.root.effectController.ReleaseLwf();
			
			//そのビルのオープンフラグをたてる
			if( unlockbuilding == (int)dd_DataPool.TOWN_BUILD_TYPE.arena )
			{
				// Besides storing the flag, the arena path reverses the locked visuals set in
				// OnSetLeaderTexture.
				LocalStore.isOpenArena = 1;

				_goArenaB.SetActive(false);
				_spArenaS.spriteName = "mypage_menubutton_L_arena";

				RootController.root.mainStatus.SetArenaLock(false);
			}
			else {
				// Any other building type has its unlock stored generically under its type number.
				LocalStore.SetUnlockBuilding(unlockbuilding, 1);
			}
			
			//他に解放する建物が無いかチェック
			if( CheckUnlockBuilding() )
			{
				
			}else{
				//解放していくべき建物が無くなったら通常処理に戻って良い
				base.OnOpenScreen();
			}
		}

		/// <summary>
		/// Maps a town building type to its map button. Types without a case return null, and both
		/// callers skip null.
		/// </summary>
		private MapButton GetMapButtonFromType(int buildtype)
		{
			switch(buildtype)
			{
				case (int)dd_DataPool.TOWN_BUILD_TYPE.dungeon:
					return _dungeon;
				
				case (int)dd_DataPool.TOWN_BUILD_TYPE.arena:
					return _arena;
				
				case (int)dd_DataPool.TOWN_BUILD_TYPE.stock:
					return _stockroom;
				
				case (int)dd_DataPool.TOWN_BUILD_TYPE.medicine:
					return _medicine;
				
				case (int)dd_DataPool.TOWN_BUILD_TYPE.dormitory:
					return _dormitory;
				
				case (int)dd_DataPool.TOWN_BUILD_TYPE.bar:
					return _bar;
				
				case (int)dd_DataPool.TOWN_BUILD_TYPE.accessory:
					return _accessory;
				
				case (int)dd_DataPool.TOWN_BUILD_TYPE.forge:
					return _blacksmith;
				
				case (int)dd_DataPool.TOWN_BUILD_TYPE.refinegold:
					return _refinegold;
				
				case (int)dd_DataPool.TOWN_BUILD_TYPE.weapon:
					return _weapon;
				
				case (int)dd_DataPool.TOWN_BUILD_TYPE.gacha:
					return _gacha;
				
				default:
					break;
			}
			
			return null;
		}

		/// <summary>
		/// Per-frame work starts only after the base class has run CreateScreen, which here happens
		/// at the end of the async set-up chain.
		/// </summary>
		void Update()
		{
			// 一回目のupdate処理前ならば、何もしない。
			if(_createdScreenFlag == false)
			{
				return;
			}
			
			// Built once, on the first frame after creation, because building data is complete
			// only then.
			if(_mixchecktime == null)
			{
				_mixchecktime = new int[_mixbuilding.Length];
				for(int i=0;i<_mixbuilding.Length;i++)
				{
					//一時初期化しておく
					_mixchecktime[i] = -1;
					
					//終了予定時刻を割り出しておく
					int totalminit;
					// A building with an empty mix array keeps -1. Otherwise its finish time is
					// mix_begin plus the total time for the first queued entry's id and count.
					town_building_t building = dd_DataPool.root.GetBuildingData(_mixbuilding[i]);
					if(building.mix.Length > 0)
					{
						// Example: mix_begin 5000 with a total of 300 gives 5300, and the button
						// changes once client time passes 5300.
						totalminit = dd_DataPool.root.GetTotalMixFinishTime(_mixbuilding[i], building.mix[0].id, building.mix[0].num);
						_mixchecktime[i] = building.mix_begin + totalminit;
					}
				}
			}
			
			if(_mixchecktime != null)
			{
				for(int i=0;i<_mixchecktime.Length;i++)
				{
					if(_mixchecktime[i] == -1)
					{
						continue;
					}
					// Strictly before the client time, then set to -1, so each finished queue
					// switches its button to the mixing state exactly once per visit.
					if(_mixchecktime[i]<RootController.root.mainStatus.GetClientTime())
					{
						//もう終わっていたら表示を変更させて終了
						MapButton mapbutton = GetMapButtonFromType(_mixbuilding[i]);
						if(mapbutton != null)
						{
							mapbutton.SetMixing(true);
						}
						
						_mixchecktime[i] = -1;
					}
				}
			}

			// The panel moves right by _BGCharaX while its clipOffset moves by the same amount the
			// other way, so the clip window stays in place on screen while the icons drift one
			// unit per frame.
			float beforey = contentsRoot.Find(_PanelCharaIcon).transform.localPosition.y;
			contentsRoot.Find(_PanelCharaIcon).transform.localPosition = new Vector3(_BGCharaX,  beforey, 0f);
			
			UIPanel panel = contentsRoot.Find(_PanelCharaIcon).GetComponent<UIPanel>();
			panel.clipOffset = new Vector2(-_BGCharaX, 0);

			_BGCharaX++;

			// Auto-advance runs before the dot refresh, so a page change made this frame is picked
			// up by UpdateBannerPoint in the same frame.
			UpdateBannerPos();
			UpdateBannerPoint();

			if(this.istop == false)
			{
				if(_panel_Map != null)
				{
					// Map panel x of -100 or more is the first page (index 0 in UpdateMapArrow).
					// The sound plays once on reaching it and can play again after ReleaseBirdSE
					// clears the flag when the panel leaves.
					if(_panel_Map.transform.localPosition.x >= -100.0f)
					{
						if(this._birdSE == false)
						{
							//パネルが見えてきたら鳥の泣き声
							RootController.root.soundController.PlaySE(DefSound.SE.UI_NIGHT, false, 1.0f);
							_birdSE = true;
						}
					}
					else
					{
						// Clearing the flag lets the sound play again the next time the first page
						// comes into view.
						ReleaseBirdSE();
					}
				}
			}

			// MapPositionIndexを更新し、Map移動ボタンの表示非表示をアップデート
			UpdateMapArrow();
		}

		/// <summary>
		/// Drops the looping source if one is held and clears the played flag; OnCloseScreen also
		/// calls it when the screen closes.
		/// </summary>
		private void ReleaseBirdSE()
		{
			if(_asBirdSE != null)
			{
				_asBirdSE.loop = false;
				_asBirdSE = null;
			}
			_birdSE = false;
		}

		/// <summary>
		/// Turns the map panel's x position into a page index and enables the arrows to match: x
		/// &gt;= -100 is page 0 (right arrow only), x &lt;= -1180 is page 2 (left arrow only), and
		/// anything between is page 1. For example, -640 gives page 1 with both arrows.
		/// </summary>
		private void UpdateMapArrow()
		{
			if(dd_DataCommon.root._lockmapscroll)
			{
				_uibuttonmapL.isEnabled = false;
				_uibuttonmapR.isEnabled = false;
				this._mappositionindex = -1;
			}
			else if(_panel_Map.transform.localPosition.x >= -100.0f)
			{
				// Lock is tested first, so a locked map keeps both arrows disabled and index -1
				// wherever it sits.
				_uibuttonmapL.isEnabled = false;
				_uibuttonmapR.isEnabled = true;
				this._mappositionindex = 0;
			}
			else if(_panel_Map.transform.localPosition.x <= -1180.0f)
			{
				_uibuttonmapL.isEnabled = true;
				_uibuttonmapR.isEnabled = false;
				this._mappositionindex = 2;
			}
			else
			{
				_uibuttonmapL.isEnabled = true;
				_uibuttonmapR.isEnabled = true;
				this._mappositionindex = 1;
			}
		}

		/// <summary>
		/// Centres the map on the page num steps away from the current one, clamped to pages 0 to
		/// 2; it works from the index UpdateMapArrow wrote on the last frame.
		/// </summary>
		private void CenterOnMap(int num)
		{
			if(this._mappositionindex == -1)
			{
				//ロックされていたら何もしない。
				return;
			}

			// Example: from page 2, num +1 gives 3, which clamps to 2, so the map re-centres on
			// the page already showing.
			int targetposindex = this._mappositionindex + num;

			if(targetposindex < 0)
			{
				targetposindex = 0;
			}
			if(targetposindex > 2)
			{
				targetposindex = 2;
			}

			// The centring itself is animated by UICenterOnChild; _mappositionindex catches up
			// through UpdateMapArrow as the panel moves.
			this._centeron.CenterOn(this._gomapposition[targetposindex].transform);
		}
		
		public override void OnCloseScreen()
		{
			//もしSEが鳴り続けていたら止める
			Debug.Log("xxxxxxxxxxxxxxxxxxxxxxxxx OnCloseScreen");
			// The played flag is cleared before the base close runs.
			ReleaseBirdSE();
			
			base.OnCloseScreen();
		}
		
		//========================================================================================
		//
		// ボタンを押した時のリアクション
		//
		//========================================================================================
		/// <summary>
		/// Buttonを押したときに動作 
		/// </summary>
		/// <param name="btnname">Btnname.</param>
		public void ButtonClicked(string btnname)
		{
			// Cases match the tapped GameObject's name exactly. Names that match no case fall to
			// default, where building and banner prefixes are parsed.
			switch(btnname)
			{
				case "Button_Back":
					RootController.root.screenController.SetScreen(SCREEN_ID.TOP_SCREEN);
					break;
				case "Button_Dungeon":
					// Dungeon type 0 is stored in the start data before the quest selection screen
					// opens.
					DataDungeon.root._saveStartData._dungeonType = 0;
					RootController.root.screenController.SetScreen(SCREEN_ID.QUEST_SELECT_SCREEN);
					break;
				case "Button_Arena":

					//未解放ならダイアログ表示
					if(LocalStore.isOpenArena == 0)
					{
						// A locked arena opens the story-unlock dialog with the arena stored as
						// the selected town index, instead of opening the arena.
						dd_DataCommon.root._selectTownIndex = (int)dd_DataPool.TOWN_BUILD_TYPE.arena;
						RootController.root.dialogController.SetDialog(DIALOG_ID.OPEN_BUIDLING_BY_STORY_DIALOG, null);
						return;
					}
					else
					{
						RootController.root.screenController.SetScreen(SCREEN_ID.ARENA_SCREEN);
					}

					break;
						
				case "Button_Gacha":
					RootController.root.screenController.SetScreen(SCREEN_ID.GACHA_SCREEN);
					break;
				case "Button_Breaker":
					// Breaker opens the town top screen with the dormitory preselected.
					dd_DataCommon.root._selectTownIndex = (int)dd_DataPool.TOWN_BUILD_TYPE.dormitory;
					RootController.root.screenController.SetScreen(SCREEN_ID.TOWN_TOP_SCREEN);
					break;

				// Info Buttons
				case "Button_Infomation":
					WebViewDialog._webviewURL = DefConst.NEWS_URL;
					RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_WEBVIEW, null);
					break;
						
				case "Button_Mission":
					RootController.root.screenController.SetScreen(SCREEN_ID.MISSION_SCREEN);
					break;
						
				case "Button_Present":
					RootController.root.screenController.SetScreen(SCREEN_ID.PRESENT_SCREEN);
					break;
			
				case "Button_Friend":
					// The friend screen is told to use the common list type and to return to this
					// screen.
					dd_DataCommon.root.friendlisttype = DefConst.FRIEND_LIST_TYPE_COMMON;
					
					dd_DataCommon.root.friendlistBack2Map = true;
					RootController.root.screenController.SetScreen(SCREEN_ID.FRIEND_SCREEN);
					break;

				// Banner Control
				case "Button_Left":
					// Arrow taps play their own sound, so _cancelse and the returned wrapped index
					// let UpdateBannerPoint skip the sound when that banner arrives.
					this._cancelse = true;
					this._targetbannernum = CenterOnBanner(_bannerNum - 1);
					break;
					
				case "Button_Right":
					this._cancelse = true;
					this._targetbannernum = CenterOnBanner(_bannerNum + 1);
					break;
					
				//マップページめくり
				case "Button_Map_Left":
					CenterOnMap(-1);
					break;
					
				case "Button_Map_Right":
					CenterOnMap(1);
					break;
				
				// Screen Toggle
				case "Button_MapMyPageToggle":
				// Both toggle buttons share one path, and taps during a running switch are
				// dropped.
				case "Button_MapToggle":
					// フラグ制御中は何もしない
					if(this.isNowTransition == true)
					{
						break;
					}
					
					// The target view is written before istop flips at the end of the tween, so a
					// reload during or after the switch opens in the chosen view.
					dd_DataCommon.root._istoppage = !istop;
					this.isNowTransition = true;
					ChangeScreen();
					return;
					
				//きらきら発光してるアイコンのとき
				case "kirakira":
					dd_DataCommon.root._iskirakira = true;
					RootController.root.dialogController.SetDialog(DIALOG_ID.ODEUM_DIALOG, OnCloseOdeum);
					break;
					
				//通贈
				case "Button_Odeum":
					dd_DataCommon.root._iskirakira = false;
					RootController.root.dialogController.SetDialog(DIALOG_ID.ODEUM_DIALOG, OnCloseOdeum);
					break;
					
				default:
					//ビルボタン部の処理を行う。
					if(btnname.StartsWith(this.PREFIX_BUTTON_NAME_BUILD) == true)
					{
						// Example: "Button_Map_7" gives building type 7 for SetBuildingScreen.
						int buildingType = int.Parse(btnname.Substring(this.PREFIX_BUTTON_NAME_BUILD.Length));
						SetBuildingScreen(buildingType);
						return;
					}
					else if(btnname.StartsWith(this.PREFIX_BUTTON_NAME_BANNER) == true)
					{
						// Banner names end in a two-digit index from InitBanner, such as
						// "Button_Banner_03" for index 3.
						int bannerIndex = int.Parse(btnname.Substring(this.PREFIX_BUTTON_NAME_BANNER.Length));
						
						// A null banner entry ends the tap without changing screen.
						this._selectbanner = this.bannerlist[bannerIndex];
						if(this._selectbanner == null)
						{
							return;
						}
						Debug.Log("ID: " + _selectbanner.screen_id +
						                 " TAB:" + _selectbanner.screen_tab +
						                 " GROUP:" + _selectbanner.screen_group);
						
						// The banner's screen id, tab and group are passed on to the generic
						// screen change.
						dd_DataMoveScreen.ChangeScreen(_selectbanner.screen_id
						                                 ,_selectbanner.screen_tab
						                                 ,_selectbanner.screen_group
						                               );
						
					}
					break;
			}
		}
		
		/// <summary>
		/// Close result of the odeum dialog: "Button_Close" does nothing, "CompleteView" claims the
		/// video-ad reward, and any other result reloads this screen in the map view at the current
		/// scroll.
		/// </summary>
		void OnCloseOdeum(GameObject go, string result)
		{
			switch(result)
			{
				case "Button_Close":
					return;
				
				// The reward request uses the odeum id already stored in
				// dd_DataCommon.root._selectodeumid.
				case "CompleteView":
					//ビデオ広告を見終わった
					RootController.root.networkController.acceptAdsReward(dd_DataCommon.root._selectodeumid
					                                                     ,OnAcceptAdsReward);
					
					break;
				
				default:
					Debug.Log ("OnCloseOdeum.result" + result);
					// The map view and scroll position are saved first so the reload reopens where
					// the player was.
					dd_DataCommon.root._istoppage = false;
					dd_DataCommon.root._mapScrollPosition = this._mapScrollView.horizontalScrollBar.value;
					RootController.root.screenController.SetScreen(SCREEN_ID.MAP_SCREEN);
					break;
			}
		}
		
		void OnAcceptAdsReward(string result)
		{
			// A failed reward request is logged and no dialog is shown.
			if(result.Equals("rc_normal") == false)
			{
				Debug.Log ("OnAcceptAdsReward error = " + result);
				return;
			}
			
			//なんかダイアログを出す
			RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON,
			                                               OnGetOdeumItem,
			                                               CDIALOG_ID.REWARD_GET);
		}
		
		/// <summary>
		/// After the reward dialog, money is refreshed and the odeum dialog reopens, so a player
		/// can chain another claim.
		/// </summary>
		void OnGetOdeumItem(GameObject gocommon,string result)
		{
			RootController.root.mainStatus.UpdateMoney();
			
			RootController.root.dialogController.ReleaseDialog(gocommon);
			RootController.root.dialogController.SetDialog(DIALOG_ID.ODEUM_DIALOG, OnCloseOdeum);
		}
		
		/// <summary>
		/// Handles a tapped building by its state. An unbuilt building opens the story-locked or
		/// build dialog, one under construction offers an instant finish for crystals, and a
		/// finished one opens the screen that matches its type.
		/// </summary>
		private void SetBuildingScreen(int buildingType)
		{
			town_building_t building = dd_DataPool.root.GetBuildingData(buildingType);
			dd_DataCommon.root._selectTownIndex = building.type;
			
			Debug.Log("build.open_time:" + building.open_time);
			// open_time -1 marks an unbuilt building; a point-sealed stage while pc.progress is
			// below 1 gets the story-locked dialog.
			if(building.open_time == -1)
			{
				staticdata.building sd_building = dd_DataPool.root.GetSDBuildingData(building.next_id);
				if(sd_building != null && sd_building.seal_flg == DefConst.CHANGE_STATE_FLAG_BUILD_OPEN_BY_POINT
				   && DATAPOOL.root.pc.progress < 1)
				{
					RootController.root.dialogController.SetDialog(DIALOG_ID.OPEN_BUIDLING_BY_STORY_DIALOG, null);
					return;
				}
				
				// OnOpenBuildingDialog reloads the map when the build dialog reports "rc_normal".
				RootController.root.dialogController.SetDialog(DIALOG_ID.OPEN_BUILDING_DIALOG, OnOpenBuildingDialog);
			}
			else
			{
				// Scroll position is saved before any path that may reload this screen.
				dd_DataCommon.root._mapScrollPosition = this._mapScrollView.horizontalScrollBar.value;
				
				if(building.open_time != 0)
				{
					//この中で現在時刻をはかって確認する
					Debug.Log("build.open_time:" + building.open_time);
					// A building whose open_time is still after client time is under construction;
					// the crystal cost comes from the seconds left, open_time minus now.
					int nowMypageClientUnixtime = RootController.root.mainStatus.GetClientTime();
					if(building.open_time > nowMypageClientUnixtime)
					{
						//建築中というダイアログを出す
						this.buildinstantcrystal = dd_DataPool.root.GetInstantCrystalNum((building.open_time-nowMypageClientUnixtime));
						
						// The common dialog text gets the next stage's name in place of $TITLE$
						// and the crystal count in place of $CRYSTAL$.
						ReplaceTable[] replacer = new ReplaceTable[2];
						replacer[0] = new ReplaceTable("$TITLE$", dd_DataPool.root.GetSDBuildingData(building.next_id).name);
						replacer[1] = new ReplaceTable("$CRYSTAL$", this.buildinstantcrystal.ToString());
						
						// The cost stays in buildinstantcrystal for OnBuildInstantCheck, which
						// runs when the player answers.
						RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON,
						                                               OnBuildInstantCheck,
						                                               new DialogCommon.IdWithReplacer(CDIALOG_ID.MIX_INSTANT_CHECK, replacer));
						return;
					}
				}
				
				Debug.Log("build.type:" + building.type);
				// Finished buildings open a screen by type; types not listed here do nothing.
				switch(building.type)
				{
					case DefConst.TOWN_BUILD_TYPE_FIELD:
						RootController.root.screenController.SetScreen(SCREEN_ID.QUEST_SELECT_SCREEN);
						break;
					case DefConst.TOWN_BUILD_TYPE_ARENA:
						ButtonClicked("Button_Arena");
						break;
					case DefConst.TOWN_BUILD_TYPE_STOCK:
					case DefConst.TOWN_BUILD_TYPE_MEDICINE:
					case DefConst.TOWN_BUILD_TYPE_DANCE:
					case DefConst.TOWN_BUILD_TYPE_BAR:
					case 10:
					case DefConst.TOWN_BUILD_TYPE_ACCESSORY:
					case DefConst.TOWN_BUILD_TYPE_FORGE:
					case DefConst.TOWN_BUILD_TYPE_REFINEGOLD:
					case DefConst.TOWN_BUILD_TYPE_WEAPON:
						RootController.root.screenController.SetScreen(SCREEN_ID.TOWN_TOP_SCREEN);
						break;
					case DefConst.TOWN_BUILD_TYPE_GACHA:
						RootController.root.screenController.SetScreen(SCREEN_ID.GACHA_SCREEN);
						break;
				}
			}
		}
		
		/// <summary>
		/// Stores the gacha list of the first group whose first entry's group equals the selected
		/// banner's linkcondition, then opens the breaker gacha screen. When no group matches,
		/// _selectGachaList keeps its earlier value.
		/// </summary>
		void OnGetGachaList(string result)
		{
			if(result.Equals("rc_normal") == false)
			{
				Debug.Log ("OnGetGachaList error = " + result);
				return;
			}
			
			//バナーのガチャを取り出す
			gacha_group_t[] groups = DATAPOOL.root.gacha_info.groups;
			// Only list[0] of each group is compared, so every group must have at least one entry.
			for(int i=0;i<groups.Length;i++)
			{
				if( groups[i].list[0].group == this._selectbanner.linkcondition )
				{
					dd_DataCommon.root._selectGachaList = groups[i].list;
					break;
				}
			}
			
			// The screen change runs whether or not a group matched.
			RootController.root.screenController.SetScreen(SCREEN_ID.GACHA_BREAKER_SCREEN);
		}
		
		//========================================================================================
		//
		// 動作系
		//
		//========================================================================================
		#region 動作系
		
		//========================================================================================
		//
		// SlideIN & SlideOut　動作系
		//
		//========================================================================================
		/// <summary>
		/// 画面遷移
		/// </summary>
		private void ChangeScreen()
		{
			// The toggle button's own slide runs as a coroutine alongside the panel tweens started
			// below.
			StartCoroutine("ChangeToggleButton");

			// Passes the destination view: leaving the mypage (istop true) tints the map white,
			// and returning tints it grey.
			ChangeMapColor(!this.istop, CHANGESCREENFRAME);
			// When returning to the mypage, map buttons hide at once; when going to the map,
			// OnChange shows them only after the tweens end.
			if(!this.istop)
			{
				SetMapCenterButtonsOnOff(false);
			}

			// The character panel slides between x 0 and 460 and fades; MoveParts picks the
			// direction from istop.
			Vector3 frompos = new Vector3(0, 0, 0);
			Vector3 topos = new Vector3(450f+10f, 0, 0);
			MoveParts(_panelcharacter, this.istop, frompos, topos);

			// From and to are the same position here, so the icon panel only fades.
			frompos = this._panelcharaicons.transform.localPosition;
			topos = this._panelcharaicons.transform.localPosition;
			MoveParts(this._panelcharaicons, this.istop, frompos, topos);

			this._paneltopbutton.SetActive(true);

			// Emblems shrink toward their map targets or grow back to their saved mypage
			// positions.
			MoveEmblem(this._emblemDungeon, this.istop, this._posEmblemDungeon, this._targetEmblemDungeon.transform.localPosition);
			MoveEmblem(this._emblemArena, this.istop, this._posEmblemArena, this._targetEmblemArena.transform.localPosition);
			MoveEmblem(this._emblemSummon, this.istop, this._posEmblemSummon, this._targetEmblemSummon.transform.localPosition);
			MoveEmblem(this._emblemBreakers, this.istop, this._posEmblemBreakers, this._targetEmblemBreakers.transform.localPosition);

			// Only this tween carries the finish callback, so OnChange runs once when the menu
			// panel reaches its end.
			frompos = this._pospanelmenuicon;
			topos = new Vector3(this._pospanelmenuicon.x - (450f+10f), this._pospanelmenuicon.y, this._pospanelmenuicon.z);
			MoveParts(this._panelmenuicon, this.istop, frompos, topos, true);
		}

		private void OnChange()
		{
			// istop still names the view being left: leaving the mypage hides its panels, shows
			// the map buttons and enables scrolling unless locked, while leaving the map only
			// disables scrolling.
			if(this.istop)
			{
				this._paneltopbutton.SetActive(false);
				this._panelcharacter.SetActive(false);
				this._panelcharaicons.SetActive(false);
				this._panelmenuicon.SetActive(false);

				SetMapCenterButtonsOnOff(true);
				
				SetMapScrollViewOnOff(dd_DataCommon.root._lockmapscroll == false);
			}
			else
			{
				SetMapScrollViewOnOff(false);
			}

			// The state flips only here, after the tween, which is why ChangeScreen and the
			// coroutine read istop as the view being left.
			this.istop = !this.istop;
		}
		
		/// <summary>
		/// Tweens an emblem between its mypage position at scale 1 and its map target at scale 0.5.
		/// The map end is shifted by -77 and by the map's scroll so it lands on the building where
		/// the map currently sits.
		/// </summary>
		private void MoveEmblem(GameObject go, bool tomap, Vector3 toppos, Vector3 mappos)
		{
			float beforescale = (tomap) ? (1.0f) : (0.5f);
			float afterscale = (tomap) ? (0.5f) : (1.0f);

			// (0.5 - scrollbar value) * 1280: a value of 0 gives +640, 0.5 gives 0 and 1 gives
			// -640.
			float friendlyscrollrate = (0.5f - this._mapScrollView.horizontalScrollBar.value) * (640 * 2);
			
			// Example: target x 300 with scroll value 0.25 gives 300 - 77 + 320 = 543.
			mappos = new Vector3((mappos.x - 77.0f) + friendlyscrollrate, mappos.y, mappos.z);

			Vector3 frompos = (tomap) ? (toppos) : (mappos);
			Vector3 topos = (tomap) ? (mappos) : (toppos);

			mTweenPosition(go, CHANGESCREENFRAME, frompos, topos);

			mTweenScale(go, CHANGESCREENFRAME, new Vector3(beforescale, beforescale, 1.0f), new Vector3(afterscale, afterscale, 1));
		}
		
		/// <summary>
		/// Tweens position and alpha together: toward the map the part fades 1 to 0 and moves to
		/// mappos, and the reverse runs in the other direction.
		/// </summary>
		private void MoveParts(GameObject go, bool tomap, Vector3 toppos, Vector3 mappos, bool callfunction = false)
		{
			float beforealpha = (tomap)?(1):(0);
			float afteralpha = (tomap)?(0):(1);
			
			Vector3 frompos = (tomap)?(toppos):(mappos);
			Vector3 topos = (tomap)?(mappos):(toppos);
			
			mTweenPosition(go, CHANGESCREENFRAME, frompos, topos, callfunction);
			mTweenAlpha(go, CHANGESCREENFRAME, beforealpha, afteralpha);
		}

		/// <summary>
		/// The object is activated first so its tween runs even when it was hidden. When
		/// callfunction is true, OnChange is set as the tween's finish callback.
		/// </summary>
		private void mTweenPosition(GameObject go, float frame, Vector3 frompos, Vector3 topos, bool callfunction = false)
		{
			go.SetActive(true);
			TweenPosition tp = TweenPosition.Begin(go, frame, topos);
			tp.from = frompos;

			if (callfunction)
			{
				// EventDelegate.Set replaces the callbacks already on onFinished, so a reused
				// tween never collects duplicate OnChange calls.
				EventDelegate.Set(tp.onFinished, new EventDelegate.Callback(this.OnChange));
			}
		}


		private void mTweenAlpha(GameObject go, float frame, float fromalpha, float toalpha)
		{
			go.SetActive(true);
			TweenAlpha ta = TweenAlpha.Begin(go, frame, toalpha);
			ta.from = fromalpha;
		}
		
		private void mTweenScale(GameObject go, float frame, Vector3 fromscale, Vector3 toscale)
		{
			go.SetActive(true);
			TweenScale ts = TweenScale.Begin(go, frame, toscale);
			ts.from = fromscale;
		}


		/// <summary>
		/// Slides the toggle 160 units left over 0.1 s, swaps which toggle button is visible,
		/// slides it back over another 0.1 s, and only then clears isNowTransition.
		/// </summary>
		IEnumerator ChangeToggleButton()
		{
			// Captured at the start because OnChange flips istop about 0.18 s later, before the
			// swap below runs.
			bool top2map = this.istop;

			// Waiting one frame lets the tweens started in ChangeScreen begin before this one.
			yield return null;
			
			Vector3 frompos = this._postogglebutton;
			Vector3 topos = new Vector3(this._postogglebutton.x - 160f, this._postogglebutton.y, this._postogglebutton.z);
			
			mTweenPosition(this._buttontogglepos,CHANGETOGGLEBUTON, frompos, topos);

			yield return new WaitForSeconds(CHANGETOGGLEBUTON);

			//ここでラベルをかえる
			if(top2map)
			{
				this._buttontoggle.SetActive(true);
				this._buttonmaptoggle.SetActive(false);
			}
			else
			{
				this._buttontoggle.SetActive(false);
				this._buttonmaptoggle.SetActive(true);
			}

			yield return null;
			
			mTweenPosition(this._buttontogglepos, CHANGETOGGLEBUTON, topos, frompos);

			// Together with the first wait, about 0.2 s pass before the flag clears, which is
			// after the 0.18 s panel tweens end.
			yield return new WaitForSeconds(CHANGETOGGLEBUTON);

			//フラグを降ろす
			this.isNowTransition = false;
		}
		
		/// <summary>
		/// Returns the map label sprite for the mypage view and the mypage label for the map view.
		/// </summary>
		string GetToggleButtonLabel(bool istopscreen)
		{
			if(istopscreen)
			{
				return "button_moji_02_map";
			}
			else
			{
				return "button_moji_02_mypage";
			}
		}
		
		/// <summary>
		/// 画像のモノクロ化
		/// </summary>
		/// <param name="mypage"></param>
		private void ChangeMapColor(bool mypage, float changeframe = CHANGESCREENFRAME)
		{
			// Each map sprite tweens to grey (80, 80, 80) for the mypage or to white for the map,
			// over changeframe seconds; 0 applies it at once.
			for(int i=0; i<this._spritemap.Length; i++)
			{
				if(mypage)
				{
					TweenColor.Begin(_spritemap[i], changeframe, new Color32(80, 80, 80, 255));
				}
				else
				{
					TweenColor.Begin(_spritemap[i], changeframe, new Color32(255, 255, 255, 255));
				}
			}
		}

		/// <summary>
		/// マップのスクロールの有効無効
		/// </summary>
		/// <param name="isOn">If set to <c>true</c> is on.</param>
		private void SetMapScrollViewOnOff(bool isOn)
		{
			// Scrolling and the page arrow buttons are switched as one, so the arrows never show
			// while dragging is off.
			this._panel_Map.GetComponent<UIScrollView>().enabled = isOn;

			this._gobuttonmapL.SetActive(isOn);
			this._gobuttonmapR.SetActive(isOn);
		}

		/// <summary>
		/// マップ上の建物ボタンの有効化/無効化をまとめて設定
		/// </summary>
		/// <param name="isOn">If set to <c>true</c> is on.</param>
		private void SetMapCenterButtonsOnOff(bool isOn)
		{
			// Building buttons and the odeum button share the map view's visibility.
			this._dormitory	.gameObject.SetActive(isOn);
			this._gacha		.gameObject.SetActive(isOn);
			this._arena		.gameObject.SetActive(isOn);
			this._dungeon	.gameObject.SetActive(isOn);
			this._stockroom	.gameObject.SetActive(isOn);
			this._refinegold.gameObject.SetActive(isOn);
			this._bar		.gameObject.SetActive(isOn);
			this._accessory	.gameObject.SetActive(isOn);
			this._weapon	.gameObject.SetActive(isOn);
			this._blacksmith.gameObject.SetActive(isOn);
			this._goodeum.SetActive(isOn);
			
			// The kira status decides which odeum highlight shows: on the map, the glow at a
			// random spot from _KIRAKIRA_POS; on the mypage, the active odeum icon.
			bool status = dd_DataPool.root.GetKiraStatus();

			if(isOn)
			{
				this._goactiveodeum.SetActive(false);
				if(status)
				{
					this._gokirakira.SetActive(true);
					int random = UnityEngine.Random.Range(0, this._KIRAKIRA_POS.Length);
					this._gokirakira.transform.localPosition = this._KIRAKIRA_POS[random];
				}
				else
				{
					this._gokirakira.SetActive(false);
				}
			}
			else
			{
				this._gokirakira.SetActive(false);
				this._goactiveodeum.SetActive(status);
			}
		}
		
		#endregion
		
		//========================================================================================
		//
		// アニメーションイベントコール用
		//
		//========================================================================================
		#region アニメーションイベントコール用

		//Button_MapMyPageToggle/Button_MapToggle
		
		#region ボタンのトランジション
		
		private banner_t[] GetBannerList()
		{
			// Without iosjudge the full banner array is returned as is; with it, banners whose
			// screen_id is "SERIAL_SCREEN" are dropped.
			if(!dd_DataCommon.root.iosjudge)
			{
				return DATAPOOL.root.banner;
			}
			banner_t[] allbanners = DATAPOOL.root.banner;
			List<banner_t> list = new List<banner_t>();
			for(int i = 0; i < allbanners.Length; i++)
			{
				if(allbanners[i].screen_id == "SERIAL_SCREEN")
				{
					continue;
				}
				list.Add(allbanners[i]);
			}
			return list.ToArray();
		}
		
		/// <summary>
		/// Banner初期化
		/// </summary>
		private void InitBanner()
		{
			// 必要な参照取得
			this._goBannerPanel = contentsRoot.Find(_BANNER_LIST_PASS).gameObject;
			// Builds one banner button and one page dot per banner. Each banner sits 590 units
			// right of the last, named by its two-digit index, and gets its texture
			// asynchronously. _bannerNum is then set to -1, and the dots are drawn for the current
			// position.
			GameObject bannerRoot = this._goBannerPanel.transform.Find("UICenterOnChild").gameObject;	//バナーボタンのCenterOnChild取得
			this._cocBanner = bannerRoot.GetComponent<UICenterOnChild>();		//センタリング用コンポーネント取得

			GameObject goPointBase = contentsRoot.Find(_BANNER_BG_PASS).gameObject;	//バナードットのアンカー

			//バナーボタンを作成
			this.bannerlist = this.GetBannerList();
			
			// Banner, dot and button arrays all share this length, which UpdateBannerPoint,
			// UpdateBannerPos and CenterOnBanner treat as the page count.
			this._bannerMax = this.bannerlist.Length;	// バナー数
			
			_spriteBannerPointList = new UISprite[this._bannerMax];
			this._goBannerList = new GameObject[this._bannerMax];
			this._buttonbanner = new UIButton[this._bannerMax];

			for(int i = 0; i<this._bannerMax; i++)
			{
				//バナー生成
				banner_t banner = this.bannerlist[i];
				
				this._goBannerList[i] = NGUITools.AddChild(bannerRoot, this._prefabBanner);
				// The two-digit suffix is what ButtonClicked parses back into an index into
				// bannerlist.
				this._goBannerList[i].name = this.PREFIX_BUTTON_NAME_BANNER + i.ToString("D2");
				this._goBannerList[i].transform.localPosition = new Vector3(i * _SCREEN_WIDTH, 0.0f, 0.0f);
				
				this._buttonbanner[i] = _goBannerList[i].GetComponent<UIButton>();
				
				UITexture texture = this._goBannerList[i].transform.GetComponent<UITexture>();
				// The callback captures the loop-local banner and texture, so each load fills its
				// own banner. A missing texture only logs a warning and leaves that banner blank.
				VGAssetBundleOnDemandLoader.GetTextureLoader(
					banner.gra_id
					,(System.Func<Texture2D> bannertexture) =>
					{
						if(bannertexture == null)
						{
							Debug.LogWarning(banner.gra_id+" notFound.");
							return;
						}
						texture.mainTexture = bannertexture();
					}
				);
				
				GameObject go = NGUITools.AddChild(goPointBase, this._prefabBunnerPoint);
				// Dots are spaced 20 units apart from x 165, so the dot order matches the banner
				// order.
				float posX = _START_POS_X + i * _BANNER_WIDTH;
				go.transform.localPosition = new Vector3(posX, _START_POS_Y, 0.0f);
				_spriteBannerPointList[i] = go.GetComponent<UISprite>();
			}

			// 現在番号初期化
			_bannerNum = -1;
			//未選択状態で更新
			UpdateBannerPoint();
		}
		
		private void StartTransitionOut_ToggleButton()
		{
		}
		
		private void OnFinishedStartTransitionOut_ToggleButton()
		{
		}
		
		private void StartTransitionIn_ToggleButton()
		{
		}
		
		/// <summary>
		/// The only one of these transition hooks with a body; it clears the transition flag.
		/// </summary>
		private void OnFinishedStartTransitionIn_ToggleButton()
		{
			// 状態遷移アニメフラグを降ろす
			this.isNowTransition = false;
		}

		/// <summary>
		/// Switches views by tweening the mini button panel, character panels, header alpha and
		/// emblems over 0.18 s. The finish callback on the mini panel's tween decides what is
		/// enabled afterwards.
		/// </summary>
		private void StartTransitionScreen(bool toMapScreen)
		{
			// Toward the mypage, map scrolling and buttons are switched off first and the scroll
			// bar is animated back to the centre, 0.5, over 0.1 s.
			if(toMapScreen == false)
			{
				
				this._paneltopbutton.SetActive(true);
				
				SetMapScrollViewOnOff(false);
				SetMapCenterButtonsOnOff(false);
				
				float scrollbarvalue = this._panel_Map.GetComponent<UIScrollBar>().value;
				
				// iTween calls UpDateMapScrollBarValue by its name string on each update, so
				// renaming that method breaks this animation.
				iTween.ValueTo(this.gameObject,
			               iTween.Hash(
			               "from", scrollbarvalue, 
			               "to", 0.5f, 
			               "time", ToggleTransitionOutTime, 
			               "onUpdate", "UpDateMapScrollBarValue"));
			}

			// MAP<->詰問って画面切り替えの時だけ発動する移動設定。
			float durationTransitionScreen = TransitionScreenTime;
			// From and to positions are picked by direction from the readonly position pairs.
			GameObject mini4button = contentsRoot.FindChild("Anchor_Bottom/Panel_Image").gameObject;
			
			Vector3 fromPos = (toMapScreen == true) ? (_4miniButtonMypagePos) : (_4miniButtonMapPos);
			TweenPosition tpTransitionScreen = TweenPosition.Begin(mini4button, durationTransitionScreen, fromPos);
			tpTransitionScreen.to = (toMapScreen == true) ? (_4miniButtonMapPos) : (_4miniButtonMypagePos);
			
			// Map<->MyPage切り替え後のScreenごとの処理
			//       MAP toMapScreen == true 
			//           表示します機能有効化 ※トランジションアニメーション後
			//       MyPage toMapScreen == false 
			//           表示します機能無効化 ※トランジションアニメーション前
			
			// MAP<->MyPage切り替えの終了時だけ呼びたい
			if(toMapScreen == true)
			{
				// Only this tween carries a finish callback, so the map-side or mypage-side
				// follow-up runs once.
				EventDelegate.Callback callbackFinishedStartTransitionScreenToMap = this.OnFinishedStartTransitionScreenToMap;
				EventDelegate.Set(tpTransitionScreen.onFinished, callbackFinishedStartTransitionScreenToMap);
			}
			else
			{
				EventDelegate.Callback callbackFinishedStartTransitionScreenToMyPage = this.OnFinishedStartTransitionScreenToMyPage;
				EventDelegate.Set(tpTransitionScreen.onFinished, callbackFinishedStartTransitionScreenToMyPage);
			}
			
			
			Vector3 fromPosOther;
			
			// 詰問オブジェクトの移動設定。
			fromPosOther = (toMapScreen == true) ? (this._charaImageMypagePos) : (this._charaImageMapPos);
			// Three character panels share the same from and to positions and move together.
			GameObject charaImage = contentsRoot.FindChild("Anchor/Panel_Chara").gameObject;
			TweenPosition tpCharaImage = TweenPosition.Begin(charaImage, durationTransitionScreen, fromPosOther);
			tpCharaImage.to = (toMapScreen == true) ? (_charaImageMapPos) : (_charaImageMypagePos);
			
			charaImage = contentsRoot.FindChild("Anchor/Panel_LeaderParam").gameObject;
			tpCharaImage = TweenPosition.Begin(charaImage, durationTransitionScreen, fromPosOther);
			tpCharaImage.to = (toMapScreen == true) ? (_charaImageMapPos) : (_charaImageMypagePos);
			
			charaImage = contentsRoot.FindChild("Anchor/Panel_Numbers").gameObject;
			tpCharaImage = TweenPosition.Begin(charaImage, durationTransitionScreen, fromPosOther);
			tpCharaImage.to = (toMapScreen == true) ? (_charaImageMapPos) : (_charaImageMypagePos);

			// ヘッダーの透過値
			float alphaBeforeBGColor = (toMapScreen == true) ? (1.0f) : (0.0f);
			// The header cover and the icon panel fade out toward the map and back in toward the
			// mypage.
			GameObject bgColor = contentsRoot.FindChild("Anchor_Top/Panel_CharaList/Panel_CharaIconCover").gameObject;
			TweenAlpha taBGCOlor = TweenAlpha.Begin(bgColor, durationTransitionScreen, alphaBeforeBGColor);
			taBGCOlor.to = (toMapScreen == true) ? (0.0f) : (1.0f);
			bgColor = contentsRoot.FindChild(_PanelCharaIcon).gameObject;
			taBGCOlor = TweenAlpha.Begin(bgColor, durationTransitionScreen, alphaBeforeBGColor);
			taBGCOlor.to = (toMapScreen == true) ? (0.0f) : (1.0f);
			
			// 建物エンブレム
			this.TransitionButton(toMapScreen, this._emblemDungeon ,this._posEmblemDungeon ,this._targetEmblemDungeon	.transform.localPosition, durationTransitionScreen);
			// Same emblem tween as MoveEmblem, but without the scroll correction.
			this.TransitionButton(toMapScreen, this._emblemArena , this._posEmblemArena , this._targetEmblemArena	.transform.localPosition, durationTransitionScreen);
			this.TransitionButton(toMapScreen, this._emblemSummon , this._posEmblemSummon , this._targetEmblemSummon	.transform.localPosition, durationTransitionScreen);
			this.TransitionButton(toMapScreen, this._emblemBreakers , this._posEmblemBreakers , this._targetEmblemBreakers	.transform.localPosition, durationTransitionScreen);
		}

		/// <summary>
		/// Target of the iTween onUpdate callback started in StartTransitionScreen.
		/// </summary>
		private void UpDateMapScrollBarValue(float value)
		{
			this._panel_Map.GetComponent<UIScrollBar>().value = value;
		}
		
		/// <summary>
		/// 建物ボタンの位置を変更
		/// </summary>
		/// <param name="toMapScreen">If set to <c>true</c> to map screen.</param>
		private void TransitionButton(bool toMapScreen, GameObject go, Vector3 mypagePos, Vector3 mapPos, float duration)
		{
			// Scales the emblem between 1 and 0.5 and moves it between its mypage position and its
			// map target shifted by -77.
			float beforescale = (toMapScreen)?(1.0f):(0.5f);
			float afterscale = (toMapScreen)?(0.5f):(1.0f);

			// Example: a target at x 300 lands at 223.
			Vector3 newMapPos = new Vector3(mapPos.x - 77.0f, mapPos.y, mapPos.z);

			TweenScale scale = TweenScale.Begin(go, duration, new Vector3(beforescale, beforescale, 1));
			scale.to = new Vector3(afterscale, afterscale, 1);

			TweenPosition pos = TweenPosition.Begin(go, duration, toMapScreen == true? mypagePos : newMapPos);

			pos.to = toMapScreen == true ? newMapPos : mypagePos;
		}
		
		/// <summary>
		/// Once the map transition ends, the mypage buttons hide, map buttons and scrolling turn
		/// on, and the toggle-unlock tutorial phase advances.
		/// </summary>
		private void OnFinishedStartTransitionScreenToMap()
		{
			this._paneltopbutton.SetActive(false);
			//ボタン解放
			SetMapCenterButtonsOnOff(true);
			SetMapScrollViewOnOff(true);
			int currentphase = RootController.root.tutorialController.GetPhase();
			switch(currentphase)
			{
				case DefConst.PHASE_UNLOCK_MAP_SCREEN_TOGGLE:
					RootController.root.tutorialController.NextTutorial(string.Empty);
					break;
			}
		}
		
		/// <summary>
		/// マイページへ戻った時の後処理
		/// </summary>
		private void OnFinishedStartTransitionScreenToMyPage()
		{
			// Runs after the switch back to the mypage to keep map buttons and scrolling off.
			SetMapCenterButtonsOnOff(false);
			
			SetMapScrollViewOnOff(false);
		}
		
		/// <summary>
		/// On "rc_normal" from the build dialog, the screen reloads in the map view at the current
		/// scroll so the new state shows.
		/// </summary>
		void OnOpenBuildingDialog(GameObject go,string result)
		{
			if(result.Equals("rc_normal"))
			{
				dd_DataCommon.root._istoppage = false;
				dd_DataCommon.root._mapScrollPosition = this._mapScrollView.horizontalScrollBar.value;
				RootController.root.screenController.SetScreen(SCREEN_ID.MAP_SCREEN);
			}
		}
		
		/// <summary>
		/// Answer to the instant-finish offer. On "Button_Yes" the building is read again, because
		/// construction may have ended while the dialog was open; every path that does not return
		/// releases the dialog at the end.
		/// </summary>
		void OnBuildInstantCheck(GameObject go,string result)
		{
			switch (result) {
			case "Button_Yes":
				{
					// Reads the building again by the type that SetBuildingScreen stored in
					// _selectTownIndex.
					town_building_t building = dd_DataPool.root.GetBuildingData(dd_DataCommon.root._selectTownIndex);
					// Already finished: the offer dialog is released and replaced by a notice
					// whose callback reloads the map.
					if(building.open_time <= RootController.root.mainStatus.GetClientTime())
					{
						RootController.root.dialogController.ReleaseDialog(go);
						RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON,
						                                               OnBuildingTimeAlreadyOver,
						                                               CDIALOG_ID.BUILDING_TIME_ALREADY_OVER);
						return;
					}
					else if(buildinstantcrystal > DATAPOOL.root.pc.real_money_point &&
					     dd_DataCommon.root._selectTownIndex != DefConst.TOWN_BUILD_TYPE_BAR)
					{
						//クリスタル不足
						RootController.root.dialogController.SetDialog( DIALOG_ID.SHORT_CHARGE_DIALOG, null );
						// Too few crystals, unless the building is the bar, which skips the check,
						// opens the top-up dialog; returning here skips the release at the end.
						return;
					}
					else
					{
						// OnBuildInstant reloads the map when the server answers "rc_normal".
						RootController.root.networkController.BuildInstant(dd_DataCommon.root._selectTownIndex, buildinstantcrystal, OnBuildInstant);
					}
				}
					break;


			case "Button_No":
					break;
			default:
				break;
				}
			// Reached by "Button_No", any other result and a sent request.
			RootController.root.dialogController.ReleaseDialog(go);
		}
		
		void OnBuildInstant(string result)
		{
			if(result.Equals("rc_normal"))
			{
				RootController.root.screenController.SetScreen(SCREEN_ID.MAP_SCREEN);
			}
			else
			{
				Debug.LogError("OnBuildInstant Error result=" + result);
			}
		}
		
		/// <summary>
		/// Reloads the map whatever the notice returns, so the button shows the finished building.
		/// </summary>
		void OnBuildingTimeAlreadyOver(GameObject go,string result)
		{
			RootController.root.screenController.SetScreen(SCREEN_ID.MAP_SCREEN);
		}
		
		#endregion
		
		#region バナーコントロール

		/// <summary>
		/// バナーポイントの表示更新
		/// </summary>
		private void UpdateBannerPoint()
		{
			// Works out the current page from the banner panel's position and, when it changed,
			// redraws the dots, maybe plays a sound, stores the page and restarts the auto-advance
			// timer.
			int num = 0;
			
			// バナーのスクロール位置を算出して、現在のページを求める
			float x = this._goBannerPanel.transform.localPosition.x;
			num = PosToBannerNum(x);
			
			if(num != _bannerNum)
			{
				for(int i = 0; i < this._bannerMax; i++)
				{
					if(i == num)
					{
						_spriteBannerPointList[i].spriteName = "mypage_banner_page01";
						_spriteBannerPointList[i].MakePixelPerfect();
					}
					else
					{
						_spriteBannerPointList[i].spriteName = "mypage_banner_page02";
						_spriteBannerPointList[i].MakePixelPerfect();
					}
				}
				
				// No sound on the first draw (-1). With no pending target, a swipe or auto-advance
				// plays the sound. With a target, pages passed on the way stay silent, and on
				// arrival _cancelse, set by the arrow tap that already played a sound, is cleared
				// instead of playing again.
				if(_bannerNum != -1)
				{
					if(this._targetbannernum == -1)
					{
						RootController.root.soundController.PlaySE(DefSound.SE.UI, false, 1.0f);
					}
					else
					if(this._targetbannernum == num)
					{
						if(this._cancelse)
						{
							//さっき鳴らしてたら鳴らさない
							this._cancelse = false;
						}
						else
						{
							RootController.root.soundController.PlaySE(DefSound.SE.UI, false, 1.0f);
						}
						_targetbannernum = -1;
					}
				}
				
				// Resetting the timer means auto-advance waits a full 5 s after any page change,
				// manual or automatic.
				_bannerNum = num;
				_bannerMoveTimer = 0.0f;
			}
		}

		/// <summary>
		/// バナー位置情報の自動送り
		/// </summary>
		private void UpdateBannerPos()
		{
			// ボタンに触っていたら送らない
			if(this._buttonbanner != null)
			{
				// Any banner button not in the Normal state, such as hovered or pressed, counts as
				// touched and holds the timer at zero.
				for(int i = 0; i < this._buttonbanner.Length; i++)
				{
					if(this._buttonbanner[i].state != UIButton.State.Normal)
					{
						this._bannerMoveTimer = 0.0f;
						return;
					}
				}
			}
			//自動送り
			_bannerMoveTimer += Time.deltaTime;

			// Dialogs and network activity reset the timer after it was incremented, so it must
			// run 5 s uninterrupted.
			if(RootController.root.dialogController.isOpen)
			{
				//ダイアログ開いてたら送らない
				this._bannerMoveTimer = 0;
			}

			if(RootController.root.networkController.CheckNetworking())
			{
				//通信中送らない
				this._bannerMoveTimer = 0;
			}

			// Requests the next page; CenterOnBanner wraps from the last banner back to the first.
			if(this._bannerMoveTimer >= 5.0f)
			{
				_bannerMoveTimer = 0.0f;
				
				CenterOnBanner(this._bannerNum +1);
				return;
			}
		}
		
		/// <summary>
		/// Wraps num into range and centres the banner panel on that banner, returning the index
		/// used, or -1 with no banners. With 4 banners, 4 becomes 0 and -1 becomes 3.
		/// </summary>
		private int CenterOnBanner(int num)
		{
			if(this._bannerMax == 0)
			{
				return -1;
			}
			// Wrapping here lets both arrows and auto-advance cycle endlessly.
			if(num<0)
			{
				num = this._bannerMax -1;
			}
			else if(num >= this._bannerMax)
			{
				num = 0;
			}
			
			this._cocBanner.CenterOn(this._goBannerList[num].transform);
			
			return num;
		}
		
		/// <summary>
		/// バナーのスクロール位置を番号化する
		/// </summary>
		/// <returns>番号.</returns>
		/// <param name="posX">scrollviewの位置情報</param>
		private int PosToBannerNum(float posX)
		{
			//スクロールビューの初期位置 ~ 移動範囲外までスクロールできる位置なので、範囲内に補正
			if(posX > 0.0f)
			{
				// Overscroll is clamped to between 0 and -(590 * (count - 1)), the first and last
				// banner positions.
				posX = 0.0f;
			}
			else if(posX < -(_SCREEN_WIDTH * (this._bannerMax -1)))
			{
				posX = -(_SCREEN_WIDTH * (this._bannerMax -1));
			}
			// The panel moves left as pages advance, so the distance is taken as a positive value.
			float pos = Mathf.Abs(posX);
			
			// Adding half a width rounds to the nearest page: x -900 gives (900 + 295) / 590 =
			// 2.02, so page 2, while x -800 gives 1.85, so page 1.
			int num = (int)((pos + _SCREEN_WIDTH/2.0f) / _SCREEN_WIDTH);
			
			return num;
		}
		


		#endregion
		

		
		#endregion
	}
}

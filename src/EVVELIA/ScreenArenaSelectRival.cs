/*
 * Builds the arena rival selection screen: CreateScreen shows the player's arena points, rank,
 * shuffle tickets and the attack and HP totals of the first arena deck, shows any stat bonus of
 * the selected arena, and adds one button per rival in the battle list. A rival button checks that
 * the rival is unfought and that the arena decks hold at least two characters, then asks the
 * server for the battle and moves to the battle screen on success. The change button spends a
 * shuffle ticket after confirmation and sets this screen again.
 */
using UnityEngine;

namespace EVVELIA
{
	/// <summary>
	/// ArenaSelectRivalScene Controllerクラス
	/// </summary>
	public class ScreenArenaSelectRival : ScreenBase
	{
		private const string _MENU_PASS = "Anchor_Top/Panel_Menu";
		private const int _VIEW_NUM = 5;
		private const string _BUTTON_LABEL = "MENU_";

		public GameObject _prefabChara_s;
		public GameObject _prefab_menu;
		public GameObject _parent;
		private GameObject[] _btns_menu;

		public dd_Number _numPoint;
		public dd_Number _numRank;
		public dd_Number _numTicket;
		public dd_Number _numAtk;
		public dd_Number _numHp;

		public GameObject _goBonus;
		public UISprite[] _spriteIcons;
		public dd_Number _numBounsUp;
		public UISprite _spriteNumber;

		private arena_t _arenaData;

		/// <summary>スクリーンが作られた時の処理</summary>
		public override void CreateScreen()
		{
			//**********経験値バー
			dd_ScrollBar scorebar = contentsRoot.Find("Anchor_Top/Panel_Image/ScrollBar").GetComponent<dd_ScrollBar>();
			scorebar.SetScrollBar(350);

			//アリーナのランク等
			_arenaData = DataArena.root._SelectedArena;

			//残りのpointと現在のランキング
			string pass = "Anchor_Top/Panel_Numbers/Numbers_";
			pc data = DATAPOOL.root.pc;
			arena_battle_list_t[] rivaldata = DATAPOOL.root.arena_battle_list;
			_numPoint.UpdateNumber(data.arena_point.ToString(), dd_Number.NumberColor.WHITE);
			_numPoint.UpdateDepth(100);

			_numRank.UpdateNumber(data.arena_rank.ToString(), dd_Number.NumberColor.WHITE);
			_numRank.UpdateDepth(100);

			_spriteNumber.spriteName = ScreenArena.GetRankingTextSpriteName(data.arena_rank, "arena_blackline_moji09_");

			//残りのシャッフル券
			string ticket = data.shuffle_ticket_num.ToString() + "/" + data.shuffle_ticket_max.ToString();
			// The ticket text is current over maximum, so 3 of 5 shows "3/5", centred.
			_numTicket.pivot = dd_Number.Pivot.Center;
			_numTicket.UpdateNumber(ticket, dd_Number.NumberColor.WHITE);
			_numTicket.UpdateDepth(100);

			//アリーナのデッキ合計値
			int[] chara_set = DATAPOOL.root.arenadeck[0].deck;
			// Only arenadeck[0] is summed and slots holding 0 are skipped; a deck of 12, 0, 7 adds
			// the attack and HP of characters 12 and 7.
			int totalAtk = 0;
			int totalHp = 0;
			for (int i = 0; i < chara_set.Length; i++) {
				if (chara_set[i] == 0) continue;

				chara_t chara = dd_DataPool.root.GetCharaData(chara_set[i]);
				totalAtk += chara.atk;
				totalHp += chara.hp;
			}

			_numAtk.UpdateNumber(totalAtk.ToString(), dd_Number.NumberColor.PARAM_ATK);
			_numAtk.UpdateDepth(100);

			_numHp.UpdateNumber(totalHp.ToString(), dd_Number.NumberColor.PARAM_HP);
			_numHp.UpdateDepth(100);

			//ボーナスアイコン表示
			UpdateBouns();

			//対戦相手表示パネル製作
			UpdateItems();
			// The grid is repositioned after UpdateItems so it lays out the new rival buttons,
			// then the scroll view is reset to its start.
			contentsRoot.Find(_MENU_PASS).GetComponent<UIGrid>().Reposition();

			UIScrollView uiScrollView = contentsRoot.Find(_MENU_PASS).GetComponent<UIScrollView>();
			uiScrollView.SetDragAmount(0f, 0f, true);

			base.CreateScreen();
		}

		/// <summary>画面内のボタンを押した時の処理</summary>
		public void ButtonClicked(string btnname)
		{
			switch(btnname){
			case "Button_Back":	//戻る
				RootController.root.screenController.SetScreen(SCREEN_ID.ARENA_SCREEN);
				break;
			case "Button_ArenaForm":	//編成
				dd_DataCommon.root._partyKind = 1;
				RootController.root.screenController.SetScreen(SCREEN_ID.CHARACTER_FORMATAION_SCREEN);
				break;
			case "Button_Change":	//対戦相手入れ替え
            {
				// Item 90's name replaces $ITEM_NAME$ in either dialog; only a positive ticket
				// count leads to the confirm dialog with OnUseShuffleTicket, otherwise a shortage
				// notice with no callback appears.
				string item = dd_DataPool.root.GetSDItemName(90);
				ReplaceTable[] replaces = new ReplaceTable[]{new ReplaceTable("$ITEM_NAME$", item)};

				int ticketNum = DATAPOOL.root.pc.shuffle_ticket_num;
					
				if( 0 < ticketNum ){

					RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, OnUseShuffleTicket, new DialogCommon.IdWithReplacer(CDIALOG_ID.USE_SHUFFLE_TICKET_CONFIRM, replaces));

				}else{

					RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, null, new DialogCommon.IdWithReplacer(CDIALOG_ID.SHUFFLE_TICKET_SHORTAGE, replaces));
				}
				break;
            }
			case "Button_Rule":

				RootController.root.dialogController.SetDialog(DIALOG_ID.ARENA_RULE_DIALOG, null);

				break;
			default:
				// Names containing MENU_ are rival buttons; the suffix is the battle list index,
				// so "MENU_03" selects entry 3.
				if (0 <= btnname.IndexOf(_BUTTON_LABEL)) {
					int number = int.Parse (btnname.Substring (_BUTTON_LABEL.Length));
                    // A rival whose is_battled is 1 cannot be chosen again.
                    if (DATAPOOL.root.arena_battle_list[number].is_battled == 1) {
                        return;
                    }

					//アリーナに入る前にデッキチェック
					if( !CheckArenaDeck() ){
						// Without enough deck members the player is offered the formation screen
						// instead.
						RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, ToFormationScreen, CDIALOG_ID.ARENA_NEED_FORMATION );
						return;
					}

					RootController.root.soundController.PlaySE(2,false,1.0f);
					// The chosen rival is stored before the request, which sends the list index as
					// a string.
					DataArena.root._selectRival         = DATAPOOL.root.arena_battle_list[number];
					RootController.root.networkController.ArenaBattle(number.ToString(), OnArenaBattle);
				}
				break;
			}
		}

		/// <summary>アリーナのデッキ判定</summary>
		bool CheckArenaDeck()
		{
			// Counts positive card IDs across every arena deck, skipping null decks; two or more
			// pass, so decks of 5, 0, 0 and 8 give 2.
			int	cardCount = 0;

			deck_t[]	deckData = DATAPOOL.root.arenadeck;
			if( deckData != null ){

				for( int ii=0; ii<deckData.Length; ++ii ){

					if( deckData[ii].deck == null ) continue;
					
					for( int jj=0; jj<deckData[ii].deck.Length; ++jj ){
						
						if( deckData[ii].deck[jj] > 0 ){
							cardCount++;
						}
					}
				}
			}
			
			if( cardCount >= 2 ){	//2人いればオッケー
				return true;
			}
			
			return false;
		}

		/// <summary>アリーナのフォーメーション画面へ移行</summary>		
		private void ToFormationScreen(GameObject go, string param)
		{
			// Whichever button closed the dialog, it leads to formation with _partyKind 1.
			RootController.root.dialogController.ReleaseDialog(go);
			dd_DataCommon.root._partyKind = 1;
			RootController.root.screenController.SetScreen(SCREEN_ID.CHARACTER_FORMATAION_SCREEN);
		}

		private void OnArenaBattle(string result)
		{
			if (result != "rc_normal") {
				Debug.Log("OnArenaBattle error = " + result);
				return;
			}
			RootController.root.screenController.SetScreen(SCREEN_ID.ARENA_BATTLE_SCREEN);
		}

		public override void OnCloseScreen()
		{
			base.OnCloseScreen();
		}

		private void UpdateBouns()
		{
			// The bonus panel is hidden when the attribute, job and type lists are all null or
			// empty; otherwise the rate shows as, say, "+20%" and attribute icons fill slots
			// before job icons.
			if (CheckNullorZero(_arenaData.paramup_attr) &&
			    CheckNullorZero(_arenaData.paramup_job) &&
			    CheckNullorZero(_arenaData.paramup_type)) {
				_goBonus.SetActive(false);
				return;
			}

			_numBounsUp.UpdateNumber("+" + _arenaData.paramup_rate.ToString() + "%", dd_Number.NumberColor.BASECOLOR);
			_numBounsUp.UpdateDepth(50);

			int bonusCount = 0;
			bonusCount = SetBonusIcon(CharacterDetailScreen._ATTRIBUTE_ICON_NAME, _arenaData.paramup_attr, bonusCount);
			SetBonusIcon(CharacterDetailScreen._WEAPON_ICON_NAME, _arenaData.paramup_job, bonusCount);
		}

		/// <summary>
		/// Each value in paramList indexes spriteNameList; filling starts at bonusCount, stops when
		/// the icon slots run out and returns the next free slot. With 3 slots, attributes 1, 2 and
		/// jobs 0, 4, job 4 gets no slot.
		/// </summary>
		private int SetBonusIcon(string[] spriteNameList, int[] paramList, int bonusCount)
		{
			int iconCount = _spriteIcons.Length;
			if (!CheckNullorZero(paramList)) {
				for (int i = 0; i < paramList.Length; i++) {
					if (bonusCount >= iconCount) {
						break;
					}
					_spriteIcons[bonusCount].spriteName = spriteNameList[paramList[i]];
					_spriteIcons[bonusCount].MakePixelPerfect();
					bonusCount++;
				}
			}
			
			return bonusCount;
		}

		private bool CheckNullorZero(int[] checkArray)
		{
			if (checkArray == null) {
				return true;
			}
			if (checkArray.Length == 0) {
				return true;
			}

			return false;
		}

		private void UpdateItems()
		{
			arena_battle_list_t[] rivaldatas = DATAPOOL.root.arena_battle_list;
			int itemNums = DATAPOOL.root.arena_battle_list.Length;

			// Buttons are named MENU_00, MENU_01 and so on, the form ButtonClicked parses back
			// into a battle list index.
			_btns_menu = new GameObject[itemNums];

			for(int i=0;i<itemNums;i++){
				_btns_menu[i] = NGUITools.AddChild(_parent, _prefab_menu);
				_btns_menu[i].SetActive(true);
				NGUITools.SetLayer(_btns_menu[i], _parent.layer);
				_btns_menu[i].name = _BUTTON_LABEL + i.ToString("D2");
				ArenaButtonRival arenaBtnRival = _btns_menu[i].GetComponent<ArenaButtonRival>();
                arenaBtnRival.SetRivalData(rivaldatas[i]);

			}
		}

		private void OnUseShuffleTicket(GameObject go, string param)
		{
			// The dialog is released before the answer is acted on; only Yes sends the shuffle
			// request.
			RootController.root.dialogController.ReleaseDialog(go);
			switch (param) {
			case "Button_Yes":	// 「はい」ボタンを押した時
				RootController.root.networkController.ShuffleBattleList(OnShuffleBattleList);
				break;
			case "Button_No":	// 「いいえ」ボタンを押した時
				break;
			}
		}

		private void OnShuffleBattleList(string result)
		{
			if (result != "rc_normal") {
				Debug.Log("OnShuffleBattleList error = " + result);
				return;
			}
			// On success this same screen is set again so it is built from the new battle list.
			RootController.root.screenController.SetScreen(SCREEN_ID.ARENA_SELECT_RIVAL_SCREEN);
		}
	}
}

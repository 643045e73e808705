/*
 * Drives a Unity NGUI screen where the player picks one of several saved parties (decks) before
 * starting a dungeon quest. CreateScreen builds one party card and one page dot per deck, then
 * enables Update, which turns the list panel's x offset into the current deck index every frame.
 * That index, _currentIndex, is shared by the button handlers: card swaps and recommendations send
 * it to SetDeck, and starting a quest passes it to the network start call. Network replies arrive
 * in OnSetDeck, OnStartQuest and OnRecommendSetDeck; only OnStartQuest continues on to the maze
 * screen.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace EVVELIA
{
	/// <summary>
	/// クエストパーティ選択画面.
	/// </summary>
	public class ScreenQuestPartySelect : ScreenBase
	{
		/// <summary>
		/// スクロールパネルパス.
		/// </summary>
		private const string _LIST_PASS = "Anchor/Panel_PartyList";

		/// <summary>
		/// ヘッダーパス.
		/// </summary>
		private const string _HEADER_PASS = "Anchor/Panel_Header";

		/// <summary> 通常パーティ.</summary>
		public const int _PARTY_KIND_NORMAL = 0;

		/// <summary> 闘技場パーティ.</summary>
		public const int _PARTY_KIND_ARENA = 1;

		/// <summary> 最大数.</summary>
		public const int _PARTY_KIND_MAX = 2;

		/// <summary>
		/// パーティプレハブ.
		/// </summary>
		public GameObject _prefabParty;

		/// <summary>
		/// パーティリストパネル.
		/// </summary>
		private GameObject _panelPartyList;

		/// <summary>
		/// パーティリストゲームオブジェクトリスト.
		/// </summary>
		private List <GameObject> _goPartyList;

		/// <summary>
		/// パーティデータ.
		/// </summary>
		private List <QuestFormation> _partyList;

		/// <summary>
		/// デッキ数.
		/// </summary>
		public dd_Number _deckNum;

		/// <summary>
		/// 現在解析しているリストのインデックス.
		/// </summary>
		private int _currentIndex;

		/// <summary>
		/// 表示最大枚数.
		/// </summary>
		private int _deckMax;

		/// <summary>
		/// 中央パネル位置補正.
		/// </summary>
		private UICenterOnChild _centerChild;

		/// <summary>
		/// 更新開始フラグ.
		/// </summary>
		private bool _updateStartFlag;

		/// <summary>
		/// 横幅.
		/// </summary>
		private float _SCREEN_WIDTH = 740f;

		/// <summary>
		/// テストフラグ.
		/// </summary>
		private bool test = false;

		/// <summary> パーティタイプ画像.</summary>
		public UISprite _spritePartyType;

		/// <summary> ヘッダータイトル名.</summary>
		public UILabel _labelTitle;

		/// <summary> 属性名画像.</summary>
		public UISprite _spriteAtr;

		/// <summary> 座標管理点.</summary>
		public GameObject _prefabPoint;
		
		/// <summary> 座標管理点親.</summary>
		public GameObject _goParentPoint;

		/// <summary> 座標管理点表示リスト.</summary>
		private List <UISprite> _spritePointList;

		/// <summary> ナップサック起動ボタン.</summary>
		public GameObject _buttonKnapsack;

		/// <summary>
		/// 編成変更中表示.
		/// </summary>
		public GameObject _panelchange;

		/// <summary>
		/// どうぐ編成中表示.
		/// </summary>
		public GameObject _knapsackneeditem;

		/// <summary>
		/// キャラクター交換フラグ.
		/// </summary>
		private bool _changemode;

		/// <summary>
		/// ボタンエフェクト.
		/// </summary>
		private GameObject _buttoneffect;

		/// <summary>
		/// 矢印表示.
		/// </summary>
		public GameObject _panelarrow;

		/// <summary>
		/// ボタン表示管理右ボタン.
		/// </summary>
		public UIButton _buttonRight;

		/// <summary>
		/// ボタン表示管理左ボタン.
		/// </summary>
		public UIButton _buttonLeft;

		/// <summary>
		/// 左ボタン.
		/// </summary>
		public GameObject _gobuttonleft;

		/// <summary>
		/// 右ボタン.
		/// </summary>
		public GameObject _gobuttonright;

		/// <summary>
		/// 最初に選択したデッキ.
		/// </summary>
		private int _initformationindex;

		/// <summary>
		/// パーティ選択画面を生成.
		/// </summary>
		public override void CreateScreen()
		{
			SwipeSettings.UpdateMomemtumAmount(contentsRoot.Find(_LIST_PASS).gameObject);
			SwipeSettings.UpdateNextPageThreshold(contentsRoot.Find(_LIST_PASS + "/UICenterOnChild").gameObject);

			RootController.root.mainStatus.UpdateSort(MainStatus.SORT.VIEW_PARAMS);

			dd_DataCommon.root._formationchangebackscreen = SCREEN_ID.QUEST_PARTY_SELECT_SCREEN;

			// Update reads the party lists every frame, so UpdateDeckNum stays off until every
			// list below is built; the flag is set back to true as the last step.
			_updateStartFlag = false;
			UpdateName(DataDungeon.root._stagename);
			UpdateAtr(DataDungeon.root._saveStartData._SelectedDungeon._sdDungeon.attribute);
			if ( DataDungeon.root._saveStartData._SelectedDungeon._sdDungeon.type == 0 )
			{
				// Both branches hide the knapsack button, so it starts hidden whatever the dungeon
				// type.
				_buttonKnapsack.SetActive( false );
			}
			else
			{
				_buttonKnapsack.SetActive( false );
			}
			// Restores the deck last saved by BackUpScreen or a character tap; StartMoveList
			// centers on this initial index.
			_currentIndex = LocalStore.lastFormationIndex;
			_initformationindex = _currentIndex;
			_goPartyList = new List<GameObject>();
			_partyList = new List<QuestFormation>();
			_spritePointList = new List<UISprite>();
			_deckMax = DATAPOOL.root.deck.Length;
			// InitPartyList replaces this with the UICenterOnChild component found on the list's
			// parent object.
			_centerChild = new UICenterOnChild();
			// Must run before UpdateDeckNum, which indexes _goPartyList and _spritePointList.
			InitPartyList(_deckMax);
			SetViewParty();
			UpdateDeckNum();
			UpdatePageSelctButton();
			_panelchange.SetActive(false);

			// Kept so Button_Form can hide the start button's effect while the formation is being
			// changed and Button_Ok can show it again.
			_buttoneffect = RootController.root.effectController.SetButtonEffect(contentsRoot.Find("Anchor/Panel_Button/Button_Start").gameObject);

			base.CreateScreen();

			_updateStartFlag = true;
		}

		/// <summary>
		/// Sets the header title to the given stage name.
		/// </summary>
		public void UpdateName( string name )
		{
			_labelTitle.text = name;
		}

		public void UpdateAtr( int atr )
		{
			// Values 1 to 7 pick an attribute icon; any atr outside 0 to 7 throws
			// IndexOutOfRangeException.
			string[] atrname = new string[]{
				"",
				"atr_icon_fire_b",
				"atr_icon_water_b",
				"atr_icon_earth_b",
				"atr_icon_thunder_b",
				"atr_icon_wind_b",
				"atr_icon_light_b",
				"atr_icon_dark_b"
			};

			_spriteAtr.spriteName = atrname [ atr ];
		}

		/// <summary>
		/// パーティリストを作成.
		/// </summary>
		/// <param name="deckMax">デッキ数.</param>
		private void InitPartyList(int deckMax)
		{
			GameObject parent = contentsRoot.Find("Anchor/Panel_PartyList/UICenterOnChild").gameObject;
			_panelPartyList = contentsRoot.Find(_LIST_PASS).gameObject;

			for (int i = 0; i < deckMax; i++)
			{
				// Each card is created under the centering parent and takes the scroll panel's
				// layer so it renders with the list; card i shows deck i with the selected friend.
				_goPartyList.Add(NGUITools.AddChild(parent, _prefabParty));
				NGUITools.SetLayer(_goPartyList[i], _panelPartyList.layer);
				_partyList.Add(_goPartyList[i].GetComponent <QuestFormation>());
				_partyList[i].CreateFormationParty(i, DataDungeon.root._saveStartData._SelectedFriend);
			}

			// 中央位置補正を取得.
			_centerChild = parent.GetComponent <UICenterOnChild>();

			// 座標指標を作っておく.
			float width = 20f;
			// Dots start at -20 and step by 20, so with three decks they sit at x = -20, 0 and 20.
			float pos = 0f - width;
			for (int i = 0; i < deckMax; i++)
			{
				GameObject point = NGUITools.AddChild(_goParentPoint, _prefabPoint);
				float posx = pos + i * width;
				point.transform.localPosition = new Vector3 (posx, 0f, 0f);
				_spritePointList.Add(point.GetComponent <UISprite>());
			}
		}

		/// <summary>
		/// デッキ変更時初期化.
		/// </summary>
		public override void StartMoveList()
		{
			// Unless the first shown deck is the last one, the scroll view is reset and dragged
			// fully along x before centering on that deck.
			if (_initformationindex != DATAPOOL.root.deck.Length-1 )
			{
			UIScrollView sv = _panelPartyList.GetComponent <UIScrollView>();
			sv.ResetPosition();
			sv.SetDragAmount(1f, 0f, false);
			}
			
			UpdateDeckNum();
			_centerChild.CenterOn(_goPartyList[_initformationindex].transform);
		}

		public override void OnOpenScreen()
		{
			base.OnOpenScreen();
		}

		public override void OnFinishScreen()
		{
			base.OnFinishScreen();
		}

		public override void OnCloseScreen()
		{
			base.OnCloseScreen();
		}

		/// <summary>
		/// click処理を呼ぶ.
		/// </summary>
		/// <param name="btnname">クリックされたボタン名.</param>
		public void ButtonClicked(string btnname)
		{
			// ボタンごとで処理を変える.
			Debug.Log ("DD; " + btnname);
			switch (btnname)
			{
				case "Button_Sort":
				{
					// Moves to the next display parameter and applies it to every card so all
					// decks show the same stat.
					int param = RootController.root.mainStatus.NextViewFormationParam();

					for (int i = 0; i < _partyList.Count; i++)
					{
						_partyList[i].UpdateViewParam(param);
					}
					break;
				}

				case "Button_Start":
				{
					// キャラ数が上限ならBOX警告
					if(DATAPOOL.root.pc.chara_num_max <= dd_DataPool.root.GetCharacterListLength(false))
					{
						//BOXが上限ですので助っ人を編成できません＼(＾o)／
						dd_DataCommon.root.itemovertype = 3;
						RootController.root.dialogController.SetDialog(DIALOG_ID.ITEM_OVER_DIALOG, null);

					}else if(dd_DataPool.root.GetTotalItemNum() > DATAPOOL.root.pc.material_num_max)
					{
						dd_DataCommon.root.itemovertype = 0;
						RootController.root.dialogController.SetDialog(DIALOG_ID.ITEM_OVER_DIALOG, null);

					}else if(dd_DataPool.root.GetTotalWeaponNum() > DATAPOOL.root.pc.weapon_num_max)
					{
						dd_DataCommon.root.itemovertype = 1;
						RootController.root.dialogController.SetDialog(DIALOG_ID.ITEM_OVER_DIALOG, null);

					}
					else if (DataDungeon.root._saveStartData._SelectedDungeon._sdDungeon.consumeap > RootController.root.mainStatus.GetApNow())
					{
						RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, new DialogAction(DialogCommon.OnRecoveryAPCheck), CDIALOG_ID.AP_CHARGE_CHECK);
					}
					else
					{
						RootController.root.soundController.PlaySE (1, false, 1f);

						// The deck ID is stored now and stored again in OnStartQuest after the
						// server replies.
						DataDungeon.root._saveStartData._selectedDeckID = _currentIndex;
						DataDungeon.root._saveStartData._continueCount = 0;

						//チュートリアルの場合は2-6ローキノロギアの街の郊外
						if(RootController.root.tutorialController.GetSpotTutorial() == 10)
						{
							// The tutorial spot forces a fixed dungeon ID and floor 1 instead of
							// the selected dungeon.
							DataDungeon.root._saveStartData._floor = 1;
							RootController.root.networkController.StartQuest(8000,DataDungeon.root._saveStartData._SelectedFriend.id,_currentIndex, -1, DataKnapsack.root.GetKnapsackList().ToArray(), OnStartQuest );
						}
						else if(DataDungeon.root._saveStartData._floor == -1)
						{// 無限ダンジョンで1Fの開始

							// 初回ダンジョン開始を計測
							RootController.root.adcontroller.AF1stDungeon();
							
							RootController.root.networkController.StartQuest (DataDungeon.root._saveStartData._SelectedDungeon._sdDungeon.ID, DataDungeon.root._saveStartData._SelectedFriend.id, _currentIndex, -1, DataKnapsack.root.GetKnapsackList().ToArray(), OnStartQuest );
						}
						else
						{

							// 無限ダンジョン開始を計測
							RootController.root.adcontroller.AFMugenDungeon();

							// 無限ダンジョンの開始
							RootController.root.networkController.StartMugenQuest ( DataDungeon.root._saveStartData._SelectedDungeon._sdDungeon.ID, DataDungeon.root._saveStartData._SelectedFriend.id, _currentIndex, -1, DataKnapsack.root.GetKnapsackList().ToArray(), DataDungeon.root._saveStartData._floor, OnStartQuest );
						}
					}
					break;
				}

				case "Button_Form":
				{
					// 編成変更.
					_panelchange.SetActive(true);
					_changemode = true;
					_buttoneffect.SetActive(false);
					_panelarrow.SetActive(false);
					// Scrolling is turned off so the deck cannot change while characters are being
					// swapped; cursor mode 2 marks the card as editable.
					_panelPartyList.GetComponent <UIScrollView>().enabled = false;
					_partyList[_currentIndex].UpdateCursor(2);

					break;
				}

				case "Button_Ok":
				{
					_panelchange.SetActive(false);
					_changemode = false;
					_buttoneffect.SetActive(true);
					_panelarrow.SetActive(true);
					// Clears any half-made selection before leaving change mode, then restores
					// scrolling and the normal cursor 1.
					_goPartyList[_currentIndex].GetComponent <QuestFormation>().ResetAllSelectedChara();
					_panelPartyList.GetComponent <UIScrollView>().enabled = true;
					_partyList[_currentIndex].UpdateCursor(1);

					break;
				}
				
				case "Button_Recommend":
				{
					RootController.root.dialogController.SetDialog(DIALOG_ID.CHARACTER_FORMATION_RECOMMEND_DIALOG, new DialogAction(OnRecommendChara));
					
					break;
				}
				
				case "Button_Left":
				{
					if (_currentIndex > 0)
					{
						RootController.root.soundController.PlaySE(2, false, 1f);

						// Only centers the neighbouring card; _currentIndex changes later, when
						// UpdateDeckNum reads the new panel position.
						_centerChild.CenterOn(_goPartyList[_currentIndex - 1].transform);
					}
					break;
				}
				
				case "Button_Right":
				{
					if (_currentIndex < _deckMax - 1)
					{
						RootController.root.soundController.PlaySE(2, false, 1f);

						_centerChild.CenterOn(_goPartyList[_currentIndex + 1].transform);
					}
					break;
				}

				case "Button_Back":
				{
					// Dungeon type 2 goes back to the knapsack setup screen; every other type goes
					// back to friend selection.
					if( DataDungeon.root._selectedDungeonType == 2 )
					{
						RootController.root.screenController.SetScreen(SCREEN_ID.QUEST_KNAPSACK_ITEM_SET_SCREEN);
					}
					else
					{
						RootController.root.screenController.SetScreen(SCREEN_ID.QUEST_FRIEND_SELECT_SCREEN);
					}
					break;
				}
				
				case "Button_Knapsack":
				{
					// The current knapsack is backed up before the knapsack setup screen opens.
					DataKnapsack.root.BackUpKnapsackList();
					
					RootController.root.screenController.SetScreen(SCREEN_ID.QUEST_KNAPSACK_ITEM_SET_SCREEN);
					break;
				}
				
				default:
				{
					if (btnname.Contains("chara_"))
					{
						// A name such as "chara_3" gives slot 3; a suffix that is not a whole
						// number makes int.Parse throw FormatException.
						int charaIndex = int.Parse(btnname.Substring("chara_".Length));

						// 最後の編成を覚えておく
						LocalStore.lastFormationIndex = _currentIndex;
						
						// データを渡す.
						dd_DataCommon.root._charaSelect = _partyList[_currentIndex].GetCharaSelect();
						dd_DataCommon.root._partyKind = _PARTY_KIND_NORMAL;

						QuestFormation temp = _goPartyList [_currentIndex].GetComponent <QuestFormation>();

						// Outside change mode a tap opens the formation change screen for this
						// deck; in change mode taps pick and swap slots.
						if (!_changemode)
						{
							RootController.root.screenController.SetScreen(SCREEN_ID.CHARACTER_FORMATAION_CHANGE_SCREEN);
						}
						else
						{
							// 6体目は操作しない.
							if (charaIndex == 5)
							{
								return;
							}

							// 空白だったら処理しない.
							bool empty = temp.CheckEmpty(charaIndex);
							if (empty)
							{
								return;
							}
							
							// 変更不可キャラ.
							chara_t data = temp.GetCharaData(charaIndex);
							if (data != null && data.immutable != 0)
							{
								return;
							}

							// まだ選択していなかったら選択状態に.
							if (temp.GetSelectedCharaIndex() == -1)
							{
								RootController.root.soundController.PlaySE (2, false, 1f);
								// First valid tap only marks the slot as selected.
								temp.SelectChara(charaIndex);
							}
							else
							{
								RootController.root.soundController.PlaySE (1, false, 1f);
								// 選んでいたキャラをもう一度選んだ場合はキャンセル.
								if (charaIndex == temp.GetSelectedCharaIndex())
								{
									temp.ResetAllSelectedChara();
									return;
								}
								
								// 選択キャラ交換.
								temp.SwapChara(charaIndex, temp.GetSelectedCharaIndex());
								temp.ResetAllSelectedChara();

								RootController.root.networkController.SetDeck(_currentIndex, _partyList[_currentIndex].GetCharaSelect(), 0, 0, 5, OnSetDeck);
							}
						}
					}
					break;
				}
			}
		}

		/// <summary>
		/// Long pressされた時に呼ばれる.
		/// </summary>
		/// <param name="btnname">長押しされたボタン名.</param>
		public void ButtonLongPressed(string btnname)
		{
			// Assumes the name begins with "chara_" followed by a number, as in ButtonClicked.
			int charaIndex = int.Parse(btnname.Substring("chara_".Length));
			QuestFormation temp = _goPartyList [_currentIndex].GetComponent <QuestFormation>();
			
			// 変更不可キャラ.
			chara_t data = temp.GetCharaData(charaIndex);
			if (data != null && data.immutable != 0)
			{
				return;
			}

			// A null entry for the slot means nothing happens.
			if (data != null)
			{
				RootController.root.soundController.PlaySE(2, false, 1f);
				
				DataCharacter.root._charaData = data;
				DataCharacter.root._detailType = 0;
				chara_t[] characterList = temp.GetCharacterList();
				// The detail screen opens on the pressed character's position in the deck list; if
				// no id matches, it stays at 0.
				int characterIndex = 0;
				for (int i = 0; i < characterList.Length; i++)
				{
					if (characterList[i].id == data.id)
					{
						characterIndex = i;
						break;
					}
				}
				DataCharacter.root.SetCharacterDetailList(characterIndex, temp.GetCharacterList());
				// Pushed rather than set, so returning from the detail screen calls OnPopScreen.
				RootController.root.screenController.PushScreen(SCREEN_ID.CHARACTER_DETAIL_SCREEN);
			}
		}
		
		/// <summary>
		/// ポップしたときに呼ばれる.
		/// </summary>
		public override void OnPopScreen()
		{
			for (int i = 0; i < _partyList.Count; i++)
			{
				// Every card goes back to display parameter -1 when the screen is popped back to.
				_partyList[i].UpdateViewParam(-1);
			}
		}

		/// <summary>
		/// デッキ設定返答取得.
		/// </summary>
		/// <param name="result">返答.</param>
		private void OnSetDeck(string result)
		{
			// Only errors are logged; a successful reply needs no further action because the swap
			// is already shown locally.
			if (result != "rc_normal")
			{
				Debug.Log("OnSetDeck error = " + result);
				return;
			}
		}

		/// <summary>
		/// パーティ内をスワイプした時の処理.
		/// </summary>
		/// <param name="delta">移動量.</param>
		public void ButtonMove(Vector2 delta)
		{
			// Swipes and button releases within a card go only to the deck now centered.
			_partyList[_currentIndex].UpdateCharaPos(delta);
		}

		/// <summary>
		/// ボタンを押されたとき.
		/// </summary>
		/// <param name="isDown">Is down.</param>
		public void ButtonPress(bool isDown)
		{
			Debug.Log("isDown = " + isDown.ToString());
			if (!isDown)
			{
				_partyList[_currentIndex].OnReleaseButton();
			}
		}

		/// <summary>
		/// ビュー表示をセットする.
		/// </summary>
		private void SetViewParty()
		{
			// The party type image is always set to the dungeon party sprite.
			_spritePartyType.spriteName = "breakers_partymember_dungeon";
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		void Update()
		{
			// デッキ数を監視する.
			if (_updateStartFlag)
			{
				// Runs every frame so the cursor, page dots and counter follow the drag as it
				// happens.
				UpdateDeckNum();
			}
		}

		/// <summary>
		/// デッキ数を監視する.
		/// </summary>
		private void UpdateDeckNum()
		{
			int currentIndex = 0;
			// The x offset is clamped to the range from 0 to -740 × (deckMax - 1), so the index
			// stays between 0 and deckMax - 1.
			float posX = _panelPartyList.transform.localPosition.x;
			if (posX > 0)
			{
				posX = 0;
			}
			else if (posX < -(_SCREEN_WIDTH * (_deckMax - 1)))
			{
				posX = -(_SCREEN_WIDTH * (_deckMax - 1));
			}
			// Adding half a page rounds to the nearest card: x = -1000 gives (1000 + 370) / 740 =
			// 1.85, so index 1; x = -1200 gives 2.12, so index 2.
			currentIndex = (int)((Mathf.Abs(posX) + (_SCREEN_WIDTH / 2)) / _SCREEN_WIDTH);

			// Read before _currentIndex changes, so the selection cleared below belongs to the
			// deck being left.
			QuestFormation temp2 = _goPartyList [_currentIndex].GetComponent <QuestFormation>();
			
			if (currentIndex != _currentIndex)
			{
				temp2.ResetAllSelectedChara();
				for (int i = 0; i < _partyList.Count; i++)
				{
					if (i == currentIndex)
					{
						_partyList[i].UpdateCursor(1);

					}
					else
					{
						_partyList[i].UpdateCursor(0);
					}
				}
			}
			_currentIndex = currentIndex;
			
			// ページ指標の更新処理.
			for (int i = 0; i < _deckMax; i++)
			{
				if (i == _currentIndex)
				{
					_spritePointList[i].spriteName = "mypage_banner_page01";
					_spritePointList[i].MakePixelPerfect();
				}
				else
				{
					_spritePointList[i].spriteName = "mypage_banner_page02";
					_spritePointList[i].MakePixelPerfect();
				}
			}

			// ページ変更ボタンの監視
			UpdatePageSelctButton();
			
			// The counter shows the index plus one, so the first deck appears as 1.
			currentIndex++;
			_deckNum.UpdateNumber(currentIndex.ToString(), dd_Number.NumberColor.WHITE, false);
		}
		
		/// <summary>
		/// ページ変更ボタンの監視.
		/// </summary>
		private void UpdatePageSelctButton()
		{
			// With one deck both arrows are disabled; at the first deck only left is off, at the
			// last only right is off, and between them both are on.
			if (_currentIndex == 0 && _deckMax == 1)
			{
				_buttonLeft.isEnabled = false;
				_buttonRight.isEnabled = false;
			}
			else if (_currentIndex == 0)
			{
				_buttonLeft.isEnabled = false;
				_buttonRight.isEnabled = true;
			}
			else if (_currentIndex == _deckMax - 1)
			{
				_buttonLeft.isEnabled = true;
				_buttonRight.isEnabled = false;
			}
			else
			{
				_buttonLeft.isEnabled = true;
				_buttonRight.isEnabled = true;
			}
		}

		/// <summary>
		/// スタート返答取得.
		/// </summary>
		/// <param name="result">クエスト関係返答.</param>
		private void OnStartQuest(string result)
		{
			// On any reply other than rc_normal the screen stays put and only logs the error.
			if (result != "rc_normal")
			{
				Debug.Log("OnStartQuest error = " + result);
				return;
			}

			RootController.root.soundController.StopBGM (10);

			// Quest data is saved only after the start reply succeeds, following the existing note
			// about missing character data.
			DDLocalNotification.root.SetAPRecovery( LocalStore.useNotification );

			// freeze対策 savedataの更新は開始データ取得を確認出来てから（キャラのデータがNullになる場合があった為）
			DataDungeon.root.SetQuestBeforeData(_currentIndex);
			DataDungeon.root._saveStartData._selectedDeckID = _currentIndex;
			DataDungeon.root.SetQuestBeforeData( _currentIndex );
			DataKnapsack.root.SetDungeonStart(_currentIndex);
			DataKnapsack.root.SaveKnapsackLocal();
			
			// The switch to the maze screen happens before the start and progress cache files are
			// written and the start cache is read back.
			RootController.root.screenController.SetScreen(SCREEN_ID.MAZE_SCREEN);
			
			DataDungeon.root.SaveStartQuestDataCacheFile();
			DataDungeon.root.InitDataProgressDungeonData();
			DataDungeon.root.SaveProgressQuestDataCacheFile();

			DataDungeon.root.LoadStartQuestDataCacheFile();
		}
		
		/// <summary>
		/// Called when the recommend dialog finishes; the go and result arguments are not read.
		/// </summary>
		private void OnRecommendChara(GameObject go, string result)
		{
			// 送るためのリストを作成
			int[] charaList = DataCharacter.root._sortCharaList;
			// Entries 0 to 4 copy charaList[0..4], entry 5 stays 0, and entries 6 to 9 copy
			// charaList[5..8], so _sortCharaList needs at least nine entries.
			int[] sendList = new int[10];
			
			for (int i = 0; i < sendList.Length; i++)
			{
				if (i < 5)
				{
					sendList[i] = charaList[i];
				}
				else if (i > 5)
				{
					sendList[i] = charaList[i - 1];
				}
			}
			
			RootController.root.networkController.SetDeck(_currentIndex, sendList, 0, 0, 5, OnRecommendSetDeck);
		}
		
		/// <summary>
		/// recommend返答取得.
		/// </summary>
		/// <param name="result">返答.</param>
		private void OnRecommendSetDeck(string result)
		{
			if (result != "rc_normal")
			{
				Debug.Log("OnRecommendSetDeck error = " + result);
				return;
			}
			// After success the card reloads its characters, then the open dialog is cast to the
			// recommend dialog and told to finish.
			_partyList[_currentIndex].UpdateCharaData();

			// オススメ送信完了.
			RootController.root.dialogController.GetCurrentDialog().transform.GetComponent <DialogCharacterFormationRecommend>().OnRecommend();
		}

		/// <summary>
		/// Saves the deck shown when the screen is backed up so CreateScreen can return to it.
		/// </summary>
		public override void BackUpScreen()
		{
			// 今のデッキ番号を保存.
			LocalStore.lastFormationIndex = _currentIndex;
		}
	}
}

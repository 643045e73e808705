/*
 * Shows the quest result screen. It reads the rewards and the before-quest snapshot saved for the
 * dungeon run, lays out the party, the won weapons and items, and the won characters, then steps
 * through a tap-driven sequence of reveals. CreateScreen builds all views and resets the main
 * status bar to the pre-quest gold and level, and OnFinishScreen starts the party exp animations.
 * ButtonClicked advances the private STATE machine on each tap, and tween and effect callbacks
 * move it into the states where the next tap is acted on, showing _goNextView as the prompt.
 * Update runs three timed counters through CountDown: the gold and exp totals shrinking to zero,
 * and the status-bar coin rising to its current value.
 */
using UnityEngine;
using System.Collections.Generic;

namespace EVVELIA
{
	public class ScreenQuestResult : ScreenBase 
	{
		/// <summary>
		/// Start y of the reward background, held below view until the first tap slides it to zero.
		/// </summary>
		const float _GO_GET_BG_POS_Y = -580f;
		/// <summary>
		/// Origin and cell size of the five-column character grid used both for the party and for
		/// won characters.
		/// </summary>
		const float _CHARA_POS_X = -256.0f;
		const float _CHARA_POS_Y = 335.0f;
		const float _WIDTH = 128.0f;
		const float _HEIGHT = 220.0f;
		/// <summary>
		/// Y offset of both reward panels while they are hidden; tweens move them between this and
		/// zero.
		/// </summary>
		const float _GO_GET_ITEM_POS_Y = -300.0f;
		const int _SE_ID = 4;

		public GameObject _goGetBg;
		public GameObject _goGetItem;
		public GameObject _goGetChara;
		public GameObject _goLevelUpIcon;
		private bool _isEffect;


		/// <summary>
		/// Taps walk PARTY_EXP_UP, MOVE_BG, MOVE_BALL_EFFECT, PLAYER_EXP_UP, PLAYER_EXP_UP_FINISH,
		/// GET_BREAKERS, GET_BREAKERS_FINISH, FINISH; PLAYER_EXP_UP_FINISH and GET_BREAKERS are
		/// skipped when no character was won.
		/// </summary>
		private enum STATE
		{
			PARTY_EXP_UP,
			MOVE_BG,
			MOVE_BALL_EFFECT,
			PLAYER_EXP_UP,
			PLAYER_EXP_UP_FINISH,
			GET_ITEM,
			GET_ITEM_FINISH,
			GET_BREAKERS,
			GET_BREAKERS_FINISH,
			FINISH
		}
		/// <summary>
		/// Taps in the in-motion states (MOVE_BG, PLAYER_EXP_UP, GET_BREAKERS) do nothing until a
		/// callback moves the state on.
		/// </summary>
		private STATE _state;
		private deck_t _deckData;
		public GameObject _prefabChara;
		public GameObject _prefabWeaponIcon;
		public UILabel _labelDungeon;
		public UILabel _labelStage;
		public UISprite _spiriteStageAttr;
		public UITextureWithAlpha _textureChara;
		public UITextureWithAlpha _textureCharaShadow;
		public UILabel _labelCharaName;
		public UILabel _labelCharaMessage;
		public GameObject _goPartyParent;
		public dd_Number _numCoin;
		public dd_Number _numExp;
		/// <summary>
		/// Indexed by deck slot, so entry i matches _deckData.deck[i] and _charaParamBefore[i]; it
		/// has room for ten slots.
		/// </summary>
		private dd_Character[] _partyViewList;
		private dd_Character[] _getCharaViewList;
		private List<dd_WeaponIcon> _getItemViewList;
		private List<chara_t> _getCharaList;
		private List<staticdata.weapon> _getWeaponList;
		private List<dd_DataPool.ItemData> _getItemList;
		/// <summary>
		/// Party exp animations finished versus started in OnFinishScreen; the first tap compares
		/// them to decide whether levels must be snapped.
		/// </summary>
		private int _updateEndCount;
		private int _updateEndCountMax;
		private List<int> _levelUpCharaDeckID;
		public GameObject _goNextView;
		public GameObject _goPositionExp;
		public GameObject _goPositionGold;

		/// <summary>
		/// Rewards as the current value minus the before-quest snapshot, e.g. 1500 coins now and
		/// 1200 before gives 300.
		/// </summary>
		private int _getgold;
		private int _getexp;
		private DungeonDataSet _DungeonData;

		public override void CreateScreen()
		{
			_DungeonData = DataDungeon.root._saveStartData._SelectedDungeon;
			_deckData = DATAPOOL.root.deck[DataDungeon.root._saveStartData._selectedDeckID];

			staticdata.chara charaData = dd_DataPool.root.GetSDCharaDataToCharaID(_deckData.deck[0]);

			_getCharaList = new List<chara_t>();
			_getWeaponList = new List<staticdata.weapon>();
			_getItemList = new List<dd_DataPool.ItemData>();

			tuple_stringa_inta result = DATAPOOL.root.result_items;
			for (int i = 0; i < result.ids.Length; ++i)
			{
				// Each id is a two-letter prefix followed by a number; the number is parsed before
				// the prefix is checked, so every id needs a numeric tail.
				int id = int.Parse(result.ids[i].Substring(2));
				if (result.ids[i].IndexOf("ch") >= 0)
				{
					// Characters are looked up by the paired value, not by the parsed id.
					chara_t chara = dd_DataPool.root.GetCharaData(result.values[i]);
					_getCharaList.Add(chara);
				}
				else if (result.ids[i].IndexOf("wp") >= 0)
				{
					staticdata.weapon wdata = dd_DataPool.root.GetSDWeaponData(id);
					_getWeaponList.Add(wdata);
				}
				else if (result.ids[i].IndexOf("it") >= 0)
				{
					// Item id 3 is left out of the shown rewards; other items keep their value as
					// the count.
					if (id != 3)
					{
						dd_DataPool.ItemData d = new dd_DataPool.ItemData();
						d.sd = dd_DataPool.root.GetSDItemData(id);
						d.num = result.values[i];
						_getItemList.Add(d);
					}
				}
			}

			_labelDungeon.text = _DungeonData._sdDungeon.dungeonname;
			_labelStage.text = _DungeonData._sdDungeon.stagename;
			_labelCharaName.text = charaData.name[0];
			_labelCharaMessage.text = charaData.text;
			ScreenController.SetCharaTexture(_textureChara, _textureCharaShadow, charaData.gra_id);

			_getgold = DATAPOOL.root.pc.coin - DataDungeon.root._saveStartData._moneyBefore;
			_numCoin.UpdateNumber(_getgold.ToString(), dd_Number.NumberColor.WHITE, false);
			_numCoin.UpdateDepth(35);
			_getexp = DATAPOOL.root.pc.exp - DataDungeon.root._saveStartData._playerExpBefore;
			_numExp.UpdateNumber(_getexp.ToString(), dd_Number.NumberColor.WHITE, false);
			_numExp.UpdateDepth(35);

			// パーティ表示
			int XCount = 5;
			_partyViewList = new dd_Character[10];
			// Worked layout: slot 0 lands at (-256, 335), and slot 5 wraps to the second row at y
			// 115, its x of -256 mirrored to 256.
			for (int i = 0; i < _deckData.deck.Length; ++i)
			{
				GameObject goChara = (GameObject)NGUITools.AddChild(_goPartyParent, _prefabChara);
				float posX = _CHARA_POS_X + (i % XCount) * _WIDTH;
				float posY = _CHARA_POS_Y - (int)(i / XCount) * _HEIGHT;
				if (i >= XCount)
				{
					posX *= -1f;
				}
				goChara.transform.localPosition = new Vector3(posX, posY, 0f);
				_partyViewList[i] = goChara.GetComponent<dd_Character>();
				chara_t chara = null;
				// The friend slot takes its character from the selected friend instead of the
				// local data, and stays hidden if there is none.
				if (i != _deckData.friend)
				{
					chara = dd_DataPool.root.GetCharaData(_deckData.deck[i]);
				}
				else if (DataDungeon.root._saveStartData._SelectedFriend != null)
				{
					chara = DataDungeon.root._saveStartData._SelectedFriend.chara;
				}
				if (chara != null)
				{
					staticdata.chara sdchara = dd_DataPool.root.GetSDCharaData(chara.chara_id);
					_partyViewList[i].Initialize();
					_partyViewList[i].SetCharaData(chara, sdchara);
					if (i != _deckData.friend)
					{
						// Own members start at their before-quest exp so the later animation can
						// climb to the current value; the friend shows its stored exp as is.
						_partyViewList[i].SetLevel(DataDungeon.root._saveStartData._charaParamBefore[i]._exp);
					}
					else {
						_partyViewList[i].SetLevel(chara.exp);
					}
				}
				else
				{
					goChara.SetActive(false);
				}
			}

			// ゲットアイテム表示
			_goGetBg.transform.localPosition = new Vector3(0f, _GO_GET_BG_POS_Y, 0f);
			// Weapons fill the first icons and items follow, e.g. 2 weapons and 3 items give icons
			// 0-1 as weapons and 2-4 as items.
			int itemCount = _getWeaponList.Count + _getItemList.Count;
			_getItemViewList = new List<dd_WeaponIcon>();
			for (int i = 0; i < itemCount; ++i)
			{
				GameObject go = (GameObject)NGUITools.AddChild(_goGetItem, _prefabWeaponIcon);
				dd_WeaponIcon icon = go.GetComponent<dd_WeaponIcon>();
				icon.Initialize();
				if (i < _getWeaponList.Count)
				{
					int wid = i;
					icon.SetWeaponData(_getWeaponList[wid]);
				}
				else {
					int iid = i - _getWeaponList.Count;
					icon.SetItemData(_getItemList[iid]);
				}
				// Icons step 120 units in a five-wide grid, e.g. icon 6 sits at (-120, 68).
				float posX = -240.0f + (i % XCount) * (128f - 8f);
				float posY = 188.0f - (int)(i / XCount) * (128f - 8f);
				go.transform.localPosition = new Vector3(posX, posY, 0f);
			}

			// ブレイカーズ表示
			for (int i = 0; i < _getCharaList.Count; ++i)
			{
				GameObject go = (GameObject)NGUITools.AddChild(_goGetChara, _prefabChara);
				dd_Character chara = go.transform.GetComponent<dd_Character>();
				chara.Initialize();
				staticdata.chara sdchara = dd_DataPool.root.GetSDCharaData(_getCharaList[i].chara_id);
				chara.SetCharaData(_getCharaList[i], sdchara);
				float posX = _CHARA_POS_X + (i % XCount) * _WIDTH;
				// Won characters are placed in one row at y 120.
				go.transform.localPosition = new Vector3(posX, 120f, 0f);
			}

			// Zero-duration tweens snap both reward panels to the hidden offset, which later
			// tweens start from.
			Vector3 v = new Vector3(0, _GO_GET_ITEM_POS_Y, 0f);
			TweenPosition.Begin(_goGetItem, 0f, v);
			TweenPosition.Begin(_goGetChara, 0f, v);

			// パーティ経験値加算はじまり
			_state = STATE.PARTY_EXP_UP;
			_isEffect = false;
			// The status bar is reset to the pre-quest level and coin, and its own coin refresh is
			// turned off, so the count-up in Update starts from the old value.
			RootController.root.mainStatus.UpdateLevel(DataDungeon.root._saveStartData._playerExpBefore);
			RootController.root.mainStatus.isUpdateCoin = false;
			RootController.root.mainStatus.SetCoin(DataDungeon.root._saveStartData._moneyBefore);
			_goLevelUpIcon.SetActive(false);
			_goNextView.SetActive(false);
			// At tutorial phase 500 the tutorial step 1000 is saved.
			if (RootController.root.tutorialController.GetPhase() == 500)
			{
				RootController.root.networkController.SaveTutorialStep(1000);
			}

			base.CreateScreen();
		}

		public override void OnOpenScreen()
		{
			base.OnOpenScreen();
		}

		/// <summary>
		/// Starts an exp animation for each non-friend member whose data is found, counting them so
		/// OnUpdateExp can tell when all have ended.
		/// </summary>
		public override void OnFinishScreen()
		{
			// キャラクター経験値加算
			_updateEndCount = 0;
			_updateEndCountMax = 0;
			for (int i = 0; i < _deckData.deck.Length; ++i)
			{
				if (i != _deckData.friend)
				{
					chara_t cdata = dd_DataPool.root.GetCharaData(_deckData.deck[i]);
					if (cdata != null)
					{
						_updateEndCountMax++;
						_partyViewList[i].UpdtaeExp(cdata.exp, DataDungeon.root._saveStartData._charaParamBefore[i]._exp, OnUpdateExp);
					}
				}
			}

			base.OnFinishScreen();
		}

		/// <summary>
		/// Called once per finished member animation; the prompt appears when the last one reports.
		/// </summary>
		private void OnUpdateExp(string result)
		{
			_updateEndCount++;
			if (_updateEndCount >= _updateEndCountMax)
			{
				_goNextView.SetActive(true);
			}
		}

		/// <summary>
		/// Shows final levels at once, used when the player taps before the animations end.
		/// </summary>
		private void ForceUpdateLevel()
		{
			// 経験値経過を無視してキャラクタを再表示
			for (int i = 0; i < _deckData.deck.Length; ++i)
			{
				if (i != _deckData.friend)
				{
					chara_t cdata = dd_DataPool.root.GetCharaData(_deckData.deck[i]);
					if (cdata != null)
					{
						_partyViewList[i].ForceUodateLevel(cdata.exp, DataDungeon.root._saveStartData._charaParamBefore[i]._exp);
					}
				}
			}
		}

		/// <summary>
		/// A value of -1 means the counter is idle; otherwise it holds the Time.time the counter
		/// started.
		/// </summary>
		private float _timegold = -1;
		private float _timeexp = -1;
		private float _timemscoin = -1;
		private Color _COLOR_EXP = new Color(0.5f, 1.0f, 0.5f, 0.3f);
		private Color _COLOR_GOLD = new Color(1f, 1f, 0.3f, 0.3f);

		/// <summary>
		/// Each counter runs for 0.5 seconds from its start time and turns itself off on reaching
		/// its target.
		/// </summary>
		private void Update()
		{
			if (_timegold > 0)
			{
				int coin = CountDown(_getgold, 0, _timegold, _timegold + 0.5f);
				_numCoin.UpdateNumber(coin.ToString(), dd_Number.NumberColor.WHITE, false);
				_numCoin.UpdateDepth(35);
				if (coin <= 0)
				{
					_timegold = -1;
				}
			}

			if (_timeexp > 0)
			{
				int exp = CountDown(_getexp, 0, _timeexp, _timeexp + 0.5f);
				_numExp.UpdateNumber(exp.ToString(), dd_Number.NumberColor.WHITE, false);
				_numExp.UpdateDepth(35);
				if (exp <= 0)
				{
					_timeexp = -1;

				}
			}

			if (_timemscoin > 0) 
			{
				// Counts up from the pre-quest coin to the current coin, then hands coin display
				// back to the status bar.
				int coin = CountDown(DataDungeon.root._saveStartData._moneyBefore, DATAPOOL.root.pc.coin, _timemscoin, _timemscoin + 0.5f);
				RootController.root.mainStatus.SetCoin(coin);

				if (coin >= DATAPOOL.root.pc.coin)
				{
					_timemscoin = -1;
					RootController.root.mainStatus.isUpdateCoin = true;
				}
				
			}
		}

		/// <summary>
		/// Linear interpolation from valueS to valueT, capped at the end time and truncated to int,
		/// e.g. 300 to 0 at 0.25 of 0.5 seconds gives 150.
		/// </summary>
		private int CountDown(int valueS, int valueT, float timestart, float timeend)
		{
			float timenow = Time.time;

			float per = (timenow - timestart) / (timeend - timestart);

			if (per > 1)
				per = 1;


			int newcount = (int)(valueS + (valueT - valueS) * per);

			return newcount;

		}


		/// <summary>
		/// The back button is ignored; any other button advances the result sequence according to
		/// the current state.
		/// </summary>
		public void ButtonClicked(string btnname)
		{
			switch (btnname) {
			case "Button_Back" : 
				break;
			default :
				Debug.Log("STATE:"+ _state);
				Debug.Log("Button:" + btnname);
				switch (_state)
				{
				case STATE.PARTY_EXP_UP:
					// パーティ経験値加算中
					_state = STATE.MOVE_BG;
					RootController.root.soundController.PlaySE(_SE_ID, false);
					_goNextView.SetActive(false);
					// If the party animations have not all ended, levels are snapped to their
					// final values.
					if (_updateEndCount < _updateEndCountMax)
					{
						// アニメーションをスキップした場合は一気に加算
						ForceUpdateLevel();
					}
					// The background and item panel slide up together over 0.25 seconds; the item
					// tween's end moves the state to MOVE_BALL_EFFECT.
					TweenPosition t = TweenPosition.Begin(_goGetBg, 0.25f, Vector3.zero);
					t.method = UITweener.Method.EaseOut;
					t = TweenPosition.Begin(_goGetItem, 0.25f, Vector3.zero);
					t.from = new Vector3(0, _GO_GET_ITEM_POS_Y, 0f);
					t.method = UITweener.Method.EaseOut;
					EventDelegate.Set(t.onFinished, OnMoveGetBG);
					break;
				case STATE.MOVE_BG:
					// BG移動中
					break;
				case STATE.MOVE_BALL_EFFECT:
					_state = STATE.PLAYER_EXP_UP;
					_goNextView.SetActive(false);
					// Starting the gold countdown here lets it run while the coin ball effect
					// flies to the status bar.
					_timegold = Time.time;
					RootController.root.effectController.SetMoveBallEffect(_goPositionGold.transform.position, RootController.root.mainStatus.GetGoldWorldPosition(), "coin", true, OnMoveGoldEffect);
					break;
				case STATE.PLAYER_EXP_UP:
					// プレイヤー経験値加算中
					break;
				case STATE.PLAYER_EXP_UP_FINISH:
					_state = STATE.GET_BREAKERS;
					RootController.root.soundController.PlaySE(_SE_ID, false);
					_goNextView.SetActive(false);
					// The item panel slides back down, and its end brings in the character panel.
					t = TweenPosition.Begin(_goGetItem, 0.2f, new Vector3(0, _GO_GET_ITEM_POS_Y, 0f));
					t.from = Vector3.zero;
					t.method = UITweener.Method.EaseOut;
					EventDelegate.Set(t.onFinished, OnItemMoveOutEnd);
					break;
				case STATE.GET_BREAKERS:
					// ブレイカーズ移動中
					break;
				case STATE.GET_BREAKERS_FINISH:
					_state = STATE.FINISH;
					RootController.root.soundController.PlaySE(_SE_ID, false);
					_goNextView.SetActive(false);
					RootController.root.mainStatus.isUpdateCoin = true;
					if (RootController.root.tutorialController.GetPhase() == 9999)
					{
						//王国フレンド一覧画面かダンジョンパーティ選択画面に戻る
						if (DataDungeon.root._saveStartData._SelectedFriend.state != FRIEND_STATE_TYPE.NONE)
							if (dd_DataCommon.root.isCanteenOpen)
							{
								dd_DataCommon.root.isCanteenOpen = false;
								RootController.root.screenController.SetScreen(SCREEN_ID.MAP_SCREEN);
							}
							else {
								RootController.root.screenController.SetScreen(SCREEN_ID.QUEST_SELECT_SCREEN);
							}
						else {
							RootController.root.screenController.SetScreen(SCREEN_ID.QUEST_FRIEND_REQUEST_SCREEN);
						}
					}
					else {
						// Any other tutorial phase hands control to the tutorial's dungeon finish.
						RootController.root.tutorialController.SetTutorialDungenFinish();
					}
					break;
				case STATE.FINISH:
					// 終了
					break;
				}
				break;
			}
		}

		private void OnMoveGetBG()
		{
			_state = STATE.MOVE_BALL_EFFECT;
			_goNextView.SetActive(true);
		}

		/// <summary>
		/// Once the coin effect lands, the status-bar coin count-up and the exp countdown start
		/// together with the exp ball effect.
		/// </summary>
		private void OnMoveGoldEffect(string result)
		{
			_timemscoin = Time.time;
			_timeexp = Time.time;
			RootController.root.effectController.SetMoveBallEffect(_goPositionExp.transform.position, RootController.root.mainStatus.GetExpWorldPosition(), "exp", false, OnMoveExpEffect);
		}

		private void OnMoveExpEffect(string result)
		{
			_state = STATE.PLAYER_EXP_UP;
			// The status bar animates the player exp from its before value and reports to
			// OnPlayerLevelUpListener.
			RootController.root.mainStatus.UpdateExp(DATAPOOL.root.pc.exp, DataDungeon.root._saveStartData._playerExpBefore, OnPlayerLevelUpListener);
		}

		private void OnPlayerLevelUpListener(string result)
		{
			if (result == "UpdateExpFinish")
			{
				_goNextView.SetActive(true);
				// With no won characters the character step is skipped and the next tap finishes
				// the screen.
				if (_getCharaList.Count == 0)
				{
					//獲得キャラがいない場合、ここで終了
					_state = STATE.GET_BREAKERS_FINISH;
					return;
				}
				_state = STATE.PLAYER_EXP_UP_FINISH;
			}
		}

		private void OnItemMoveEnd()
		{
			_state = STATE.GET_ITEM_FINISH;
			_goNextView.SetActive(true);
		}

		/// <summary>
		/// Chained after the item panel leaves, so the two panels never overlap while moving.
		/// </summary>
		private void OnItemMoveOutEnd()
		{
			TweenPosition tween2  = TweenPosition.Begin(_goGetChara, 0.2f, Vector3.zero);
			tween2.from = new Vector3(0, _GO_GET_ITEM_POS_Y, 0f);
			tween2.method = UITweener.Method.EaseOut;
			EventDelegate.Set(tween2.onFinished, OnBreakersMoveEnd);
		}

		private void OnBreakersMoveEnd()
		{
			_state = STATE.GET_BREAKERS_FINISH;
			_goNextView.SetActive(true);
		}

		public override void OnCloseScreen()
		{
			base.OnCloseScreen();
		}

		private void OnEffectFinishedItem()
		{
			_isEffect = false;
			_goNextView.SetActive(true);
		}
	}
}

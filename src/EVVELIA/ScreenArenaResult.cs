/*
 * Drives the two-page arena result screen. CreateScreen fills every number and reward icon from
 * the pooled arena_result and player data. It then queues staggered slide-in actions for page one,
 * and OnFinishScreen starts their playback. When a queue ends, the registered _moveEndListener
 * advances _state, and ButtonClicked reads _state so that Next acts only after a page has finished
 * moving. The first Next swaps to page two and queues its actions. Later presses open the
 * total-reward dialog once, if there is one, and then return to the arena screen.
 */
using UnityEngine;

namespace EVVELIA
{
	/// <summary>
	/// VG引用：対戦リザルト画面.
	/// Assets/_gemsweeper/Scenes/Arena/arena_result.unity
	/// </summary>
	public class ScreenArenaResult : ResultBase
	{
		// 定数 //////////////////////////////////////////////
		private const float START_TIME = 0.2f;
		/// <summary>
		/// Length of each PartsAction. It is also added to the start time after each row, so rows
		/// begin one after another.
		/// </summary>
		private const float MOVE_FRAME = 0.3f;

		public GameObject _prefabIcon;
		public GameObject _prefabChara_s;

		// 戦績獲得タイプ
		private enum STATE
		{
			/// <summary>
			/// The order is GET_POINT (page one moving), NEXT_WAIT_1, GET_ITEM (page two moving),
			/// NEXT_WAIT_2. NONE holds from CreateScreen until OnFinishScreen.
			/// </summary>
			GET_POINT = 0,		// P獲得中
			NEXT_WAIT_1,		// 次へ待ち1
			GET_ITEM,			// アイテム獲得
			NEXT_WAIT_2,		// 次へ待ち2
			NONE,
		}

		private STATE _state;

		public GameObject _goPanelPage1;

		public GameObject _goPanelPage2;
		public GameObject _goNextButton;

		public GameObject _goBattlePointL;
		public GameObject _goBattlePointR1;
		public GameObject _goBattlePointR2;
		public GameObject _goBattlePointR3;

		public GameObject _goSensekiL;
		public GameObject _goSensekiR;

		public GameObject _goSpBonus1L;
		public GameObject _goSpBonus1R;

		public GameObject _goSpBonus2L;
		public GameObject _goSpBonus2R;

		public GameObject _goChainL;
		public GameObject _goChainR;

		public GameObject _goTotalL;
		public GameObject _goTotalR;

		/// <summary>
		/// These three arrays are indexed 0 to 2 alongside base_point and base_pointup, so each
		/// needs at least three entries.
		/// </summary>
		public dd_Number[] _numSensekiPointList;
		public dd_Number[] _numSensekiBonusList;

		public GameObject[] _goSensekiBonusList;

		public dd_Number _numSensekiWin;
		public dd_Number _numSensekiLose;
		public dd_Number _numSensekiPoint;

		public dd_Number _numSpBonus1Win;
		public dd_Number _numSpBonus1Point;

		/// <summary>
		/// _goSpBonus1, _goSpBonus2 and _goChainRate hide elements 0 and 1 when their bonus is
		/// absent, so each needs two entries.
		/// </summary>
		public GameObject[] _goSpBonus1;

		public dd_Number _numSpBonus2Win;
		public dd_Number _numSpBonus2Point;

		public GameObject[] _goSpBonus2;

		public dd_Number _numChainRate;

		public GameObject[] _goChainRate;

		public dd_Number _numTotal;

		public GameObject _goTotal2L;
		public GameObject _goTotal2R;

		public GameObject _goNextPointR;

		public GameObject _goRankL;
		public GameObject _goRankR;

		public GameObject _goItemViewR;
		public GameObject _goItemR;

		// データに応じて変わる場所
		public dd_Number _numTotal2;
		public dd_Number _numNextPoint;
		public dd_Number _numRank;
		public GameObject _goItemReward;

		private arena_result _result;

		private arena_t _arenaData;

		// プレイヤー情報
		private pc _pc;

		// アイテム獲得
		private bool _totalPointReward;

		/// <summary>
		/// 初期化
		/// </summary>
		public override void CreateScreen()
		{
			// GetNextPoint reads _arenaData, so it must be set before the next-rank number is
			// built below.
			_arenaData = DataArena.root._SelectedArena;

			_result = DATAPOOL.root.arena_result;
			_pc = DATAPOOL.root.pc;

			// A gain badge appears only when base_pointup is positive, so a zero or negative
			// change leaves it hidden.
			for (int i = 0; i < 3; i++)
			{
				// 戦績ポイント
				_numSensekiPointList[i].UpdateNumber(_result.base_point[i].ToString(), dd_Number.NumberColor.BASECOLOR, false);
				_numSensekiPointList[i].UpdateDepth(35);

				// 戦績ポイント増減
				if (_result.base_pointup[i] > 0)
				{
					_goSensekiBonusList[i].SetActive(true);
					_numSensekiBonusList[i].UpdateNumber(_result.base_pointup[i].ToString(), dd_Number.NumberColor.BASECOLOR, false);
					_numSensekiBonusList[i].UpdateDepth(35);
				}
				else
				{
					_goSensekiBonusList[i].SetActive(false);
				}
			}

			// 勝利回数
			_numSensekiWin.UpdateNumber(_pc.arena_win.ToString(), dd_Number.NumberColor.WHITE, false);
			_numSensekiWin.UpdateDepth(35);

			// 敗北回数
			_numSensekiLose.UpdateNumber(_pc.arena_lose.ToString(), dd_Number.NumberColor.WHITE, false);
			_numSensekiLose.UpdateDepth(35);

			// 勝敗差P
			_numSensekiPoint.UpdateNumber(_result.win_bonus.ToString(), dd_Number.NumberColor.WHITE, false);
			_numSensekiPoint.UpdateDepth(35);

			// 戦歴・勝利ボーナス
			if (_result.total_win_bonus == 0)
			{
				// A zero bonus hides both halves of the row, and the matching test further down
				// leaves its slide-in action out of the queue.
				_goSpBonus1[0].SetActive(false);
				_goSpBonus1[1].SetActive(false);
			}
			else
			{
				// 戦績
				_numSpBonus1Win.UpdateNumber(_pc.arena_total_win.ToString(), dd_Number.NumberColor.PARAM_YELLOW, false);
				_numSpBonus1Win.UpdateDepth(35);

				// P
				_numSpBonus1Point.UpdateNumber(_result.total_win_bonus.ToString(), dd_Number.NumberColor.PARAM_YELLOW, false);
				_numSpBonus1Point.UpdateDepth(35);
			}

			// 戦歴・連勝ボーナス
			if (_result.streak_win_bonus == 0)
			{
				_goSpBonus2[0].SetActive(false);
				_goSpBonus2[1].SetActive(false);
			}
			else
			{
				// 連勝
				_numSpBonus2Win.UpdateNumber(_pc.arena_streak_win.ToString(), dd_Number.NumberColor.PARAM_YELLOW, false);
				_numSpBonus2Win.UpdateDepth(35);

				// P
				_numSpBonus2Point.UpdateNumber(_result.streak_win_bonus.ToString(), dd_Number.NumberColor.PARAM_YELLOW, false);
				_numSpBonus2Point.UpdateDepth(35);
			}

			// 連鎖ボーナス
			if (_result.combo_bonus_rate == 100)
			{
				// A rate of exactly 100 hides the row. Any other rate shows its difference from
				// 100, so 125 is displayed as +25%.
				_goChainRate[0].SetActive(false);
				_goChainRate[1].SetActive(false);
			}
			else
			{
				// 倍率
				_numChainRate.UpdateNumber("+" + (_result.combo_bonus_rate - 100).ToString() + "%", dd_Number.NumberColor.PARAM_YELLOW, false);
				_numChainRate.UpdateDepth(35);
			}

			// 総獲得ポイント
			_numTotal.UpdateNumber(_result.total_point.ToString(), dd_Number.NumberColor.CHARGE_YELLOW, false);
			_numTotal.UpdateDepth(35);

			// 合計P
			_numTotal2.UpdateNumber(_pc.arena_point.ToString(), dd_Number.NumberColor.CHARGE_YELLOW, false);
			_numTotal2.UpdateDepth(35);

			// 次ランクまで
			_numNextPoint.UpdateNumber(GetNextPoint().ToString(), dd_Number.NumberColor.BASECOLOR, false);
			_numNextPoint.UpdateDepth(35);

			// ランク
			_numRank.UpdateNumber(_pc.arena_rank.ToString(), dd_Number.NumberColor.WHITE, false);
			_numRank.UpdateDepth(35);

			// ランク画像
			var transRank = _goRankR.transform.Find("Sprite_Rank");
			transRank.GetComponent<UISprite>().spriteName = ScreenArena.GetRankingTextSpriteName(_pc.arena_rank, "arena_blackline_moji09_");

			// アイテム獲得状況
			for (int i = 0; i < _result.reward_item_id.Length; i++)
			{
				// Each reward id is a two-letter tag followed by the data id, so for ch12 the
				// parsed id is 12 and the ch branch runs. An id containing none of the three tags
				// adds nothing.
				int data_id = int.Parse(_result.reward_item_id[i].Substring(2));
				Debug.Log("i = " + i.ToString() + "  _result.reward_item_id[i] = " + _result.reward_item_id[i]);

				// キャラクター
				if (_result.reward_item_id[i].IndexOf("ch") >= 0)
				{
					var sd = dd_DataPool.root.GetSDCharaData(data_id);
					GameObject goSelect = NGUITools.AddChild(_goItemReward, _prefabChara_s);
					goSelect.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
					dd_Character character = goSelect.GetComponent<dd_Character>();
					character.Initialize();
					character.SetCharaData(sd);
				}
				// 武具
				else if (_result.reward_item_id[i].IndexOf("wp") >= 0)
				{
					var sd = dd_DataPool.root.GetSDWeaponData(data_id);
					GameObject goSelect = NGUITools.AddChild(_goItemReward, _prefabIcon);
					dd_WeaponIcon weaponIcon = goSelect.GetComponent<dd_WeaponIcon>();
					weaponIcon.Initialize();
					weaponIcon.SetWeaponData(sd);
				}
				// アイテム
				else if (_result.reward_item_id[i].IndexOf("it") >= 0)
				{
					// Items also carry a count from reward_item_num at the same index, so that
					// array must be at least as long as reward_item_id.
					dd_DataPool.ItemData dpItem = new dd_DataPool.ItemData();
					dpItem.num = _result.reward_item_num[i];
					dpItem.sd = dd_DataPool.root.GetSDItemData(data_id);

					GameObject goSelect = NGUITools.AddChild(_goItemReward, _prefabIcon);
					dd_WeaponIcon weaponIcon = goSelect.GetComponent<dd_WeaponIcon>();
					weaponIcon.Initialize();
					weaponIcon.SetItemData(dpItem);
				}
			}

			// 初期位置
			_goPanelPage1.SetActive(true);
			_goPanelPage2.SetActive(false);

			// 移動方法作成
			float startFrame = START_TIME;
			float moveFrame = MOVE_FRAME;
			_partsaction.Add(new ResultBase.PartsAction(startFrame, moveFrame, _goBattlePointL, -320, 0, 1, 0));
			_partsaction.Add(new ResultBase.PartsAction(startFrame, moveFrame, _goBattlePointR1, 320, 0, 1, 0));
			startFrame += moveFrame;

			_partsaction.Add(new ResultBase.PartsAction(startFrame, moveFrame, _goBattlePointR2, 320, 0, 1, 0));
			startFrame += moveFrame;

			_partsaction.Add(new ResultBase.PartsAction(startFrame, moveFrame, _goBattlePointR3, 320, 0, 1, 0));
			startFrame += moveFrame;

			_partsaction.Add(new ResultBase.PartsAction(startFrame, moveFrame, _goSensekiL, -320, 0, 1, 0));
			_partsaction.Add(new ResultBase.PartsAction(startFrame, moveFrame, _goSensekiR, 320, 0, 1, 0));
			startFrame += moveFrame;

			// Rows hidden above are not queued and do not advance startFrame, so later rows close
			// the gap. These conditions must match the hiding tests.
			if (_result.total_win_bonus != 0)
			{
				_partsaction.Add(new ResultBase.PartsAction(startFrame, moveFrame, _goSpBonus1L, -320, 0, 1, 0));
				_partsaction.Add(new ResultBase.PartsAction(startFrame, moveFrame, _goSpBonus1R, 320, 0, 1, 0));
				startFrame += moveFrame;
			}

			if (_result.streak_win_bonus != 0)
			{
				_partsaction.Add(new ResultBase.PartsAction(startFrame, moveFrame, _goSpBonus2L, -320, 0, 1, 0));
				_partsaction.Add(new ResultBase.PartsAction(startFrame, moveFrame, _goSpBonus2R, 320, 0, 1, 0));
				startFrame += moveFrame;
			}

			if (_result.combo_bonus_rate != 100)
			{
				_partsaction.Add(new ResultBase.PartsAction(startFrame, moveFrame, _goChainL, -320, 0, 1, 0));
				_partsaction.Add(new ResultBase.PartsAction(startFrame, moveFrame, _goChainR, 320, 0, 1, 0));
				startFrame += moveFrame;
			}

			_partsaction.Add(new ResultBase.PartsAction(startFrame, moveFrame, _goTotalL, -320, 0, 1, 0));
			_partsaction.Add(new ResultBase.PartsAction(startFrame, moveFrame, _goTotalR, 320, 0, 1, 0));
			startFrame += moveFrame;

			_partsaction.Add(new ResultBase.PartsAction(startFrame, moveFrame, _goNextButton, 0, 0, 1, 0));

			// EndMove1 sets NEXT_WAIT_1 when the page-one queue ends, which unlocks Next.
			_moveEndListener = EndMove1;

			// アイテム獲得
			DataArena.root._totalPointRewardNum = 0;
			DataArena.root._totalPointRewardMax = 0;
			if (_result.point_reward_item_id != null)
			{
				DataArena.root._totalPointRewardMax = _result.point_reward_item_id.Length;
			}
			if (DataArena.root._totalPointRewardMax > 0)
			{
				_totalPointReward = true;
				DataArena.root._arenaTotalRewardId = _result.point_reward_item_id;
				DataArena.root._arenaTotalRewardNum = _result.point_reward_item_num;
				DataArena.root._arenaTotalRewardPoint = _result.point_reward_point;
			}

			_state = STATE.NONE;

			// 初期化
			base.CreateScreen();
		}


		/// <summary>
		/// スクリーンを消す前の設定
		/// </summary>
		public override void OnFinishScreen()
		{
			// 戦績獲得状態
			_state = STATE.GET_POINT;

			// 演出を有効化
			_resultstart = true;

			base.OnFinishScreen();
		}

		/// <summary>
		/// ボタンが押された
		/// </summary>
		public void ButtonClicked(string btnname)
		{
			// Next acts only in the two wait states. In GET_POINT, GET_ITEM or NONE it does
			// nothing, so presses made while parts are moving are dropped.
			switch (btnname)
			{
				case "Button_Skip":
					break;

				case "Button_Next":
					if (_state == STATE.NEXT_WAIT_1)
					{
						_state = STATE.GET_ITEM;
						_goPanelPage1.SetActive(false);
						_goPanelPage2.SetActive(true);

						SetPage2Move();
					}
					else if (_state == STATE.NEXT_WAIT_2)
					{
						RootController.root.mainStatus.UpdateMoney();
						// _totalPointReward is cleared once the dialog opens while _state stays
						// NEXT_WAIT_2, so the following Next leaves for the arena screen.
						if (_totalPointReward)
						{
							RootController.root.dialogController.SetDialog(DIALOG_ID.ARENA_TOTAL_REWARD_DIALOG, null);
							_totalPointReward = false;
						}
						else
						{
							RootController.root.screenController.SetScreen(SCREEN_ID.ARENA_SCREEN);
						}
					}
					break;
			}
		}

		/// <summary>
		/// 移動終了１
		/// </summary>
		private void EndMove1(string result)
		{
			_state = STATE.NEXT_WAIT_1;
		}

		/// <summary>
		/// 移動終了２
		/// </summary>
		private void EndMove2(string result)
		{
			_state = STATE.NEXT_WAIT_2;
		}

		private void SetPage2Move()
		{
			// 移動方法作成
			float startFrame = START_TIME;
			float moveFrame = MOVE_FRAME;

			// Clearing drops the page-one actions so they are not played again with page two.
			_partsaction.Clear();

			_partsaction.Add(new ResultBase.PartsAction(startFrame, moveFrame, _goTotal2L, -320, 0, 1, 0));
			_partsaction.Add(new ResultBase.PartsAction(startFrame, moveFrame, _goTotal2R, 320, 0, 1, 0));
			startFrame += moveFrame;

			_partsaction.Add(new ResultBase.PartsAction(startFrame, moveFrame, _goNextPointR, 640, 0, 1, 0));
			startFrame += moveFrame;

			_partsaction.Add(new ResultBase.PartsAction(startFrame, moveFrame, _goRankL, -320, 0, 1, 0));
			_partsaction.Add(new ResultBase.PartsAction(startFrame, moveFrame, _goRankR, 320, 0, 1, 0));
			startFrame += moveFrame;

			_partsaction.Add(new ResultBase.PartsAction(startFrame, moveFrame, _goItemViewR, 640, 0, 1, 0));
			_partsaction.Add(new ResultBase.PartsAction(startFrame, moveFrame, _goItemR, 640, 0, 1, 0));
			startFrame += moveFrame;

			// ボタンは飛びだすアニメーションを解除
			_goNextButton.transform.localScale = Vector3.one;
			// Resetting the scale and removing the TweenAlpha returns the button to a plain state.
			// It is then queued again at 1.4, after four rows of 0.3 starting from 0.2.
			GameObject.Destroy(_goNextButton.transform.GetComponent<TweenAlpha>());
			_partsaction.Add(new ResultBase.PartsAction(startFrame, moveFrame, _goNextButton, 0, 0, 1, 0));

			_moveEndListener = EndMove2;

			// 演出を再び有効化
			_resultfinish = false;
			// Resetting these base fields lets the new queue play again from time zero.
			_resultstarttime = 0.0f;
		}

		/// <summary>
		/// 次ランクまでのポイント
		/// </summary>
		private int GetNextPoint()
		{
			// When total_reward_disp_list runs from the highest grade_min_rank to the lowest, the
			// loop keeps the last threshold above the player's points and stops at the first one
			// already reached. With thresholds 3000, 2000 and 1000 and 1500 points, it keeps 2000
			// and returns 500. If the first threshold is already reached, rewardData stays null
			// and 0 is returned.
			arena_reward_t rewardData = null;
			foreach (arena_reward_t grade_data in _arenaData.total_reward_disp_list)
			{
				if (grade_data.grade_min_rank > _pc.arena_point)
				{
					rewardData = grade_data;
				}
				else
				{
					break;
				}
			}

			if (rewardData == null)
			{
				return 0;
			}

			return (rewardData.grade_min_rank - _pc.arena_point);
		}
	}
}

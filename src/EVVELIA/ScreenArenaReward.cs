/*
 * Builds an arena reward reference screen with two scrolling lists, one for ranking rewards and
 * one for cumulative point rewards. CreateScreen fills both lists once from the selected arena
 * while the banner texture loads asynchronously. The tab buttons switch the visible list through
 * SetViewRanking. Detail buttons are named DETAIL_ followed by a typed reward id. A tap or a long
 * press parses that id and opens either a character detail screen or the shared weapon and item
 * dialog, passing the data through DataCharacter and dd_DataCommon fields.
 */
using UnityEngine;

namespace EVVELIA
{
	/// <summary>
	/// VG引用：報酬参照一覧画面.
	/// Assets/_gemsweeper/Scenes/Arena/arena_reward.unity
	/// </summary>
	public class ScreenArenaReward : ScreenBase
	{
		public UITexture _textureBanner;

		// リストに増殖するプレハブを取得
		public GameObject _prefabRank;		// ランキング
		public GameObject _prefabChara;
		public GameObject _prefabWeapon;
		public GameObject _prefabItem;
		public GameObject _prefabText;
		public GameObject _parentRanking;
		public GameObject _goScrollBarRanking;
		public GameObject _goHitRanking;
		/// <summary>
		/// Running y offset for the next ranking row. It only decreases, so rows stack downward
		/// from 0.
		/// </summary>
		private float _posYRanking = 0;

		public GameObject _prefabTotalReward;		// 累計獲得報酬
		public GameObject _parentTotal;
		public GameObject _goScrollBarTotal;
		public GameObject _goHitTotal;
		private float _posYTotal = 0;

		private arena_t _arenaData;

		/// <summary>
		/// 初期化
		/// </summary>
		public override void CreateScreen()
		{
			// 選択してきたバトルのデータを取得
			_arenaData = DataArena.root._SelectedArena;

			// 画像のセット
			VGAssetBundleOnDemandLoader.GetTextureLoader(_arenaData.gra_id, (texture) =>
			{
				// The loader passes a delegate. Either a null delegate or a null texture returned
				// from it hides the banner.
				if (texture == null)
				{
					_textureBanner.gameObject.SetActive(false);
					return;
				}

				_textureBanner.mainTexture = texture();
				if (_textureBanner.mainTexture == null)
				{
					_textureBanner.gameObject.SetActive(false);
				}
			});

			// ランキング設定
			SetRankingList();

			// 累計報酬設定
			SetTotalList();

			// The ranking tab is shown first.
			SetViewRanking(true);

			// 初期化
			base.CreateScreen();
		}


		/// <summary>
		/// ボタンが押された
		/// </summary>
		public void ButtonClicked(string btnname)
		{
			Debug.Log(btnname);
			switch (btnname)
			{
				case "Button_Back":
					break;

				case "Button_Close":
					RootController.root.screenController.SetScreen(SCREEN_ID.ARENA_SCREEN);
					break;

				case "Tab_Ranking":
					SetViewRanking(true);
					break;

				case "Tab_Total":
					SetViewRanking(false);
					break;

				default:
					// A name such as DETAIL_wp15 strips to wp15, and the text after its first two
					// characters parses as 15.
					if (btnname.IndexOf("DETAIL_") >= 0)
					{
						string data_prefix = btnname.Replace("DETAIL_", string.Empty);
						int data_id = int.Parse(data_prefix.Substring(2));

						// キャラクターの詳細
						if (data_prefix.IndexOf("ch") >= 0)
						{
							DataCharacter.root._invisibleMainStatusFlag = true;	// 上部メニュー非表示
							// A tap uses detail type 3 with the stored SD data.
							DataCharacter.root._detailType = 3;
							DataCharacter.root._sdChara = dd_DataPool.root.GetSDCharaData(data_id);
							RootController.root.screenController.SetMainStatus(true);
							RootController.root.screenController.SetBackButton();
							RootController.root.screenController.PushScreen(SCREEN_ID.CHARACTER_DETAIL_SCREEN);
						}

						// 武器の詳細
						if (data_prefix.IndexOf("wp") >= 0)
						{
							// Weapons and items share the WEAPON_DETAIL dialog, with _dialogType 1
							// or 2 set beside the matching SD field.
							dd_DataCommon.root._dialogType = 1;
							dd_DataCommon.root._sdWeaponData = dd_DataPool.root.GetSDWeaponData(data_id);
							RootController.root.dialogController.SetDialog(DIALOG_ID.WEAPON_DETAIL, null);
						}

						// アイテムの詳細
						if (data_prefix.IndexOf("it") >= 0)
						{
							dd_DataCommon.root._dialogType = 2;
							dd_DataCommon.root._sdItemData = dd_DataPool.root.GetSDItemData(data_id);
							RootController.root.dialogController.SetDialog(DIALOG_ID.WEAPON_DETAIL, null);
						}
					}
					break;
			}
		}


		/// <summary>
		/// ボタンが長押しされた
		/// </summary>
		public void ButtonLongPressed(string btnname)
		{
			switch (btnname)
			{
				default:
					if (btnname.IndexOf("DETAIL_") >= 0)
					{
						string data_prefix = btnname.Replace("DETAIL_", string.Empty);
						int data_id = int.Parse(data_prefix.Substring(2));

						// キャラクターの詳細
						if (data_prefix.IndexOf("ch") >= 0)
						{
							// Unlike the tap, the long press builds a full record with
							// MakeMaxCharaData and uses detail type 1.
							DataCharacter.root._charaData = DataCharacter.root.MakeMaxCharaData(data_id);
							DataCharacter.root._invisibleMainStatusFlag = true;		// 上部メニュー非表示
							DataCharacter.root._detailType = 1;
							RootController.root.screenController.SetMainStatus(true);
							RootController.root.screenController.SetBackButton();
							RootController.root.screenController.PushScreen(SCREEN_ID.CHARACTER_DETAIL_SCREEN);
						}

						// 武器の詳細
						if (data_prefix.IndexOf("wp") >= 0)
						{
							dd_DataCommon.root._dialogType = 1;
							dd_DataCommon.root._sdWeaponData = dd_DataPool.root.GetSDWeaponData(data_id);
							RootController.root.dialogController.SetDialog(DIALOG_ID.WEAPON_DETAIL, null);
						}

						// アイテムの詳細
						if (data_prefix.IndexOf("it") >= 0)
						{
							dd_DataCommon.root._dialogType = 2;
							dd_DataCommon.root._sdItemData = dd_DataPool.root.GetSDItemData(data_id);
							RootController.root.dialogController.SetDialog(DIALOG_ID.WEAPON_DETAIL, null);
						}
					}
					break;
			}
		}

		/// <summary>
		/// ランキング報酬/累計報酬のスクロールアイテムの表示タップを表示
		/// </summary>
		private void SetViewRanking(bool view)
		{
			// Exactly one group of list, scroll bar and hit area is active at a time.
			_parentRanking.SetActive(view);
			_goScrollBarRanking.SetActive(view);
			_goHitRanking.SetActive(view);

			_parentTotal.SetActive(!view);
			_goScrollBarTotal.SetActive(!view);
			_goHitTotal.SetActive(!view);

		}

		/// <summary>
		/// ランキング報酬表示
		/// </summary>
		private void SetRankingList()
		{
			arena_reward_t[] item_list;
			item_list = _arenaData.reward_disp_list;

			// Each entry adds a 120 high rank header and a card for its first reward, 400 high for
			// a character and 200 otherwise. Each further reward adds a 50 high text line. For
			// example, a character plus two extras moves _posYRanking down by 620.
			for (int i = 0; i < item_list.Length; ++i)
			{
				arena_reward_t rewardItem;
				rewardItem = item_list[i];

				GameObject goSelect = NGUITools.AddChild(_parentRanking, _prefabRank);
				goSelect.transform.localPosition = new Vector3(0, _posYRanking, 0);
				ArenaRewardRank rankScript = goSelect.GetComponent<ArenaRewardRank>();
				// The header is labelled from the arena's grade_min_rank and the entry index i.
				rankScript.UpdateRank(_arenaData.grade_min_rank, i);

				_posYRanking += -120;

				// This loop handles only item 0, so item_id needs at least one entry.
				for (int item = 0; item < 1; ++item)
				{
					var id = int.Parse(rewardItem.item_id[item].Substring(2));

					if (rewardItem.item_id[item].IndexOf("ch") >= 0)
					{
						var charaData = dd_DataPool.root.GetSDCharaData(id);
						GameObject objSelect = NGUITools.AddChild(_parentRanking, _prefabChara);
						objSelect.transform.localPosition = new Vector3(0, _posYRanking, 0);
						ArenaRewardChara charaScript = objSelect.GetComponent<ArenaRewardChara>();
						charaScript.UpdateChara(charaData);

						_posYRanking += -400;
					}
					else if (rewardItem.item_id[item].IndexOf("wp") >= 0)
					{
						var weaponData = dd_DataPool.root.GetSDWeaponData(id);
						GameObject objSelect = NGUITools.AddChild(_parentRanking, _prefabWeapon);
						objSelect.transform.localPosition = new Vector3(0, _posYRanking, 0);
						ArenaRewardWeapon weaponScript = objSelect.GetComponent<ArenaRewardWeapon>();
						weaponScript.UpdateWeapon(weaponData);

						_posYRanking += -200;
					}
					else if (rewardItem.item_id[item].IndexOf("it") >= 0)
					{
						var itemData = new dd_DataPool.ItemData();
						itemData.sd = dd_DataPool.root.GetSDItemData(id);
						itemData.num = rewardItem.item_num[item];

						GameObject objSelect = NGUITools.AddChild(_parentRanking, _prefabItem);
						objSelect.transform.localPosition = new Vector3(0, _posYRanking, 0);
						ArenaRewardItem itemScript = objSelect.GetComponent<ArenaRewardItem>();
						itemScript.UpdateItem(itemData);

						_posYRanking += -200;
					}
				}

				// バトルスコアなどを表示
				for (int item = 1; item < rewardItem.item_id.Length; ++item)
				{
					var id = int.Parse(rewardItem.item_id[item].Substring(2));
					string text = string.Empty;
					if (rewardItem.item_id[item].IndexOf("ch") >= 0)
					{
						var item_data = dd_DataPool.root.GetSDCharaData(id);
						// Characters use the first element of name.
						text += item_data.name[0];
					}

					if (rewardItem.item_id[item].IndexOf("wp") >= 0)
					{
						var item_data = dd_DataPool.root.GetSDWeaponData(id);
						text += item_data.name;
					}

					if (rewardItem.item_id[item].IndexOf("it") >= 0)
					{
						var item_data = new dd_DataPool.ItemData();
						item_data.sd = dd_DataPool.root.GetSDItemData(id);
						text += item_data.sd.name;
					}

					// Every extra line ends with two spaces, x, and the count from item_num.
					text += "  x" + rewardItem.item_num[item].ToString();

					GameObject objSelect = NGUITools.AddChild(_parentRanking, _prefabText);
					objSelect.transform.localPosition = new Vector3(0, _posYRanking, 0);
					ArenaRewardText textScript = objSelect.GetComponent<ArenaRewardText>();
					textScript.SetText(text);

					_posYRanking += -50;
				}
				//バトルスコアなどを表示終わり
			}

			//スクロール位置の修正
			UIScrollView uiScroll = _parentRanking.GetComponent<UIScrollView>();
			// Once all rows exist, the drag amount is reset to 0 and the parent is put back at y
			// -306.
			uiScroll.SetDragAmount(0, 0, true);
			_parentRanking.transform.localPosition = new Vector3(0, -306, 0);
		}

		/// <summary>
		/// 累計報酬
		/// </summary>
		private void SetTotalList()
		{
			// Flattens every grade into one row per reward, placed 180 apart. Each row receives
			// its grade threshold and the player's arena_point.
			foreach (arena_reward_t item_list in _arenaData.total_reward_disp_list)
			{
				for (int item = 0; item < item_list.item_id.Length; ++item)
				{
					GameObject goSelect = NGUITools.AddChild(_parentTotal, _prefabTotalReward);
					goSelect.transform.localPosition = new Vector3(0, _posYTotal, 0);
					ArenaRewardTotal totalScript = goSelect.GetComponent<ArenaRewardTotal>();
					totalScript.SetRewardTotal(item_list.item_id[item], item_list.item_num[item], item_list.grade_min_rank, DATAPOOL.root.pc.arena_point);

					_posYTotal += -180;
				}
			}

			//スクロール位置の修正
			UIScrollView uiScroll = _parentTotal.GetComponent<UIScrollView>();
			uiScroll.SetDragAmount(0, 0, true);
			_parentTotal.transform.localPosition = new Vector3(0, -306, 0);
		}
	}
}

/*
 * Shows the mission list: CreateScreen requests mission data, and OnMissionIndex builds one button
 * per visible mission, then either plays a completion effect or advances the tutorial. Each
 * achieved mission's accept button is renamed to the mission type and stored in acceptButtonTable,
 * so ButtonClicked can map a press back to MissionAccept. A successful accept opens the reward
 * dialog, and closing it refreshes money and requests the list again, which rebuilds every row.
 * Pending achievement unlocks are sent to the platform service after each list load and each
 * accept.
 */
using UnityEngine;
using System;
using System.Collections;
using EVVELIA;

namespace EVVELIA
{
	public class MissionScreen : ScreenBase
	{
		//==========================================================================
		// define
		//==========================================================================
		private const string Anchor_TopStr = "Anchor_Top/";

		//==========================================================================
		// member
		//==========================================================================
		public dd_ScrollBar _sb;
		public GameObject mission_button_obj = null;
		/// <summary>
		/// Keyed by mission type string; cleared along with the button list on every rebuild.
		/// </summary>
		private Hashtable acceptButtonTable = new Hashtable ();
		private ArrayList missionButtonList = new ArrayList ();
		public GameObject completeEffectObj = null;
		private bool isMissionCompleteEffect = true;

		public GameObject characterprefab = null;
		public GameObject weaponprefab = null;

		//==========================================================================
		// function
		//==========================================================================
		/// <summary>
		/// ミッション情報
		/// </summary>
		/// <param name="result">通信結果</param> 
		private void OnMissionIndex(string result)
		{
			if(result.Equals("rc_normal") == true)
			{
				// ミッションのランクが上がったら、解放する実績を送信
				SendUnlockAchiveMent();

				// ミッションメニュー一覧
				foreach(GameObject missionObj in missionButtonList)
				{
					// Old buttons are destroyed before rebuilding so a refresh does not duplicate
					// rows.
					NGUITools.Destroy(missionObj);
				}
				missionButtonList.Clear();
				acceptButtonTable.Clear();

				// ミッションデータ
				GameObject panelMenu = contentsRoot.Find(Anchor_TopStr + "Panel_Menu").gameObject;
				if( (DATAPOOL.root.mission != null) && (panelMenu != null))
				{
					for(int i = 0; i < DATAPOOL.root.mission.Length; i++)
					{
						mission_t t = DATAPOOL.root.mission[i];
						if(t == null)
							continue;
						// During the MISSION tutorial phase only missions of type 4 are listed.
						if( RootController.root.tutorialController.GetPhase() == TUTORIALPHASE.MISSION )
						{
							if(t.type != 4)
								continue;
						}
						//　非表示にするミッション
						if(t.hidden != 0)
							continue;

						CreateMissionButton(t, panelMenu);
					}
					// After all rows are added, the grid is laid out again and the scroll view is
					// reset to its start.
					UIGrid uiGrid = panelMenu.GetComponent<UIGrid>();
					uiGrid.Reposition();
					UIScrollView uiScorollView = panelMenu.GetComponent<UIScrollView>();
					uiScorollView.SetDragAmount(0, 0, true);
					uiScorollView.ResetPosition();

					// A mission_reward of 1 defers the tutorial step to
					// OnFinishMissionCompeteEffect, which runs the same phase check after the
					// effect ends.
					if(DATAPOOL.root.pc.mission_reward == 1)
					{
						MissionCompleteEffect();
					}
					else
					{
						switch (RootController.root.tutorialController.GetPhase())
						{
						case TUTORIALPHASE.MISSION:

							// In the MISSION phase the tutorial advances only at step 6; in
							// MISSIONCOMP it advances unconditionally.
							if ( RootController.root.tutorialController.GetStep() == 6 )
							{
								RootController.root.tutorialController.NextTutorial(string.Empty);
							}
							break;
							
						case TUTORIALPHASE.MISSIONCOMP:
							RootController.root.tutorialController.NextTutorial(string.Empty);
							break;
						}
					}
				}
			}
			else
			{
				Debug.Log("OnMissionIndexError " + result);
			}
		}
		
		/// <summary>
		/// ミッション完了演出
		/// </summary>
		private void MissionCompleteEffect()
		{
			RootController.root.soundController.PlayJINGLE(2);

			GameObject popObj = RootController.root.effectController.AddEffectObject(completeEffectObj);
			// The name matches the Button_Skip case in ButtonClicked, which clears the effect
			// early.
			popObj.name = "Button_Skip";

            TweenScale tweenscale = popObj.GetComponent<TweenScale>();
            tweenscale.Play();

            TweenAlpha tweenalpha = popObj.GetComponent<TweenAlpha>();            
            tweenalpha.Play();
			
			//	終了時、呼ばれるメソッドを登録
			EventDelegate.Set(tweenalpha.onFinished, OnFinishMissionCompeteEffect);
		}

		private void OnFinishMissionCompeteEffect()
		{
			// ミッション演出削除
			RootController.root.effectController.ClearEffectObjects(0.2f);

			switch (RootController.root.tutorialController.GetPhase())
			{
			case TUTORIALPHASE.MISSION:
				
				if ( RootController.root.tutorialController.GetStep() == 6 )
				{
					RootController.root.tutorialController.NextTutorial(string.Empty);
				}
				break;
				
			case TUTORIALPHASE.MISSIONCOMP:
				
				RootController.root.tutorialController.NextTutorial(string.Empty);
				break;
			}
		}

		/// <summary>
		/// ミッション受け取り
		/// </summary>
		/// <param name="result">Result.</param>
		private void OnMissionAccept(string result)
		{
			if(result.Equals("rc_normal") == true)
			{
				// The dialog's close callback reloads the whole mission list rather than updating
				// the pressed row.
				RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, new DialogAction(OnCloseDialog),  CDIALOG_ID.REWARD_GET );

				// ミッションのランクが上がったら、解放する実績を送信
				SendUnlockAchiveMent();
			}
			else
			{
				Debug.Log("OnMissionAcceptError " + result);
			}
		}

		/// <summary>
		/// ミッションのランクが上がったら、解放する実績を送信
		/// </summary>
		private void SendUnlockAchiveMent()
		{
			if(DATAPOOL.root.achievement == null)
				return;

			// Each pending id is sent once for the running platform and then set to null, so later
			// calls skip it; iOS reports it at 100 percent, and other platforms send nothing.
			foreach(achievement_t achiveData in DATAPOOL.root.achievement)
			{
				switch(Application.platform)
				{
				case RuntimePlatform.Android:											// Android
					if(string.IsNullOrEmpty(achiveData.a) == false)
					{
						string achiveId_Android = achiveData.a;
						VgCloudServiceManager.instance.Android_SendAchivementUnlock(achiveId_Android);
						achiveData.a = null;
					}
					break;
				case RuntimePlatform.IPhonePlayer:												// iOS
					if(string.IsNullOrEmpty(achiveData.i) == false)
					{
						float percentageComplete_iOS = 100;
						string achiveId_iOS = achiveData.i;
						VgCloudServiceManager.instance.iOS_SendAchivementUnlock(achiveId_iOS, percentageComplete_iOS);
						achiveData.i = null;
					}
					break;
				}
			}
		}

		/// <summary>
		/// ダイアログが閉じたとき呼ばれるコールバック
		/// </summary>
		/// <param name="go">Go.</param>
		private void OnCloseDialog(GameObject go, string param)
		{
			RootController.root.dialogController.ReleaseDialog(go);

			RootController.root.mainStatus.UpdateMoney();

			// The reply returns to OnMissionIndex, which rebuilds the rows and sends any newly
			// unlocked achievements.
			RootController.root.networkController.MissionIndex(new Action<string>(OnMissionIndex));
		}

		/// <summary>
		/// ミッションボタンの作成
		/// </summary>
		/// <param name="mission">Mission.</param>
		private void CreateMissionButton(mission_t missiondata, GameObject panelmenu)
		{
			// Missing data, parent or prefab leaves the row out without error.
			if(missiondata == null)
				return;
			if(panelmenu == null)
				return;
			if(mission_button_obj == null)
				return;

			GameObject button = NGUITools.AddChild(panelmenu, mission_button_obj);
			if(button == null)
				return;

			missionButtonList.Add(button);

			GameObject go = null;

			go = button.transform.Find("MissionTitleLabel").gameObject;
			//　タイトルセット
			if(go != null)
			{
				UILabel labelTitle = go.GetComponent<UILabel>();
				labelTitle.text = missiondata.data.name;
			}
			// 詳細情報
			go = button.transform.Find("MissionDiscriptionLabel").gameObject;
			if(go != null)
			{
				UILabel labelDescription = go.GetComponent<UILabel>();
				labelDescription.text = missiondata.data.text;
			}
			// ミッション進捗数字
			go = button.transform.Find("Numbers_Progress").gameObject;
			if(go != null)
			{
				dd_Number numberProgress = go.GetComponent<dd_Number>();
				if(numberProgress != null)
				{
					// Shows current over target progress, for example 3/10.
					string number = missiondata.progress.ToString();
					number = number + "/" + missiondata.data.progress.ToString();
					numberProgress.UpdateNumber(number, dd_Number.NumberColor.WHITE, false);
					numberProgress.UpdateDepth(10);	// 念のため表示深度調整
				}
			}
			// プログレスバー
			go = button.transform.Find("ProgressBar").gameObject;
			if(go != null)
			{
				UISlider sliderProgress = go.GetComponent<UISlider>();
				if(sliderProgress != null)
				{
					// The ratio is clamped to 0..1, so 15 of 10 fills the bar exactly.
					sliderProgress.value = Mathf.Max(0, Mathf.Min(1, (float)missiondata.progress / (float)missiondata.data.progress));
				}
			}
			// コンプリート情報
			go = button.transform.Find("Complete").gameObject;
			if(go != null)
			{
				go.SetActive(false);
			}
			// 受け取りボタン
			go = button.transform.Find("Button_Accept").gameObject;
			if(go != null)
			{
				// Only achieved missions keep the accept button, renamed to the mission type;
				// Hashtable.Add throws on a duplicate key, so achieved missions need distinct
				// types.
				if(missiondata.achieved == 1)
				{
					go.name = missiondata.type.ToString();
					acceptButtonTable.Add(missiondata.type.ToString(), go);
				}
				else
				{
					go.SetActive(false);
				}
			}
			// 達成ランク
			for(int i = 1; i <= missiondata.data.rank; i++)
			{
				string clearIconName = "ClearIcon" + i.ToString();
				go = button.transform.Find(clearIconName).gameObject;

				// The top rank's icon is set only once progress reaches the target, while lower
				// ranks are set regardless. With rank 3 and progress 5/10, bronze and silver are
				// set and the third icon keeps its prefab look.
				if(i == missiondata.data.rank)
				{
					if(missiondata.progress < missiondata.data.progress)
						continue;	// 最高ランクを達成していない場合非表示
				}

				if(go != null)
				{
					UISprite iconSprite = go.GetComponent<UISprite>();
					// Ranks 1 to 3 map to bronze, silver and gold sprites.
					switch(i)
					{
					case 1:
						iconSprite.spriteName = "mission_icon_bronze";
						break;
					case 2:
						iconSprite.spriteName = "mission_icon_silver";
						break;
					case 3:
						iconSprite.spriteName = "mission_icon_gold";
						break;
					}
				}
			}

			 // 報酬
			string idData = missiondata.data.item_id[0];
			// Only the first entry of item_id decides the reward icon and name.
			string idName = string.Empty;
			int itemCount = 0;
			GameObject itemIconPos = button.transform.Find("RewardIconPos").gameObject;

			// キャラ
			if(idData.IndexOf("ch") >= 0 )
			{
				// An id containing ch is a character whose number follows the first two
				// characters, so ch12 gives 12; its count is how many times that id repeats in
				// item_id.
				int CharaID = int.Parse(idData.Substring(2));
				dd_Character rewardChara = dd_Icon.SetCharaIconData(itemIconPos, characterprefab, idData, -1 );
				rewardChara.transform.localScale = new Vector3(0.64f, 0.64f, 1f);
				rewardChara.transform.localPosition = new Vector3(0f, -17f, 0f);

				staticdata.chara data = dd_DataPool.root.GetSDCharaData(CharaID);
				if( data != null )
				{
					idName = data.name[0] + " " + data.title[0];
				}
				for(int i = 0 ; i < missiondata.data.item_id.Length; i++)
				{
					if( idData == missiondata.data.item_id[i] )
						itemCount++;
				}
			}
			else
			{
				// Other ids get a weapon icon; the name comes from weapon data for wp ids or item
				// data for it ids, and the count from item_num[0].
				dd_WeaponIcon rewardItem = dd_Icon.SetWeaponIconData(itemIconPos, weaponprefab, idData, -1 );
				rewardItem.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
				// 武器
				if( idData.IndexOf("wp") >= 0 )
				{
					staticdata.weapon data = dd_DataPool.root.GetSDWeaponData(idData);
					if( data != null )
					{
						idName = data.name;
					}
				}
				// アイテム
				if( idData.IndexOf("it") >= 0 )
				{
					staticdata.item data = dd_DataPool.root.GetSDItemData(idData);
					if( data != null )
					{
						idName =data.name;
					}
				}
				itemCount = missiondata.data.item_num[0];
			}
			go = button.transform.Find("RewardItemLabel").gameObject;
			if(go != null)
			{
				UILabel rewardLabel = go.GetComponent<UILabel>();
				if(rewardLabel != null)
				{
					// With no resolved name the label is blanked rather than showing a bare count;
					// a found weapon with count 2 reads as its name followed by x2.
					if( idName != string.Empty )
					{
						rewardLabel.text = idName + " x" + itemCount.ToString();
					}
					else
					{
						rewardLabel.text = string.Empty;
					}
				}
				else
				{
					go.SetActive(false);
				}
			}
		}

		/// <summary>
		/// ボタンが押された時のコールバック
		/// </summary>
		/// <param name="btnname">Btnname.</param>
		public void ButtonClicked(string btnname)
		{
			switch(btnname)
			{
			case "Button_Back":
				RootController.root.screenController.SetScreen(SCREEN_ID.MAP_SCREEN);
				break;
			case "Button_Skip":
				RootController.root.effectController.ClearEffectObjects(0.1f);
				break;
				
			default:
				// Any other name is treated as an accept button: the Hashtable returns null for
				// unknown keys, and the name must also parse as an integer to be sent as the
				// mission type.
				GameObject go = acceptButtonTable[btnname] as GameObject;
				int missionid = 0;
				bool result =  int.TryParse(btnname, out missionid);
				if(go != null && result == true)
				{
					RootController.root.networkController.MissionAccept(missionid, new Action<string>(OnMissionAccept));
				}
				break;
			}
		}

		//==========================================================================
		// ScreenBase
		//==========================================================================
		public override void CreateScreen()
		{
			base.CreateScreen();

			// スクロールバー作成
			_sb.SetScrollBar(560);

			// The first list arrives in OnMissionIndex.
			RootController.root.networkController.MissionIndex(new Action<string>(OnMissionIndex));
		}
	}
}

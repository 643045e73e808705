/*
 * Lobby screen for the mugen dungeon. CreateScreen shows the AP cost and requests lobby data from
 * the network. OnGetMugenLobbyData continues only on "rc_normal": it copies the lobby, friend and
 * recent-comment data from DATAPOOL, fills the header and the comment list, builds one floor panel
 * per available floor and then calls base.CreateScreen. Update watches which floor panel the
 * centering component has centered and refreshes the item icons and the friend panel whenever that
 * changes. Button_Start stores the centered floor in the saved start data and moves to friend
 * selection.
 */
using System;
using UnityEngine;

namespace EVVELIA
{
	public class ScreenMugenMain : ScreenBase
	{
		// ダンジョンデータ
		private DungeonDataSet _dungeonData;

		/// <summary>
		/// Lobby and friend data stay null until the lobby request succeeds.
		/// </summary>
		private mugen_lobby_t _lobbyData;
		private mugen_player_t[] _friendData;

		public UILabel _labelTitle;
		public UILabel _labelText;
		public dd_Number _numFloor;
		public dd_Number _numScore;

		// コメント関係
		private mugen_player_t[] _commentData;
		public GameObject _prefabComment;
		public GameObject _goCommentParent;
		public dd_ScrollBar _sbComment;

		// フロアデータ
		private MugenFloor[] _floorList;
		/// <summary>
		/// Indexed in step with _floorList: entry i of each belongs to the same floor panel.
		/// </summary>
		private GameObject[] _goFloorList;
		/// <summary>
		/// The floor panel last seen as centered; Update compares it by reference each frame to
		/// detect a change.
		/// </summary>
		private GameObject _goNowFloor;
		/// <summary>
		/// Static, so other classes can read the floor scroll view's local y, which Update
		/// refreshes every frame.
		/// </summary>
		public static float _floorPanalPosY;
		public evvelia_UICenterOnChild _centerOnChildFloor;
		public GameObject _prefabFloor;
		public GameObject _goFloorScrollView;
		public GameObject _goFloorParent;
		public dd_ScrollBar _sbFloor;

		public GameObject _prefabIcon;
		public GameObject _goItemParent;

		public GameObject _goFriendData;

		public GameObject _goFriendNot;

		// AP
		public dd_Number _numAp;
		
		// 助っ人情報
		public GameObject _prefabCharaSimple;
		public GameObject _goFriendCharaPos;
		public UILabel _labelFriendCharaName;
		public dd_Number _numFrindCharaLevel;
		
		private GameObject[] _goItemList;

		private GameObject _goFriendChara;

		public override void CreateScreen()
		{
			_centerOnChildFloor.Recenter(_centerOnChildFloor._panelClipping);

			_dungeonData = DataDungeon.root._saveStartData._SelectedDungeon;

			_numAp.UpdateNumber(_dungeonData._sdDungeon.consumeap.ToString(),dd_Number.NumberColor.BASECOLOR,false);
			_numAp.UpdateDepth(35);
			
			// The reply arrives asynchronously, and base.CreateScreen is called only from
			// OnGetMugenLobbyData. Until then, Update's floor tracking stays blocked by
			// _createdScreenFlag.
			RootController.root.networkController.GetMugenLobbyData(_dungeonData._sdDungeon.ID,this.OnGetMugenLobbyData);
		}


		private void OnGetMugenLobbyData(string result)
		{
			// On any result other than "rc_normal" the error is logged and screen creation stops
			// here.
			if (result != "rc_normal")
			{
				Debug.Log("OnGetMugenLobbyData error = " + result);
				return;
			}

			_lobbyData = DATAPOOL.root.mugen_lobby;
			_friendData = DATAPOOL.root.mugen_friend;
			_commentData = DATAPOOL.root.mugen_recent;

			// Must follow the assignments above, since it reads _lobbyData.
			SetDungeonData();

			// コメント表示設定
			_sbComment.SetScrollBar(165);
			this.SetCommentData();

			_sbFloor.SetScrollBar(400);

			// フロアの表示
			SetFloorList();

			base.CreateScreen();
		}

		private void Update()
		{
			// Runs before the creation check, so the static position is kept current even while
			// the lobby data is loading.
			_floorPanalPosY = _goFloorScrollView.transform.localPosition.y;

			if(!_createdScreenFlag)
			{
				return;
			}

			// フロア表示アップデート
			GameObject o = _centerOnChildFloor.centeredObject;

			if(_goNowFloor != o)
			{
				_goNowFloor = o;
				UpdateFloorData();
			}
		}

	    public void ButtonClicked(string btnname)
	    {
		    switch (btnname)
			{
				case "Button_Back":
					// 戻るボタン
					RootController.root.screenController.SetScreen(SCREEN_ID.QUEST_SELECT_SCREEN);
		        	break;
		    	case "Button_Start":
			    	// スタートボタン
			    	// ダンジョン情報の階層を更新、ハローをとる画面に遷移
			    	MugenFloor floor = _goNowFloor.GetComponent<MugenFloor>();
			    	DataDungeon.root._saveStartData._floor = floor.GetFloor();
			    	// The ETERNAL_CLEARFLOOR count is given the floor from
			    	// DATAPOOL.root.quest_map, not the floor selected here.
			    	DataDungeon.root._mmManager.addParam(COUNT_TYPE.ETERNAL_CLEARFLOOR, DATAPOOL.root.quest_map.floor);
			    	RootController.root.screenController.SetScreen(SCREEN_ID.QUEST_FRIEND_SELECT_SCREEN);
			    	break;
				case "Button_Ranking":
					// 世界ランキングボタン
		        	break;
		    }
	    }

		public override void OnCloseScreen()
		{
			base.OnCloseScreen();
		}

		public void SetDungeonData()
		{
			_labelTitle.text = _dungeonData._sdDungeon.dungeonname;
			_labelText.text = _dungeonData._sdDungeon.text;
			_numFloor.UpdateNumber(_lobbyData.floor.ToString(),dd_Number.NumberColor.BASECOLOR,false);
			_numFloor.UpdateDepth(35);
			_numScore.UpdateNumber(_lobbyData.score.ToString(),dd_Number.NumberColor.BASECOLOR,false);
			_numScore.UpdateDepth(35);
		}

		private void SetCommentData()
		{
			// With no recent comments, one placeholder entry with sample text is added so the list
			// is never empty.
			if(_commentData == null || _commentData.Length == 0)
			{
				mugen_player_t player = new mugen_player_t();
				player.floor = 0;
				player.id = string.Empty;
				player.level = 0;
				player.message = "ここに一言メッセージが入ります。";
				player.name = "プレイヤー名";
				player.score = 0;
				player.leader_chara = new chara_t();
				player.leader_chara.awake = 0;
				player.leader_chara.level = 1;
				player.leader_chara.chara_id = 99999999;
				
				GameObject goComment = NGUITools.AddChild(_goCommentParent,_prefabComment);
				MugenComment comment = goComment.GetComponent<MugenComment>();
				comment.SetCommentData(player);
			}
			
			// The null check in the condition lets a null array fall through to the placeholder
			// alone.
			for(int i = 0; _commentData != null && i < _commentData.Length; i++)
			{
				GameObject goComment = NGUITools.AddChild(_goCommentParent,_prefabComment);
				MugenComment comment = goComment.GetComponent<MugenComment>();
				comment.SetCommentData(_commentData[i]);
			}
			
			// After all rows are added, the scroll view is reset to its start and the grid
			// repositions the new children.
			UIScrollView scroll = _goCommentParent.GetComponent<UIScrollView>();
			scroll.SetDragAmount(0,0,true);
			scroll.ResetPosition();
			UIGrid grid = _goCommentParent.GetComponent<UIGrid>();
			grid.repositionNow = true;
			grid.Reposition();
		}
		
		private void SetFloorList()
		{
			// 各フロアの情報を作成
			mugen_floor_t[] floorSetting = _lobbyData.available_floors;
			int floorCnt = floorSetting.Length;
			_floorList = new MugenFloor[floorCnt];
			_goFloorList = new GameObject[floorCnt];

			for (int i = 0; i < floorCnt; i++)
			{
				// 表示フロア設定生成
				_goFloorList[i] = NGUITools.AddChild(_goFloorParent,_prefabFloor);
				// Two-digit padding gives names floor_00, floor_01 and so on, which sort in index
				// order for up to 100 floors.
				_goFloorList[i].name = "floor_" + i.ToString("D2");
				
				_floorList[i] = _goFloorList[i].GetComponent<MugenFloor>();
				
				// 一つ前のフロア情報から、自分がやったフレンドさん情報を抽出
				mugen_player_t[] player = GetThisFloorPlayFriend(floorSetting[i].floor,i == 0 ? 0 : floorSetting[i-1].floor);

				_floorList[i].Initialize(floorSetting[i],player);

				// 仕様変更(最後の10-10テンテンは表示しない)
				if(i == floorCnt - 1)
				{
					// The last floor panel hides its _goTenTen object.
					_floorList[i]._goTenTen.SetActive(false);
				}


			}
			
			UIGrid floorGrid = _goFloorParent.GetComponent<UIGrid>();
			floorGrid.repositionNow = true;
			floorGrid.Reposition();
			
			// 初期化して終わり
			_centerOnChildFloor.CenterOn(_goFloorList[0].transform,_centerOnChildFloor._panelClipping);
			_goNowFloor = _goFloorList[0];
			// Called directly because Update only refreshes when the centered object differs from
			// _goNowFloor, which was just set.
			UpdateFloorData();
		}

		/// <summary>
		/// Returns the friends in _friendData with floorBefore &lt; floor ≤ floor. _friendData must
		/// be non-null for the foreach.
		/// </summary>
		private mugen_player_t[] GetThisFloorPlayFriend(int floor,int floorBefore)
		{
			System.Collections.Generic.List<mugen_player_t> returnData = new System.Collections.Generic.List<mugen_player_t>();

			foreach(mugen_player_t player in _friendData)
			{
				if(player.floor <= floorBefore)
				{
					continue;
				}
				
				if(player.floor > floor)
				{
					continue;
				}

				returnData.Add(player);
			}

			return returnData.ToArray();
		}
		
		private void UpdateFloorData()
		{
			MugenFloor floor = _goNowFloor.GetComponent<MugenFloor>();
			mugen_player_t player = floor.GetViewFriend();

			UpdateItemList(floor);
			
			// With no friend to show, the "no friend" panel replaces the friend panel, and the
			// method returns before any character is created.
			if(player == null)
			{
				_goFriendData.SetActive(false);
				_goFriendNot.SetActive(true);
				return;
			}
			else
			{
				_goFriendData.SetActive(true);
				_goFriendNot.SetActive(false);
			}
			
			// キャラ表示
			if(_goFriendChara != null)
			{
				// Destroys the previous character so only one helper model exists under
				// _goFriendCharaPos.
				UnityEngine.Object.Destroy(_goFriendChara);
			}
			GameObject goChara = NGUITools.AddChild(_goFriendCharaPos,_prefabCharaSimple);
			_goFriendChara = goChara;
			dd_CharacterSimple characterSimple = goChara.GetComponent<dd_CharacterSimple>();
			characterSimple.Initialize();
			characterSimple.SetCharaData(player.leader_chara);

			_labelFriendCharaName.text = player.name;
			_numFrindCharaLevel.UpdateNumber(player.level.ToString(),dd_Number.NumberColor.BASECOLOR,false);
			_numFrindCharaLevel.UpdateDepth(35);
		}

		private void UpdateItemList(MugenFloor floor)
		{
			// Old icons are destroyed first so switching floors never stacks icon sets.
			DeleteItemList();

			string[] itemList = floor.GetItemList();
			_goItemList = new GameObject[itemList.Length];

			for(int i = 0; i < itemList.Length; i++)
			{
				_goItemList[i] = NGUITools.AddChild(_goItemParent,_prefabIcon);
				// Icons are laid out in a row 115 units apart: 0, 115, 230, and so on.
				_goItemList[i].transform.localPosition = new Vector3(115 * i,0,0);

				dd_WeaponIcon icon = _goItemList[i].GetComponent<dd_WeaponIcon>();
				icon.Initialize();
				icon.SetStrId(itemList[i]);
			}
		}

		/// <summary>
		/// Safe to call when no icons exist yet; afterwards _goItemList is null again.
		/// </summary>
		private void DeleteItemList()
		{
			if(_goItemList == null)
			{
				return;
			}

			for(int i = 0; i < _goItemList.Length; i++)
			{
				UnityEngine.Object.Destroy(_goItemList[i]);
				_goItemList[i] = null;
			}

			_goItemList = null;
		}
	}
}

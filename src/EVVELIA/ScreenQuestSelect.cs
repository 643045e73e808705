/*
 * Runs the quest-select screen. CreateScreen restores the saved tab and page from DataDungeon.root
 * and requests the quest list. OnGetQuestList then sorts the available dungeons into one list per
 * tab. UpdateDungeonDataList turns the current tab's dungeons into info pages laid out side by
 * side, each with a page dot. The UpdateStageList coroutine removes and rebuilds the vertical list
 * of stage buttons for the current page, with tween animations. Update reads the info panel's
 * scroll position to spot page changes and restarts that coroutine, while tab clicks leave a
 * pending tab for it to apply. ButtonClicked copies the chosen stage into DataDungeon.root before
 * switching screens, and BackUpScreen saves the tab and page for the next CreateScreen.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;

namespace EVVELIA
{
	public class ScreenQuestSelect : ScreenBase
	{
		private const string _MENU_PASS  = "Anchor_Top/Panel_List";
		private const string _TWEEN_LIST_PASS  = "Anchor_Top/Panel_TweenList";
		private const int    _VIEW_NUM   = 2;

		private const string _BUTTON_LABEL  = "MENU_";
		private const string _TWEEN_LABEL  = "TWEEN_";

		#region Dungeon Type
		/// <summary>
		/// Tab indices. The dungeon_type value in the data is one higher, so tab 0 matches
		/// dungeon_type 1. _DUNGEON_TYPE_MAX is the number of tabs and of per-tab lists.
		/// </summary>
		public const int _DUNGEON_TYPE_NORMAL    = 0;
		public const int _DUNGEON_TYPE_EVENT     = 1;
		public const int _DUNGEON_TYPE_CHALLANGE = 2;
		public const int _DUNGEON_TYPE_MAX       = 3;
		/// <summary>
		/// The button, toggle and arrow arrays are indexed by the tab constants above.
		/// </summary>
		public UIButton[] _buttondungeontype;
		public UIToggle[] _toggledungeontype;
		public UIButton[] _buttondungeontypearrow;
		private int _dungeontype;
		#endregion Dungeon Type

		public GameObject _goscrollbar;
		private float _START_POS_Y;

		public UIButton buttonNext;
		public UIButton buttonPrevious;
		/// <summary>
		/// Horizontal spacing between info pages. Page i sits at x = 640*i, and UpdateDungeonInfo
		/// divides the panel offset by this value to find the current page.
		/// </summary>
		private float _SCREEN_WIDTH = 640.0f;

		private float _OPEN_ACTION_FRAME = 0.3f;
		/// <summary>
		/// Start y given to new stage buttons in CreateButtonList; UpdateStageList moves them from
		/// there.
		/// </summary>
		private float _OPEN_POS_Y = -150.0f;

		public GameObject _prefab_menu;
		private GameObject _parent;
		private GameObject[] _btns_menu;
		private int _listDepth;

		public UISprite _spriteInfoBg;
		public GameObject _prefabInfo;
		public GameObject _parentInfo;
		public GameObject _panelInfoList;
		private GameObject _currentInfo;

		public GameObject _prefabPoint;
		public GameObject _parentPoint;
		private UISprite[] _spritePointList;
		private GameObject[] _goPointList;

		private bool _updateStartFlag = false;

		private UICenterOnChild _centerChild;

		private List<GameObject> _goInfoList;
		private List<QuestPlateDungeon> _infoPlateList;

		private int _listIndex = 0;
		
		private float InitPosY;

		public UIScrollView stagelistsv;
		public UISlider stagelistbar;
		/// <summary>
		/// Phase of UpdateStageList. Only 0 plays the exit animation of the current buttons;
		/// CreateScreen and OnFinishScreen set 30 so the first run skips it.
		/// </summary>
		int stageliststatus;	//初回・次スキャン開始済み

		public GameObject _golisttop,_golistbottom;
		/// <summary>
		/// Vertical step between stage buttons, used for button targets and for the bottom marker
		/// position.
		/// </summary>
		private float _HEIGHT = 120.0f;
		/// <summary>
		/// Set at the end of UpdateStageList; until then Update does not track the page position.
		/// </summary>
		private bool _initializelist = false;

		/// <summary>
		/// Highest floor listed for the type-8001 challenge dungeon, or 0 when its status is
		/// positive; ButtonClicked compares the pressed floor against it.
		/// </summary>
		int _mugenmaxfloor = 0;

		/// <summary>
		/// Set by Next/Previous, which play their own sound, so the page change UpdateDungeonInfo
		/// sees next skips the swipe sound.
		/// </summary>
		bool _cancelse = false;

		/// <summary>
		/// Tab requested by a tab click, or -1 when none. UpdateStageList applies it after the old
		/// buttons are deleted.
		/// </summary>
		private int _requestType = -1;
		/// <summary>
		/// Name of a stage button to press automatically once the list is built. While it is set,
		/// ButtonClicked ignores every other name.
		/// </summary>
		private string _automove = string.Empty;

		#region LOGIC
		/// <summary>
		/// Restores the tab and page, then requests the quest list. base.CreateScreen is called
		/// only from OnGetQuestList, and only on success.
		/// </summary>
		public override void CreateScreen()
		{
			SwipeSettings.UpdateMomemtumAmount(_panelInfoList);
			SwipeSettings.UpdateNextPageThreshold(_parentInfo);
			RootController.root.mainStatus.SetMainMenuSelected(2);
			
			_centerChild = new UICenterOnChild();
			_goInfoList = new List<GameObject>();
			_infoPlateList = new List<QuestPlateDungeon>();
			_ListCurrentDungeonData = new List<DungeonDataSet>();
			stageliststatus = 30;
			buttonNext.isEnabled = false;
			buttonPrevious.isEnabled = false;
			
			_dungeontype = DataDungeon.root._recoverDungeonType;
			// All tab buttons start disabled; OnGetQuestList enables the tab of each dungeon it
			// finds.
			for(int i = 0; i < _buttondungeontype.Length; i++)
			{
				_buttondungeontype[i].isEnabled = false;
			}
			// SetDungeonType resets _listIndex to 0, so the saved index must be restored after
			// this call, as the switch below does.
			SetDungeonType(DataDungeon.root._recoverDungeonType);
			
			switch(_dungeontype)
			{
			case _DUNGEON_TYPE_NORMAL:
			case _DUNGEON_TYPE_CHALLANGE:
				// For normal and challenge tabs, the saved page is used only when
				// _selectedDungeonStatus is positive. Otherwise the page and the saved scroll
				// value are reset, and -1 means no saved scroll.
				if(DataDungeon.root._selectedDungeonStatus > 0)
				{
					_listIndex = DataDungeon.root._recoverListIndex;
				}
				else
				{
					_listIndex = 0;
					DataDungeon.root._dungeonselectscrollvalue = -1.0f;
				}
				break;
			case _DUNGEON_TYPE_EVENT:
				_listIndex = DataDungeon.root._recoverListIndex;
				break;
			}
			//一応最低を記録
			DataDungeon.root._selectedDungeonStatus = 1;

			// Creation continues in OnGetQuestList when the reply arrives.
			RootController.root.networkController.GetQuestList(OnGetQuestList);
		}

		private void OnGetQuestList(string result)
		{
			// Any result other than "rc_normal" is logged, and the method returns without building
			// the screen.
			if(result != "rc_normal")
			{
				Debug.Log("OnGetQuestList error = " + result);
				return;
			}

			// Recreates one empty list per tab. Each entry in a tab list is one dungeon's list of
			// DungeonDataSet.
			DataDungeon.root._ListALLDungeonData.Clear();
			for(int _type = 0; _type < _DUNGEON_TYPE_MAX; ++_type)
			{
				List<List<DungeonDataSet>> _list = new List<List<DungeonDataSet>>();
				DataDungeon.root._ListALLDungeonData.Add(_list);
			}

			quest_available_t[] _qad = DATAPOOL.root.quest_available;
			for(int i = 0; i < _qad.Length; ++i)
			{
				// _isPast marks a dungeon already added through an earlier quest entry with the
				// same dungeon_id and dungeon_type, so each dungeon is added once. Only element 0
				// of each list is compared.
				bool _isPast = false;

				List<DungeonDataSet> _ddslist = dd_DataPool.root.GetDungeonDataList(_qad[i].id);
				if(null == _ddslist)
				{
					continue;
				}

				foreach(List<List<DungeonDataSet>> _ldds in DataDungeon.root._ListALLDungeonData)
				{
					foreach(List<DungeonDataSet> _dds in _ldds)
					{
						if((_dds[0]._sdDungeon.dungeon_id == _ddslist[0]._sdDungeon.dungeon_id)
						   && (_dds[0]._sdDungeon.dungeon_type == _ddslist[0]._sdDungeon.dungeon_type))
						{
							_isPast = true;
							break;
						}
					}
				}

				if(false == _isPast)
				{
					// dungeon_type counts from 1, so subtracting 1 gives the tab index; for
					// example, dungeon_type 3 enables tab 2.
					_buttondungeontype[_ddslist[0]._sdDungeon.dungeon_type-1].isEnabled = true;

					List<DungeonDataSet> _rds = new List<DungeonDataSet>();
					for(int j = 0; j < _ddslist.Count; ++j)
					{
						// Entries with status -2 are left out of the page, and a list left with
						// no entries is not added.
						if(_ddslist[j]._available.status == -2)
						{
							//永久シリアルランクは表示しない
							continue;
						}
						_rds.Add(_ddslist[j]);
					}
					if(_rds.Count > 0)
					{
						DataDungeon.root._ListALLDungeonData[_ddslist[0]._sdDungeon.dungeon_type-1].Add(_rds);
					}
				}
			}

			// Must exist before UpdateDungeonDataList, which clears it before filling it.
			_ListDungeonData = new List<List<DungeonDataSet>>();
			UpdateDungeonDataList(_dungeontype);
			
			// The panel that holds the stage buttons. Its depth is the base for each button's
			// Initialize depth.
			_parent = contentsRoot.Find(_MENU_PASS).gameObject;
			_listDepth = _parent.GetComponent<UIPanel>().depth;

			// When GetSpotTutorial returns 10, the normal and event tabs are disabled. Otherwise
			// the challenge tab stays disabled while progress is below 1.
			if(RootController.root.tutorialController.GetSpotTutorial() == 10)
			{
				_buttondungeontype[_DUNGEON_TYPE_NORMAL].isEnabled = false;
				_buttondungeontype[_DUNGEON_TYPE_EVENT].isEnabled = false;
			}
			else
			{
				if(DATAPOOL.root.pc.progress < 1)
				{
					_buttondungeontype[_DUNGEON_TYPE_CHALLANGE].isEnabled = false;
				}
			}

			base.CreateScreen();
		}

		/// <summary>
		/// Switches the tab background and toggle and resets the page to 0, so callers that restore
		/// a page must set _listIndex afterwards.
		/// </summary>
		private void SetDungeonType(int type)
		{
			_dungeontype = type;
			switch(_dungeontype)
			{
			case _DUNGEON_TYPE_NORMAL:
				_spriteInfoBg.spriteName = "dungeon_story_sitaji";
				break;
			case _DUNGEON_TYPE_EVENT:
				_spriteInfoBg.spriteName = "dungeon_event_sitaji";
				break;
			case _DUNGEON_TYPE_CHALLANGE:
				_spriteInfoBg.spriteName = "dungeon_challenge_sitaji";
				break;
			}
			_toggledungeontype[_dungeontype].isChecked = true;

			_listIndex = 0;
		}

		/// <summary>
		/// Pages of the current tab, one dungeon list per page. _ListCurrentDungeonData holds the
		/// page whose stage buttons are built.
		/// </summary>
		List<List<DungeonDataSet>> _ListDungeonData;
		List<DungeonDataSet> _ListCurrentDungeonData;

		/// <summary>
		/// Rebuilds the page list, page dots and info plates for tab type. If _selectfloorid is
		/// set, it then moves to the page holding that ID.
		/// </summary>
		private void UpdateDungeonDataList(int type)
		{
			_ListDungeonData.Clear();
			
			List<List<DungeonDataSet>> _dll = DataDungeon.root._ListALLDungeonData[type];
			// Walks the tab list backwards, so pages appear in the reverse of the order
			// OnGetQuestList added them. The check keeps lists whose dungeon_type equals type+1.
			for(int i = _dll.Count - 1; i >= 0; --i)
			{
				if((type+1) == _dll[i][0]._sdDungeon.dungeon_type)
				{
					_ListDungeonData.Add(_dll[i]);
				}
			}

			//フロア選択のレイアウト作成（・の部分）
			//先に、もし存在してたら消しておく
			if(null != _spritePointList)
			{
				for(int i = _spritePointList.Length - 1; i >= 0; --i) 
				{
					Destroy(_spritePointList[i]);
					_spritePointList[i] = null;
				}
				_spritePointList = null;
			}
			if(null != _goPointList)
			{
				for(int i = _goPointList.Length - 1; i >= 0; --i) 
				{
					Destroy(_goPointList[i]);
					_goPointList[i] = null;
				}
				_goPointList = null;
			}

			int _allNum = _ListDungeonData.Count;
			float _PointWidth = 20;
			_goPointList = new GameObject[_allNum];
			_spritePointList = new UISprite[_allNum];
			Vector3 _localPos = _parentPoint.transform.localPosition;
			// Centres the dots on _parentPoint. With 3 pages and width 20, the first dot is at x -
			// 30 + 10 = x - 20, then x, then x + 20.
			float _firstPointSpaceX = _localPos.x -(_allNum*_PointWidth)/2.0f + _PointWidth/2.0f;
			for(int i = 0; i < _allNum; ++i)
			{
				_goPointList[i] = NGUITools.AddChild(_parentPoint, _prefabPoint);
				NGUITools.SetLayer(_goPointList[i], _parentPoint.layer);
				
				float _posX = _firstPointSpaceX+(i*_PointWidth);
				_goPointList[i].transform.localPosition = new Vector3(_posX, 0, 0);
				
				_spritePointList[i] = _goPointList[i].GetComponent<UISprite>();
				_spritePointList[i].spriteName = "mypage_banner_page02";
				_spritePointList[i].MakePixelPerfect();
			}

			// Old plates are destroyed before new ones are added, so page i is always
			// _goInfoList[i].
			if(null != _goInfoList)
			{
				for(int i = _goInfoList.Count - 1; i >= 0; --i)
				{
					Destroy(_goInfoList[i]);
					_goInfoList[i] = null;
				}
				_goInfoList = null;
				_goInfoList = new List<GameObject>();
			}
			
			if(null != _infoPlateList)
			{
				for(int i = _infoPlateList.Count - 1; i >= 0; --i)
				{
					Destroy(_infoPlateList[i]);
					_infoPlateList[i] = null;
				}
				_infoPlateList = null;
				_infoPlateList = new List<QuestPlateDungeon>();
			}
			
			for(int i = 0; i < _allNum; ++i)
			{
				_goInfoList.Add(NGUITools.AddChild(_parentInfo,  _prefabInfo));
				NGUITools.SetLayer(_goInfoList[i], _panelInfoList.layer);
				_infoPlateList.Add(_goInfoList[i].GetComponent<QuestPlateDungeon>());
				
				_infoPlateList[i].GetComponent<QuestPlateDungeon>().Initialize();
				_infoPlateList[i].GetComponent<QuestPlateDungeon>().UpdateDungeon(_ListDungeonData[i]);
			}
			for(int i = 0; i <_goInfoList.Count; ++i)
			{
				// Pages are placed 640 apart, matching the division in UpdateDungeonInfo.
				_goInfoList[i].transform.localPosition = new Vector3(_SCREEN_WIDTH*i, 0, 0);
			}

			//指定したフロア番号へ飛ぶ
			if(0 != DataDungeon.root._selectfloorid)
			{
				for(int _dtype = 0; _dtype < _ListDungeonData.Count; ++_dtype)
				{
					for(int _floornum = 0; _floornum < _ListDungeonData[_dtype].Count; ++_floornum)
					{
						if(_ListDungeonData[_dtype][_floornum]._sdDungeon.ID == DataDungeon.root._selectfloorid)
						{
							_listIndex = _dtype;
							break;
						}
					}
				}
			}

			UpdateDungeonListPoint();
			
			UIScrollView usv = _panelInfoList.GetComponent<UIScrollView>();
			usv.ResetPosition();
			usv.SetDragAmount(1.0f, 0, false);
			
			if(_centerChild == null)
			{
				_centerChild = _parentInfo.GetComponent<UICenterOnChild>();
			}
		}
		
		/// <summary>
		/// ボタンリストを作成
		/// </summary>
		private void CreateButtonList()
		{
			int _type = _listIndex;
			if(_ListDungeonData.Count <= _type)
			{
				_type = 0;
				_listIndex = _type;
			}

			// With no pages, an empty list is used and the method returns before creating any
			// buttons.
			_ListCurrentDungeonData = (_ListDungeonData.Count > 0)? _ListDungeonData[_type]: new List<DungeonDataSet>();
			int _length = _ListCurrentDungeonData.Count;
			if(0 >= _length) return;

			//回数ミッションのためにリザルト用変数に保存
			int _find = -1;
			// A challenge-tab dungeon of type 8001 gets one button per floor instead of one per
			// dungeon, and its selection is stored in DataDungeon.root right away.
			if(_DUNGEON_TYPE_CHALLANGE == _dungeontype && _ListCurrentDungeonData[0]._sdDungeon.type == 8001)
			{
				DataDungeon.root._saveStartData._SelectedDungeon = _ListCurrentDungeonData[0];
				DataDungeon.root._selectedDungeonType = 2;
				DataDungeon.root._selectedListIndex = _type;
				DataDungeon.root._saveStartData._floor = -1;
				DataDungeon.root._stagename = _ListCurrentDungeonData[0]._sdDungeon.stagename;

				int _pt = _ListCurrentDungeonData[0]._available.portal;
				int[] _pv = _ListCurrentDungeonData[0]._sdDungeon.portals;

				//超えてるのが含まれていたら、消す
				List<int> _listleng = new List<int>();
				// Keeps the floors in portals that do not exceed the player's portal value;
				// portals {10,20,30} with portal 20 give floors 10 and 20, and so two buttons.
				for(int i = 0; i < _pv.Length; ++i) 
				{
					if(_pt < _pv[i])
					{
						continue;
					}
					_listleng.Add(_pv[i]);
				}
				_length = _listleng.Count;

				//土台となるボタンを作りかける
				_btns_menu = new GameObject[_length];

				for(int i = 0; i < _length; i++)
				{
					//データの作成　ちょっと手間
					DungeonDataSet _dds = new DungeonDataSet();
					_dds._sdDungeon = _ListCurrentDungeonData[0]._sdDungeon;
					_dds._available = _ListCurrentDungeonData[0]._available;
					_dds._itemid = dd_DataPool.root.GetEndlessDungeonTopicItemID(_ListCurrentDungeonData[0]._sdDungeon.ID, _listleng[i]);

					//プレハブの生成
					_btns_menu[i] = NGUITools.AddChild(_parent, _prefab_menu);
					NGUITools.SetLayer(_btns_menu[i], _parent.layer);

					// The name is the label plus the floor number, such as MENU_20; ButtonClicked
					// parses that number back as the floor.
					_btns_menu[i].name = _BUTTON_LABEL + _listleng[i].ToString();
					QuestButtonStage _qbs = _btns_menu[i].GetComponent<QuestButtonStage>();
					_qbs.Initialize(_listDepth + i*5);
					_qbs.UpdateStage(_dds);

					//文字情報
					string _stagename = _ListCurrentDungeonData[0]._sdDungeon.stagename;
					_stagename = _stagename.Replace("$num$", _listleng[i].ToString());
					_qbs.UpdateName(_stagename);

					if(i < _length - 1)
					{
						//最後以外は
						_qbs.UpdateClearActive(true);
					}

					//初期位置
					_btns_menu[i].gameObject.transform.localPosition = new Vector3(0, _OPEN_POS_Y, 0);

					//一応保存
					_mugenmaxfloor = _listleng[i];

					//このタブが選択切替で来たなら
					if(_listleng[i] == DataDungeon.root._selectfloornum)
					{
						_find = i;
						_automove = _btns_menu[i].name;
					}
				}
				//その上でデータ確認
				if(_ListCurrentDungeonData[0]._available.status > 0)
				{
					//永久時だけ、フロア数を表示しないように
					_mugenmaxfloor = 0;
				}

				//上下位置を固定する
				_golisttop.transform.localPosition = new Vector3(0, 0, 0);
				// The bottom marker sits 316 plus 120 per button below the top, so 5 buttons put
				// it at y = -916.
				_golistbottom.transform.localPosition = new Vector3(0, -316.0f-(_HEIGHT*_length), 0);
			
				RootController.root.screenController.SetRankigButtonActive(true);
			}
			else
			{
				//土台となるボタンを作る
				_btns_menu = new GameObject[_length];
				for(int i = 0; i < _length; i++)
				{
					//プレハブの生成
					_btns_menu[i] = NGUITools.AddChild(_parent, _prefab_menu);
					NGUITools.SetLayer(_btns_menu[i], _parent.layer);
					
					//リストのソート対策で0パディング
					_btns_menu[i].name = _BUTTON_LABEL + i.ToString("D2");
					_btns_menu[i].GetComponent<QuestButtonStage>().Initialize(_listDepth + i*5);

					_btns_menu[i].GetComponent<QuestButtonStage>().UpdateStage(_ListCurrentDungeonData[i]);

					//初期位置
					_btns_menu[i].gameObject.transform.localPosition = new Vector3(0, _OPEN_POS_Y, 0);

					//このタブが選択切替で来たなら
					if(_ListCurrentDungeonData[i]._sdDungeon.ID == DataDungeon.root._selectfloorid)
					{
						_find = i;
						_automove = _btns_menu[i].name;
					}
				}
				//上下位置を固定する
				_golisttop.transform.localPosition = new Vector3(0, 0, 0);
				_golistbottom.transform.localPosition = new Vector3(0, -316.0f-(_HEIGHT*_length), 0);
				
				RootController.root.screenController.SetRankigButtonActive(false);
			}

			// When a selected floor was found on this page, computes a 0-1 scroll value that
			// brings its button into view, stores it for UpdateStageList and clears the selection.
			if((0 != DataDungeon.root._selectfloorid) && (-1 != _find))
			{
				//絶対座標で上に持って行ける数値
				float _TOPMOST = 361.0f;

				//ボタン座標
				float _allheight = Mathf.Abs(-316.0f-(_HEIGHT*_length));

				//stagepanelのclipregion　y:高さ
				Vector4 _targetRegion1 = _parent.GetComponent<UIPanel>().finalClipRegion;
				float _cliparea = _targetRegion1.w;

				float _setspy = 0.0f;

				if(_allheight > _cliparea)
				{
					float _limitline = _allheight - _cliparea;
					// Example with 8 buttons and a clip height of 600: _allheight is 1276 and
					// _limitline 676. For _find 5, _objposy is 361+600+60 = 1021, clipdelta is
					// 421, and the scroll value is about 0.62.
					float _objposy = _TOPMOST + (_find*_HEIGHT) + 60.0f;			//60.0fはgridの余り

					//スクロール
					float clipdelta = _objposy - _cliparea;
					if(clipdelta > 0)
					{
						//0.0-1.0で何%下げるか
						_setspy = clipdelta/_limitline;
						if(_setspy < 0.0f) _setspy = 0.0f;
						if(_setspy > 1.0f) _setspy = 1.0f;
					}
				}

				//座標をセット
				DataDungeon.root._dungeonselectscrollvalue = _setspy;

				// Cleared so later rebuilds do not jump to this floor again.
				DataDungeon.root._selectfloorid = 0;
				DataDungeon.root._selectfloornum = 0;
			}
		}
		
		/// <summary>
		/// ボタンリストの削除
		/// </summary>
		private void DeleteButtonList()
		{
			if(_btns_menu != null)
			{
				for(int i = _btns_menu.Length - 1; i >= 0; --i) 
				{
					Destroy(_btns_menu[i]);
					_btns_menu[i] = null;
				}
				_btns_menu = null;
			}
		}
		#endregion

		#region Screen Animation
		public override void StartMoveList()
		{
			// A tab with no pages (an event tab between events) has nothing to centre on.
			if(_centerChild != null && _listIndex < _goInfoList.Count)
			{
				_centerChild.CenterOn(_goInfoList[_listIndex].transform);
			}			
		}
		
		public override void OnOpenScreen()
		{
			base.OnOpenScreen();
		}

		public override void OnFinishScreen()
		{
            // Status 30 makes this first UpdateStageList run skip the exit animation.
            stageliststatus = 30;
            Debug.Log("OnFinishScreen.UpdateStageList");
			StartCoroutine("UpdateStageList");
			
			base.OnFinishScreen();
		}

		public override void BackUpScreen()
		{
			// CreateScreen reads these values back on the next visit.
			DataDungeon.root._recoverDungeonType = _dungeontype;
			DataDungeon.root._recoverListIndex = _listIndex;
		}
		
		void Update()
		{
			if(_initializelist)
			{
				UpdateDungeonInfo();
			}
		}

		/// <summary>
		/// Finds the page from the panel's x offset, clamped to [-640*(n-1), 0] and rounded to the
		/// nearest page. With 3 pages, x = -1000 gives (1000+320)/640 = 2.06, so page 2, and x =
		/// -900 gives 1.9, so page 1.
		/// </summary>
		private void UpdateDungeonInfo()
		{
			//現在表示しているフロア取得
			int _nextListIndex = 0;
			float _posx = _panelInfoList.transform.localPosition.x;

			float _listcount = _ListDungeonData.Count;
			
			//通常時
			if(_posx > 0)
			{
				_posx = 0;
			}
			else if(_posx < -_SCREEN_WIDTH*(_listcount-1))
			{
				_posx = -_SCREEN_WIDTH*(_listcount-1);
			}
			
			_nextListIndex = (int)((Mathf.Abs(_posx)+_SCREEN_WIDTH/2.0f)/_SCREEN_WIDTH);
			
			if(_listIndex != _nextListIndex)
			{
				_listIndex = _nextListIndex;
				
				//どっちがどっちかわからないので・・・
				if(_cancelse == true)
				{
					_cancelse = false;
				}
				else
				{
					RootController.root.soundController.PlaySE(4,false,1.0f); // 「スワイプしたとき」
				}

				Debug.Log("UpdateDungeonInfo.UpdateStageList");
				// Stopping by name first keeps only one run of the coroutine active.
				StopCoroutine("UpdateStageList");
				StartCoroutine("UpdateStageList");
			}
			
			UpdateDungeonListPoint();
			
			UpdatePageSelctButton();
		}

		/// <summary>
		/// Enables Next except on the last page and Previous except on the first; with a single
		/// page both are disabled.
		/// </summary>
		private void UpdatePageSelctButton()
		{
			int _listCount = _ListDungeonData.Count;
			
			//左ボタン
			if(_listIndex == 0 && _listCount == 1)
			{
				buttonNext.isEnabled = false;
				buttonPrevious.isEnabled = false;
			}
			//左ボタン
			else if(_listIndex == 0)
			{
				buttonNext.isEnabled = true;
				buttonPrevious.isEnabled = false;
			}
			//左ボタン
			else if(_listIndex == (_listCount -1))
			{
				buttonNext.isEnabled = false;
				buttonPrevious.isEnabled = true;
			}
			else
			{
				buttonNext.isEnabled = true;
				buttonPrevious.isEnabled = true;
			}
		}
		#endregion

		#region Button Event
		public void ButtonClicked(string btnname)
		{
			// While an auto-press is pending, every button other than the target is ignored.
			if((_automove != string.Empty) && (_automove != btnname))
			{
				return;
			}

			switch(btnname)
			{
			case "Button_Back":
				RootController.root.screenController.SetScreen(SCREEN_ID.MAP_SCREEN);
				break;
				
			case "Button_Next":
				// Only centres on the neighbouring page; _listIndex itself changes in
				// UpdateDungeonInfo once the panel has moved.
				if(_listIndex < _ListDungeonData.Count-1)
				{
					RootController.root.soundController.PlaySE(2,false,1.0f); // 「ボタンを押したとき」　
					_cancelse = true;
					_centerChild.CenterOn(_goInfoList[_listIndex+1].transform);
				}
				break;
			case "Button_Previous":
				if(_listIndex > 0)
				{
					_cancelse = true;
					RootController.root.soundController.PlaySE(2,false,1.0f); // 「ボタンを押したとき」
					_centerChild.CenterOn(_goInfoList[_listIndex-1].transform);
				}
				break;
				
			//タブクリック
			case "Tab_Normal":
				// The tab switch itself is deferred to UpdateStageList, which applies _requestType
				// after the old buttons are removed.
				_requestType = _DUNGEON_TYPE_NORMAL;
				_toggledungeontype[_requestType].isChecked = true;
				StopCoroutine("UpdateStageList");
				StartCoroutine("UpdateStageList");
				break;
			case "Tab_Event":
				_requestType = _DUNGEON_TYPE_EVENT;
				_toggledungeontype[_requestType].isChecked = true;
				StopCoroutine("UpdateStageList");
				StartCoroutine("UpdateStageList");
				break;
			case "Tab_Challenge":
				_requestType = _DUNGEON_TYPE_CHALLANGE;
				_toggledungeontype[_requestType].isChecked = true;
				StopCoroutine("UpdateStageList");
				StartCoroutine("UpdateStageList");
				break;
				
			case "Button_Ranking":
				RootController.root.screenController.SetScreen(SCREEN_ID.MUGEN_RANKING_SCREEN);
				break;
				
			default:
				Debug.Log("_dungeontype:" + _dungeontype);

				//無限ダンジョン
				if(_DUNGEON_TYPE_CHALLANGE == _dungeontype && _ListCurrentDungeonData[0]._sdDungeon.type == 8001)
				{
					//普通のボタン押したとき
					
					//レイドバトルチュートリアル
					if(RootController.root.tutorialController.GetSpotTutorial() == 10)
					{
						DataDungeon.root._saveStartData._SelectedDungeon = _ListCurrentDungeonData[0];
						DataDungeon.root._selectedDungeonType = 2;
						DataDungeon.root._selectedListIndex = 0;
						DataDungeon.root._saveStartData._floor = 1;
						DataDungeon.root._stagename = _ListCurrentDungeonData[0]._sdDungeon.stagename;
					}

					//無限ダンジョンでの表記上のフロア
					int _floornum = int.Parse(btnname.Substring(_BUTTON_LABEL.Length));
					DataDungeon.root._saveStartData._floor = _floornum;

					DataDungeon.root._dungeonselectscrollvalue = stagelistbar.value;
					// Fills $num$ in the stage name stored by CreateButtonList or by the tutorial
					// branch above.
					DataDungeon.root._stagename = DataDungeon.root._stagename.Replace("$num$", _floornum.ToString());
					DataDungeon.root._recoverDungeonType = _dungeontype;
					DataDungeon.root._recoverListIndex = _listIndex;
					// Status 0 when the pressed floor is the highest listed, otherwise 1.
					// CreateScreen restores the saved page only for a positive status.
					DataDungeon.root._selectedDungeonStatus = (_mugenmaxfloor == _floornum)? 0: 1;

					RootController.root.screenController.SetScreen(SCREEN_ID.QUEST_FRIEND_SELECT_SCREEN);
				}
				else
				{
					// The two-digit suffix is the index; MENU_03 gives 3.
					int _index = int.Parse(btnname.Substring(_BUTTON_LABEL.Length));
					DataDungeon.root._saveStartData._SelectedDungeon = _ListCurrentDungeonData[_index];
					DataDungeon.root._selectedDungeonType = _dungeontype;
					DataDungeon.root._selectedListIndex = _listIndex;
					DataDungeon.root._saveStartData._floor = -1;
					DataDungeon.root._stagename = _ListCurrentDungeonData[_index]._sdDungeon.stagename;
					DataDungeon.root._dungeonselectscrollvalue = stagelistbar.value;
					DataDungeon.root._recoverDungeonType = _dungeontype;
					DataDungeon.root._recoverListIndex = _listIndex;
					DataDungeon.root._selectedDungeonStatus = _ListCurrentDungeonData[_index]._available.status;
					
					// If CheckStageItem returns false, a warning dialog is shown instead of
					// changing screens.
					if(_btns_menu[_index].GetComponent<QuestButtonStage>().CheckStageItem() == true)
					{
						RootController.root.screenController.SetScreen(SCREEN_ID.QUEST_FRIEND_SELECT_SCREEN);
					}
					else
					{
						RootController.root.dialogController.SetDialog(DIALOG_ID.STAGE_SELECT_USE_ITEM_WARNING_DIALOG, OnCloseDialgUseItemWarning);
					}
				}
				break;
			}
		}
		protected void OnCloseDialgUseItemWarning(GameObject go, string result)
		{
		}
		#endregion
		
		/// <summary>
		/// Gives the current page's dot the page01 sprite and every other dot page02. It relies on
		/// one sprite per page, as built in UpdateDungeonDataList.
		/// </summary>
		private void UpdateDungeonListPoint()
		{
			for(int i = 0; i < _ListDungeonData.Count; ++i)
			{
				if(i == _listIndex)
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
		}

		/// <summary>
		/// Animates out the current buttons when status is 0, deletes them, applies any pending
		/// tab, builds the new buttons, restores the scroll, animates them in, and finally sets
		/// status back to 0.
		/// </summary>
		IEnumerator UpdateStageList()
		{
			Debug.Log("----- UpdateStageList()");


			float minframe = 0.4f;
			switch(stageliststatus)
			{
			case 0:
				//追加していいよ
				stageliststatus = 10;

				stagelistsv.enabled = false;

				//消るのは一定フレームで
				int closelength = _btns_menu.Length;
				float bottomposY = _golistbottom.transform.position.y;
				float moveposY = Mathf.Abs(bottomposY*640);
				// The move time grows with distance: 1500 units takes 0.5 s, and nothing takes
				// less than 0.4 s.
				float moveframe = (moveposY/3000.0f);
				if(moveframe < minframe)
				{
					moveframe = minframe;
				}
				
				for(int i = 0; i < closelength; ++i) 
				{
					float posY = _btns_menu[i].transform.localPosition.y+moveposY;
					TweenPosition.Begin(_btns_menu[i], moveframe, new Vector3(0, posY, 0)).method = UITweener.Method.EaseOut;
				}
				TweenAlpha.Begin(_goscrollbar, minframe, 0.0f);

				yield return new WaitForSeconds(moveframe);
				break;
			}

			//削除フェーズ
			if(stageliststatus != 0)
			{
				//消して再スキャンへ
				DeleteButtonList();
				// Waits one frame after deleting before building the new list.
				yield return null;

				stageliststatus = 20;
			}
			//設置タイミングで
			stageliststatus = 30;

			//選択したタブに移動させる
			if(_requestType != -1)
			{
				// SetDungeonType resets the page to 0, and UpdateDungeonDataList may then move it
				// to a selected floor's page before the info panel is centred.
				SetDungeonType(_requestType);
				UpdateDungeonDataList(_dungeontype);
				_centerChild.CenterOn(_goInfoList[_listIndex].transform);
				_requestType = -1;
			}
			
			CreateButtonList();
			yield return null;
			
			stagelistsv.enabled = true;
			stagelistsv.ResetPosition();
			yield return null;
			
			// A scrollable list gets the saved value, or 1.0 when none was saved (-1); a list too
			// short to scroll is set to 0.
			if(stagelistsv.shouldMoveVertically == true)
			{
				if(DataDungeon.root._dungeonselectscrollvalue >= 0.0f)
				{
					stagelistbar.value = DataDungeon.root._dungeonselectscrollvalue;
				}
				else
				{
					stagelistbar.value = 1.0f;
				}
			}
			else
			{
				stagelistbar.value = 0.0f;
			}
			//1.0 is bottom 
			yield return null;
			
			//以降scpは触らないので
			stagelistsv.enabled = false;

			#region 座標オフセット、感覚はボタンに近くていい気がしたけど、演出効果音などもつけたいのでワンクッションおいて移動
			int openlength = _btns_menu.Length;
			for(int i = 0; i < openlength; ++i)
			{
				// Button i tweens from 800 above its target down to y = -361 - 120*i; button 2,
				// for example, goes from 199 to -601.
				float postoY = -361.0f-(_HEIGHT*i);
				float posfromY = postoY + 800;
				
				_btns_menu[i].transform.localPosition = new Vector3(0, posfromY, 0);
				
				TweenPosition.Begin(_btns_menu[i], minframe, new Vector3(0, postoY, 0)).method = UITweener.Method.EaseOut;
			}
			#endregion

			if(stagelistsv.shouldMoveVertically == true)
			{
				TweenAlpha.Begin(_goscrollbar, minframe, 1.0f);
			}

			yield return new WaitForSeconds(minframe);
			stagelistsv.enabled = true;
			// Status 0 lets the next run animate this list out, and the saved scroll value is
			// cleared to -1 so it is used only once.
			stageliststatus = 0;

			DataDungeon.root._dungeonselectscrollvalue = -1.0f;
			// From now on Update tracks the page position.
			_initializelist = true;

            if (_automove != string.Empty)
            {
                // The pending name is cleared before the call, so the check at the top of
                // ButtonClicked lets it through, and the auto-press happens only once.
                string _target = _automove;
                _automove = string.Empty;
                ButtonClicked(_target);
            }
		}
	}
}

/*
 * Lists quest helpers as friend buttons and sends taps on them to the next quest setup step.
 * CreateScreen copies DATAPOOL.root.quest_helper into _helperlist and builds one prefab child per
 * entry. Index i in _helperlist, _gohelperlist and _helperitems therefore refers to the same
 * helper, and each button name ends in that index. Update later picks the rows that start inside
 * the visible height for the slide-in and runs the base setup. ButtonClicked and ButtonLongPressed
 * parse the index back out of the button name; a face tap is forwarded to its row's tap, and a row
 * long-press to its face long-press.
 */
using UnityEngine;
using System.Collections.Generic;

namespace EVVELIA
{
public class ScreenQuestFriendSelect : ScreenBase
{
	// NOTE:ボタンに貼り付けるスクリプトをピックアップ

	private static readonly string _BUTTON_LABEL = "BUTTON_FRIEND_";
	private static readonly string _FACE_LABEL = "BUTTON_FACE_";
		
	public GameObject _prefabfriend;
	public GameObject _parent;
	public dd_ScrollBar _scrollbar;
	private List<quest_helper_t> _helperlist;
	private GameObject[] _gohelperlist;
	private QuestFriendItem[] _helperitems;
	private int _selectedview;

	/// <summary>
	/// Starting at 999 keeps Update idle before CreateScreen. CreateScreen resets it to 0, the next
	/// Update raises it to 1, and the Update after that runs the layout once; after that it only
	/// keeps growing.
	/// </summary>
	int	count = 999;

	public override void CreateScreen()
	{
		_scrollbar.SetScrollBar(560);

		this._helperlist = new List<quest_helper_t>();
			
		quest_helper_t[] templist = DATAPOOL.root.quest_helper;
			
		for(int i = 0; i < templist.Length;++i)
		{
			this._helperlist.Add(templist[i]);
		}

		int num = _helperlist.Count;
	
		_gohelperlist = new GameObject[num];

		this._helperitems = new QuestFriendItem[num];
		
//18/12/08 選択された表示フォーマットを保持
		_selectedview = LocalStore.ViewFriendParam;

		for(int i = 0; i < num; ++i)
		{
			_gohelperlist[i] = NGUITools.AddChild(_parent, _prefabfriend);
			NGUITools.SetLayer(_gohelperlist[i], _parent.layer);
			// The trailing index is what the button handlers read back with int.Parse to find the
			// helper, so the name must stay label plus index.
			_gohelperlist[i].name = _BUTTON_LABEL + i.ToString();

			//190118
			_gohelperlist[i].GetComponent<MessageTransfar>()._useLongPress = true;

			this._helperitems[i] = _gohelperlist[i].GetComponent<QuestFriendItem>();
			this._helperitems[i].SetHelperParam(this._helperlist[i]);
			this._helperitems[i].SetFaceButton(_FACE_LABEL + i.ToString());
			// Every row starts in the view format stored in LocalStore, and Button_Sort later
			// switches all rows together.
			this._helperitems[i].UpdateViewType(_selectedview);
		}
		
		UIScrollView scrollview = _parent.GetComponent<UIScrollView>();
		scrollview.ResetPosition();
		scrollview.SetDragAmount(0f, 0f, true);

		// Reposition the elements in the grid
		_parent.GetComponent<UIGrid>().Reposition();

		count = 0;
	}
		
	public override void OnOpenScreen()
	{
		base.OnOpenScreen();		
	}

	public override void OnFinishScreen()
	{
		RootController.root.screenController.SetScreenMask2nd(false, false);

		base.OnFinishScreen();
	}

	//180831 手動で表示位置を計算
	void Update()
	{
		if(count==1)
		{
			this._slideInObjectAll.Clear();

			// Visible height in screen-ratio units, adjusted by the panel's top and bottom anchor
			// offsets. A row slides in only if its top, cellHeight times its index, is below this
			// height. Example: a height of 1000 with cellHeight 150 takes rows 0 to 6, since 7 ×
			// 150 = 1050 is not below 1000.
			float _screenheightreal = (float)Screen.height * RootController.root.screenController._screenRatio;
			
			UIPanel talignpanel = this._parent.GetComponent<UIPanel>();
			float _calcHeight =  _screenheightreal + talignpanel.topAnchor.absolute - talignpanel.bottomAnchor.absolute;//カレームからのオフセット
			
			UIGrid _grid = this._parent.GetComponent<UIGrid>();
			
			for(int i = 0; i < _helperlist.Count;++i)
			{
				if(_calcHeight > _grid.cellHeight * i)
				{
					ScreenBase.SlideInObject slideobj = new ScreenBase.SlideInObject(_gohelperlist[i], 740.0f);
					List<ScreenBase.SlideInObject> listobj = new List<SlideInObject>();
					listobj.Add(slideobj);
					
					this._slideInObjectAll.Add(listobj);
				}
			}
			
			// The base setup runs here, after the visible rows are collected, and not in
			// CreateScreen.
			base.CreateScreen();
		}
		count++;
	}

	public void ButtonClicked(string btnname)
	{
		switch(btnname)
		{
		case "Button_Back":
			RootController.root.screenController.SetScreen(SCREEN_ID.QUEST_SELECT_SCREEN);
			break;
		
		//159
		case "Button_Sort":
			this._selectedview = RootController.root.mainStatus.NextViewFriendParam();
			
			for(int i = 0; i < _helperitems.Length;++i)
			{
				_helperitems[i].UpdateViewType(_selectedview);
			}

			break;

		default:
			if (btnname.Contains(_FACE_LABEL))	// SEのみ
			{
				// A face button forwards to the matching row button, so both start the same
				// selection. A suffix that is not an integer makes int.Parse throw.
				string nsuffix = btnname.Substring(_FACE_LABEL.Length);
				int nbutton = int.Parse(nsuffix);
				ButtonClicked(_BUTTON_LABEL + nbutton.ToString());	///-- ボタンフリーにより
			}
			else if (btnname.Contains(_BUTTON_LABEL))
			{
				string nsuffix = btnname.Substring(_BUTTON_LABEL.Length);
				int nbutton = int.Parse(nsuffix);

				DataDungeon.root._saveStartData._SelectedFriend = this._helperlist[nbutton];

                // Dungeon type 2 first loads the saved knapsack and backs it up, then goes to the
                // knapsack set screen; every other type goes straight to party select.
                if(DataDungeon.root._selectedDungeonType == 2)
                {
                    DataKnapsack.root.LoadKnapsackLocal();
                    //リプレイに備えてバックアップする
                    DataKnapsack.root.BackUpKnapsackList();

                    RootController.root.screenController.SetScreen(SCREEN_ID.QUEST_KNAPSACK_ITEM_SET_SCREEN);
                }
                else
                {
                    RootController.root.screenController.SetScreen(SCREEN_ID.QUEST_PARTY_SELECT_SCREEN);
                }
			}
			break;
		}
	}

	public void ButtonLongPressed(string btnname)
	{
		// Long-pressing a face opens that helper's character detail with PushScreen rather than
		// SetScreen. A long-press on the row itself is redirected here.
		if (btnname.Contains(_FACE_LABEL))
        {
			string nsuffix = btnname.Substring(_FACE_LABEL.Length);
			int nbutton = int.Parse(nsuffix);

			DataCharacter.root._charaData = this._helperlist[nbutton].chara;
			DataCharacter.root._detailType = 1;	// 再戦モード
			RootController.root.screenController.PushScreen(SCREEN_ID.CHARACTER_DETAIL_SCREEN);
		}
		else if (btnname.Contains(_BUTTON_LABEL))
		{
			string nsuffix = btnname.Substring(_BUTTON_LABEL.Length);
			int nbutton = int.Parse(nsuffix);
			ButtonLongPressed (_FACE_LABEL + nbutton.ToString());	///-- ボタンフリーにより
		}

	}
}
}

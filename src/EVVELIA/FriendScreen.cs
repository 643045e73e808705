/*
 * Shows one of three tabs (friends, search results, incoming requests) as a scrolling list of
 * FriendItem rows. CreateScreen restores the tab saved in dd_DataCommon and calls SetFriendButton.
 * For the friend and request tabs, SetFriendButton asks the network for the list, and each
 * callback fills _ListFriendData and calls CreateButton. CreateButton rebuilds the rows, counters,
 * anchors and slide-in animation. Row and face clicks map back into _ListFriendData through the
 * number in the button name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace EVVELIA {
	public class FriendScreen : ScreenBase {

		/// <summary>
		/// Rows go downward from this local y in steps of _HEIGHT: row 0 at 150, row 1 at -30, row
		/// 2 at -210.
		/// </summary>
		private float _START_POS_Y = 150;
		private float _HEIGHT = 180;

		private const string _MENU_PASS = "Anchor_Top/Panel_Menu";
		private const int _VIEW_NUM = 4;
		private const string _BUTTON_LABEL = "MENU_";

		/// <summary>
		/// Tab values double as indexes into the toggle array built in CreateScreen and persist in
		/// dd_DataCommon.root.friendlisttype between screen loads.
		/// </summary>
		public const int _TAB_TYPE_FRIEND = 0;
		public const int _TAB_TYPE_SEARCH = 1;
		public const int _TAB_TYPE_REQUEST = 2;
		public const int _TAB_TYPE_MAX = 3;

		public GameObject _goSearch;
		public UIInput _nameField;
		public GameObject _goWindow;
		public UILabel _labelWindowTitle;
		public UILabel _labelWindowText;
		public UILabel _labelName;
		public UILabel _labelPlzInputName;

		private int _tabType;

		public GameObject _prefabFriend;

		private GameObject _parent;
		private GameObject[] _btns_friend;
		/// <summary>
		/// Row i and face button i both map to element i, so the list must not change without
		/// rebuilding the rows.
		/// </summary>
		private List<quest_helper_t> _ListFriendData;

		public dd_ScrollBar _scrollBar;
		public UISprite _spriteHave;
		public dd_Number _numFriendNum;
		public dd_Number _numFriendBase;

		public GameObject _gobadge;
		public dd_Number _numbadge;
		/// <summary>
		/// Badge count: read from the data pool on create and after the friend list arrives, and
		/// set to the list length on the request tab.
		/// </summary>
		private int _requestnum;

		public override void CreateScreen ()
		{
			_requestnum = dd_DataPool.root.GetFriendRequestNum();

			_tabType = dd_DataCommon.root.friendlisttype;

			// Only the saved tab's toggle starts active, so the highlighted tab matches the list
			// that gets built.
			UIToggle[] toggleList = new UIToggle[]{
				contentsRoot.Find("Anchor_Top/Panel_Image/Tab_Friend").GetComponent<UIToggle>(),
				contentsRoot.Find("Anchor_Top/Panel_Image/Tab_Search").GetComponent<UIToggle>(),
				contentsRoot.Find("Anchor_Top/Panel_Image/Tab_Request").GetComponent<UIToggle>()
			};

			for (int i = 0; i < 3; i++) {
				if (i == _tabType) {
					toggleList[i].startsActive = true;
				} else {
					toggleList[i].startsActive = false;
				}
			}

			_parent = contentsRoot.Find (_MENU_PASS).gameObject;

			_ListFriendData = new List<quest_helper_t>();

			SetFriendButton (_tabType);

			staticdata.clientText clientText = dd_DataPool.root.GetSDClientTextData (55);
			_labelPlzInputName.text = string.Empty;
			_labelName.text = string.Empty;

			// Lets DataFriend rebuild the list for any tab later, once _parent and _ListFriendData
			// exist.
			DataFriend.root._updateFriendList = SetFriendButton;
		}

		/// <summary>
		/// Clears the rows and data first. Friend and request tabs build rows only when the network
		/// reply arrives. Search builds from the empty list at once and waits for a search result.
		/// </summary>
		private void SetFriendButton(int type) {
			DeleteButtonList ();

			_ListFriendData.Clear ();

			switch (type) {
			case _TAB_TYPE_FRIEND:
				_goSearch.SetActive (false);
				_tabType = _TAB_TYPE_FRIEND;
				RootController.root.networkController.GetFriendList (OnGetFriendList);
				break;
			case _TAB_TYPE_SEARCH:
				_goSearch.SetActive (true);
				_tabType = _TAB_TYPE_SEARCH;
				CreateButton ();
				break;
			case _TAB_TYPE_REQUEST:
				_goSearch.SetActive (false);
				_tabType = _TAB_TYPE_REQUEST;
				RootController.root.networkController.GetRequestList (OnGetFriendRequestList);
				break;
			}
		}

		private void OnGetFriendList(string result)
		{
			// On a failed reply the old rows are already destroyed, so the list stays empty.
			if(result != "rc_normal") {
				Debug.Log("OnGetFriendList error = " + result);
				return;
			}

			_requestnum = dd_DataPool.root.GetFriendRequestNum();

			_ListFriendData = ConvertArrayToListHelper (DATAPOOL.root.friend);
			CreateButton ();
		}

		private void OnGetFriendRequestList(string result) {
			if(result != "rc_normal") {
				Debug.Log("OnGetFriendRequestList error = " + result);
				return;
			}

			_ListFriendData = ConvertArrayToListHelper (DATAPOOL.root.friend_request);
			_requestnum = _ListFriendData.Count;

			CreateButton ();
		}

		/// <summary>
		/// Resets the scroll and replaces every row with a fresh FriendItem per entry. It then sets
		/// the counter, scroll bar and panel anchors for the current tab.
		/// </summary>
		private void CreateButton () {
			UIScrollView scrollview = contentsRoot.Find (_MENU_PASS).GetComponent<UIScrollView> ();
			scrollview.SetDragAmount (0, 0, true);
			scrollview.ResetPosition ();

			DeleteButton ();

			UIPanel mPanel = _parent.GetComponent<UIPanel>();

			int helperLength = _ListFriendData.Count;

			_btns_friend = new GameObject[helperLength];

			for (int i = 0; i < helperLength; i++) {
				_btns_friend [i] = NGUITools.AddChild (_parent, _prefabFriend);
				NGUITools.SetLayer (_btns_friend [i], _parent.layer);

				FriendItem helperItem = _btns_friend [i].GetComponent<FriendItem> ();
				helperItem.Initialize ();
				helperItem.SetHelperFriendData (_ListFriendData [i], _tabType);

				// Face names carry the two-digit row index, e.g. Button_Face_03, which
				// ButtonClicked parses back to index 3.
				helperItem.SetFaceButton("Button_Face_" + i.ToString("D2"));

				_btns_friend [i].gameObject.transform.localPosition = 
					new Vector3 (_btns_friend [i].gameObject.transform.localPosition.x, _START_POS_Y - (_HEIGHT * i), 0);

				// Row names like MENU_03 are parsed the same way for row clicks.
				_btns_friend[i].name = _BUTTON_LABEL + i.ToString("D2");
			}

			// Friend and search tabs show owned friends out of a fixed 30. The request tab shows
			// the request count instead.
			int numHave = 0;
			if (DATAPOOL.root.friend != null) {
				numHave = DATAPOOL.root.friend.Length;
			}
			
			switch (_tabType) {
			case _TAB_TYPE_FRIEND:
				if (helperLength == 0) {
					_goWindow.SetActive (true);
					staticdata.clientText clientText = dd_DataPool.root.GetSDClientTextData (39);
					_labelWindowTitle.text = clientText.title;
					_labelWindowText.text = clientText.message;
				} else {
					_goWindow.SetActive (false);
				}

				_numFriendNum.UpdateNumber (numHave.ToString(), dd_Number.NumberColor.WHITE);
				_numFriendNum.UpdateDepth (15);
				_spriteHave.spriteName = "friend_sitaji";
				_numFriendBase.UpdateNumber ("/" + 30.ToString(), dd_Number.NumberColor.WHITE);
				_scrollBar.SetScrollBar (560);

				mPanel.topAnchor.Set (1f, -260f);
				mPanel.bottomAnchor.Set (0f, 100f);
				break;
			case _TAB_TYPE_SEARCH:
				_goWindow.SetActive (false);

				_numFriendNum.UpdateNumber (numHave.ToString(), dd_Number.NumberColor.WHITE);
				_numFriendNum.UpdateDepth (15);
				_spriteHave.spriteName = "friend_sitaji";
				_numFriendBase.UpdateNumber ("/" + 30.ToString(), dd_Number.NumberColor.WHITE);
				_scrollBar.SetScrollBar (350);

				mPanel.topAnchor.Set (1f, -260f);
				// The search tab raises the panel bottom from 100 to 250 and shortens the scroll
				// bar from 560 to 350.
				mPanel.bottomAnchor.Set (0f, 250f);
				break;
			case _TAB_TYPE_REQUEST:
				if(helperLength == 0) {
					_goWindow.SetActive (true);
					staticdata.clientText clientText = dd_DataPool.root.GetSDClientTextData (40);
					_labelWindowTitle.text = clientText.title;
					_labelWindowText.text = clientText.message;
				} else {
					_goWindow.SetActive (false);
				}

				_numFriendNum.UpdateNumber (helperLength.ToString(), dd_Number.NumberColor.WHITE);
				_spriteHave.spriteName = "request_sitaji";
				_numFriendBase.UpdateNumber ("/" + 30.ToString(), dd_Number.NumberColor.WHITE);
				_scrollBar.SetScrollBar (560);

				mPanel.topAnchor.Set (1f, -260f);
				mPanel.bottomAnchor.Set (0f, 100f);
				break;
			}
			mPanel.UpdateAnchors ();

			_numFriendBase.UpdateDepth (15);

			_slideInObjectAll.Clear ();
			float viewAreaHeight = Screen.height * RootController.root.screenController._screenRatio;
			UIPanel scrollViewPanel = _parent.GetComponent<UIPanel>();
			// Visible height is the screen height in UI units plus the top offset minus the bottom
			// offset, e.g. 1136 - 260 - 100 = 776 on the friend tab.
			float viewLength = viewAreaHeight + scrollViewPanel.topAnchor.absolute - scrollViewPanel.bottomAnchor.absolute;
			// 中身(スクロールするやつ)
			for (int i = 0; i < helperLength; i++) {
				// Only rows starting within the visible height slide in. With 776, rows 0 to 4
				// qualify, since 180 * 4 = 720 but 180 * 5 = 900.
				if (viewLength > _HEIGHT * i) {
					ScreenBase.SlideInObject slideInObject = new ScreenBase.SlideInObject (_btns_friend [i], 640);
					List<ScreenBase.SlideInObject> listSlideInObject = new List<ScreenBase.SlideInObject>();
					listSlideInObject.Add (slideInObject);
					_slideInObjectAll.Add (listSlideInObject);
				}
			}

			scrollview.SetDragAmount (0, 0, true);
			scrollview.ResetPosition ();

			UpdateBadge ();

			// The first build runs base screen creation. Later rebuilds only reset the slide-in
			// objects and reopen.
			if (_createdScreenFlag == false) {
				base.CreateScreen ();
			} else {
				base.InitSlideInObject();
				base.OnOpenScreen ();
			}
		}

		/// <summary>
		/// A null array means no rows exist yet.
		/// </summary>
		private void DeleteButton () {
			if (_btns_friend == null) {
				return;
			}
			
			for (int i = 0; i < _btns_friend.Length; i++) {
				Destroy (_btns_friend [i]);
				_btns_friend [i] = null;
			}
			
			_btns_friend = null;
		}

		private List<quest_helper_t> ConvertArrayToListHelper(quest_helper_t[] helperArray) {
			List<quest_helper_t> listHelper = new List<quest_helper_t>();

			if (helperArray != null) {
				for (int i = 0; i < helperArray.Length; i++) {
					listHelper.Add (helperArray [i]);
				}
			}

			return listHelper;
		}

		private void DeleteButtonList() {
			if (_btns_friend == null) {
				return;
			}

			for (int i = _btns_friend.Length - 1; i >= 0; i--) {
				Destroy (_btns_friend [i]);
				_btns_friend [i] = null;
			}

			_btns_friend = null;
		}
		
		public void ButtonClicked (string btnname) {
			switch (btnname) {
			case "Button_Back":
				// With friendlistBack2Map set, Back goes to the map. Otherwise it clears the
				// screen stack and opens the town top screen with town index 21.
				if (dd_DataCommon.root.friendlistBack2Map) {
					RootController.root.screenController.SetScreen (SCREEN_ID.MAP_SCREEN);
				} else {
					dd_DataCommon.root._selectTownIndex = 21;
					RootController.root.screenController.PopScreenAll();
					RootController.root.screenController.SetScreen (SCREEN_ID.TOWN_TOP_SCREEN);
				}
				break;
			case "Tab_Friend":
				// Tab buttons do nothing for the current tab. Otherwise they save the new tab and
				// reload this screen, which restores it in CreateScreen.
				if (_tabType == _TAB_TYPE_FRIEND) {
					return;
				}
				dd_DataCommon.root.friendlisttype = _TAB_TYPE_FRIEND;
				RootController.root.screenController.SetScreen (SCREEN_ID.FRIEND_SCREEN);
				break;
			case "Tab_Search":
				if (_tabType == _TAB_TYPE_SEARCH) {
					return;
				}
				dd_DataCommon.root.friendlisttype = _TAB_TYPE_SEARCH;
				RootController.root.screenController.SetScreen (SCREEN_ID.FRIEND_SCREEN);
				break;
			case "Tab_Request":
				if (_tabType == _TAB_TYPE_REQUEST) {
					return;
				}
				dd_DataCommon.root.friendlisttype = _TAB_TYPE_REQUEST;
				RootController.root.screenController.SetScreen (SCREEN_ID.FRIEND_SCREEN);
				break;
			case "Button_Search":
				RootController.root.networkController.FindFriend (_nameField.value, OnFindFriend);
				break;
			default:
				// Face buttons push the character detail of that row's entry with detail type 1,
				// keeping this screen underneath.
				if (btnname.Contains("Button_Face_")) {
					int index = System.Int32.Parse(btnname.Substring("Button_Face_".Length));

					DataCharacter.root._charaData = _ListFriendData [index].chara;
					DataCharacter.root._detailType = 1;
					
					RootController.root.screenController.PushScreen (SCREEN_ID.CHARACTER_DETAIL_SCREEN);
					return;
				}

				// Any other name must be MENU_ plus a number; the suffix selects the entry handed
				// to the dialog.
				int tabIndex = System.Int32.Parse(btnname.Substring(_BUTTON_LABEL.Length));
				DataFriend.root._friendData = _ListFriendData [tabIndex];

				switch (_tabType) {
				case _TAB_TYPE_FRIEND:
					DataFriend.root._dialogType = 0;
					RootController.root.dialogController.SetDialog (DIALOG_ID.FRIEND_PARAM_BUTTON_3);
					break;
				case _TAB_TYPE_SEARCH:
					DataFriend.root._dialogType = 3;
					RootController.root.dialogController.SetDialog (DIALOG_ID.FRIEND_PARAM_BUTTON_2);
					break;
				case _TAB_TYPE_REQUEST:
					// On the request tab, type 1 is used with no friend array or fewer than 30
					// friends, and type 2 at 30 or more.
					if (DATAPOOL.root.friend == null || DATAPOOL.root.friend.Length < 30) {
						DataFriend.root._dialogType = 1;
					} else {
						DataFriend.root._dialogType = 2;
					}
					RootController.root.dialogController.SetDialog (DIALOG_ID.FRIEND_PARAM_BUTTON_3);
					break;
				}
				break;
			}
		}

		/// <summary>
		/// Long presses act only on face buttons, which are handled as clicks.
		/// </summary>
		public void ButtonLongPressed (string btnname) {
			if (btnname.Contains("Button_Face_")) {
				this.ButtonClicked (btnname);
			}
		}

		private void OnFindFriend(string result) {
			if(result != "rc_normal") {
				Debug.Log("OnGetFriendRequestList error = " + result);
				return;
			}

			_ListFriendData = ConvertArrayToListHelper (DATAPOOL.root.friend_find);
			CreateButton ();
		}

		/// <summary>
		/// Hides the badge when no requests are pending.
		/// </summary>
		private void UpdateBadge() {
			if (_requestnum > 0) {
				_gobadge.SetActive (true);
				_numbadge.UpdateNumber (_requestnum.ToString(), dd_Number.NumberColor.WHITE);
				_numbadge.UpdateDepth (15);
			} else {
				_gobadge.SetActive (false);
			}
		}

	} // end of class
} // EVVELIA

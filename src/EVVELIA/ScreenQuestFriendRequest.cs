/*
 * Offers to send a friend request to the helper used in the quest. CreateScreen builds a
 * FriendItem from the saved selected friend and fills the title and message from client text 42.
 * Button_Yes first checks the friend count: at 30 or more it shows a limit dialog instead of
 * sending. Every exit, and a successful send, goes to the map when isCanteenOpen is set (clearing
 * the flag), or to quest select otherwise.
 */
using UnityEngine;

namespace EVVELIA
{
	public class ScreenQuestFriendRequest : ScreenBase
	{
		// pfb
		public GameObject _prefab_friend;
		
		// Common
		public UILabel 		_labelTitle;
		public UILabel 		_labelText;

		// 他
		private GameObject 	_parent;
		private GameObject	_goFriend;
		private quest_helper_t _data;

		public override void CreateScreen()
		{

			_data = DataDungeon.root._saveStartData._SelectedFriend;


			// 助っ人枠を作成
			_parent = contentsRoot.Find("Anchor/Friend_Window/Panel_Friend").gameObject;
			_goFriend = NGUITools.AddChild(_parent, _prefab_friend);
			_goFriend.transform.localPosition = new Vector3(10,87,0);
			NGUITools.SetLayer(_goFriend, _parent.layer);

			// リストの初期化とデータ送り込み
			FriendItem friend = _goFriend.GetComponent<FriendItem>();
			friend.Initialize();
			friend.SetHelperData(_data);

			// テキスト
			staticdata.clientText clientTextData = dd_DataPool.root.GetSDClientTextData(42);
			_labelTitle.text = clientTextData.title;
			_labelText.text = clientTextData.message;

			base.CreateScreen();
		}

		public override void OnOpenScreen ()
		{
			base.OnOpenScreen();
		}

		public override void OnFinishScreen ()
		{
			base.OnFinishScreen();
		}

		public void ButtonClicked(string btnname)
		{
			switch(btnname)
			{
				case "Button_Yes":
					// At 30 friends or more no request is sent; the dialog's OK handler releases
					// the dialog and leaves the screen.
					if(30 <= dd_DataPool.root.GetFriendNum())
					{
						RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, (dialog, message) => 
						{
							// OKボタンを押したからダイアログを閉じる
							RootController.root.dialogController.ReleaseDialog (dialog);

							if (dd_DataCommon.root.isCanteenOpen)
							{
								RootController.root.screenController.SetScreen(SCREEN_ID.MAP_SCREEN);
								// The canteen flag is cleared after the map screen is set, so the
								// next exit goes to quest select.
								dd_DataCommon.root.isCanteenOpen = false;
							}
							else
							{
								RootController.root.screenController.SetScreen(SCREEN_ID.QUEST_SELECT_SCREEN);
							}
						}, CDIALOG_ID.FRIEND_REQUEST_PLAYER_MAX);
						break;
					}
					
					RootController.root.networkController.SendRequest(_data.id,this.OnSendRequest);
					break;
				case "Button_No":
				case "Button_Back":
					if (dd_DataCommon.root.isCanteenOpen)
					{
						RootController.root.screenController.SetScreen(SCREEN_ID.MAP_SCREEN);
						dd_DataCommon.root.isCanteenOpen = false;
					}
					else
					{
						RootController.root.screenController.SetScreen(SCREEN_ID.QUEST_SELECT_SCREEN);
					}
					break;
			}
		}

		public override void OnCloseScreen()
		{
		    base.OnCloseScreen();
		}

		private void OnSendRequest(string result)
		{
			// On a failed request the error is logged and the screen stays open.
			if (result != "rc_normal")
			{
				Debug.Log("OnSendRequest error = " + result);
				return;
			}

			if (dd_DataCommon.root.isCanteenOpen)
			{
				RootController.root.screenController.SetScreen(SCREEN_ID.MAP_SCREEN);
				dd_DataCommon.root.isCanteenOpen = false;
			}
			else
			{
				RootController.root.screenController.SetScreen(SCREEN_ID.QUEST_SELECT_SCREEN);
			}
		}
	}
}

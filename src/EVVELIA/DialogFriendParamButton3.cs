/*
 * Shows one friend's character, stats and name in a dialog, with a set of action buttons chosen by
 * dialog type. CreateScreen reads its input from DataFriend.root, so the caller must fill that
 * singleton before the dialog opens. Each button sends one network call or opens a confirmation.
 * Its completion callback opens a common notice, and closing that notice resets the friend screen.
 * Network failures are only logged, and the dialog stays as it was.
 */
using UnityEngine;

namespace EVVELIA
{
	public class DialogFriendParamButton3 : DialogBase
    {
		public GameObject	_prefabChara;	//	キャラの表示に使用するPrefab
		private dd_Character _charaView;	//	キャラの表示に使用するdd_Character
        
		public GameObject _goButtonCharaDetail;
		public GameObject _goButtonFriendDelete;
		public GameObject _goButtonApproval;
		public GameObject _goButtonRequestDelete;
		public GameObject _goButtonApprovalMask;
		
		public dd_Number _numHp;
		public dd_Number _numSpd;
		public dd_Number _numAtk;
		public dd_Number _numDef;
		public UILabel _labelName;
		public UILabel _labelCharaName;
		public UILabel _labelCharaTitle;
		public GameObject _goCharaName;
		public GameObject _goCharaTitle;
		
		/// <summary>
		/// Copied from DataFriend.root in CreateScreen and read again by the button handlers and
		/// SetCharaData, so it must not be null once the dialog is built.
		/// </summary>
		protected quest_helper_t _friendData;
		
		/// <summary>
		/// Values expected in DataFriend.root._dialogType; _TYPE_OTHER has no case below, so that
		/// type shows none of the five action buttons.
		/// </summary>
		public const int _TYPE_FRIEND = 0;
		public const int _TYPE_REQUEST_SELECT = 1;
		public const int _TYPE_REQUEST_SELECT_MAX = 2;
		public const int _TYPE_OTHER = 3;
		
		private int _type;

		public override void CreateScreen (int id, DialogAction listener, object option)
		{
			_friendData = DataFriend.root._friendData;
			_type = DataFriend.root._dialogType;
			
			// All optional buttons are hidden first, with a null check, so that only the ones the
			// type switch enables remain visible.
			GameObject[] o = {_goButtonCharaDetail, _goButtonFriendDelete, _goButtonApproval, _goButtonRequestDelete, _goButtonApprovalMask};
			for(int i = 0; i < o.Length; i++)
			{
				if(o[i] != null)
				{
					o[i].SetActive(false);
				}
			}
			
			switch(_type)
			{
			case _TYPE_FRIEND:
				_goButtonCharaDetail.SetActive(true);
				_goButtonFriendDelete.SetActive(true);
				break;
			case _TYPE_REQUEST_SELECT:
				_goButtonApproval.SetActive(true);
				_goButtonRequestDelete.SetActive(true);
				break;
			case _TYPE_REQUEST_SELECT_MAX:
				_goButtonApprovalMask.SetActive(true);
				_goButtonRequestDelete.SetActive(true);
				break;
			}
			
			// Runs before base.CreateScreen so that the character and labels are filled before the
			// base dialog setup.
			SetCharaData();
			
			base.CreateScreen (id, listener, option);
		}

		protected override void OnCloseScreen()
		{
			RootController.root.dialogController.OnCloseScreen(gameObject);
		}

		protected override void ButtonClicked ( string buttonname )
		{
			Debug.Log( "buttonname = " + buttonname );

			switch ( buttonname )
			{
			case "Button_Back" :			//	Back
			case "Button_Close" :			//	Backボタンはクローズさせる
				RootController.root.dialogController.ReleaseDialog(gameObject);
				break;
			case "Button_CharaDetail" :		//	詳細
				// Hands the character to the detail screen through DataCharacter.root; detail type
				// 1 is set for this path.
				DataCharacter.root._charaData = _friendData.chara;
				DataCharacter.root._detailType = 1;
				RootController.root.screenController.PushScreen(SCREEN_ID.CHARACTER_DETAIL_SCREEN);
				break;
			case "Button_FriendDelete" :		//	フレンド登録解除
				// Removal goes through a yes/no confirmation first; OnRemoveFriendCheck receives
				// the choice.
				RootController.root.dialogController.SetDialog( DIALOG_ID.DIALOG_COMMON, OnRemoveFriendCheck, CDIALOG_ID.FRIEND_DELETE_CONFIRM );	
				break;
			case "Button_Approval" :		//	承認する
				RootController.root.networkController.AcceptRequest(_friendData.id, OnAcceptFriend);
				break;
			case "Button_RequestDelete" :		//	申請取り消し
				RootController.root.networkController.RemoveRequest(_friendData.id, OnRequestDeleteFriend);
				break;
			}
		}
		
		/// <summary>
		/// Releases the confirmation dialog before acting, so a failed removal leaves only this
		/// dialog open.
		/// </summary>
		void OnRemoveFriendCheck( GameObject go, string param )
		{
			RootController.root.dialogController.ReleaseDialog(go);
			
			switch ( param )
			{
			case "Button_Yes" :
				RootController.root.networkController.RemoveFriend(_friendData.id, OnRemoveFriend);
				break;
			case "Button_No" :
				break;
			}
		}
		
		/// <summary>
		/// Shared pattern for the three network callbacks: any result other than "rc_normal" is
		/// logged and nothing else happens.
		/// </summary>
		void OnRemoveFriend(string result)
		{
			if (result != "rc_normal") {
				Debug.Log("OnRemoveFriend error = " + result);
				return;
			}
			
			RootController.root.dialogController.SetDialog( DIALOG_ID.DIALOG_COMMON, OnRequestComplete, CDIALOG_ID.FRIEND_DELETE);
		}
		
		/// <summary>
		/// Called when any completion notice closes, whatever button was pressed, and resets the
		/// friend screen so the list reflects the change.
		/// </summary>
		void OnRequestComplete( GameObject go, string buttonname )
		{
			RootController.root.screenController.SetScreen(SCREEN_ID.FRIEND_SCREEN);
		}

		void OnAcceptFriend(string result)
		{
			if (result != "rc_normal") {
				Debug.Log("OnAcceptFriend error = " + result);
				return;
			}
			
			RootController.root.dialogController.SetDialog( DIALOG_ID.DIALOG_COMMON, OnRequestComplete, CDIALOG_ID.FRIEND_REQUEST_ACCEPT );
		}
		
		void OnRequestDeleteFriend(string result)
		{
			if (result != "rc_normal") {
				Debug.Log("OnRequestDeleteFriend error = " + result);
				return;
			}
			
			RootController.root.dialogController.SetDialog( DIALOG_ID.DIALOG_COMMON, OnRequestComplete, CDIALOG_ID.FRIEND_REQUEST_DELETE );
		}

    	/// <summary>
    	/// Instantiates the character prefab under Anchor/Panel_Window/CharacterPos, fills it with
    	/// the friend's character data and its static record, then writes the four stats and the
    	/// labels.
    	/// </summary>
    	private void SetCharaData()
    	{
			
	        //  キャラグラフィックの設定
        	GameObject charaPosObj = contentsRoot.Find("Anchor/Panel_Window/CharacterPos").gameObject;
			
            GameObject charaObj = NGUITools.AddChild( charaPosObj, _prefabChara );
            _charaView = charaObj.GetComponent<dd_Character>();
            _charaView.Initialize();
				
			chara_t charaData = _friendData.chara;
	        staticdata.chara sdChara = dd_DataPool.root.GetSDCharaData(charaData.chara_id);
			
            _charaView.SetCharaData(charaData, sdChara);
			
			_numHp.UpdateNumber(charaData.hp.ToString(), dd_Number.NumberColor.BASECOLOR, false);
			_numHp.UpdateDepth(15);
			_numSpd.UpdateNumber(charaData.spd.ToString(), dd_Number.NumberColor.BASECOLOR, false);
			_numSpd.UpdateDepth(15);
			_numAtk.UpdateNumber(charaData.atk.ToString(), dd_Number.NumberColor.BASECOLOR, false);
			_numAtk.UpdateDepth(15);
			_numDef.UpdateNumber(charaData.def.ToString(), dd_Number.NumberColor.BASECOLOR, false);
			_numDef.UpdateDepth(15);
			
			_labelName.text = _friendData.name;
			// Uses element 0 of the static name and title arrays, so both must be non-empty for
			// this character id.
			_labelCharaName.text = sdChara.name[0];
			_labelCharaTitle.text = sdChara.title[0];
			
			// Places the name and title at fixed offsets below 246, giving y = 220 and y = 184.
			_goCharaName.transform.localPosition = new Vector3(0f, 246f - 26f, 0f);
			_goCharaTitle.transform.localPosition = new Vector3(0f, 246f - 62f, 0f);
		}
    }
}

/*
 * Dialog for moving an account to this device, either by a code and password or by a cloud-linked
 * service ID. CheckAccept enables Accept only while both inputs are non-empty; it runs at creation
 * and from OnChange. Accept opens a confirmation, and Yes sends DoModelChange; on success the new
 * uuid is stored and a completion dialog leads to the top screen. Restore asks the server for
 * transfer info when the cloud service is enabled. Otherwise it prompts a login, after which
 * OnLogin records the status and retries.
 */
using UnityEngine;

namespace EVVELIA
{
	public class DialogModelChange : DialogBase 
	{
		public UILabel _labelcodetitle = null;
		public UILabel _labelcodeinput = null;
		public UILabel _labelcodeattention = null;
		public UILabel _labelpasswordtitle = null;
		public UILabel _labelpasswordinput = null;
		public UILabel _labelpasswordattention = null;

		public UIInput _inputcode;
		public UIInput _inputpassword;
		public UIButton _acceptbutton;
		public GameObject _gorestore;
		public UISprite _sprestore;

		public override void CreateScreen(int id, DialogAction listener, System.Object option)
		{
			_optionValue = option;
			_dialogUniqueId = id;
			_listener = listener;

			// Labels take entries 0 to 5 of MODELCHANGE_TEXT in order.
			_labelcodetitle.text = TextDataTopScreen.MODELCHANGE_TEXT[0];
			_labelcodeinput.text = TextDataTopScreen.MODELCHANGE_TEXT[1];
			_labelcodeattention.text = TextDataTopScreen.MODELCHANGE_TEXT[2];
			_labelpasswordtitle.text = TextDataTopScreen.MODELCHANGE_TEXT[3];
			_labelpasswordinput.text = TextDataTopScreen.MODELCHANGE_TEXT[4];
			_labelpasswordattention.text = TextDataTopScreen.MODELCHANGE_TEXT[5];

			_sprestore.spriteName = "button_moji_08_google";

			CheckAccept();

			_optionValue = option;
			_dialogUniqueId = id;
			_listener = listener;

			RootController.root.dialogController.OnCreateScreen(gameObject);
		}

		public override void OpenScreen()
		{
			bool hasFirst = false;
			// Fades each target in from alpha 0 over 0.2 seconds, stopping at the first null
			// entry. Only the first tween calls OnOpenScreen, so it fires once.
			for (int ii=0; ii<_targetgo.Length; ii++) {
				if (_targetgo[ii] == null) {
					break;
				}
				TweenAlpha.Begin(_targetgo[ii], 0.0f, 0.0f);
				var ta = TweenAlpha.Begin(_targetgo[ii], 0.2f, 1.0f);
				ta.method = UITweener.Method.EaseOut;
				if (hasFirst) {
					continue;
				}
				hasFirst = true;
				ta.onFinished.Set(() =>
				{
					OnOpenScreen();
				}, true);
			}
		}

		protected override void ButtonClicked(string buttonname)
		{
			switch (buttonname) {
			case "Button_Back":
				RootController.root.dialogController.ReleaseDialog(this.gameObject);
				break;

			case "Button_Accept":
				// Returns silently when either field is empty, the same condition that disables
				// the button.
				if (string.IsNullOrEmpty(_inputcode.value) || string.IsNullOrEmpty(_inputpassword.value)) {
					return;
				}
				else {
					Debug.Log("code:" + _inputcode.value);

					var job = new DialogCommon.IdWithReplacer(CDIALOG_ID.CHECK_MODELCHANGE);
					RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, OnCheckModelChange, job);
				}
				break;

			case "Button_Restore":
				if (VgCloudServiceManager.instance.isAchievementServiceEnable){
					RootController.root.networkController.SetNetworkMask(true);
					var serviceWord = VgCloudServiceManager.instance.GetServiceID();
					RootController.root.networkController.GetServiceID(serviceWord, OnGetServiceID);
				}else{
					RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, OnNeedLogin, CDIALOG_ID.TRANSFER_NEED_LOGIN_ANDROID);
				}
				break;
			}
		}

		private void OnCheckModelChange(GameObject go, string buttonname)
		{
			RootController.root.dialogController.ReleaseDialog(go);
			switch (buttonname) {
			case "Button_Yes":
				// dataver is set to "0" before the request is sent, whatever its result.
				DATAPOOL.root.dataver = "0";
				RootController.root.networkController.DoModelChange(_inputcode.value, _inputpassword.value, OnDoModelChange);
				break;
			case "Button_No":
				break;
			}
		}

		private void OnDoModelChange(string result)
		{
			// On failure it only logs; the dialog stays open.
			if (result != "rc_normal") {
				Debug.Log("OnDoModelChange:" +result);
				return;
			}

			//通信に成功したらユーザーIDを更新
			LocalStore.UpdateModelChange(DATAPOOL.root.uuid);

			var job = new DialogCommon.IdWithReplacer(CDIALOG_ID.COMPLETE_MODELCHANGE);
			RootController.root.dialogController.SetDialog( DIALOG_ID.DIALOG_COMMON, OnCompleteModelChange, job );

		}

		/// <summary>
		/// Goes straight to the top screen from any button.
		/// </summary>
		private void OnCompleteModelChange(GameObject go, string buttonname)
		{
			RootController.root.screenController.SetScreen(SCREEN_ID.TOP_SCREEN);
		}

		private void OnGetServiceID(string result)
		{
			if (result != "rc_normal"){
				return;
			}
			RootController.root.networkController.SetNetworkMask(false);
			
			// Transfer info with a non-empty uuid opens a confirmation with $NAME$ and $LEVEL$
			// filled in; otherwise a dialog with no listener is shown.
			if (DATAPOOL.root.transfer_info != null && 
			    !string.IsNullOrEmpty(DATAPOOL.root.transfer_info.uuid)){
				ReplaceTable[] tables = {
					new ReplaceTable("$NAME$", DATAPOOL.root.transfer_info.name),
					new ReplaceTable("$LEVEL$", DATAPOOL.root.transfer_info.level.ToString()),
				};
				
				var job = new DialogCommon.IdWithReplacer(CDIALOG_ID.TRANSFER_CONFIRM, tables);
				RootController.root.dialogController.SetDialog( DIALOG_ID.DIALOG_COMMON, OnConfirmUseCloudSavedUUID, job );
			}else{
				RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, null, CDIALOG_ID.TRANSFER_NULL_ANDROID);
			}
			
		}
		
		/// <summary>
		/// Only Yes stores the transferred uuid; any other button just closes the dialog.
		/// </summary>
		private void OnConfirmUseCloudSavedUUID(GameObject dialog, string buttonname)
		{
			RootController.root.dialogController.ReleaseDialog(dialog);
			switch (buttonname) {
			case "Button_Yes":
				LocalStore.UpdateModelChange(DATAPOOL.root.transfer_info.uuid);
				var job = new DialogCommon.IdWithReplacer(CDIALOG_ID.COMPLETE_MODELCHANGE);
				RootController.root.dialogController.SetDialog( DIALOG_ID.DIALOG_COMMON, OnCompleteModelChange, job );
				break;
			}
		}

		public void OnChange()
		{
			CheckAccept();
		}
		
		void CheckAccept()
		{
			if (!string.IsNullOrEmpty(_inputcode.value) && !string.IsNullOrEmpty(_inputpassword.value)) {
				_acceptbutton.isEnabled = true;
			} else {
				_acceptbutton.isEnabled = false;
			}
		}
		
		private void OnNeedLogin(GameObject dialog, string buttonname)
		{
			RootController.root.dialogController.ReleaseDialog(dialog);
			switch (buttonname) {
			case "Button_Yes":
				RootController.root.networkController.SetNetworkMask(true);
				VgCloudServiceManager.instance.InitializeGooglePlayServices(OnLogin);
				break;
			}
		}
		
		/// <summary>
		/// "COMPLETE" and "CLOUD_EMPTY" set CloudLoginStatus to 1, any other result sets 0. The
		/// service check runs in both cases.
		/// </summary>
		private void OnLogin(string result)
		{
			RootController.root.networkController.SetNetworkMask(false);
			Debug.Log("OnLogin:" +result);
			switch(result){
				case "COMPLETE":
				case "CLOUD_EMPTY":
					LocalStore.CloudLoginStatus = 1;
				break;
			default:
				LocalStore.CloudLoginStatus = 0;
				break;
			}
			
			if (VgCloudServiceManager.instance.isAchievementServiceEnable){
				RootController.root.networkController.SetNetworkMask(true);
				var serviceWord = VgCloudServiceManager.instance.GetServiceID();
				RootController.root.networkController.GetServiceID(serviceWord, OnGetServiceID);
			}else{
				RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, null, CDIALOG_ID.TRANSFER_NULL_IOS);
			}
		}

		public override void CloseScreen()
		{
			// Fades every target out over 0.2 seconds; only index 0's tween calls OnCloseScreen.
			for (int ii=0; ii<_targetgo.Length; ii++) {
				var ta = TweenAlpha.Begin(_targetgo[ii], 0.2f, 0.0f);
				if (ii == 0) {
					ta.onFinished.Set(() =>
					{
						OnCloseScreen();
					}, true);
				}
			}
		}

		/// <summary>
		/// The empty override leaves this dialog's input unchanged when called.
		/// </summary>
		public override void EnableInput(bool enabled)
		{
		}
	}
}

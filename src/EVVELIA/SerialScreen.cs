/*
 * Builds a scrolling list once the network layer returns the available serial campaigns: one
 * code-entry row per campaign, then a friend invite-code row, then a social row showing the
 * player's own invite code. ButtonClicked routes each button name to one of three actions: submit
 * a serial code, submit an invite code, or share an invite message through LINE, Twitter or
 * Facebook. _selectindex records which row submitted a code, so that closing the success dialog
 * clears the right input and refreshes money. _snslabel carries the chosen channel through the
 * confirmation dialog and post callback to SendSNS, which reports it to the server.
 */
using UnityEngine;
using System.Collections.Generic;

//シリアルスクリーン処理クラス

namespace EVVELIA
{
    public class SerialScreen : ScreenBase
    {
        /// <summary>
        /// Each serial row's button is named with this prefix plus its list index, for example
        /// "Button_RequestSerial_2" for the third row. The default branch of ButtonClicked parses
        /// that index back out.
        /// </summary>
        private readonly string PREFIX_BUTTON_NAME = "Button_RequestSerial_";

        public GameObject prefabListItem;
        public GameObject prefabListFriendItem;
        public GameObject prefabListSocialItem;

        public GameObject rootList;

        /// <summary>
        /// Holds the rows in the same order as DATAPOOL.root.serial_available, so one parsed index
        /// addresses both.
        /// </summary>
        List<SerialItem> _serialitemlist = new List<SerialItem>();

        SerialItem _frienditem;

        string _linemessage = string.Empty;
        string _twittermessage = string.Empty;

        string _snslabel = string.Empty;

        /// <summary>
        /// Index of the serial row whose code was last submitted, or -1 when the friend row
        /// submitted; OnCloseSerialOk reads it to pick the input to clear.
        /// </summary>
        int _selectindex;

        public override void CreateScreen()
        {
            // The list is built in the OnGetSerialList callback, which also makes the deferred
            // base.CreateScreen call.
            RootController.root.networkController.GetSerialList(OnGetSerialList);
        }

        void OnGetSerialList(string result)
        {
            // Any result other than "rc_normal" logs and stops, so no rows are built and
            // base.CreateScreen is never called.
            if (result != "rc_normal")
            {
                Debug.LogError("OnGetSerialList error = " + result);
                return;
            }

            // Rows stack downward from y = -210: serial rows sit 460 apart, and the social row
            // sits 520 below the friend row. With two serials, rows land at -210 and -670, the
            // friend row at -1130 and the social row at -1650.
            float ypos = -210;

            int n = 0;
            // A null or empty array gives zero serial rows, but the friend and social rows are
            // still added.
            if (DATAPOOL.root.serial_available != null && DATAPOOL.root.serial_available.Length > 0)
            {
                n = DATAPOOL.root.serial_available.Length;
            }

            // One label text, client text entry 59, is shared by every serial row; it stays empty
            // if the entry is absent.
            staticdata.clientText data = dd_DataPool.root.GetSDClientTextData(59);
            string labeltxt = string.Empty;
            if (data != null)
            {
                labeltxt = data.message;
            }

            for (int i = 0; i < n; ++i)
            {
                var serial_item = NGUITools.AddChild(rootList, this.prefabListItem);
                NGUITools.SetLayer(serial_item, rootList.layer);
                serial_item.transform.localPosition = new Vector3(0.0f, ypos, 0.0f);

                var si = serial_item.GetComponent<SerialItem>();

                var serial = DATAPOOL.root.serial_available[i];

                var term = dd_TextFunction.GetTerm(serial.begin, serial.end);

                si.SetTitle(serial.name);
                si.SetPeriodText(term);
                // Encodes the row index i into the button name for later parsing.
                si.SetButtonName(PREFIX_BUTTON_NAME + i);
                si.SetTexture(serial.banner_id);
                si.SetLabelText(labeltxt);

                _serialitemlist.Add(si);

                ypos -= 460;
            }

            // The friend row uses entry 66 for its label, also empty when absent.
            data = dd_DataPool.root.GetSDClientTextData(66);
            labeltxt = string.Empty;
            if (data != null)
            {
                labeltxt = data.message;
            }

            var serial_item2 = NGUITools.AddChild(rootList, this.prefabListFriendItem);
            NGUITools.SetLayer(serial_item2, rootList.layer);
            serial_item2.transform.localPosition = new Vector3(0.0f, ypos, 0.0f);

            _frienditem = serial_item2.GetComponent<SerialItem>();

            _frienditem.SetTexture("serial_banner_invite_00001_L");
            _frienditem.SetLabelText(labeltxt);
            // Taps on this row reach the "Button_FriendDecide" case.
            _frienditem.SetButtonName("Button_FriendDecide");

            ypos -= 520;

            var serial_item3 = NGUITools.AddChild(rootList, this.prefabListSocialItem);
            NGUITools.SetLayer(serial_item3, rootList.layer);
            serial_item3.transform.localPosition = new Vector3(0.0f, ypos, 0.0f);

            var si3 = serial_item3.GetComponent<SerialItem>();

            si3.SetTexture("serial_banner_sns_00001_L");

            // The social row displays the player's own invite code.
            si3.SetLabelText(DATAPOOL.root.pc.invite_code);

            var scroll = rootList.GetComponent<UIScrollView>();
            // Sets the scrollbar to 0 and resets the view after the rows are added, so the list
            // opens at its start.
            scroll.verticalScrollBar.value = 0;
            scroll.ResetPosition();

            base.CreateScreen();
        }

        public void ButtonClicked(string btnname)
        {
            switch (btnname)
            {
                case "Button_Back":
                    Debug.Log("count:" + RootController.root.screenController.GetScreenCount());
                    // Returns to the previous screen when the stack has one, otherwise falls back
                    // to the map screen.
                    if (RootController.root.screenController.GetScreenCount() > 0)
                    {
                        RootController.root.screenController.PopScreen();
                    }
                    else
                    {
                        RootController.root.screenController.SetScreen(SCREEN_ID.MAP_SCREEN);
                    }
                    break;
                case "Button_FriendDecide":
                    {
                        string labeltxt = _frienditem.GetLabelText();
                        // Marks the friend row as the submitter for OnCloseSerialOk.
                        _selectindex = -1;
                        // The typed text is sent as an invite code, and the reply goes to the same
                        // OnExecSerial used for serial codes.
                        RootController.root.networkController.EntryInvteCode(labeltxt, OnExecSerial);
                    }
                    break;
                case "Button_Line":
                    {
                        // Stored so OnCheckSNS knows which channel to post to once the dialog
                        // answers, and so SendSNS can report it.
                        _snslabel = "send_invite_line";

                        // Kept in a field because the post happens later, in OnCheckSNS.
                        _linemessage = GetInviteMessage(197);

                        // Fills the $MESSAGE$ and $TITLE$ placeholders of the confirmation dialog
                        // text.
                        var ary = new ReplaceTable[2]
                        {
                            new ReplaceTable("$MESSAGE$", _linemessage),
                            new ReplaceTable("$TITLE$", GetInviteTitle(197)),
                        };

                        RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, OnCheckSNS,
                                            new DialogCommon.IdWithReplacer(CDIALOG_ID.CHECK_SNS, ary));
                    }
                    break;
	            case "Button_Twitter":
                    {
                        _snslabel = "send_invite_twitter";

                        _twittermessage = GetInviteMessage(196);

                        var ary = new ReplaceTable[2]
                        {
                            new ReplaceTable("$MESSAGE$", _twittermessage),						    
                            new ReplaceTable("$TITLE$", GetInviteTitle(196)),
                        };
                        RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, OnCheckSNS,
                                            new DialogCommon.IdWithReplacer(CDIALOG_ID.CHECK_SNS, ary));
                    }
		            break;
		        case "Button_Facebook":
                    // Facebook has no confirmation dialog: it opens the browser and reports the
                    // share at once.
                    _snslabel = "send_invite_facebook";
		            Application.OpenURL("https://www.facebook.com/");
                    SendSNS();
		            break;
                default:
                    {
                        // Any other name containing the prefix is treated as a serial row. The
                        // text after the prefix is parsed as the index, so
                        // "Button_RequestSerial_3" gives 3.
                        if (btnname.IndexOf(this.PREFIX_BUTTON_NAME) != -1)
                        {
                            int val = int.Parse(btnname.Substring(this.PREFIX_BUTTON_NAME.Length));
                            _selectindex = val;
                            int id = DATAPOOL.root.serial_available[val].ID;
                            var si = _serialitemlist[val];
                            string labeltxt = si.GetLabelText();
                            // An empty input sends no request.
                            if (labeltxt == string.Empty)
                            {
                                return;
                            }

                            RootController.root.networkController.ExecSerial(id, labeltxt, OnExecSerial);
                        }
                    }
                    break;
            }
        }

        string GetInviteMessage(int num)
        {
            // Returns an empty string when the text entry is missing. Otherwise "$invitecode$" in
            // the message is replaced with the player's invite code.
            staticdata.clientText data = dd_DataPool.root.GetSDClientTextData(num);
            string message = string.Empty;
            if (data != null)
            {
                message = data.message;

                message = message.Replace("$invitecode$", DATAPOOL.root.pc.invite_code);
            }

            return message;
        }

        string GetInviteTitle(int num)
        {
            // Returns the entry's title, or an empty string if the entry is missing.
            staticdata.clientText data = dd_DataPool.root.GetSDClientTextData(num);
            string result = string.Empty;
            if (data != null)
            {
                result = data.title;
            }
            return result;
        }

        void OnCheckSNS(GameObject go, string buttonname)
        {
            // The dialog is released first, whichever button closed it.
            RootController.root.dialogController.ReleaseDialog(go);

            switch (buttonname)
            {
                case "Button_Yes":
                    switch (_snslabel)
                    {
                        case "send_invite_line": //LINE投稿
                            // A LINE post is reported right away. A tweet is reported only from
                            // OnPostResult.
                            VgSocialManager.instance.LinePost(_linemessage);
                            SendSNS();
                            break;
                        case "send_invite_twitter": //Twitter投稿
                            VgSocialManager.instance.Tweet(OnPostResult, _twittermessage);
                            break;
                        default:
                            break;
                    }

                    break;
                case "Button_No":
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 投稿後にSNSAPIがコールする
        /// </summary>
        /// <param name="result">Result.</param>
        void OnPostResult(bool result)
        {
            // Only a successful post is reported to the server.
            if (result)
            {
                SendSNS();
            }
        }

        void SendSNS()
        {
            // With no channel chosen, nothing is sent.
            if (_snslabel == string.Empty)
                return;

            RootController.root.networkController.SendSNS(_snslabel,null);
        }

        void OnExecSerial(string result)
        {
            // A failed submission shows no dialog and leaves the typed text in place.
            if (result != "rc_normal")
            {
                return;
            }

            // The cleanup for a successful submission runs when this dialog is closed.
            RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, OnCloseSerialOk, CDIALOG_ID.SERIAL_OK);
        }

        
        void OnCloseSerialOk(GameObject go, string buttonname)
        {
            RootController.root.dialogController.ReleaseDialog(go);

            // -1 clears the friend row; any other value clears the serial row at that index.
            if (_selectindex == -1)
            {
                _frienditem.ResetLabelText();
            }
            else
            {
                var si = _serialitemlist[_selectindex];
                si.ResetLabelText();
            }

            // Refreshes the money display after the success dialog closes.
            RootController.root.mainStatus.UpdateMoney();
        }

    }
}

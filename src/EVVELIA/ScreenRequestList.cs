/*
 * Lists the town orders from DATAPOOL as RequestItem rows and routes their button clicks. Null
 * entries and id 0 are skipped but keep their array index, so _requestitem may hold nulls and
 * button names map straight back into _townparam. A row's main button opens the detail screen, its
 * close button confirms and deletes the order, and its get button confirms and asks the server to
 * reload the order after a local time check. Each successful server call rebuilds this screen
 * through SetScreen, and Update drives the countdowns when some order has a nonzero reload.
 */
using UnityEngine;
using System;

using staticdata;
using LitJson;

namespace EVVELIA{
    // ① クラス宣言
	public class ScreenRequestList : ScreenBase {

        // ② メンバ宣言
        public GameObject _prefabListItem;
        public GameObject _parent;

        readonly string BUTTON_NAME = "Button_Request_";
        readonly string BUTTON_CLOSE_NAME = "Button_Close_Request_";
        readonly string BUTTON_GET_NAME = "Button_Get_Request_";

        private int _selectindex;

        private town_order_t[] _townparam;
        private RequestItem[] _requestitem;
        private bool _updatetime;

	
        // Use this for initialization
        public override void CreateScreen()
        {
            int apilength = 0;
            _townparam = DATAPOOL.root.town_order;
            if (_townparam != null && _townparam.Length > 0)
            {
                apilength = _townparam.Length;
            }

            if (apilength > 0)
            {
                _requestitem = new RequestItem[apilength];

                int count = 0;

                for (int i = 0; i < apilength; ++i)
                {
                    if (_townparam[i] == null)
                    {
                        continue;
                    }

                    // An id of 0 counts as an empty slot and gets no row.
                    if (_townparam[i].id == 0)
                    {
                        continue;
                    }

                    GameObject go = NGUITools.AddChild(_parent, _prefabListItem);
                    NGUITools.SetLayer(go, _parent.layer);
                    // Only rows that are shown advance count, so rows stack 190 units apart from y
                    // = 10 with no gaps. The third shown row sits at -370.
                    go.transform.localPosition = new Vector3(0f, 10f - (float)count * 190f, 0f);

                    _requestitem[i] = go.GetComponent<RequestItem>();
                    _requestitem[i].Initialize(i, _townparam[i]);

                    // Any nonzero reload turns on per-frame UpdateTime for every row. Each
                    // RequestItem ignores the call unless it is counting down.
                    if (_townparam[i].reload != 0)
                    {
                        _updatetime = true;
                    }

                    count++;
                }
            }

            UIScrollView uiscroll = _parent.GetComponent<UIScrollView>();
            // Returns the scroll bar and content to the top after the rows are added.
            uiscroll.verticalScrollBar.value = 0;
            uiscroll.ResetPosition();

            base.CreateScreen();
        }

        private void ButtonClicked(string buttonname)
        {
            int len;
            int index;

            switch(buttonname)
            {
                case "Button_Back":
                    RootController.root.screenController.SetScreen(SCREEN_ID.TOWN_TOP_SCREEN);
                    return;
            }

            // The three prefixes do not overlap: "Button_Request_" is not part of
            // "Button_Close_Request_" or "Button_Get_Request_", so each name matches only one of
            // these checks.
            if (buttonname.Contains(BUTTON_NAME) == true)
            {
                len = BUTTON_NAME.Length;
                // The suffix is the array index passed to Initialize, so "Button_Request_2"
                // selects _townparam[2].
                index = int.Parse(buttonname.Substring(len));

                dd_DataCommon.root.townrequest = _townparam[index];
                RootController.root.screenController.PushScreen(SCREEN_ID.REQUESDETAIL_SCREEN);
                return;
            }

            if (buttonname.Contains(BUTTON_CLOSE_NAME) == true)
            {
                len = BUTTON_CLOSE_NAME.Length;
                index = int.Parse(buttonname.Substring(len));
                
                // _selectindex carries the chosen row across to the dialog callback.
                _selectindex = index;


                RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, OnDeleteRequest, new DialogCommon.IdWithReplacer ( CDIALOG_ID.REQUESTDELETECHECK, null ) );
                return;
            }

            if (buttonname.Contains(BUTTON_GET_NAME) == true)
            {
                len = BUTTON_GET_NAME.Length;
                index = int.Parse(buttonname.Substring(len));

                _selectindex = index;

                ReplaceTable[] replacer = new ReplaceTable[1];
                // $CRYSTAL$ is filled with 3, the same cost that RequestItem displays.
                replacer[0] = new ReplaceTable("$CRYSTAL$", 3.ToString());
                RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, OnGetRequest, new DialogCommon.IdWithReplacer(CDIALOG_ID.REQUESTGETCHECK, replacer));

                return;
            }
        }

        private void OnDeleteRequest(GameObject go, string buttonname)
        {
            // The dialog is released before its result is acted on.
            RootController.root.dialogController.ReleaseDialog(go);
            switch (buttonname)
            {
                case "Button_Yes":
                    RootController.root.networkController.DoOrderDelete(_townparam[_selectindex].id, OnOrderDelete);
                    break;
                case "Button_No":
                    break;
            }
        }

        private void OnOrderDelete(string result)
        {
            if (result != "rc_normal")
            {
                Debug.Log("OnOrderDelete:" + result);
                return;
            }

            // Reloads this screen so the rows are rebuilt from DATAPOOL.
            RootController.root.screenController.SetScreen(SCREEN_ID.REQUESTLIST_SCREEN);
        }

        private void OnGetRequest(GameObject go, string buttonname)
        {
            RootController.root.dialogController.ReleaseDialog(go);
            switch (buttonname)
            {
                case "Button_Yes":
                    //リクエストの時間が来てたら、リクエスト取得後のフィールドが動くので もう無理だー
                    if(_requestitem[_selectindex].CheckTime() == true)
                    {
                        RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, null, CDIALOG_ID.REQUEST_TIME_ALREADY_OVER);
                        return;
                    }
                    RootController.root.networkController.DoOrderReload(_townparam[_selectindex].id, OnOrderReload);
                    break;
                case "Button_No":
                    break;
            }
        }

        private void OnOrderReload(string result)
        {
            if (result != "rc_normal")
            {
                Debug.Log("OnOrderReload:" + result);
                return;
            }

            // Refreshes the header status before the list is rebuilt.
            RootController.root.mainStatus.MainStatusUpdate();

            RootController.root.screenController.SetScreen(SCREEN_ID.REQUESTLIST_SCREEN);
        }

        void Update()
        {
            if(_updatetime == false)
            {
                return;
            }

            // _updatetime is only set while rows are being created, so _requestitem is allocated
            // whenever this loop runs. Null slots are skipped orders.
            int cnt = _requestitem.Length;
            for(int i = 0; i < cnt; ++i)
            {
                if(_requestitem[i] == null)
                {
                    continue;
                }
                _requestitem[i].UpdateTime();
            }
        }
    }
}

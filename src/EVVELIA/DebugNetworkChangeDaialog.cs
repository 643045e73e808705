/*
 * Debug dialog that lists a fixed set of server base addresses as generated buttons. Choosing one
 * rewrites DefConst's base, rebuilds the derived URLs, and points both the JSON-RPC client and
 * LocalStore at the new RPC URL. Each button's name carries its array index, and that index ties a
 * click back to its address. Close and Back pass the client's current RPC URL to the listener
 * before the dialog is released.
 */
using System;
using UnityEngine;
using EVVELIA;

namespace EVVELIA
{
    public class DebugNetworkChangeDaialog : DialogBase
    {
        /// <summary>
        /// ButtonClicked removes this prefix from a button name to get back the index into
        /// _addList.
        /// </summary>
        private const string _BUTTON_LABEL = "MENU_";

        public GameObject _parent;
        public UILabel _labelNowURL;
        public GameObject _prefabButton;
        private GameObject[] _btns;

        private string[] _addList;

        public override void CreateScreen(int id, DialogAction listener, object option)
        {
            _labelNowURL.text = LocalStore.JsonRpcURL;
            // Order matters here: the button created at position i selects entry i of this array.
            _addList = new string[]{
                "http://203.0.113.10:10081/dd/",
                "http://203.0.113.10:10081/dd_daily/",
                "http://192.168.56.101/",
                "http://192.168.2.167:19080/dd/",
                "http://192.168.2.167:8180/dd/",
                "http://192.168.2.167:18080/dd/",
                "http://192.168.2.122/dd/",
                "http://203.0.113.11/dd/",
                "http://192.168.2.131/dd/"
            };

            int num = _addList.Length;
            _btns = new GameObject[num];
            for (int i = 0; i < num; i++)
            {
                _btns[i] = NGUITools.AddChild(_parent, _prefabButton);
                NGUITools.SetLayer(_btns[i], _parent.layer);
                // The "D2" format gives names MENU_00 through MENU_08, and "MENU_07" parses back
                // to 7.
                _btns[i].name = _BUTTON_LABEL + i.ToString("D2");
                _btns[i].transform.Find("Label").GetComponent<UILabel>().text = _addList[i];
            }

            base.CreateScreen(id, listener, option);
        }


        protected override void OnCloseScreen()
        {
            RootController.root.dialogController.OnCloseScreen(gameObject);
        }

        protected override void ButtonClicked(string buttonname)
        {
            Debug.Log("buttonname = " + buttonname);
            switch (buttonname)
            {
                case "Button_Close":
                case "Button_Back":
                    // The listener gets null as its first argument and the active RPC URL as its
                    // second, before the dialog object is released.
                    _listener(null, jsonrpc_client.jsonrpc_url);
                    RootController.root.dialogController.ReleaseDialog(gameObject);
                    break;
                default:
                    RootController.root.soundController.PlaySE(CommonSound.Action.BUTTON);
                    // Every other button name is expected to be the MENU_ prefix followed by
                    // digits that are a valid index into _addList.
                    int no = int.Parse(buttonname.Substring(_BUTTON_LABEL.Length));
                    DefConst.URL_BASE = _addList[no];
                    DefConst.ResetUrlBase();
                    // RPC_URL is read only after ResetUrlBase has run on the new base.
                    jsonrpc_client.jsonrpc_url = DefConst.RPC_URL;
                    LocalStore.JsonRpcURL = DefConst.RPC_URL;
                    // After a pick the label shows the chosen base address, while on opening it
                    // shows the stored RPC URL.
                    _labelNowURL.text = _addList[no];
                    break;
            }
        }
    }
}

/*
 * Lists unclaimed presents. CreateScreen requests the list from the server, and setup finishes in
 * OnGetPresentList, which builds the rows, sets the header from a client text entry, and only then
 * runs base.CreateScreen. Claiming one row or all of them goes through the network controller. On
 * success or either over-limit result, the list is rebuilt from DATAPOOL and the money display
 * refreshed; the item-get dialog appears only on plain success.
 */
namespace EVVELIA
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	
	public class PresentScreen : ScreenBase
	{
		private const string _MENU_PASS = "Anchor_Top/Panel_Menu";
		private const string _BUTTON_MENU = "BUTTON_MENU_";

		private float _HEIGHT = 160;
		private float _START_POS_Y = 0;

		public GameObject _prefab_menu;

		private GameObject _parent;
		
		// menu
		private GameObject[] _btns_menu = null;
		
		public GameObject _goNoneWindow;

		present_t[] _presentList;

        public dd_Number _itemMax;
        public dd_Number _itemNum;

        int _index;

        public UILabel _labelTitle;
        public UILabel _labelText;

        public GameObject _goAllGetButton;

        public override void CreateScreen()
		{
			dd_ScrollBar sb = contentsRoot.Find("Anchor_Top/Panel_Image/ScrollBar").GetComponent<dd_ScrollBar>();
			sb.SetScrollBar(560);

            // Base setup is deferred to the callback. For any result other than "rc_normal", the
            // callback logs and returns without running it.
            RootController.root.networkController.GetPresentList(OnGetPresentList);
		}

        private void OnGetPresentList(string result)
        {
            if (!result.Equals("rc_normal"))
            {
                Debug.LogError("OnGetPresentList Error result = " + result);
                return;
            }

            _presentList = DATAPOOL.root.present;
            _parent = contentsRoot.Find(_MENU_PASS).gameObject;
            SetButton();

            staticdata.clientText cT = dd_DataPool.root.GetSDClientTextData(41);
            _labelTitle.text = cT.title;
            _labelText.text = cT.message;

            base.CreateScreen();
        }
		
		private void SetButton()
		{
			
			UIScrollView sv = contentsRoot.Find(_MENU_PASS).GetComponent<UIScrollView>();
			sv.SetDragAmount(0f, 0f, true);
			sv.ResetPosition();
			
			DeleteButtonList();

			int max = _presentList.Length;
			_btns_menu = new GameObject[max];
			_slideInObjectAll.Clear();
			
			float screenheight = Screen.height * RootController.root.screenController._screenRatio;
			UIPanel panel = _parent.GetComponent<UIPanel>();
			float height = screenheight + panel.topAnchor.absolute - panel.bottomAnchor.absolute;
			
			for (int i = 0; i < max; i++)
			{
				
				_btns_menu[i] = NGUITools.AddChild(_parent, _prefab_menu);
				NGUITools.SetLayer(_btns_menu[i], _parent.layer);
				_btns_menu[i].name = _BUTTON_MENU + i.ToString("D2");
				
				_btns_menu[i].GetComponent<PresentItem>().SetPresentData(_presentList[i], _btns_menu[i].name);
				_btns_menu[i].gameObject.transform.localPosition = new Vector3(-10f, _START_POS_Y - _HEIGHT * i, 0f);
				
				if (height > _HEIGHT * i)
				{
					SlideInObject o = new SlideInObject(_btns_menu[i], 700);
					List<SlideInObject> l = new List<SlideInObject>();
					l.Add(o);
					_slideInObjectAll.Add(l);	
				}
			}
			
			sv.ResetPosition();
			sv.SetDragAmount(0f, 0f, true);

            // Shows a fixed cap of 99 next to the number of presents.
            _itemMax.UpdateNumber("/" + 99.ToString(), dd_Number.NumberColor.WHITE, false);
			_itemNum.UpdateNumber(max.ToString(), dd_Number.NumberColor.WHITE, false);

            // An empty list shows the empty-state window and hides the claim-all button.
            if (max > 0)
            {
                _goNoneWindow.SetActive(false);
                _goAllGetButton.SetActive(true);
            }
            else
            {
                _goNoneWindow.SetActive(true);
                _goAllGetButton.SetActive(false);
            }
        }

		private void DeleteButtonList()
		{
			if (_btns_menu == null)
			{
				return;
			}
			
			for (int i = _btns_menu.Length - 1; i >= 0; --i)
			{
				Destroy(_btns_menu[i]);
				_btns_menu[i] = null;
			}
			_btns_menu = null;
		}
		
		public override void OnOpenScreen()
		{
			base.OnOpenScreen();
		}
		
		public override void OnFinishScreen()
		{
			base.OnFinishScreen();
		}
		
		public override void OnCloseScreen()
		{
			base.OnCloseScreen();
		}

		public void ButtonClicked(string btnname)
		{
			Debug.Log(btnname);
			switch (btnname)
			{
				case "Button_Back":
					{
                        RootController.root.screenController.SetScreen(SCREEN_ID.MAP_SCREEN);
                    }
					break;
				case "Button_GetLog":
					{
                        RootController.root.screenController.SetScreen(SCREEN_ID.PRESENT_LOG_SCREEN);
                    }
					break;
                case "Button_GetAll":
                    {
                        RootController.root.networkController.GetPresentAll(OnGetPresentAll);
                    }
                    break;
				default:
                    // Row buttons are named by SetButton. "BUTTON_MENU_07" leaves "07" after the
                    // prefix, which parses to 7. _index is kept so that OnGetPresent can find the
                    // row.
                    if (btnname.Contains(_BUTTON_MENU))
                    {
			            _index = int.Parse(btnname.Substring(_BUTTON_MENU.Length));
                        // The claim request uses the present's id, not the row index.
                        RootController.root.networkController.GetPresent(_presentList[_index].id, OnGetPresent);
                    }
					break;
			}
		}

        private void OnGetPresent(string result)
        {
            // Three result codes count as handled; any other code is logged and leaves the list
            // untouched.
            if (result != "rc_normal"
                && result != "rc_present_item_over_all"
                && result != "rc_present_item_over_time")
            {
                Debug.Log("OnGetPresent error = " + result);
                return;
            }

            _btns_menu[_index].GetComponent<PresentItem>().UpdateGetState(true);

            // The over-limit results still rebuild the list, but they skip the item-get dialog.
            if (result != "rc_present_item_over_all"
                && result != "rc_present_item_over_time")
            {
                RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, null, CDIALOG_ID.EXCHANGE_ITEM_GET);
            }

            // The list is read again from DATAPOOL after the request, and every row is rebuilt.
            _presentList = DATAPOOL.root.present;
            SetButton();

            RootController.root.mainStatus.UpdateMoney();
        }

        /// <summary>
        /// Same result handling as OnGetPresent, but no single row is marked first.
        /// </summary>
        private void OnGetPresentAll(string result)
        {
            if (result != "rc_normal"
                && result != "rc_present_item_over_all"
                && result != "rc_present_item_over_time")
            {
                Debug.Log("OnGetPresentAll error = " + result);
                return;
            }

            if (result != "rc_present_item_over_all"
                && result != "rc_present_item_over_time")
            {
                RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, null, CDIALOG_ID.EXCHANGE_ITEM_GET);
            }

            _presentList = DATAPOOL.root.present;
            SetButton();

            RootController.root.mainStatus.UpdateMoney();
        }
    }
}

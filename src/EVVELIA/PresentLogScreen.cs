/*
 * Lists received presents from DATAPOOL.root.present_log. SetButton rebuilds one PresentItem row
 * per entry, stacked 160 units apart. Only rows whose offset lies within the visible panel height
 * are queued for slide-in. Back returns to the present screen.
 */
namespace EVVELIA
{
	using System.Collections.Generic;
	using UnityEngine;
	
	public class PresentLogScreen : ScreenBase
	{
		private const string _MENU_PASS = "Anchor_Top/Panel_Menu";
		private const string _BUTTON_MENU = "BUTTON_MENU_";

		private float _HEIGHT = 160;
		private float _START_POS_Y = 0;

		public GameObject _prefab_menu;

		private GameObject _parent;
		
		// menu
		private GameObject[] _btns_menu = null;

		present_log_t[] _presentList;

        public dd_Number _itemMax;
        public dd_Number _itemNum;

        int _index;

		public override void CreateScreen()
		{
			dd_ScrollBar sb = contentsRoot.Find("Anchor_Top/Panel_Image/ScrollBar").GetComponent<dd_ScrollBar>();
			sb.SetScrollBar(560);
			
			_presentList = DATAPOOL.root.present_log;
			_parent = contentsRoot.Find(_MENU_PASS).gameObject;
			SetButton();

			base.CreateScreen();
		}
		
		private void SetButton()
		{
			
			UIScrollView sv = contentsRoot.Find(_MENU_PASS).GetComponent<UIScrollView>();
			sv.SetDragAmount(0f, 0f, true);
			sv.ResetPosition();
			
			// Destroys the rows from any earlier build so that rebuilding does not stack
			// duplicates.
			DeleteButtonList();

			int max = _presentList.Length;
			_btns_menu = new GameObject[max];
			_slideInObjectAll.Clear();
			
			float screenheight = Screen.height * RootController.root.screenController._screenRatio;
			UIPanel panel = _parent.GetComponent<UIPanel>();
			// Visible height is the scaled screen height adjusted by the panel anchors. For
			// example, at 900, rows 0 to 5 (offsets 0 to 800) slide in and row 6 (offset 960) does
			// not.
			float height = screenheight + panel.topAnchor.absolute - panel.bottomAnchor.absolute;
			
			for (int i = 0; i < max; i++)
			{
				
				_btns_menu[i] = NGUITools.AddChild(_parent, _prefab_menu);
				NGUITools.SetLayer(_btns_menu[i], _parent.layer);
				// Produces names such as "BUTTON_MENU_03", with the index padded to two digits.
				_btns_menu[i].name = _BUTTON_MENU + i.ToString("D2");
				
				_btns_menu[i].GetComponent<PresentItem>().SetPresentLogData(_presentList[i]);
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

            // Shows a fixed cap of 200 next to the current count of log entries.
            _itemMax.UpdateNumber("/" + 200.ToString(), dd_Number.NumberColor.WHITE, false);
            _itemNum.UpdateNumber(max.ToString(), dd_Number.NumberColor.WHITE, false);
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
                        RootController.root.screenController.SetScreen(SCREEN_ID.PRESENT_SCREEN);
                    }
					break;
			}
		}
	}
}

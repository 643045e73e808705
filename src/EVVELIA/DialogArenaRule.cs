/*
 * Shows the arena rules as a list of headline buttons built from DataArena's rule data. Pressing a
 * button switches to a detail view with a title and scrollable text. Button names encode the list
 * index, and the Back button returns to the list and restores the cached heading. The list stays
 * hidden until the open animation finishes.
 */
namespace EVVELIA
{
	using UnityEngine;

	public class DialogArenaRule : DialogBase
	{
		const string _BUTTON_LABEL = "MENU_";

		// 何を選んだか読み込むよう
		int _SelectedMenu;

		// ルール説明リスト
		RuleData[] _ListRuleData;

		// ボタンリスト
		GameObject[] _btns_menu;

        /// <summary>
        /// Heading from client text 122, kept so that Back can restore it without another lookup.
        /// </summary>
        string _ruleText; // 何度も検索で探さないように

        // ウィンドウ部分
        public GameObject _prefabHeadline;
        public GameObject _parent;
        public GameObject _parentLabel;
        public GameObject _goLabelText;
        public GameObject _goButtonBack;    // 戻るボタン
		public UILabel _labelText; // 詳細テキスト
		public UILabel _labelTitle;
        public dd_ScrollBar _scrollBar;

		override public void CreateScreen (int id, DialogAction listener, object option)
		{
            _scrollBar.SetScrollBar(350);

            _ListRuleData = DataArena.root._ListRuleData;
            _SelectedMenu = 0;

            staticdata.clientText sdText = EVVELIA.dd_DataPool.root.GetSDClientTextData(122);
            _ruleText = sdText.message;
            _labelTitle.text = _ruleText;

            _goLabelText.SetActive(false);
            _goButtonBack.SetActive(false);

            int iMax = _ListRuleData.Length;
			_btns_menu = new GameObject[iMax];

			for (int i = 0; i < iMax; i++) {
				_btns_menu[i] = NGUITools.AddChild (_parent, _prefabHeadline);
				NGUITools.SetLayer (_btns_menu[i], _parent.layer);
                // Names are MENU_ plus a two-digit index, for example MENU_03, which ButtonClicked
                // parses back to 3.
                _btns_menu[i].name = _BUTTON_LABEL + i.ToString ("D2");
				// Buttons start at y -40 and step down by 70, so index 2 sits at -180.
				_btns_menu[i].transform.localPosition = new Vector3 (0f, -40f + (-70f * i), 0f);
			}
				
			UpdateItems ();

            // 最初にスクロールしているように見えるのを防ぐ
            UIScrollView sv = _parent.GetComponent<UIScrollView>();
            // The scroll view is reset while still active and then hidden until FinishOpenScreen
            // shows it.
            sv.verticalScrollBar.value = 0;
            sv.ResetPosition();

            _parent.SetActive(false);

            base.CreateScreen(id, listener, option);
        }

        protected override void FinishOpenScreen()
        {
            _parent.SetActive(true);
            base.FinishOpenScreen();
        }

		protected override void OnCloseScreen()
		{
			RootController.root.dialogController.OnCloseScreen (this.gameObject);
		}

		protected override void ButtonClicked(string buttonname)
		{
			Debug.Log ("buttonname = " + buttonname);

			switch (buttonname) {
			case "Button_Close":
				RootController.root.dialogController.ReleaseDialog (this.gameObject);
				break;
			case "Button_Back":
                    _goLabelText.SetActive(false);
                    _goButtonBack.SetActive(false);
                    _parent.SetActive(true);
                    _labelTitle.text = _ruleText;
                    // The bar is turned on here even if the detail view had hidden it.
                    _scrollBar.gameObject.SetActive(true);

				break;
			default:
				// Any button name not matched above must be MENU_ followed by digits, or int.Parse
				// throws.
				int selectMenu = int.Parse (buttonname.Substring (_BUTTON_LABEL.Length));
				_SelectedMenu = selectMenu;

				// 詳細部分表示
				UpdateRuleDetail(_SelectedMenu);

                _goButtonBack.SetActive(true);
				_parent.SetActive(false);
				break;
			}

		}

		void UpdateRuleDetail(int index)
		{
			// タイトル
			_labelTitle.text = _ListRuleData[index]._menu;

            _goLabelText.SetActive(true);
			_labelText.text = _ListRuleData[index]._text;

            UIPanel panel = _parentLabel.GetComponent<UIPanel>();
            // The clip offset and label position are reset each time, so a new rule opens at its
            // top rather than where the previous one was scrolled.
            panel.clipOffset = new Vector2(0f, 0f);
            _parentLabel.transform.localPosition = new Vector3(0f, 182f, 0f);

            UIScrollView scroll = _parentLabel.GetComponent<UIScrollView>();


            // Scrolling and the bar are enabled only when the text is taller than 440.
            if (_labelText.localSize.y > 440)
            {
                scroll.enabled = true;
                _scrollBar.gameObject.SetActive(true);
            }
            else
            {
                scroll.enabled = false;
                _scrollBar.gameObject.SetActive(false);
            }
        }

		void UpdateItems()
		{
            int iMax = _ListRuleData.Length;
            for (int i = 0; i < iMax; i++)
            {
				UISprite spriteGra = _btns_menu[i].transform.Find ("Sprite").GetComponent<UISprite> ();

				spriteGra.spriteName = GetMenuSpriteName (i);
			}
        }

		string GetMenuSpriteName(int index)
		{
			return _ListRuleData [index]._graId;
		}
	}
}

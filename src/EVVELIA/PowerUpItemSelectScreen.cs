/*
 * Lists the HP, ATK, DEF and SPD power-up items the player owns beside the current character's
 * stats. Each list button is named by its item ID and registered in powerUpItemTable. A click
 * looks the item up, stores it in dd_DataCommon.root._itemData and opens the consume dialog.
 * Buttons for stats already at the growth cap are disabled and masked. When the dialog returns a
 * numeric gain, the stats and list are rebuilt and a floating "+N" animates over the matching
 * stat: a scale tween, then a rise with a delayed fade, then destruction.
 */
using UnityEngine;
using System.Collections;
using staticdata;
namespace EVVELIA {
	public class PowerUpItemSelectScreen: ScreenBase {
		/// <summary>
		/// Path prefix used with contentsRoot.Find to reach the stat anchors.
		/// </summary>
		const string Anchor_TopStr = "Anchor_Top/";

		public dd_ScrollBar _sb;
		public GameObject selected_character;
		public GameObject weaponIcon;
		public const int EquipWeaponIndex = 0;
		public GameObject accessoryIcon;
		public const int EquipAccessoryIndex = 1;



		public GameObject powerUpItemButton;
		/// <summary>
		/// Maps each item ID string to its ItemData. It is refilled on each list rebuild and read
		/// by ButtonClicked's default case.
		/// </summary>
		private Hashtable powerUpItemTable = new Hashtable();
		/// <summary>
		/// Maps each item ID string to the icon created for it in the list.
		/// </summary>
		private Hashtable powerUpItemWeaponIcon = new Hashtable();
		public GameObject powerUpItemIcon;
		public GameObject numberHP;
		public GameObject numberAtk;
		public GameObject numberDef;
		public GameObject numberSpd;

		public GameObject _panellist;
		public GameObject _panelcharacter;
		public dd_Number _numparamhp;
		public dd_Number _numparamspd;
		public dd_Number _numparamatk;
		public dd_Number _numparamdef;
		public UILabel _labelname;
		public UILabel _labeltitle;

		public dd_Number[] _numparams = null;
		public dd_Number[] _numruneparams = null;
		private chara chara_data;

		protected dd_WeaponIcon selectedWeaponIcon;
		/// <summary>
		/// The floating "+N" number currently animating; it is set to null when destroyed, and each
		/// animation step returns early if it is null.
		/// </summary>
		private GameObject powUpNumberObj;

		/// <summary>
		/// Buttons from the last rebuild, destroyed at the start of the next one.
		/// </summary>
		private GameObject[] powerUpItemButtonObjArray = null;
		public GameObject _panelwarning;
		public UILabel _labelwarning;

        private void Start()
        {

        }
		public override void CreateScreen() {
			base.CreateScreen();

			// The character panel runs first: UpdateCharacterParamNumbers writes fresh data into
			// DataCharacter.root._charaData, and the list's growth checks then read that data.
			InitializeCharacterInfoPanel ();
			UpdatePowerUpItemList();
		}
		private void UpdatePowerUpItemList()
        {
            // パワーアップアイテム一覧を更新
            if(powerUpItemButtonObjArray != null)
            {
                for(int i = 0; i < powerUpItemButtonObjArray.Length; i++)
                {
                    NGUITools.Destroy(powerUpItemButtonObjArray[i]);
                }
            }
            // Cleared because Hashtable.Add throws on a duplicate key, so a rebuild would fail on
            // IDs kept from the previous list; IDs within one list must also be unique.
            this.powerUpItemTable.Clear();
            this.powerUpItemWeaponIcon.Clear();
            // Only items of these four types are fetched for the list.
            int[] types = new int[4];
            // 表示対象までindexは入力
            types[0] = (int)dd_Item.ItemType.HP;
            types[1] = (int)dd_Item.ItemType.ATK;
            types[2] = (int)dd_Item.ItemType.DEF;
            types[3] = (int)dd_Item.ItemType.SPD;
            dd_DataPool.ItemData[] powerUpItems = dd_DataPool.root.GetItemDataList(types);

            powerUpItemButtonObjArray = new GameObject[powerUpItems.Length];
		    for(int i = 0; i < powerUpItems.Length; i++)
		    {
                dd_DataPool.ItemData powerUpItem = powerUpItems[i];

                // Each button takes the list panel's layer.
                GameObject itemButton = (GameObject)NGUITools.AddChild(this._panellist.gameObject, this.powerUpItemButton);
                itemButton.layer = this._panellist.layer;

                powerUpItemButtonObjArray[i] = itemButton;
                GameObject itemTmpObj = null;

                if(itemButton != null)
                {
                    itemTmpObj = itemButton.transform.FindChild("ItemNameLabel").gameObject;
                    if(itemTmpObj != null)
                    {
                        UILabel itemNameLabel = itemTmpObj.GetComponent<UILabel>();
                        itemNameLabel.text = powerUpItem.sd.name;
                    }
                    itemTmpObj = itemButton.transform.FindChild("ItemDescriptionLabel").gameObject;
                    if(itemTmpObj != null)
                    {
                        UILabel itemDescLabel = itemTmpObj.GetComponent<UILabel>();
                        itemDescLabel.text = powerUpItem.sd.text;
                    }
                    itemTmpObj = itemButton.transform.FindChild("Sprite_Icon").gameObject;
                    GameObject itemIconObj = (GameObject)NGUITools.AddChild(itemTmpObj, powerUpItemIcon);
                    itemIconObj.transform.localPosition = new Vector3(0 ,0, 0);
		            itemIconObj.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
                    dd_WeaponIcon weaponIcon = itemIconObj.GetComponent<dd_WeaponIcon>();
                    weaponIcon.Initialize();
                    weaponIcon.SetItemData(powerUpItem.sd);
                    weaponIcon.SetHaveNum(powerUpItem.num);
                    // The button name becomes the item ID, which ButtonClicked receives as btnname
                    // and looks up in powerUpItemTable.
                    itemButton.name = powerUpItem.sd.ID.ToString();
                    this.powerUpItemTable.Add(powerUpItem.sd.ID.ToString(), powerUpItem);
                    this.powerUpItemWeaponIcon.Add(powerUpItem.sd.ID.ToString(), weaponIcon);

                    // パワーアップアイテムの使用が強化上限に達している場合は押せない
                    UIButton button = itemButton.GetComponent<UIButton>();
                    // One computed flag both disables the button and shows the mask, so the two
                    // always agree.
                    bool isGrowthEnable = IsGrowthEnableItem(powerUpItem, DataCharacter.root._sdChara, DataCharacter.root._charaData);
                    if(button != null)
                    {
                        button.isEnabled = isGrowthEnable;
                    }
                    // 押せない時はパワーアップ用のマスクが被さるようにする
                    GameObject maskObj = itemButton.transform.FindChild("Mask").gameObject;
                    if(maskObj != null)
                    {
                        maskObj.SetActive(!isGrowthEnable);
                    }
                }
            }
            // Scrolls back to the start and re-lays out the grid after the buttons are replaced.
            UIScrollView scrollViewComponent = _panellist.GetComponent<UIScrollView>();  // 初期位置に戻る
            scrollViewComponent.SetDragAmount(0, 0, true);
            scrollViewComponent.ResetPosition();
            UIGrid itemGrid = this._panellist.GetComponent<UIGrid>();  // 各アイテムの間を空ける間隔調整。
            itemGrid.Reposition();
			
			// アイテムが1つもない場合
			if (powerUpItems.Length == 0)
			{
				// 表示
				clientText txt = dd_DataPool.root.GetSDClientTextData (192);
				// An empty list shows client text entry 192 as a warning; if that text is missing,
				// the panel's state is left as it was.
				if (txt != null)
				{
					_labelwarning.text = txt.message;
					_panelwarning.SetActive (true);
				}
			}
			else
			{
				// 非表示
				_panelwarning.SetActive (false);
			}
        }


        /// <summary>
        /// True while the item's stat growth is strictly below floor(max / 5); false for null
        /// arguments or an unknown type. Example: max_atk 123 gives 24, so m_atk 23 is true and 24
        /// is false.
        /// </summary>
        public bool IsGrowthEnableItem(dd_DataPool.ItemData itemData, staticdata.chara charaStaticData, chara_t charaData)
        {
            bool ret = true;
            if(itemData == null || charaStaticData == null || charaData == null)
            {
                return false;
            }
            
            int totalCount = 5; 
            switch(itemData.sd.type)
            {
            case (int)dd_Item.ItemType.HP:
                {
                    ret = charaData.m_hp >= Mathf.FloorToInt((float)charaStaticData.max_hp / (float)totalCount) ? false : true;
                    break;
                }
            case (int)dd_Item.ItemType.ATK:
                {
                    ret = charaData.m_atk >= Mathf.FloorToInt((float)charaStaticData.max_atk / (float)totalCount) ? false : true;
                    break;
                }
            case (int)dd_Item.ItemType.DEF:
                {
                    ret = charaData.m_def >= Mathf.FloorToInt((float)charaStaticData.max_def / (float)totalCount) ? false : true;
                    break;
                }
            case (int)dd_Item.ItemType.SPD:
                {
                    ret = charaData.m_spd >= Mathf.FloorToInt((float)charaStaticData.max_spd / (float)totalCount) ? false : true;
                    break;
                }
            default:
            {
                Debug.Log("item type error.");
                ret = false;
                break;
            }
            }
            return ret;
        }

		// キャラをそのまま書くだけでいい初期化を実施
		void InitializeCharacterInfoPanel()
		{
			// Without static character data, no model, stats or name labels are set.
			chara_data = DataCharacter.root._sdChara;
			if(chara_data == null)
			{
				return;
			}

			// キャラのモデルデータ生成
			if(selected_character != null)
			{
				// The name matches the "SelectedCharacter" cases in ButtonClicked and
				// ButtonLongPressed.
				GameObject obj = (GameObject)NGUITools.AddChild (this._panelcharacter, selected_character);
				obj.name = "SelectedCharacter";
				obj.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);

				obj.transform.localPosition = new Vector3(-118 , 198 , 0);
				dd_Character charaDisp = obj.GetComponent<dd_Character>();
				if(charaDisp != null)
				{
					charaDisp.SetCharaData(DataCharacter.root._charaData, chara_data);
				}
			}


			// キャラのステータス表示
			UpdateCharacterParamNumbers();

			_labelname.text = chara_data.name[0];
			_labeltitle.text = chara_data.title[0];

			_labelname.gameObject.transform.localPosition = new Vector3(0, 341, 0);
			_labeltitle.gameObject.transform.localPosition = new Vector3(0, 308, 0);
		}

		// キャラのステータス再計算
		void UpdateCharacterParamNumbers()
		{
			// Shows each stat's total with runes, plus the rune part in brackets when it is
			// positive.
			int charaID = DataCharacter.root._charaData.id;	//キャラのidを取得
			chara_t cdata = dd_DataPool.root.GetCharaData(charaID);	//キャラのidを渡してキャラの強化状態を取得
			if(cdata != null)
			{
				int[] baseParams = DataCharacter.root.CalcBaseParams(cdata, -1, -1);
				int[] paramsWithRune = DataCharacter.root.CalcParamsWithRune(cdata, -1, -1);
				for(int i=0; i<4; ++i)
				{
					_numparams[i].UpdateNumber(paramsWithRune[i].ToString(), dd_Number.NumberColor.BASECOLOR);

					int runeparam = paramsWithRune[i] - baseParams[i];
					if(runeparam <= 0){
						_numruneparams[i].UpdateNumber(string.Empty, dd_Number.NumberColor.BASECOLOR);
					}
					else{
						_numruneparams[i].UpdateNumber("[+" + runeparam.ToString() + "]", dd_Number.NumberColor.BASECOLOR);
					}
				}
				// Writes the freshly fetched state back so later growth checks and the consume
				// dialog see current values.
				DataCharacter.root._charaData = cdata;
			}
		}

		/// <summary>
		/// Declared with new, so it hides the base method instead of overriding it. Any name not
		/// handled above is treated as an item ID; a Hashtable indexer returns null for a missing
		/// key, so unknown names do nothing.
		/// </summary>
		new public void ButtonClicked(string btnname) {
			switch (btnname) {
				case "Button_Back":
					RootController.root.screenController.SetScreen (SCREEN_ID.POWER_UP_CHARACTER_SELECT_SCREEN);
					break;
				case "SelectedCharacter":
				{
                    RootController.root.screenController.PushScreen (SCREEN_ID.CHARACTER_DETAIL_SCREEN);
					break;
				}
				default:
				{
                    dd_DataPool.ItemData locItemData = this.powerUpItemTable[btnname] as dd_DataPool.ItemData;
                    if(locItemData != null)
                    {
                        dd_DataCommon.root._itemData = locItemData;
                        // OnPowerUpItemConsumed receives the dialog's result string.
                        RootController.root.dialogController.SetDialog(DIALOG_ID.POWER_UP_ITEM_CONSUME_DIALOG, this.OnPowerUpItemConsumed);
                    }
                    break;
                }
			}
		}

		/// <summary>
		/// Only the character model reacts to a long press, routing to the same detail screen as a
		/// click.
		/// </summary>
		public void ButtonLongPressed(string btnname)
		{
			switch (btnname)
			{
			case "SelectedCharacter":
				ButtonClicked("SelectedCharacter");
				break;
			}
		}
        /// <summary>
        /// Acts only when the result parses as an int. A non-numeric result refreshes nothing,
        /// while "0" still rebuilds and animates "+0".
        /// </summary>
        private void OnPowerUpItemConsumed(GameObject go, string powUpValueStr)
        {
            Debug.Log("OnPowerUpItemConsumed " + powUpValueStr);
            int powUpvalue = 0;
            if(int.TryParse(powUpValueStr, out powUpvalue))
            {
                if(this.selectedWeaponIcon != null)
                {
                    int haveNum = dd_DataPool.root.GetItemNum(dd_DataCommon.root._itemData.sd.ID);
                    this.selectedWeaponIcon.SetHaveNum(haveNum);
                }
                this.UpdateCharacterParamNumbers();
                this.UpdatePowerUpItemList();

                // The animated stat follows the type of the item stored for the dialog.
                PowerUpAnimation(dd_DataCommon.root._itemData.sd.type, powUpvalue);
            }
        }

		// type = dd_Item.ItemType.* を入れてください
		private void PowerUpAnimation(int itemType, int powUpValue)
        {
            // Picks the number prefab and the path segment for the stat; an unknown type picks
            // nothing and no animation runs.
            Debug.Log("PowerUpAnimation " + itemType);

			string paramStr = string.Empty;
			GameObject targetObj = null;

			switch (itemType)
            {
                case (int)dd_Item.ItemType.HP:
                {
					paramStr = "HP";
					targetObj = numberHP;
					break;
                }
                case (int)dd_Item.ItemType.ATK:
                {
					paramStr = "Atk";
					targetObj = numberAtk;
					break;
                }
                case (int)dd_Item.ItemType.DEF:
                {
					paramStr = "Def";
					targetObj = numberDef;
					break;
                }
                case (int)dd_Item.ItemType.SPD:
                {
					paramStr = "Spd";
					targetObj = numberSpd;
					break;
                }
            }

			if(targetObj != null)
			{
				// For HP the path is "Anchor_Top/Panel_Number/Param/HP_UpPos"; the number is
				// spawned under that anchor.
				GameObject upPosParentObj = contentsRoot.Find(Anchor_TopStr + "Panel_Number/Param/" + paramStr + "_UpPos").gameObject;
				this.powUpNumberObj = (GameObject)NGUITools.AddChild(upPosParentObj, targetObj);
				
				dd_Number num = this.powUpNumberObj.GetComponent<dd_Number>();
				if(num != null)
				{
					num.UpdateNumber(("+" + powUpValue.ToString()), dd_Number.NumberColor.BLUE);
					// Scales toward 1.75 over 1 second using a custom curve that stays at 0 for
					// the first quarter and then rises. On finish it chains to
					// powUpAnimationTrans, and EventDelegate.Set replaces any earlier handler.
					TweenScale tweenscale = TweenScale.Begin(this.powUpNumberObj, 1.0f, new Vector3(1.75f, 1.75f, 1.0f));
					tweenscale.animationCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.25f, 0), new Keyframe(0.75f, 1), new Keyframe(1.25f, 0));
					EventDelegate.Set(tweenscale.onFinished, this.powUpAnimationTrans);
				}
			}
        }
		private void powUpAnimationTrans()
		{
			if(this.powUpNumberObj == null)
			{
				return;
			}
			// Rises 10 units over 1 second, then is destroyed.
			Vector3 finishedPos = this.powUpNumberObj.transform.localPosition + new Vector3(0, 10, 0);
			TweenPosition tweenPos = TweenPosition.Begin(this.powUpNumberObj, 1.0f, finishedPos);
			EventDelegate.Set(tweenPos.onFinished, this.deletePowUpNumberObj);

			dd_Number num = this.powUpNumberObj.GetComponent<dd_Number>();
			// 0.25秒後にフェードアウト
			Invoke("powUpAnimationFadeOut", 0.25f);
		}

		private void powUpAnimationFadeOut()
		{
			if(this.powUpNumberObj == null)
			{
				return;
			}
			dd_Number num = this.powUpNumberObj.GetComponent<dd_Number>();
			// Fades every non-null digit to alpha 0 over 0.5 seconds, ending about 0.75 seconds
			// into the 1-second rise.
			for(int i = 0; i < num.numbers.Length; i++)
			{
				if(num.numbers[i] == null)
				{
					continue;
				}
				TweenAlpha tweenAlpha = TweenAlpha.Begin(num.numbers[i], 0.5f ,0.0f);
			}
		}
		private void deletePowUpNumberObj()
		{
			if(this.powUpNumberObj != null)
			{
				// Cleared after Destroy so any pending fade or tween step returns early.
				Destroy(this.powUpNumberObj);
				this.powUpNumberObj = null;
			}
		}
	}
}

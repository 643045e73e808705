/*
 * Lets the player pick how many of one power-up item to use on the current character, previews the
 * resulting stats, and sends the use request. CreateScreen reads the item from
 * dd_DataCommon.root._itemData and the character from DataCharacter.root. It fills the item and
 * character panels, then refreshes the counters and the stat preview. The count buttons move
 * _nowNum and re-run UpdateParam and the three display refreshes. Decide snapshots the character's
 * params before calling UseItem, and OnUseItem compares against that snapshot to store the gained
 * amount in _listenerResultMessage before closing.
 */
using UnityEngine;
using staticdata;

namespace EVVELIA
{
    public class PowerUpItemConsumeDialog : DialogBase
    {
		public int _emptyNum;	//dummy

		public UILabel _labelDialogTitle;

        public GameObject _prefabIcon;
        public UILabel _labelItemTitle;
        public UILabel _labelItemText;
        public GameObject _goIconPos;

		public dd_Number _numHave;
		public dd_Number _numNowNum;
        /// <summary>
        /// Number of items to consume. It starts at 1, the down buttons keep it at 1 or more, and
        /// the up buttons keep it at or below _maxNum.
        /// </summary>
        private int _nowNum = 1;
        /// <summary>
        /// Owned count copied in SetItemData; it is the upper limit for _nowNum.
        /// </summary>
        private int _maxNum;
        /// <summary>
        /// Step for the ±X buttons, set to 10 in CreateScreen.
        /// </summary>
        private int _addXNum;
        private bool _addXButtonUse = true;
		public dd_Number _numSell;

        public GameObject _goDownOne;
        public GameObject _goDownX;
        public GameObject _goUpOne;
        public GameObject _goUpX;

        public UISprite _spriteDownX;
        public UISprite _spriteUpX;
        public UISprite _spriteMaskDownX;
        public UISprite _spriteMaskUpX;
        public UISprite _spriteDecide;
        public UIButton _buttondecide;

        public GameObject _prefabchracter;	//パワーアップに表示するキャラクターのprefab
        public GameObject _characterpos;	//キャラクターのpos

        // パワーアップで表記するキャラクターの情報
        public dd_Number[] _baseparams;	//キャラクターのベースパラメータ（hp spd atk def の順)
        public dd_Number[] _runeparams;	//キャラクターのルーンパラメータ（hp spd atk def の順)
		public UILabel _labelcharactername;	//キャラクターの名前UI
		public UILabel _labelcharactertitle; //キャラクターの称号(特技名)UI
        private dd_DataPool.ItemData _itemData;
        /// <summary>
        /// Taken just before the UseItem request and diffed against fresh params in OnUseItem.
        /// </summary>
        private dd_DataPool.CharaParam powUpBeforeParam;	//パワーアップの結果を見るための比較
		private chara chara_data;
		/// <summary>
		/// Indexed hp, spd, atk, def; SetItemData fills at most one slot, so only the stat the item
		/// raises grows in the preview.
		/// </summary>
		private int[] _runepoints = null;	//ルーンスキルの成長ポイント
        /// <summary>
        /// Order matters: SetItemData must run first, because the later refresh calls read
        /// _itemData, _maxNum and _runepoints. base.CreateScreen runs last, after every label is
        /// filled.
        /// </summary>
        public override void CreateScreen(int id, DialogAction listener, object option)
        {
			// キャラクタのデータ
			chara_data = DataCharacter.root._sdChara;

			// 一回あたりの増加幅
			_addXNum = 10;

			// 所有数
			SetItemData();	//所有数のデータ

			// 一回あたりの増加幅のボタンテキスト
			SetAddXButtonNum();

			// 何回行うかのカウントの表示設定
			UpdateNowNum();

			// 残り強化数の表示
			UpdateRemainingPowUpPoint();

			// 残りアイテム数の表示
			UpdateRemainingItemNum();

			// キャラクターの動き
			SetCharacter();

			// 数値の更新
			UpdateParam();


            // The title comes from client text entry 34; if there is none, the prefab's title
            // stays.
            clientText clientData = dd_DataPool.root.GetSDClientTextData(34);
            if (clientData != null)
            {
                _labelDialogTitle.text = clientData.title;
            }

            base.CreateScreen(id, listener, option);
        }

		// パワーアップ用のキャラクターの動き
		private void SetCharacter()
		{
			// If the static character data is null, no model is built and the name labels keep
			// their prefab text.
			chara_data = DataCharacter.root._sdChara;
			if(chara_data == null)
			{
				return;
			}

			// The model is placed under _characterpos at 80% scale; the labels below get fixed
			// local positions.
			GameObject obj = (GameObject)NGUITools.AddChild (_characterpos, _prefabchracter);
			obj.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
			dd_Character charaDisp = obj.GetComponent<dd_Character>();
			if(charaDisp != null)
			{
				charaDisp.SetCharaData(DataCharacter.root._charaData, DataCharacter.root._sdChara);
			}

			_labelcharactername.text = chara_data.name[0];
			_labelcharactertitle.text = chara_data.title[0];
			_labelcharactername.gameObject.transform.localPosition = new Vector3(0, 247, 0);
			_labelcharactertitle.gameObject.transform.localPosition = new Vector3(0, 214, 0);
		}

        // 数値の変動
        private void UpdateParam()
        {
			// Rebuilds the preview from the stored character state. For each stat, the rune part
			// is the current rune bonus plus the item's points times _nowNum, capped at the growth
			// maximum.
			int charaID = DataCharacter.root._charaData.id;	//キャラのidを取得
			chara_t cdata = dd_DataPool.root.GetCharaData(charaID);	//キャラのidを渡してキャラの強化状態を取得
			if(cdata != null)
			{
				int[] baseParams = DataCharacter.root.CalcBaseParams(cdata, -1, -1);
				int[] paramsWithRune = DataCharacter.root.CalcParamsWithRune(cdata, -1, -1);
				for(int i=0; i<4; ++i)
				{
					// Example: base 500 and rune total 540 give a bonus of 40. An HP item worth 3
					// with _nowNum 4 adds 12, making 52. With max_hp 250 the cap is 50, so the
					// display shows 550 and [+50].
					int runeParam = (paramsWithRune[i]-baseParams[i]) + (_runepoints[i]*_nowNum);
					
					// 成長での限界値
					int maxGrowth = GetMaxGrowthValueFromIndex(i);
					if(maxGrowth < runeParam)
					{
						runeParam = maxGrowth;
					}
					
					int shownParam = baseParams[i] + runeParam;

					_baseparams[i].UpdateNumber(shownParam.ToString(), dd_Number.NumberColor.BASECOLOR);
					// A zero or negative bonus shows nothing instead of "[+0]".
					if(runeParam <= 0){
						_runeparams[i].UpdateNumber(string.Empty, dd_Number.NumberColor.BASECOLOR);
					}
					else{
						_runeparams[i].UpdateNumber("[+" + runeParam.ToString() + "]", dd_Number.NumberColor.BASECOLOR);
					}
				}
			}
			// Decide is disabled whenever the count is 0.
			if(_nowNum == 0)
			{
				_buttondecide.isEnabled = false;
			}
			else
			{
				_buttondecide.isEnabled = true;
			}
        }

        // 選択されたアイテムのデータの展開
        private void SetItemData()
        {
			int num = 0; //今のアイテムの所有数
			string itemname = string.Empty;	//アイテムの名前
			string itemtext = string.Empty;	//アイテムの説明文

            // アイテム画面
            GameObject prefabicon = (GameObject)NGUITools.AddChild(_goIconPos, _prefabIcon);
            dd_WeaponIcon weaponIcon = prefabicon.GetComponent<dd_WeaponIcon>();
            weaponIcon.Initialize();

			// アイテムのデータをセットする
			_itemData = dd_DataCommon.root._itemData;
			// The item chosen on the selection screen arrives through
			// dd_DataCommon.root._itemData; its num is the owned count.
			num = _itemData.num;
			itemname = _itemData.sd.name;
			itemtext = _itemData.sd.text;
			weaponIcon.SetItemData(_itemData);


			// アイテムのデータを文字にして反映
			_labelItemTitle.text = itemname;
			_labelItemText.text = itemtext;
			_numHave.UpdateNumber(num.ToString(), dd_Number.NumberColor.BASECOLOR);
			_numHave.UpdateDepth(35);

			// ルーンスキルの成長ポイントを突っ込む
			_runepoints = new int[4];
			for (int i=0; i<4; i++){
				// 初期化
				_runepoints[i] = 0;
			}
			// Maps the item type to its stat slot in hp, spd, atk, def order. ATK (6) goes to
			// index 2 and SPD (8) to index 1. Any other type leaves all slots at 0, so the preview
			// adds nothing.
			switch (_itemData.sd.type)
			{
			case 5:	// HP
				_runepoints[0] = _itemData.sd.point;
				break;
			case 6:	// ATK
				_runepoints[2] = _itemData.sd.point;
				break;
			case 7:	// DEF
				_runepoints[3] = _itemData.sd.point;
				break;
			case 8:	// SPD
				_runepoints[1] = _itemData.sd.point;
				break;
			default:
				break;
			}

			// Limits the count only by ownership; the growth cap is checked separately through
			// GetRemainingPowUpPoint.
			_maxNum = num;
        }

		/// <summary>
		/// After the switch, every click refreshes the remaining-point, item-count and count
		/// displays. Decide with a count of 0 returns early and skips them.
		/// </summary>
		protected override void ButtonClicked(string buttonname)
		{
			Debug.Log ("buttonname = " + buttonname);

			switch (buttonname)
			{
            case "Button_UpOne":
            {
                // Caps at the owned count; the up buttons are hidden by UpdateNowNum once the next
                // item would break the growth cap.
                _nowNum++;
                if(_nowNum >= _maxNum)
                {
                    _nowNum = _maxNum;
                }
                UpdateParam();
                break;
            }
            case "Button_UpX":
            {
                // Scans counts from the current one up to current plus _addXNum. It keeps the last
                // count that is owned and leaves remaining growth at 0 or more, and stops at the
                // first failure. Example: _nowNum 3, _maxNum 8, cap allows 6: i = 3..6 pass, i = 7
                // fails, result 6.
                int calcNum = _nowNum;
                for(int i = _nowNum; i <= _nowNum + _addXNum; i++)
                {
                    if(i <= _maxNum && GetRemainingPowUpPoint(i, _itemData, DataCharacter.root._sdChara, DataCharacter.root._charaData) >= 0)
                    {
                        calcNum = i;
                        continue;
                    }
                    break;
                }
                _nowNum = calcNum;
				UpdateParam();
                break;
            }
            case "Button_DownOne":
			{
                // Never drops below 1.
                _nowNum--;
                if(_nowNum <= 1)
                {
                    _nowNum = 1;
                }
                UpdateParam();
                break;
            }
            case "Button_DownX":
            {
                // Example: 7 - 10 = -3, which is clamped to 1.
                _nowNum = _nowNum - _addXNum;
                if(_nowNum <= 1)
                {
                    _nowNum = 1;
                }
                UpdateParam();
                break;
            }
            case "Button_Decide":
            {
                // 決定ボタン
                if(_nowNum == 0)
                {
                    return;
                }
                // Never sends more than the item's current num. The param snapshot is taken just
                // before the request so OnUseItem can compute the gain.
                int calcNum = Mathf.Min(_nowNum, _itemData.num);
                int charaid = DataCharacter.root._charaData.id;
                powUpBeforeParam = dd_DataPool.root.GetCharaParam(charaid);
                RootController.root.networkController.UseItem(OnUseItem, DataCharacter.root._charaData.id, _itemData.sd.ID.ToString(), calcNum);
                break;
            }
            case "Button_Close":
            case "Button_Back":
			{
                RootController.root.dialogController.ReleaseDialog(this.gameObject);
                break;
			}
           }
			UpdateRemainingPowUpPoint();
			UpdateRemainingItemNum();
			UpdateNowNum();
		}


		// パワーアップの残り上限値の表示の変化
		private void UpdateRemainingPowUpPoint ()
		{
			if(_numSell != null)
			{
				staticdata.chara charaStaticData = DataCharacter.root._sdChara;
				chara_t charaData = DataCharacter.root._charaData;
                int num = GetRemainingPowUpPoint(_nowNum, _itemData, charaStaticData, charaData);

                _numSell.UpdateNumber(Mathf.Max(0, num).ToString(), dd_Number.NumberColor.WHITE);
                _numSell.UpdateDepth(3);
			}
		}

		// アイテム所有数の更新
		private void UpdateRemainingItemNum()
		{
			if(_numHave != null)
			{
				// Shows what would be left after consuming the selected count, e.g. 12 owned and 4
				// selected shows 8.
				int num = _itemData.num - _nowNum;
				_numHave.UpdateNumber(num.ToString(), dd_Number.NumberColor.BASECOLOR);
			}
		}
		private void OnUseItem(string result)
		{
			// Only "rc_normal" counts as success. The gain is the difference in the stat matching
			// the item type between the fresh params and the snapshot; other types give 0. The
			// dialog closes on every result, and on failure _listenerResultMessage is left
			// unchanged.
			if (result.Equals ("rc_normal"))
			{
				int charaid = DataCharacter.root._charaData.id;
				dd_DataPool.CharaParam paramData = dd_DataPool.root.GetCharaParam(charaid);
				int powUpVal = 0;
				switch (_itemData.sd.type)
				{
				case 5:	// HP
					powUpVal = paramData._hp - powUpBeforeParam._hp;
					break;
				case 6:	// ATK
					powUpVal = paramData._atk - powUpBeforeParam._atk;
					break;
				case 7:	// DEF
					powUpVal = paramData._def - powUpBeforeParam._def;
					break;
				case 8:	// SPD
					powUpVal = paramData._spd - powUpBeforeParam._spd;
					break;
				default:
					break;
				}
				_listenerResultMessage = powUpVal.ToString();
			}
			else
			{
				Debug.Log ("UseItem Error = " + result);
			}
			RootController.root.dialogController.ReleaseDialog(this.gameObject);
		}

		private void OnUseRune(string result)
		{
			RootController.root.effectController.ReleaseLwf ();
			RootController.root.dialogController.ReleaseDialog(this.gameObject);
		}

        private void SetAddXButtonNum()
        {
            // Any step other than 10 keeps the prefab's sprites.
            if(_addXNum == 10){
                _spriteDownX.spriteName = "button_another_moji_04_-10";
                _spriteMaskDownX.spriteName = "button_another_moji_04_-10";
                _spriteUpX.spriteName = "button_another_moji_03_+10";
                _spriteMaskUpX.spriteName = "button_another_moji_03_+10";
            }
        }

		void UpdateNowNum()
		{
			staticdata.chara charaStaticData = DataCharacter.root._sdChara;
			chara_t charaData = DataCharacter.root._charaData;
			// 消費するアイテムの数
			_numNowNum.UpdateNumber(_nowNum.ToString(), dd_Number.NumberColor.BASECOLOR);
			_numNowNum.UpdateDepth(35);

            // The down buttons are hidden at 1 because they cannot go lower.
            if(_nowNum <= 1)
            {
                _goDownOne.SetActive(false);
                _goDownX.SetActive(false);
            }
            else
            {
                _goDownOne.SetActive(true);
                _goDownX.SetActive(true);
            }

			// The up buttons show only when one more item is owned and using it still leaves
			// remaining growth at 0 or more, including the rounding-to-0 case in
			// GetRemainingPowUpPoint.
			bool canPowUp = ((_nowNum < _maxNum) && (GetRemainingPowUpPoint(_nowNum+1, _itemData, charaStaticData, charaData) >= 0));
			if(canPowUp)
			{
				_goUpOne.SetActive(true);
				_goUpX.SetActive(true);
			}
			else
			{
				_goUpOne.SetActive(false);
				_goUpX.SetActive(false);
			}

		}

		/// <summary>
		/// Returns the growth cap minus the current growth stat plus point times useNum for the
		/// stat the item raises. It returns -1 for a negative count, any null argument, or an
		/// unknown item type.
		/// </summary>
		public int GetRemainingPowUpPoint(int useNum, dd_DataPool.ItemData itemData, chara charaStaticData, chara_t charaData)
		{
			int ret = -1;
			if(useNum < 0 || itemData == null || charaStaticData == null || charaData == null)
			{
				return -1;
			}
			
			int pow = itemData.sd.point * useNum;
			switch(itemData.sd.type)
			{
			case 5:	// HP
				{
					ret = GetMaxGrowthValue(charaStaticData.max_hp) - (charaData.m_hp + pow);
					break;
				}
			case 6:	// ATK
				{
					ret = GetMaxGrowthValue(charaStaticData.max_atk) - (charaData.m_atk + pow);
					break;
				}
			case 7:	// DEF
				{
					ret = GetMaxGrowthValue(charaStaticData.max_def) - (charaData.m_def + pow);
					break;
				}
			case 8:	// SPD
				{
					ret = GetMaxGrowthValue(charaStaticData.max_spd) - (charaData.m_spd + pow);
					break;
				}
			default:
			{
				Debug.Log("item type error.");
				break;
				}
			}
			// Example: cap 50, m_hp 40, point 3. For useNum 4, ret is 50 - 52 = -2, and -2 + 3 = 1
			// > 0, so ret becomes 0: an item that overshoots the cap by less than its own points
			// is still allowed. For useNum 5, ret is -5 and stays -5.
			if(ret < 0 && (ret + itemData.sd.point) > 0)
			{
				ret = 0;	// 増やしきれないのは補正してあげる
			}
			return ret;
		}

		/// <summary>
		/// maxValue / totalCount is integer division, so the quotient is already truncated before
		/// FloorToInt; e.g. 1234 gives 246.
		/// </summary>
		private int GetMaxGrowthValue(int maxValue)
		{
			int totalCount = 5; 
			return Mathf.FloorToInt(maxValue / totalCount);
		}

		// indexは　( ) 内hp spd atk def の値を入れてください
		private int GetMaxGrowthValueFromIndex(int index)
		{
			// Uses hp, spd, atk, def order, matching _runepoints; other indexes give 0. It reads
			// chara_data, which CreateScreen sets.
			int result = 0;
			switch(index){
			case 0:
				result = GetMaxGrowthValue(chara_data.max_hp); 
				break;
			case 1:
				result = GetMaxGrowthValue(chara_data.max_spd); 
				break;
			case 2:
				result = GetMaxGrowthValue(chara_data.max_atk); 
				break;
			case 3:
				result = GetMaxGrowthValue(chara_data.max_def); 
				break;
			default:
				break;
			}
			return result;
		}
    }
}

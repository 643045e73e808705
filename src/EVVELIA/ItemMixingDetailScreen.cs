/*
 * Detail screen for one item mix recipe, where the player picks between 1 and 10 runs. It shows
 * the result item or weapon, the materials needed scaled by run count, the total time, and the
 * crystal cost of any shortfall. CreateScreen loads the recipe from the shared mix ID, and
 * Initialize builds the view once. The minus and plus buttons clamp the count, then refresh
 * materials, time and cost in place through _listMaterial. Exec asks the server to start the given
 * number of runs. Fast exec stores the count in shared data and opens a check dialog. Icon buttons
 * named ITEM_ or WEAPON_ plus an ID open a detail dialog.
 */
using UnityEngine;
using System.Collections.Generic;

namespace EVVELIA
{
	public class ItemMixingDetailScreen : ScreenBase
	{
        public GameObject		_parentMixList;			//! 実験対象素材親
        public GameObject		_prefabMixItem;			//! 実験対象素材の素材

        public UILabel			_labelTitle;			//! タイトル
        public UILabel			_labelDetail;			//! 詳細メッセージ

        public UISprite         _spriteTime;            //! 残り時間
        public dd_Number		_numberTimeLeft;		//! 残り時間

        public dd_Number		_numberFastMixing;		//! 使用するクリスタル

        public dd_Number		_numberMixCount;		//! 実験数
        public TownmapButton	_buttonMixCountDec;		//! 実験数ボタン減らす
        public TownmapButton	_buttonMixCountInc;		//! 実験数ボタン増やす

        public ItemMixingItem   _mixItemObject;         //! 実験結果

        public TownmapButton    _buttonExec;
        public TownmapButton    _buttonFastExec;

        /// <summary>
        /// Kept in the same order as _sdItemMix.material, so UpdateMixMaterial can pair entry i
        /// with recipe material i.
        /// </summary>
        private List<ItemMixingItem> _listMaterial = new List<ItemMixingItem>();

        private int _selectTownIndex;
        private int _selectMixID;           //! 実験ID
        private int _selectMixCount;        //! 実験回数

        private string _selectMixName;      //! 実験で出来上がったアイテムの名前

	    /// <summary>
	    /// X offsets indexed by material count minus one, then by material index; only one to three
	    /// materials have a row.
	    /// </summary>
	    private readonly int[][] pos = new int[][]{
			new int[]{0},				//!< 素材1個
		    new int[]{-98, 98},         //!< 素材2個
		    new int[]{-190, 0, 190}     //!< 素材3個
		};

		private readonly int MIX_COUNT_MIN = 1;
		private readonly int MIX_COUNT_MAX = 10;

        private staticdata.itemmix _sdItemMix;

		//! ダイアログ生成
		override public void CreateScreen()
		{
            _selectTownIndex = dd_DataCommon.root._selectTownIndex;
            _selectMixID = dd_DataCommon.root._selectMixID;

            _sdItemMix = dd_DataPool.root.GetSDItemMix(_selectMixID);
		
			Initialize();

			base.CreateScreen();
		}

		void Initialize()
		{
			// Runs first so _selectMixCount is 1 before the title, time and material totals read
			// it. The title it writes uses a not-yet-set name and is overwritten by InitMixItem or
			// InitMixWeapon.
			InitMixCount();

            // Matches the ID anywhere in the string, not only as a prefix. An ID with neither "it"
            // nor "wp" leaves the name and result icon unset.
            if (_sdItemMix.item_id.Contains("it"))
            {
                dd_DataPool.ItemData itemdata = dd_DataPool.root.GetItemData(_sdItemMix.item_id);
                _selectMixName = itemdata.sd.name;
                InitMixItem(itemdata);
            }
            else if (_sdItemMix.item_id.Contains("wp"))
            {
                staticdata.weapon weapondata = dd_DataPool.root.GetSDWeaponData(_sdItemMix.item_id);
                _selectMixName = weapondata.name;
                InitMixWeapon(weapondata);
            }

            InitFinishTime();

            InitMixMaterial();

            InitFast();
		}

        void InitMixItem(dd_DataPool.ItemData itemdata)
        {
            _labelTitle.text = itemdata.sd.name + " x" + _selectMixCount;
            _labelDetail.text = itemdata.sd.text;

            _mixItemObject._texture.mainTexture = (Texture)VGDownloader.DownloadManager.GetTextureLoader()(itemdata.sd.gra_id, "icon");
            _mixItemObject.SetNumberPossession(itemdata.num);
            _mixItemObject.SetButton(true, "ITEM_" + itemdata.sd.ID.ToString());
            _mixItemObject.SetBackgroundVisible(false);
        }

        void InitMixWeapon(staticdata.weapon weapondata)
        {
            _labelTitle.text = weapondata.name + " x" + _selectMixCount;
            _labelDetail.text = weapondata.text;

            _mixItemObject._texture.mainTexture = (Texture)VGDownloader.DownloadManager.GetTextureLoader()(weapondata.gra_id, "icon");
            _mixItemObject.SetButton(true, "WEAPON_" + weapondata.ID.ToString());
            _mixItemObject.SetBackgroundVisible(false);
        }

        void InitMixCount()
        {
            UpdateMixCount(MIX_COUNT_MIN);
        }

        //! 作成終了までの残り時間
        void InitFinishTime()
        {
            Debug.Log("InitFinishTime:" + dd_DataPool.root.GetMixFinishTime(_selectTownIndex, _selectMixID) + " COUNT:" + _selectMixCount);
            // Total seconds equal the per-run time times the run count. For example, 3600 s times
            // 10 is 36000 s, displayed as "010:00:00". Days are folded into hours, which are
            // padded to three digits.
            System.TimeSpan ts = new System.TimeSpan(0, 0, dd_DataPool.root.GetMixFinishTime(_selectTownIndex, _selectMixID) * _selectMixCount);
            int days = ts.Days;
            int hour = ts.Hours + (days * 24);
            int min = ts.Minutes;
            int sec = ts.Seconds;

            _numberTimeLeft.UpdateNumber(hour.ToString("D3") + ":" + min.ToString("D2") + ":" + sec.ToString("D2"), dd_Number.NumberColor.BASECOLOR);
            _numberTimeLeft.UpdateDepth(10);
        }

        //! 素材
        void InitMixMaterial()
        {
            _listMaterial.Clear();

            for (int i = 0; i < _sdItemMix.material.Length; i++)
            {
                staticdata.itemmix_material material = _sdItemMix.material[i];
                dd_DataPool.ItemData itemdata = dd_DataPool.root.GetItemData(material.id);

                ItemMixingItem items = NGUITools.AddChild(_parentMixList, _prefabMixItem).GetComponent<ItemMixingItem>();
                _listMaterial.Add(items);
                
                // A recipe needing 2 per run at 3 runs requires 6.
                int mix_max = (material.num) * _selectMixCount;

                items._texture.mainTexture = (Texture)VGDownloader.DownloadManager.GetTextureLoader()(dd_DataPool.root.GetSDItemData(material.id).gra_id, "icon");
                items.SetNumber(itemdata.num, mix_max);

                // Exec is disabled if any material falls short. UpdateMixMaterial re-enables it
                // first and then disables it again when needed.
                if (itemdata.num < mix_max) _buttonExec.SetDisable(true);

                items.SetButton(true, "ITEM_" + itemdata.sd.ID.ToString());

                Vector3 localpos = items.transform.localPosition;
                localpos.x = pos[_sdItemMix.material.Length - 1][i];
                items.transform.localPosition = localpos;
            }
        }

        void InitFast()
        {
            int sum = 0;
            foreach (staticdata.itemmix_material material in _sdItemMix.material)
            {
                dd_DataPool.ItemData itemdata = dd_DataPool.root.GetItemData(material.id);
                if (itemdata.num < (material.num * _selectMixCount))
                {
                    // Worked case: needing 2 per run at 3 runs is 6; holding 4 at a price of 5
                    // costs (6-4)*5 = 10.
                    sum += ((material.num * _selectMixCount) - itemdata.num) * itemdata.sd.real_money;
                }
            }
            _numberFastMixing.UpdateNumber(sum.ToString(), dd_Number.NumberColor.BASECOLOR);
            _numberFastMixing.UpdateDepth(10);

            // Fast exec is disabled when nothing is missing, since the cost is then 0.
            _buttonFastExec.SetDisable(sum == 0);
        }

        void UpdateMixCount(int count)
        {
            // Clamps into 1..10, so 11 becomes 10. The minus and plus buttons are disabled at the
            // lower and upper bounds.
            if (count < MIX_COUNT_MIN) count = MIX_COUNT_MIN;
            if (count > MIX_COUNT_MAX) count = MIX_COUNT_MAX;

            _buttonMixCountDec.SetDisable(count <= MIX_COUNT_MIN);
            _buttonMixCountInc.SetDisable(count >= MIX_COUNT_MAX);

            _selectMixCount = count;
            _numberMixCount.UpdateNumber(_selectMixCount.ToString(), dd_Number.NumberColor.BASECOLOR);
            _numberMixCount.UpdateDepth(10);
            _labelTitle.text = _selectMixName + " x" + _selectMixCount;
        }

        void UpdateMixMaterial()
        {
            _buttonExec.SetDisable(false);
            for (int i = 0; i < _listMaterial.Count; ++i)
            {
                staticdata.itemmix_material material = _sdItemMix.material[i];
                dd_DataPool.ItemData itemdata = dd_DataPool.root.GetItemData(material.id);
                int mix_max = (material.num) * _selectMixCount;

                _listMaterial[i].SetNumber(itemdata.num, mix_max);
                if (itemdata.num < mix_max) _buttonExec.SetDisable(true);
            }
        }

		//! ボタンが押された時に呼ばれる
		void ButtonClicked(string buttonname)
		{
			switch(buttonname)
			{
			case ("Button_Back"):	// 戻る
				{
					RootController.root.screenController.SetScreen(SCREEN_ID.ITEM_MIXING_SCREEN);
				}
				break;

			case ("Button_Dec"):	// 実験数-1
				{
					// The count is updated first because the material, time and cost refreshes all
					// read _selectMixCount.
					UpdateMixCount(_selectMixCount - 1);
                    UpdateMixMaterial();
                    InitFinishTime();
                    InitFast();
				}
				break;
			case ("Button_Inc"):	// 実験数+1
				{
					UpdateMixCount(_selectMixCount + 1);
                    UpdateMixMaterial();
                    InitFinishTime();
                    InitFast();
				}
				break;

			case ("Button_Exec"):	// 実験開始
				{
                    RootController.root.networkController.MixStartNum(_selectMixID, _selectMixCount, OnMixStartNum);
				}
				break;

			case ("Button_FastExec"):	// 実験即終了
				{
                    //QuickItemMixingDialog
                    dd_DataCommon.root._selectMixCount = _selectMixCount;
                    // The count reaches the check dialog through shared data rather than a dialog
                    // option.
                    RootController.root.dialogController.SetDialog(DIALOG_ID.MIX_CHECK_DIALOG, null);
				}
				break;

            default:
                {
                    if (buttonname.Contains("ITEM_"))
                    {
                        // The ID is the number after the prefix. ITEM_ is tested before WEAPON_,
                        // and both open the same detail dialog, with type 2 for items and 1 for
                        // weapons.
                        int id = int.Parse(buttonname.Substring("ITEM_".Length));
                        dd_DataCommon.root._sdItemData = dd_DataPool.root.GetSDItemData(id);
                        dd_DataCommon.root._dialogType = 2;
                        RootController.root.dialogController.SetDialog(DIALOG_ID.WEAPON_DETAIL, null);
                    }
                    else if (buttonname.Contains("WEAPON_"))
                    {
                        int id = int.Parse(buttonname.Substring("WEAPON_".Length));
                        dd_DataCommon.root._dialogType = 1;
                        dd_DataCommon.root._sdWeaponData = dd_DataPool.root.GetSDWeaponData(id);
                        RootController.root.dialogController.SetDialog(DIALOG_ID.WEAPON_DETAIL, null);
                    }
                    break;
                }
			}
		}

		//! 実験開始した
		void OnMixStart(string result)
		{
			if(result.Equals("rc_normal"))
			{
				RootController.root.screenController.SetScreen(SCREEN_ID.ITEM_MIXING_SCREEN);
			}
			else
			{
				Debug.LogError("OnMixStart Error result=" + result);
			}
		}

        /// <summary>
        /// Returns to the mixing list on "rc_normal" and logs the error otherwise.
        /// </summary>
        void OnMixStartNum(string result)
        {
            if (result.Equals("rc_normal"))
            {
                RootController.root.screenController.SetScreen(SCREEN_ID.ITEM_MIXING_SCREEN);
            }
            else
            {
                Debug.LogError("OnMixStart Error result=" + result);
            }
        }
	}
}

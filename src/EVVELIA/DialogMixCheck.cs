/*
 * Asks whether to mix now by spending crystals on the missing materials. CreateScreen reads the
 * selected mix id and count. InitMaterial lays out the material icons and builds the list of
 * shortfalls and their crystal cost, and InitMessage and InitCrystal then show that total. On Yes,
 * the player's crystals are compared with the total, which opens either a shortage dialog or a
 * confirmation dialog. Confirming buys the missing materials, and a successful purchase starts the
 * mix with the same id and count. A successful start then moves to the mixing screen.
 */
using UnityEngine;

namespace EVVELIA
{
    public class DialogMixCheck : DialogBase
    {
        public UILabel _labelTitle;
        public UILabel _labelMessage;
        public dd_Number _numberTotalCrystal;
        public dd_Number _numberFastCrystal;
        public GameObject _parentMaterialPanel;
        public GameObject _prefabMaterialItem;
        
        private int _selectMixID;
        private int _selectMixCount;
		/// <summary>
		/// Kept in step with _buyItemCountList: entry n of each describes the same missing
		/// material, and both are sent as arrays to BuyMaterial.
		/// </summary>
		private System.Collections.Generic.List<int> _buyItemIdList = new System.Collections.Generic.List<int>();
        private System.Collections.Generic.List<int> _buyItemCountList = new System.Collections.Generic.List<int>();
        /// <summary>
        /// Sum of lack × real_money over all short materials; it starts at 0 and is only ever added
        /// to.
        /// </summary>
        private int _totalCrystal;
        private string _mixItemName;
        
        private readonly string MESSAGE = "クリスタル$count$個を使用して\n$item$を\nすぐに調合しますか？";

        /// <summary>
        /// X offsets of material icons, indexed by material count minus one, so a mix must have one
        /// to three materials.
        /// </summary>
        private readonly int[][] pos = new int[][] {
            new int[]{       0},
            new int[]{  -98, 98},
            new int[]{ -190,  0, 190}
        };
        
        public override void CreateScreen(int id, DialogAction listener, object option)
        {
            _selectMixID = dd_DataCommon.root._selectMixID;
            _selectMixCount = dd_DataCommon.root._selectMixCount;

            staticdata.itemmix mixdata = dd_DataPool.root.GetSDItemMix(_selectMixID);
            // InitMaterial must run first because the message and the shortage number both read
            // the _totalCrystal it accumulates.
            InitMaterial(mixdata);
            InitMessage(mixdata);
            InitCrystal();

            base.CreateScreen(id, listener ,option);
        }
        
        private void InitMaterial(staticdata.itemmix mixdata)
        {
            for(int i=0; i<mixdata.material.Length; i++)
            {
                staticdata.itemmix_material material = mixdata.material[i];
                dd_DataPool.ItemData item = dd_DataPool.root.GetItemData(material.id);

                ItemMixingItem mii = NGUITools.AddChild(_parentMaterialPanel, _prefabMaterialItem).GetComponent<ItemMixingItem>();

                // For example, a material needing 2 per mix with a mix count of 3 gives 6; holding
                // 4 leaves a lack of 2, and at a real_money of 5 this costs 10 crystals.
                int required = material.num * _selectMixCount;
                int lack = required - item.num;
                // Materials already held in sufficient number add no purchase entry and show no
                // crystal cost.
                if(item.num < required)
                {
                    int cost = lack * item.sd.real_money;
                    _buyItemIdList.Add(item.sd.ID);
                    _buyItemCountList.Add(lack);

                    _totalCrystal += cost;
                    
                    // UIを表示
                    mii.SetCrystal(true, cost);
                }
                // ネットから画像ロード
                mii._texture.mainTexture = (Texture)VGDownloader.DownloadManager.GetTextureLoader()(item.sd.gra_id, "icon");
                mii.SetNumber(item.num, required);

                // 配置
                Vector3 localPos =  mii.transform.localPosition;
                // With two materials the row is {-98, 98}, so the icons sit symmetrically about
                // the centre.
                localPos.x = pos[mixdata.material.Length-1][i];
                localPos.y = 0;
                mii.transform.localPosition = localPos;
            }
        }

        private void InitMessage(staticdata.itemmix mixdata)
        {
            // Itemを探す
            if(mixdata.item_id.Contains("it"))
            {
                 _mixItemName = dd_DataPool.root.GetItemData(mixdata.item_id).sd.name;
            }
            else if(mixdata.item_id.Contains("wp"))
            {
                _mixItemName = dd_DataPool.root.GetSDWeaponData(mixdata.item_id).name;
            }

            // クリスタルを使用しますか？
			staticdata.clientText noticetext = dd_DataPool.root.GetSDClientTextData(13);
            _labelTitle.text = noticetext.title;
            // Client text 13 supplies the template, and $count$ and $item$ become the shortage
            // total and the product name.
            _labelMessage.text = noticetext.message.Replace("$count$", _totalCrystal.ToString()).Replace("$item$", _mixItemName);
        }
        
        private void InitCrystal()
        {
            // クリスタル数
            _numberTotalCrystal.UpdateNumber( DATAPOOL.root.pc.real_money_point.ToString(), dd_Number.NumberColor.BASECOLOR, false);
            _numberTotalCrystal.UpdateDepth(10);
            // 不足料金
            _numberFastCrystal.UpdateNumber( _totalCrystal.ToString(), dd_Number.NumberColor.BASECOLOR, false);
            _numberFastCrystal.UpdateDepth(10);
        }

        /// <summary>Screen閉じた</summary>
        protected override void OnCloseScreen()
        {
            RootController.root.dialogController.OnCloseScreen(this.gameObject);
        }

        /// <summary>ボタン押下</summary>
        protected override void ButtonClicked(string buttonname)
        {
            Debug.Log("DialogOpenBuilding ButtonClicked : " + buttonname);
	        switch(buttonname)
	        {
		        case "Button_Yes":
			        // クリスタル足りてるかチェック
			        if (DATAPOOL.root.pc.real_money_point < _totalCrystal){
					    // The shortage dialog is opened on top and this dialog is kept; its
					    // buttons are handled by OnCrystalShortageDialog.
					    RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, OnCrystalShortageDialog, new DialogCommon.IdWithReplacer(CDIALOG_ID.CRYSTAL_SHORTAGE, null));
					    return;
			        }else{
			          	// クリスタルの確認
					    RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, OnCrystalCheckDialog, new DialogCommon.IdWithReplacer(CDIALOG_ID.MIX_BUY_START_CHECK, new ReplaceTable[]{ new ReplaceTable("$TITLE$", _mixItemName), new ReplaceTable("$CRYSTAL$", _totalCrystal.ToString())}));
			        }
			        break;

		        case "Button_No":
		        case "Button_Back":
			        // Dialog削除
			        RootController.root.dialogController.ReleaseDialog( this.gameObject);
			        break;
		        default:
			        break;
	        }
        }
        
        private void OnBuyMaterial(string result)
        {
            // Only "rc_normal" moves on to MixStartNum; any other result is logged and the dialog
            // stays open.
            if(result.Equals("rc_normal"))
            {
                // Reuses the same mix id and count read in CreateScreen, so the purchase and the
                // start refer to one request.
                RootController.root.networkController.MixStartNum(_selectMixID, _selectMixCount, OnMixStartNum);
            }
            else
            {
                Debug.LogError("OnBuyMaterial Error result="+result);
            }
        }

        private void OnMixStartNum(string result)
        {
	        if(result.Equals("rc_normal"))
            {
                RootController.root.screenController.SetScreen(SCREEN_ID.ITEM_MIXING_SCREEN);
            }
            else
            {
                Debug.LogError("OnMixStartNum Error result="+result);
            }
        }

        private void OnBuyAndMixStart(string result)
        {
	        if(result.Equals("rc_normal"))
            {
                RootController.root.screenController.SetScreen(SCREEN_ID.ITEM_MIXING_SCREEN);
            }
            else
            {
                Debug.LogError("OnBuyAndMixStart Error result="+result);
            }
        }
        
        private void OnCrystalShortageDialog(GameObject go, string param)
        {
	        switch(param)
	        {
		        case "Button_Yes":
			        dd_DataCommon.root.OpenChargeCrystal();
			        break;

		        case "Button_No":
		        case "Button_Back":
			        // Dialog削除
			        RootController.root.dialogController.ReleaseDialog( go);
			        break;
		        default:
			        break;
	        }
        }

        private void OnCrystalCheckDialog(GameObject go, string param)
        {
	        switch(param)
	        {
		        case "Button_Yes":
			        // 足りない分のクリスタルを
			        RootController.root.networkController.BuyMaterial(_buyItemIdList.ToArray(), _buyItemCountList.ToArray(), OnBuyMaterial);
			        break;

		        case "Button_No":
		        case "Button_Back":
			        // Dialog削除
			        RootController.root.dialogController.ReleaseDialog(go);
			        break;
		        default:
			        break;
	        }
        }
    }
}

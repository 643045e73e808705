/*
 * Shows a confirmation for upgrading the selected town building at once by buying its missing
 * materials with crystals. CreateScreen loads the current and next building data and lays out one
 * icon per required material. Each shortfall is recorded in two parallel lists, and its crystal
 * cost is added to _totalCrystal. The message and the crystal counters are filled only after that
 * total is known. Pressing yes opens either a shortage dialog or a confirmation dialog. Confirming
 * runs a chain: buy the materials, start the build, play the upgrade effect, and return to the
 * town top screen, with each step running only if the previous server result is "rc_normal".
 */
using UnityEngine;
using System.Collections.Generic;

namespace EVVELIA
{
public class DialogUpgradeCheck : DialogBase
{
	public UILabel			_labelTitle;			//! タイトル
	public UILabel			_labelMessage;			//! メッセージ

	public dd_Number 		_numberTotalCrystal;	//! 保有するクリスタル
	public dd_Number		_numberFastCrystal;		//! 使用するクリスタル

	public GameObject		_parentMaterialPanel;	//! マテリアルリスト親
	public GameObject		_prefabMaterialItem;	//! マテリアルアイテムの素材

    /// <summary>
    /// Parallel lists: entry i of each refers to the same item. They are filled in InitMaterial and
    /// sent as arrays to BuyMaterial.
    /// </summary>
    private List<int>       _buyItemIdList = new List<int>();       //! 購入アイテムID
    private List<int>       _buyItemCountList  = new List<int>();   //! 購入アイテム数

    private int             _selectTownIndex = 0;                   //! 建築先の場所
    private string          _nextBuildName;                         //! 次の建物の名前

	private readonly string MESSAGE = "クリスタル$count$個を使用して\n$build$を\nすぐにアップグレードしますか？";

	/// <summary>
	/// X offsets indexed first by material count minus one, then by material index; with two
	/// materials, the icons sit at -98 and 98. Rows exist for one to three materials only.
	/// </summary>
	private readonly int[][] pos = new int[][]{
		new int[]{0},
	    new int[]{-98, 98},
	    new int[]{-190, 0, 190}
	};

    /// <summary>
    /// Sum of the crystal cost of every material shortfall. It starts at 0 and only grows in
    /// InitMaterial.
    /// </summary>
    private int _totalCrystal = 0;

    //! ダイアログ生成
	override public void CreateScreen(int id, DialogAction listener, object option)
	{
        _selectTownIndex = dd_DataCommon.root._selectTownIndex;

        town_building_t town = dd_DataPool.root.GetBuildingData(_selectTownIndex);
        
        // The current building supplies the name shown in the message, while the next level
        // supplies the materials needed.
        staticdata.building oldcdata = dd_DataPool.root.GetSDBuildingData(town.id);
        staticdata.building builddata = dd_DataPool.root.GetSDBuildingData(town.next_id);

        _nextBuildName = builddata.name;

		// Must run before InitMessage and InitCrystal, because both display _totalCrystal, which
		// is computed here.
		InitMaterial(builddata);

        InitMessage(oldcdata);

		InitCrystal();

		base.CreateScreen(id, listener, option);
	}

	//! 素材を生成する
	void InitMaterial(staticdata.building builddata)
	{
		for(int i=0; i<builddata.material.Length; i++)
		{
			staticdata.building_material material = builddata.material[i];
			dd_DataPool.ItemData itemdata = dd_DataPool.root.GetItemData(material.id);
			ItemMixingItem items = NGUITools.AddChild(_parentMaterialPanel, _prefabMaterialItem).GetComponent<ItemMixingItem>();
			// Worked case: the recipe needs 5, the player holds 2, and the price is 10, so
			// shortage is 3 and sum is 30. That sum is added to the total and shown on this icon.
			// Materials held in full show no crystal cost.
			if(itemdata.num < material.num)
			{
				int shortage = material.num - itemdata.num;
                int sum = shortage * itemdata.sd.real_money;

                _buyItemIdList.Add(itemdata.sd.ID);
                _buyItemCountList.Add(shortage);

				_totalCrystal += sum;
				items.SetCrystal(true, sum);
			}
            items._texture.mainTexture = (Texture)VGDownloader.DownloadManager.GetTextureLoader()(itemdata.sd.gra_id, "icon");
			items.SetNumber(itemdata.num, material.num);

			Vector3 localpos = items.transform.localPosition;
            localpos.x = pos[builddata.material.Length - 1][i];
            localpos.y = 0.0f;
            items.transform.localPosition = localpos;
		}
	}

	//! メッセージ初期化
	void InitMessage(staticdata.building builddata)
	{
		staticdata.clientText cdata = dd_DataPool.root.GetSDClientTextData(120);
		if(cdata != null)
		{
			_labelTitle.text = cdata.title;
			// Uses client text 120: $count$ becomes the total crystal cost and $build$ the current
			// building's name. If the text is missing, the labels keep their prefab contents.
			_labelMessage.text = cdata.message.Replace("$count$", _totalCrystal.ToString())
												.Replace("$build$", builddata.name);
		}
	}

	//! クリスタル初期化
	void InitCrystal()
	{
        // The first counter shows the crystals the player holds; the second shows the crystals
        // this upgrade needs.
        _numberTotalCrystal.UpdateNumber(DATAPOOL.root.pc.real_money_point.ToString(), dd_Number.NumberColor.BASECOLOR);
        _numberTotalCrystal.UpdateDepth(10);
		_numberFastCrystal.UpdateNumber(_totalCrystal.ToString(), dd_Number.NumberColor.BASECOLOR);
        _numberFastCrystal.UpdateDepth(10);
	}

	//! 閉じるボタン有効時に実行
	override protected void OnCloseScreen()
	{
		RootController.root.dialogController.OnCloseScreen(gameObject);
	}

	//! ボタンが押された時に呼ばれる
	override protected void ButtonClicked(string buttonname)
	{
		Debug.Log("DialogOpenBuilding ButtonClicked : " + buttonname);
		switch(buttonname)
		{
		case "Button_Yes":
			{
                // Holding 20 against a need of 30 opens the shortage dialog instead of the
                // confirmation.
                if (DATAPOOL.root.pc.real_money_point < _totalCrystal)
                {//クリスタルが足りない場合
                    RootController.root.dialogController.SetDialog(
                        DIALOG_ID.DIALOG_COMMON,
                        OnCrystalShortageDialog,
                        new DialogCommon.IdWithReplacer(EVVELIA.CDIALOG_ID.CRYSTAL_SHORTAGE, null));
                }
                else
                {
                    // Fills the confirmation text with the next building's name and the crystal
                    // cost.
                    ReplaceTable[] rp = new ReplaceTable[]
                    {
                        new ReplaceTable("$TITLE$", _nextBuildName),
                        new ReplaceTable("$CRYSTAL$", _totalCrystal.ToString()),
                    };
                    RootController.root.dialogController.SetDialog(
                        DIALOG_ID.DIALOG_COMMON,
                        OnCrystalCheckDialog,
                        new DialogCommon.IdWithReplacer(EVVELIA.CDIALOG_ID.BUILD_INSTANT_CHECK, rp));
                }
			}
			break;

		case "Button_No":
		case "Button_Back":
			{
				RootController.root.dialogController.ReleaseDialog(gameObject);
			}
			break;
		}
	}

	//! 素材を購入した
	void OnBuyMaterial(string result)
	{
		if(result.Equals("rc_normal"))
		{
            // Starts the build for the town index captured in CreateScreen.
            RootController.root.networkController.BuildStart(_selectTownIndex, OnBuildStart);
		}
		else
		{
			Debug.LogError("OnBuyMaterial Error result=" + result);
		}
	}

    void OnBuildStart(string message)
    {
        if (!message.Equals("rc_normal"))
        {
            Debug.LogError("OnBuildStart Error message = " + message);
            return;
        }

        // The effect key is built from the shared selection index at the moment the callback runs.
        RootController.root.effectController.SetUpgrade("unlock_building_"+dd_DataCommon.root._selectTownIndex, this.OnUpgrade);
    }

    void OnUpgrade(string result)
    {
        // Releases the effect before switching back to the town top screen.
        RootController.root.effectController.ReleaseLwf();
        RootController.root.screenController.SetScreen(SCREEN_ID.TOWN_TOP_SCREEN);
    }

    void OnCrystalShortageDialog(GameObject go, string param)
    {
        switch (param)
        {
            //はい
            case ("Button_Yes"):
                // Opens crystal charging; the shortage dialog is not released on this path.
                dd_DataCommon.root.OpenChargeCrystal();
                break;

            //いいえ
            case ("Button_No"):
            case ("Button_Back"):
                {
                    RootController.root.dialogController.ReleaseDialog(go);
                }
                break;
        }
    }

    void OnCrystalCheckDialog(GameObject go, string param)
    {
        // The confirmation dialog is released whatever the answer; only yes sends the purchase of
        // the listed shortfalls.
        RootController.root.dialogController.ReleaseDialog(go);
        switch (param)
        {
            //はい
            case ("Button_Yes"):
                RootController.root.networkController.BuyMaterial(_buyItemIdList.ToArray(), _buyItemCountList.ToArray(), OnBuyMaterial);
                break;
            //いいえ
            case ("Button_No"):
                break;
        }
    }

}
}

/*
 * CreateScreen reads the selected town index once into _selectTownIndex, fills every number and
 * material slot, and sets _isMaterialShort; ButtonClicked later uses both to choose between the
 * crystal dialog and BuildStart. A successful BuildStart plays the upgrade effect, whose callback
 * OnUpgrade frees it and returns to the town top.
 */
using UnityEngine;

namespace EVVELIA
{
	/// <summary>
	/// Upgrades the building of dd_DataCommon._selectTownIndex to its next level: shows both levels, the player
	/// level, coins, time and materials the next level needs; a material shortfall is bought with crystals in
	/// UPGRADE_CHECK_DIALOG, which builds and goes back to the town by itself.
	/// </summary>
	public class BuildingUpgradeScreen : ScreenBase
	{
		public dd_Number		_numberLevelNow;
		public dd_Number		_numberLevelNext;
		public dd_Number		_numberPlayerLevel;
		public dd_Number		_numberGold;
		public dd_Number		_numberTime;
		public UILabel			_labelMessage;
		public GameObject		_parentMaterialPanel;
		public GameObject		_prefabMaterialItem;
		public TownmapButton	_buttonUpgrade;

		/// <summary>
		/// X offsets of the material slots, indexed by material count minus one: one item centred,
		/// two at -98 and 98, three at -190, 0 and 190, so the next level must need one to three
		/// materials.
		/// </summary>
		private readonly int[][] pos = new int[][]{
			new int[]{0},
			new int[]{-98, 98},
			new int[]{-190, 0, 190}
		};

		private int _selectTownIndex;
		private bool _isMaterialShort;

		public override void CreateScreen()
		{
			_selectTownIndex = dd_DataCommon.root._selectTownIndex;
			town_building_t town = dd_DataPool.root.GetBuildingData(_selectTownIndex);
			staticdata.building next = dd_DataPool.root.GetSDBuildingData(town.next_id);

			_numberLevelNow.UpdateNumber(town.level.ToString(), dd_Number.NumberColor.BASECOLOR, false);
			_numberLevelNow.UpdateDepth(10);
			_numberLevelNext.UpdateNumber(next.lv.ToString(), dd_Number.NumberColor.BASECOLOR, false);
			_numberLevelNext.UpdateDepth(10);

			staticdata.buildingupmessage message = dd_DataPool.root.GetSDBuildUpMessage(town.type);
			// A building type with no message shows the next level's name instead.
			_labelMessage.text = (message != null) ? message.text : next.name;

			// The same checks as DialogOpenBuilding: colour 14 marks a requirement that is not met.
			bool isLevelShort = DATAPOOL.root.pc.level < next.player_lv;
			_numberPlayerLevel.color = (dd_Number.NumberColor)(isLevelShort ? 14 : 0);
			_numberPlayerLevel.UpdateNumber(next.player_lv.ToString(), dd_Number.NumberColor.BASECOLOR, false);
			_numberPlayerLevel.UpdateDepth(10);

			bool isCoinShort = DATAPOOL.root.pc.coin < next.release_money;
			_numberGold.color = (dd_Number.NumberColor)(isCoinShort ? 14 : 0);
			_numberGold.UpdateNumber(next.release_money.ToString(), dd_Number.NumberColor.BASECOLOR, false);
			_numberGold.UpdateDepth(10);

			// finish_time is in seconds; 9000 gives 002:30:00, with the hours padded to three
			// digits and taken from TotalHours so spans over a day keep counting hours.
			System.TimeSpan time = new System.TimeSpan(0, 0, next.finish_time);
			_numberTime.UpdateNumber(((int)time.TotalHours).ToString("D3") + ":" + time.Minutes.ToString("D2") + ":" + time.Seconds.ToString("D2"), dd_Number.NumberColor.WHITE, false);
			_numberTime.UpdateDepth(10);

			_isMaterialShort = false;
			for (int i = 0; i < next.material.Length; i++)
			{
				staticdata.building_material material = next.material[i];
				dd_DataPool.ItemData itemdata = dd_DataPool.root.GetItemData(material.id);
				ItemMixingItem item = NGUITools.AddChild(_parentMaterialPanel, _prefabMaterialItem).GetComponent<ItemMixingItem>();
				item._texture.mainTexture = VGDownloader.DownloadManager.GetTextureLoader()(itemdata.sd.gra_id, "icon");
				item.SetNumber(itemdata.num, material.num);
				// A short material fails nothing here; it only routes the upgrade press to the
				// crystal dialog.
				if (itemdata.num < material.num)
				{
					_isMaterialShort = true;
				}
				Vector3 localpos = item.transform.localPosition;
				localpos.x = pos[next.material.Length - 1][i];
				item.transform.localPosition = localpos;
			}

			// Only the level and coin checks disable the button; a material shortfall still lets
			// it be pressed.
			_buttonUpgrade.SetDisable(isLevelShort || isCoinShort);

			base.CreateScreen();
		}

		void ButtonClicked(string buttonname)
		{
			switch (buttonname)
			{
				case "Button_Back":
					RootController.root.screenController.SetScreen(SCREEN_ID.TOWN_TOP_SCREEN);
					break;

				case "Button_Upgrade":
					if (_isMaterialShort)
					{
						RootController.root.dialogController.SetDialog(DIALOG_ID.UPGRADE_CHECK_DIALOG, null);
					}
					else
					{
						RootController.root.networkController.BuildStart(_selectTownIndex, OnBuildStart);
					}
					break;
			}
		}

		void OnBuildStart(string result)
		{
			// Any result other than rc_normal is only logged, so the screen stays open and no
			// effect plays.
			if (!result.Equals("rc_normal"))
			{
				Debug.LogError("OnBuildStart Error result = " + result);
				return;
			}
			// The effect key joins the town index to the prefix, so index 3 gives
			// unlock_building_3.
			RootController.root.effectController.SetUpgrade("unlock_building_" + _selectTownIndex, OnUpgrade);
		}

		void OnUpgrade(string result)
		{
			// Frees the effect before the screen changes.
			RootController.root.effectController.ReleaseLwf();
			RootController.root.screenController.SetScreen(SCREEN_ID.TOWN_TOP_SCREEN);
		}
	}
}

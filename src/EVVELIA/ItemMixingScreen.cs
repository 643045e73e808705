/*
 * Shows one town building's crafting queue and recipe list, and handles the taps on them.
 * CreateScreen reads the selected town index from dd_DataCommon and then runs Initialize, which
 * fills the level, the storage count, the wait slots and one scroll row per recipe. InitMixWait
 * stores the first unfinished queue entry and its display name in _mixWaitItem and
 * _mixWaitItemName, which the instant-finish flow later reads. UI buttons call ButtonClicked by
 * their GameObject name, so the names set on slots and rows decide the route. Dialog and network
 * callbacks refresh the view by setting this same screen again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace EVVELIA
{
    public class ItemMixingScreen : ScreenBase
    {
        /// <summary>
        /// Name given to a wait slot whose craft is still running, so tapping that slot starts the
        /// instant-finish flow in ButtonClicked.
        /// </summary>
        private const string BUTTON_MIX_INSTANT = "Button_MixInstant";
        /// <summary>
        /// Name given to a wait slot whose craft has finished, so tapping it starts the collect
        /// flow.
        /// </summary>
        private const string BUTTON_MIX_ACCEPT = "Button_MixAccept";

        public dd_Number _numberLevel;
        public dd_Number _numberCountNum;
        public dd_Number _numberCountMax;
        public ItemMixingWaitItem[] _waitItemList;
        public UIScrollView _scrollView;
        public GameObject _prefabScrollItem;
        public GameObject _prefabmixitems;

        /// <summary>
        /// Copied from dd_DataCommon in CreateScreen and used as the key for every building lookup
        /// on this screen.
        /// </summary>
        private int _selectTownIndex;
        private string _mixWaitItemName;
        /// <summary>
        /// The queue entry still in progress, set by InitMixWait; its id and num price the instant
        /// finish.
        /// </summary>
        private mix_t _mixWaitItem;
        /// <summary>
        /// Crystal cost worked out when the instant-check dialog opens and compared with the
        /// player's balance when Yes is pressed.
        /// </summary>
        private int _crystals;

        /// <summary>
        /// Recipe rows get this prefix plus their mix ID, and ButtonClicked parses the ID back out
        /// of the name.
        /// </summary>
        private readonly String PREFIX_BUTTON_NAME_EXE = "Button_Exe_";
        private readonly String PREFIX_BUTTON_NAME_MAT = "Button_Mat_";
        // Use this for initialization
        void Start()
        {
        }

        public override void CreateScreen()
        {
            // This must be read before Initialize, because every data lookup below is keyed by it.
            _selectTownIndex = dd_DataCommon.root._selectTownIndex;
            Initialize();

            // The scroll bar is sized from the panel's visible height after the rows have been
            // added.
            int scrollview_height = (int)_scrollView.GetComponent<UIPanel>().GetViewSize().y;
            ((dd_ScrollBar)_scrollView.verticalScrollBar.GetComponent<dd_ScrollBar>()).SetScrollBar(scrollview_height);
            base.CreateScreen();

            RootController.root.screenController.SetScreenMask2nd(false, false);
        }

        private void Initialize()
        {
            town_building_t building = dd_DataPool.root.GetBuildingData(_selectTownIndex);
            // A building at level 0 has nothing to show here, so the screen falls back to the map.
            if (building.level > 0)
            {
                staticdata.building sdbuilding = dd_DataPool.root.GetSDBuildingData(building.id);
                InitLevel(building);
                InitStorage();
                InitMixWait(building, sdbuilding.slot_num);
                InitMixList(building, sdbuilding.slot_num);

            }
            else
            {
                Debug.LogError("ItemMixScreen building.level 0");
                RootController.root.screenController.SetScreen(SCREEN_ID.MAP_SCREEN);
            }
        }

        private void InitLevel(town_building_t building)
        {
            _numberLevel.UpdateNumber(building.level.ToString(), dd_Number.NumberColor.BASECOLOR, false);
            _numberLevel.UpdateDepth(10);
        }

        /// <summary>
        /// Town indexes 14 and 16 compare item stock with the material cap, and 11 compares weapon
        /// stock with the weapon cap; any other index shows 0/0.
        /// </summary>
        private void InitStorage()
        {
            int maxNum = 0;
            int hasNum = 0;
            switch (_selectTownIndex)
            {
                case 14:
                case 16:
                    maxNum = DATAPOOL.root.pc.material_num_max;
                    hasNum = dd_DataPool.root.GetTotalItemNum();
                    break;
                case 11:
                    maxNum = DATAPOOL.root.pc.weapon_num_max;
                    hasNum = dd_DataPool.root.GetTotalWeaponNum();
                    break;
            }
            _numberCountNum.UpdateNumber(hasNum.ToString(), dd_Number.NumberColor.BASECOLOR, false);
            _numberCountNum.UpdateDepth(10);
            _numberCountMax.UpdateNumber("/" + maxNum.ToString(), dd_Number.NumberColor.BASECOLOR, false);
            _numberCountMax.UpdateDepth(10);
        }

        /// <summary>
        /// Resets every wait slot, then walks the queue on cumulative finish times to mark
        /// finished, running and untouched slots. It is run again from OnFinishTimer, so the -=
        /// before += keeps each slot from holding more than one subscription.
        /// </summary>
        private void InitMixWait(town_building_t town, int slot_num)
        {
            for (int i = 0; i < _waitItemList.Length; i++)
            {
                ItemMixingWaitItem item = _waitItemList[i];
                if (i < town.mix.Length)
                {
                    string item_id = dd_DataPool.root.GetSDItemMix(town.mix[i].id).item_id;
                    // The recipe's product id picks the item table or the weapon table for the
                    // icon; an id that contains neither substring leaves the texture as it is.
                    if (item_id.Contains("it"))	//hard code
                    {
                        item._texture.mainTexture = VGDownloader.DownloadManager.GetTextureLoader()(dd_DataPool.root.GetSDItemData(item_id).gra_id, "icon");
                    }
                    else if (item_id.Contains("wp"))//hard code
                    {
                        item._texture.mainTexture = VGDownloader.DownloadManager.GetTextureLoader()(dd_DataPool.root.GetSDWeaponData(item_id).gra_id, "icon");
                    }
                    item.SetCount(town.mix[i].num);
                }
                else
                {
                    // A slot past the end of the queue has no entry, so its icon is hidden.
                    item._texture.gameObject.SetActive(false);
                }

                item.SetTimeVisible(false);
                item.SetFinishVisible(false);

                // Slots at or past the building's slot count are locked; with slot_num 3, indexes
                // 3 and up show the lock.
                item.SetLockVisible(slot_num <= i);
                item.SetSlotIndex(i + 1);

                item._eventFinishTimer -= OnFinishTimer;
                item._eventFinishTimer += OnFinishTimer;
            }

            // mix_begin -1 means no queue is running, so every slot keeps the reset state set
            // above.
            if (town.mix_begin != -1)
            {
                int currentTime = RootController.root.mainStatus.GetClientTime();
                int totalfinishtime = 0;
                // Entries run one after another, so each end time is mix_begin plus the summed
                // time of it and all earlier entries. Example: mix_begin 1000, entry 0 takes 60 s
                // x2 and entry 1 takes 30 s x1, now is 1130: entry 0 ended at 1120 and becomes
                // collectable, entry 1 ends at 1150 and shows 20 s.
                for (int i = 0; i < town.mix.Length; i++)
                {
                    mix_t temp = town.mix[i];
                    totalfinishtime += dd_DataPool.root.GetMixFinishTime(_selectTownIndex, temp.id) * temp.num;
                    ItemMixingWaitItem item = _waitItemList[i];
                    if (town.mix_begin + totalfinishtime > currentTime)
                    {
                        item.SetTimeVisible(true);
                        item.SetTime(town.mix_begin + totalfinishtime - currentTime);
                        item.SetButtonName(BUTTON_MIX_INSTANT);
                        staticdata.itemmix sdmix = dd_DataPool.root.GetSDItemMix(temp.id);
                        if (sdmix.item_id.Contains("it"))	//hard code
                        {
                            _mixWaitItemName = dd_DataPool.root.GetSDItemData(sdmix.item_id).name;
                        }
                        else if (sdmix.item_id.Contains("wp"))//hard code
                        {
                            _mixWaitItemName = dd_DataPool.root.GetSDWeaponData(sdmix.item_id).name;
                        }
                        _mixWaitItem = temp;
                        // Only the first unfinished entry gets a timer and becomes the
                        // instant-finish target; slots after it keep time and finish hidden.
                        break;
                    }
                    else
                    {
                        item.SetTimeVisible(false);
                        item.SetFinishVisible(true);
                        item.SetButtonName(BUTTON_MIX_ACCEPT);
                    }
                }
            }
        }

        private void InitMixList(town_building_t town, int slot_num)
        {
            List<staticdata.itemmix> sdmixlist = dd_DataPool.root.GetSDItemMixList(town.type);
            // When the queue already fills every slot, the mix button is turned off on all recipe
            // rows.
            Boolean ismax = town.mix.Length >= slot_num;
            for (int i = 0; i < sdmixlist.Count; i++)
            {
                staticdata.itemmix mix = sdmixlist[i];
                // Recipes whose required level is above the building level are shown locked, with
                // their level limit.
                Boolean islock = mix.lv > town.level;
                GameObject mixobj = NGUITools.AddChild(_scrollView.gameObject, _prefabmixitems);
                MixItems items = mixobj.GetComponent<MixItems>();
                items.Initialize(islock, mix.lv);
                items.SetButtonName(PREFIX_BUTTON_NAME_EXE + mix.ID);
                items.SetMainItem(mix.item_id);
                items.SetMaterials(mix.material);
                items.SetMixMax(ismax);

                Vector3 localpos = mixobj.transform.localPosition;
                // Rows are laid out by hand 130 units apart, so row 2 sits 260 units below the
                // prefab's own position.
                localpos.y -= 130 * i;
                mixobj.transform.localPosition = localpos;
            }

            // Puts the scroll view back at its start after all rows have been added.
            _scrollView.ResetPosition();
        }

        //-------------------
        //event handler
        //-------------------

        private void ButtonClicked(string buttonname)
        {

            switch (buttonname)
            {
                case "Button_Back":
                    {
                        RootController.root.screenController.SetScreen(SCREEN_ID.TOWN_TOP_SCREEN);
                        break;
                    }
                // Recomputes the remaining time from building data instead of trusting the slot's
                // own countdown; when time is already up, nothing opens.
                case BUTTON_MIX_INSTANT:
                    {
                        _crystals = 0;
                        int totalfinishtime = dd_DataPool.root.GetTotalMixFinishTime(_selectTownIndex, _mixWaitItem.id, _mixWaitItem.num);
                        town_building_t town = dd_DataPool.root.GetBuildingData(_selectTownIndex);
                        if (town.mix_begin != -1)
                        {
                            int time = town.mix_begin + totalfinishtime - RootController.root.mainStatus.GetClientTime();
                            if (time > 0)
                            {
                                // The price comes from the remaining seconds and is kept in
                                // _crystals for the Yes handler.
                                _crystals = dd_DataPool.root.GetInstantCrystalNum(time);
                                RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, new DialogAction(OnMixInstantCheckDialog)
                                    , new DialogCommon.IdWithReplacer(
                                        CDIALOG_ID.MIX_INSTANT_CHECK,
                                        new ReplaceTable[] { 
                                            new ReplaceTable("$TITLE$", _mixWaitItemName), 
                                            new ReplaceTable("$CRYSTAL$", _crystals.ToString())
                                        }));
                            }
                        }
                        break;
                    }
                // Before collecting, the matching storage cap is checked; itemovertype 0 marks
                // item overflow and 1 marks weapon overflow for the overflow dialog.
                case BUTTON_MIX_ACCEPT:
                    {
                        switch (_selectTownIndex)
                        {
                            case 14:
                            case 16:
                                if (dd_DataPool.root.GetTotalItemNum() >= DATAPOOL.root.pc.material_num_max)
                                {
                                    dd_DataCommon.root.itemovertype = 0;
                                    RootController.root.dialogController.SetDialog(DIALOG_ID.ITEM_OVER_DIALOG, null);
                                    return;
                                }
                                break;
                            case 11:
                                if (dd_DataPool.root.GetTotalWeaponNum() >= DATAPOOL.root.pc.weapon_num_max)
                                {
                                    dd_DataCommon.root.itemovertype = 1;
                                    RootController.root.dialogController.SetDialog(DIALOG_ID.ITEM_OVER_DIALOG, null);
                                    return;
                                }
                                break;
                        }
                        RootController.root.dialogController.SetDialog(DIALOG_ID.MIX_FINISH_DIALOG, new DialogAction(OnMixFinishDialog));
                        break;
                    }
                default:
                    {
                        // Recipe rows open the detail screen with the parsed mix ID; icon names
                        // made in MixItems (Button_Item_ / Button_Weapon_ plus a numeric ID) open
                        // a detail dialog, with _dialogType 2 for items and 1 for weapons.
                        if (buttonname.StartsWith(PREFIX_BUTTON_NAME_EXE))
                        {
                            dd_DataCommon.root._selectMixID = int.Parse(buttonname.Substring(PREFIX_BUTTON_NAME_EXE.Length));
                            RootController.root.screenController.SetScreen(SCREEN_ID.ITEM_MIXING_DETAIL_SCREEN);
						} else if (buttonname.StartsWith("Button_Item_")) {
							int item_id = int.Parse (buttonname.Substring("Button_Item_".Length));
							dd_DataCommon.root._dialogType = 2;
							dd_DataCommon.root._sdItemData = dd_DataPool.root.GetSDItemData (item_id);
							RootController.root.dialogController.SetDialog (DIALOG_ID.WEAPON_DETAIL, null);
						} else if (buttonname.StartsWith("Button_Weapon_")) {
							int weapon_id = int.Parse (buttonname.Substring("Button_Weapon_".Length));
							dd_DataCommon.root._dialogType = 1;
							dd_DataCommon.root._sdWeaponData = dd_DataPool.root.GetSDWeaponData (weapon_id);
							RootController.root.dialogController.SetDialog (DIALOG_ID.WEAPON_DETAIL, null);
						}
                    }
                    break;
            }
        }

        /// <summary>
        /// A long press on a recipe row or an item or weapon icon acts the same as a tap; the fixed
        /// buttons ignore long presses.
        /// </summary>
        void ButtonLongPressed(string buttonname)
        {
            switch (buttonname)
            {
                case "Button_Back":
                case BUTTON_MIX_INSTANT:
                case BUTTON_MIX_ACCEPT:
                    break;

                default:
                    {
                        if (buttonname.StartsWith(PREFIX_BUTTON_NAME_EXE))
                        {
                            ButtonClicked(buttonname);
						} else if (buttonname.StartsWith("Button_Item_")) {
							ButtonClicked(buttonname);
						} else if (buttonname.StartsWith("Button_Weapon_")) {
							ButtonClicked(buttonname);
						}
                    }
                    break;
            }
        }

        /// <summary>
        /// On a normal result the screen reloads itself so the queue and counts show the server's
        /// new state.
        /// </summary>
        private void OnMixInstant(string result)
        {
            if (result.Equals("rc_normal"))
            {
                RootController.root.screenController.SetScreenMask2nd(true, false);
                RootController.root.screenController.SetScreen(SCREEN_ID.ITEM_MIXING_SCREEN);
            }
            else
            {
				Debug.LogError("OnMixInstant Error result=" + result);
            }
        }

        private void OnMixFinishDialog(GameObject go, string param)
        {
            switch (param)
            {
                // Closing the finish dialog reloads the screen so that the collected slot is
                // cleared.
                case "Button_Close":
                    RootController.root.screenController.SetScreenMask2nd(true, false);
                    RootController.root.screenController.SetScreen(SCREEN_ID.ITEM_MIXING_SCREEN);
                    break;
                default:
                    break;
            }
        }

        private void OnMixInstantCheckDialog(GameObject go, string param)
        {
			switch (param)
			{
				case "Button_Yes":
					{
						// The check runs again because the craft may have finished while the
						// dialog was open; in that case the dialog is swapped for a notice and no
						// crystals are spent.
						int totalfinishtime = dd_DataPool.root.GetTotalMixFinishTime(_selectTownIndex, _mixWaitItem.id, _mixWaitItem.num);
						town_building_t town = dd_DataPool.root.GetBuildingData(_selectTownIndex);
						if (town.mix_begin != -1)
						{
							int time = town.mix_begin + totalfinishtime - RootController.root.mainStatus.GetClientTime();
							if (time <= 0)
							{
								RootController.root.dialogController.ReleaseDialog(go);
								RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, null, CDIALOG_ID.CRAFTING_TIME_ALREADY_OVER);
								return;
							}
						}

						// Uses the price saved when the dialog opened; too few crystals opens the
						// charge dialog and no request is sent.
						if (DATAPOOL.root.pc.real_money_point	< _crystals)
						{
							RootController.root.dialogController.SetDialog(DIALOG_ID.SHORT_CHARGE_DIALOG, null);
						}
						else
						{
							RootController.root.networkController.MixInstant(_selectTownIndex, OnMixInstant);
						}
					}
					break;
				case "Button_No":
				case "Button_Back":
					RootController.root.dialogController.ReleaseDialog(go);
					break;
				default:
					break;
			}
        }

        /// <summary>
        /// Raised by a wait slot when its countdown reaches zero; rebuilding the wait slots moves
        /// the timer to the next entry.
        /// </summary>
        private void OnFinishTimer(ItemMixingWaitItem item)
        {
            town_building_t town = dd_DataPool.root.GetBuildingData(_selectTownIndex);
            staticdata.building sdbuilding = dd_DataPool.root.GetSDBuildingData(town.id);
            InitMixWait(town, sdbuilding.slot_num);
        }
    }
}

/*
 * Two debug views. DebugCheckDialog builds a scrollable menu with one entry for each CDIALOG_ID
 * value and one for each result code that has an ID. Clicking an entry opens the common dialog for
 * that value, or a server-error dialog filled with that result code's title and message. The entry
 * names carry the index used to look up the value again. DebugComboSettingDialog steps
 * BattleScript's static combo timing values up and down and shows them on labels after every
 * click.
 */
using System;
using UnityEngine;
using EVVELIA;
using DD;

namespace EVVELIA
{
    public class DebugCheckDialog : ScreenBase
    {

        public GameObject _prefabmenu;
        public GameObject _parent;
        public dd_ScrollBar _scrollbar;
        public UIScrollView _scrollview;
        public UIGrid _grid;

        /// <summary>
        /// The position in this list matches the number in a "CDIALOG_nnn" entry name.
        /// </summary>
        private System.Collections.Generic.List<CDIALOG_ID> _cdialoglist;

        public override void CreateScreen()
        {
            // This is the same value as dd_DataCommon._SCROLL_BAR_SIZE_L.
            _scrollbar.SetScrollBar(560);
            int id = 0;
            _cdialoglist = new System.Collections.Generic.List<CDIALOG_ID>();
            // The counter follows Enum.GetValues order, so "CDIALOG_003" selects the fourth value
            // added to _cdialoglist.
            foreach (CDIALOG_ID e in Enum.GetValues(typeof(CDIALOG_ID)))
            {
                string enumtype = Enum.GetName(typeof(CDIALOG_ID), e);
                GameObject menu = NGUITools.AddChild(_parent, _prefabmenu);
                menu.SetActive(true);
                menu.name = "CDIALOG_" + id.ToString("D3");
                menu.transform.Find("Label").GetComponent<UILabel>().text = "CDIALOG_ID." + enumtype;
                _cdialoglist.Add(e);

                id++;
            }

            // The array index itself goes into the entry name, and null entries and empty IDs are
            // skipped. Numbers can therefore have gaps, and ButtonClicked indexes sd_result_code
            // with the same number.
            for (int resultcode = 0; resultcode < DATAPOOL.root.sd_result_code.Length; resultcode++)
            {
                if (DATAPOOL.root.sd_result_code[resultcode] == null)
                    continue;

                if (DATAPOOL.root.sd_result_code[resultcode].ID == string.Empty)
                    continue;

                GameObject menu = NGUITools.AddChild(_parent, _prefabmenu);
                menu.SetActive(true);
                menu.name = "RESULTCODE_" + resultcode.ToString("D3");
                menu.transform.Find("Label").GetComponent<UILabel>().text = "RESULTCODE." + DATAPOOL.root.sd_result_code[resultcode].ID;
            }

            // The scroll position and grid layout are reset only after all entries are added, so
            // the new children are laid out.
            _scrollview.ResetPosition();
            _grid.Reposition();
            base.CreateScreen();
        }
        public void ButtonClicked(string btnname)
        {
            switch (btnname)
            {
                case "Button_Back":
                    dd_DataCommon.root._selectTownIndex = 21;
                    RootController.root.screenController.SetScreen(SCREEN_ID.TOWN_TOP_SCREEN);
                    break;
                default:
                    // The check uses Contains, not a prefix match. The CDIALOG_ test runs first,
                    // and the number is parsed from after the prefix's length.
                    if (btnname.Contains("CDIALOG_"))
                    {
                        int id = int.Parse(btnname.Substring("CDIALOG_".Length));
                        RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, null, _cdialoglist[id]);
                    }
                    else if (btnname.Contains("RESULTCODE_"))
                    {
                        int resultcode = int.Parse(btnname.Substring("RESULTCODE_".Length));
                        // The $TITLE$ and $MESSAGE$ tokens are paired with this result code's text
                        // and handed to the common dialog along with
                        // CDIALOG_ID.SERVER_ERROR_CLOSE.
                        ReplaceTable[] replace = new ReplaceTable[]{
							new ReplaceTable("$TITLE$", DATAPOOL.root.sd_result_code[resultcode].title),
							new ReplaceTable("$MESSAGE$", DATAPOOL.root.sd_result_code[resultcode].message)
						};

                        RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, null,
                            (new DialogCommon.IdWithReplacer(CDIALOG_ID.SERVER_ERROR_CLOSE, replace)));
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Debug dialog whose buttons change BattleScript's static combo values directly, so the
    /// changes apply wherever those statics are read.
    /// </summary>
    public class DebugComboSettingDialog : DialogBase
    {
        public UILabel _labelFastAttackAppear;
        public UILabel _labelSlowAttackAppear;
        public UILabel _labelFastAttack;
        public UILabel _labelSlowAttack;
        public UILabel _labelComboRange;

        public override void CreateScreen(int id, DialogAction listener, object option)
        {
            UpdateLabel();
            base.CreateScreen(id, listener, option);
        }

        protected override void OnCloseScreen()
        {
            RootController.root.dialogController.OnCloseScreen(gameObject);
        }

        protected override void ButtonClicked(string buttonname)
        {
            Debug.Log("buttonname = " + buttonname);
            switch (buttonname)
            {
                case "Button_UpFastAttackAppear":
                    // Each ratio moves by the base class's FRAME_CLOSE step with no bounds, so
                    // repeated presses can push it below zero.
                    BattleScript._FAST_ATTACK_RATIO_APPEAR += FRAME_CLOSE;
                    break;
                case "Button_DownFastAttackAppear":
                    BattleScript._FAST_ATTACK_RATIO_APPEAR -= FRAME_CLOSE;
                    break;
                case "Button_UpSlowAttackAppear":
                    BattleScript._SLOW_ATTACK_RATIO_APPEAR += FRAME_CLOSE;
                    break;
                case "Button_DownSlowAttackAppear":
                    BattleScript._SLOW_ATTACK_RATIO_APPEAR -= FRAME_CLOSE;
                    break;
                case "Button_UpFastAttack":
                    BattleScript._FAST_ATTACK_RATIO_UPPER += FRAME_CLOSE;
                    break;
                case "Button_DownFastAttack":
                    BattleScript._FAST_ATTACK_RATIO_UPPER -= FRAME_CLOSE;
                    break;
                case "Button_UpSlowAttack":
                    BattleScript._SLOW_ATTACK_RATIO_UPPER += FRAME_CLOSE;
                    break;
                case "Button_DownSlowAttack":
                    BattleScript._SLOW_ATTACK_RATIO_UPPER -= FRAME_CLOSE;
                    break;
                case "Button_UpComboRange":
                    // The combo range uses its own fixed step of 0.001, not FRAME_CLOSE.
                    BattleScript._CHECK_TIME_RANGE += 0.001F;
                    break;
                case "Button_DownComboRange":
                    BattleScript._CHECK_TIME_RANGE -= 0.001F;
                    break;
                case "Button_Close":
                case "Button_Back":
                    RootController.root.dialogController.ReleaseDialog(gameObject);
                    break;
            }
            // This runs for every button, including Close and Back, after the dialog release has
            // been requested.
            UpdateLabel();
        }

        /// <summary>
        /// The labels read the statics directly, so they show whatever values are current,
        /// including changes made elsewhere.
        /// </summary>
        private void UpdateLabel()
        {            _labelFastAttackAppear.text = BattleScript._FAST_ATTACK_RATIO_APPEAR.ToString();
            _labelSlowAttackAppear.text = BattleScript._SLOW_ATTACK_RATIO_APPEAR.ToString();
            _labelFastAttack.text = BattleScript._FAST_ATTACK_RATIO_UPPER.ToString();
            _labelSlowAttack.text = BattleScript._SLOW_ATTACK_RATIO_UPPER.ToString();
            _labelComboRange.text = BattleScript._CHECK_TIME_RANGE.ToString();
        }
    }
}

/*
 * Sort-order dialog. On open it shows the title from client text 171. If the shared weapon-sort
 * flag is set, it disables the character-only buttons. When a sort button is pressed, it writes
 * the chosen MainStatus.SORT to dd_DataCommon.root._sortID and saves it to the weapon or character
 * slot of LocalStore, picked by the same flag. It then tells the opener through the listener with
 * "setscreen" and releases itself. The flag is read here and cleared to false in CloseScreen.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EVVELIA
{
    public class DialogSort : DialogBase
    {
        public UILabel _labeltitle;
        public GameObject[] _gobuttoncover;
        public UIButton[] _buttononlycharacter;

        private static Dictionary<string, int> alo;

        public override void CreateScreen(int id, DialogAction listener, object option)
        {
			int clientTextNo = 171;
            staticdata.clientText pageData = dd_DataPool.root.GetSDClientTextData(clientTextNo);
			if ( pageData != null )
			{
				this._labeltitle.text = pageData.title;
			}

            //init
            if (dd_DataCommon.root._sortWeaponFlag)
            {
                // Weapon mode: each character-only button is disabled and its cover object shown.
                // _gobuttoncover is indexed by the same i, so it needs at least as many entries as
                // _buttononlycharacter.
                if (this._buttononlycharacter != null)
                {
                    for (int i = 0; i < this._buttononlycharacter.Length; i++)
                    {
                        this._buttononlycharacter[i].isEnabled = false;
                        this._gobuttoncover[i].SetActive(true);
                    }
                }
            }

            // Base setup runs after the title and button states are set.
            base.CreateScreen(id, listener, option);
        }

        public override void CloseScreen()
        {
            // Clearing the flag means the next opening starts in character mode unless the flag is
            // set again before CreateScreen.
            dd_DataCommon.root._sortWeaponFlag = false;

            base.CloseScreen();
        }

        protected override void OnCloseScreen()
        {
			RootController.root.dialogController.OnCloseScreen(this.gameObject);
        }

        protected override void ButtonClicked(string buttonname)
        {
            Debug.Log("buttonname = " + buttonname);

            //backは無し
            if (buttonname != "Button_Back")
            {
                // Every button except Back plays the click sound.
                RootController.root.soundController.PlaySE(1, false, 1.0f);
            }

            switch (buttonname)
            {
                //! 戻る
                case "Button_Back":
                    // Back leaves _sortID, LocalStore and the listener untouched.
                    RootController.root.dialogController.ReleaseDialog(this.gameObject);
                    return;

                //! レア度
                case "Button_Rarity":
                    dd_DataCommon.root._sortID = MainStatus.SORT.RARITY;
                    break;

                //! 種別
                case "Button_Type":
                    dd_DataCommon.root._sortID = MainStatus.SORT.TYPE;
                    break;

                //! 属性
                case "Button_Atr":
                    dd_DataCommon.root._sortID = MainStatus.SORT.ATR;
                    break;

                //! 獲得順
                case "Button_Get":
                    dd_DataCommon.root._sortID = MainStatus.SORT.GET;
                    break;

                //! Hp
                case "Button_Hp":
                    dd_DataCommon.root._sortID = MainStatus.SORT.HP;
                    break;

                //! 攻撃力
                case "Button_Atk":
                    dd_DataCommon.root._sortID = MainStatus.SORT.ATK;
                    break;

                //! 防御力
                case "Button_Def":
                    dd_DataCommon.root._sortID = MainStatus.SORT.DEF;
                    break;

                //! レベル
                case "Button_Lv":
                    dd_DataCommon.root._sortID = MainStatus.SORT.LV;
                    break;

				//! スキル
                case "Button_Skill":
					dd_DataCommon.root._sortID = MainStatus.SORT.SKILL;
					break;

				//! スピード
                case "Button_Spd":
                    dd_DataCommon.root._sortID = MainStatus.SORT.SPD;
                    break;

                // An unrecognised name keeps the previous _sortID, but it is still saved and the
                // listener is still notified below.
                default:
                    break;
            }

            // The flag picks the save slot. For example, with the flag set, pressing Button_Lv
            // stores (int)MainStatus.SORT.LV in LocalStore.SortWeaponValue.
            if (dd_DataCommon.root._sortWeaponFlag)
            {
                LocalStore.SortWeaponValue = (int)dd_DataCommon.root._sortID;
            }
            else
            {
                LocalStore.SortCharacterValue = (int)dd_DataCommon.root._sortID;
            }

            // The opener is notified before the dialog is released, so it can re-sort with the new
            // _sortID.
            this._listener(this.gameObject,"setscreen");

			RootController.root.dialogController.ReleaseDialog(this.gameObject);

        }
    }
}

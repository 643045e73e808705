/*
 * Builds the confirmation screen for evolving the character held in DataCharacter.root._charaData.
 * CreateScreen loads the static data for the current form and for its evolution_chara_id form. It
 * shows current, evolved and difference stats, a character icon, the evolved form's skills and up
 * to three material icons. The decide button is enabled only when every shown material is held in
 * the needed amount. On decide, the character data and material gra ids go into DataCharacter for
 * the effect screen, and the evolution request is sent. OnEvolution moves to the effect screen
 * only on "rc_normal".
 */
using UnityEngine;

namespace EVVELIA
{
    public class CharacterKakuseiConfirmScreen : ScreenBase
	{
        public GameObject _characterprefab;
        public GameObject _itemiconprefab;
        public GameObject _parentcharacter;
        public GameObject _parenticon;
        public UIButton _uibutton;
        public UILabel _labename;
        public UILabel _labelmessage;
        public UILabel _labelleaderskillname;
        public UILabel _labelleaderskillmessage;
        public UILabel _labelskillname;
        public UILabel _labelskillmessage;
        /// <summary>
        /// _numparamsB shows current stats, _numparamsA evolved stats and _numparamsP their
        /// difference. Each is indexed HP, SPD, ATK, DEF, and each needs at least four entries.
        /// </summary>
        public dd_Number[] _numparamsB;
        public dd_Number[] _numparamsP;
        public dd_Number[] _numparamsA;

        chara_t _characterparam;
        staticdata.chara _characterdataB;
        staticdata.chara _characterdataA;
        /// <summary>
        /// These are the gra ids of the material icons shown, in display order. They are handed to
        /// the effect screen through itemgraidsK.
        /// </summary>
        string[] _graids;

        public override void CreateScreen()
        {
            // This needs the select screen to have stored the chosen character first.
            _characterparam = DataCharacter.root._charaData;
            _characterdataB = dd_DataPool.root.GetSDCharaData(_characterparam.chara_id);
            _characterdataA = dd_DataPool.root.GetSDCharaData(_characterdataB.evolution_chara_id);

            string[] itemids = _characterdataB.evolution_item_id;
            int[] items = _characterdataB.evolution_item_num;

            // Params
            int[] paramB = DataCharacter.root.CalcParamsWithRune(_characterparam, -1, -1);
            // The only change from the previous call is the evolution target as the third
            // argument, so paramA is the same character's stats in its evolved form.
            int[] paramA = DataCharacter.root.CalcParamsWithRune(_characterparam, -1, _characterdataB.evolution_chara_id);
            _numparamsB[0].UpdateNumber(paramB[0].ToString(), dd_Number.NumberColor.PARAM_HP);
            _numparamsB[1].UpdateNumber(paramB[1].ToString(), dd_Number.NumberColor.PARAM_SPD);
            _numparamsB[2].UpdateNumber(paramB[2].ToString(), dd_Number.NumberColor.PARAM_ATK);
            _numparamsB[3].UpdateNumber(paramB[3].ToString(), dd_Number.NumberColor.PARAM_DEF);
            _numparamsA[0].UpdateNumber(paramA[0].ToString(), dd_Number.NumberColor.PARAM_HP);
            _numparamsA[1].UpdateNumber(paramA[1].ToString(), dd_Number.NumberColor.PARAM_SPD);
            _numparamsA[2].UpdateNumber(paramA[2].ToString(), dd_Number.NumberColor.PARAM_ATK);
            _numparamsA[3].UpdateNumber(paramA[3].ToString(), dd_Number.NumberColor.PARAM_DEF);
            // Worked example: 1200 before and 1350 after shows white "+150". Equal values show
            // gray "0". 1200 before and 1170 after shows white "-30", because int formatting adds
            // the minus sign.
            for(int i=0;i<paramB.Length;i++){
                int adi = paramA[i] - paramB[i];
                string p = string.Empty;
                dd_Number.NumberColor col = dd_Number.NumberColor.WHITE;
                if(adi > 0){
                    p = "+" + adi;
                }else if(adi == 0){
                    p = "0";
                    col = dd_Number.NumberColor.GRAY;
                }else{
                    p = "" + adi;
                }
                _numparamsP[i].UpdateNumber(p, col);
            }

            // character image
            GameObject go_char = NGUITools.AddChild(_parentcharacter, _characterprefab);
            go_char.name = "charactericon";
            // The name matches the "charactericon" case in ButtonClicked and ButtonLongPressed.
            go_char.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
            dd_Character dd_chara = (dd_Character)go_char.GetComponent<dd_Character>();
            dd_chara.Initialize();
            // The icon shows the current form, while the skill labels below describe the evolved
            // form.
            dd_chara.SetCharaData(_characterparam, _characterdataB);

            // message
            staticdata.skillfix skilla = dd_DataPool.root.GetSDSkillFixData(_characterdataA.a_skill);
            if(skilla != null){
                _labelskillname.text = skilla.skillname;
                _labelskillmessage.text = skilla.text;
            }else{
                _labelskillname.text = string.Empty;
                _labelskillmessage.text = string.Empty;
            }

            staticdata.skillfix skilll = dd_DataPool.root.GetSDSkillFixData(_characterdataA.l_skill);
            if(skilll != null){
                _labelleaderskillname.text = skilll.skillname;
                _labelleaderskillmessage.text = skilll.text;
            }else{
                _labelleaderskillname.text = string.Empty;
                _labelleaderskillmessage.text = string.Empty;
            }

            // item icon
            int nitem = 0;
            // Null or empty material lists give zero icons. bsuppressed then stays true, which
            // leaves the decide button enabled.
            if(itemids != null && itemids.Length > 0){
                nitem = itemids.Length;
            }
            if(nitem > 3){
                nitem = 3;
            }
            // Icons are spaced 190 apart around x = 0. With three icons they sit at -190, 0 and
            // 190, with two at -95 and 95, and with one at 0.
            int startx = -(nitem-1) * 95;
            bool bsuppressed = true;
            _graids = new string[nitem];
            for(int i=0; i < nitem; i++){
                GameObject go = NGUITools.AddChild(_parenticon, _itemiconprefab);
                NGUITools.SetLayer(go, _parenticon.layer);
                go.transform.localPosition = new Vector3(startx + i * 190, 0, 0);
                ItemMixingItem itembox = (ItemMixingItem)go.GetComponent<ItemMixingItem>();
                string itemid = itemids[i];
                dd_DataPool.ItemData itemdata = dd_DataPool.root.GetItemData(itemid);
                // evolution_item_num is read at the same index as evolution_item_id, so it must be
                // at least as long as the shown ids.
                int needitem = (int)items[i];
                Debug.Log("Need Item:" + itemid + " x" + needitem + " GraID:" + itemdata.sd.gra_id);
                itembox._texture.mainTexture = VGDownloader.DownloadManager.GetTextureLoader()(itemdata.sd.gra_id, "icon");
                itembox.SetNumber(itemdata.num, needitem);
                // The button name carries the item's static ID, which the default case of
                // ButtonClicked parses back out.
                itembox.SetButton(true, "Item_" + itemdata.sd.ID.ToString());

                _graids[i] = itemdata.sd.gra_id;

                // A single short material is enough to disable the decide button.
                if(itemdata.num < needitem){
                    bsuppressed = false;
                }
            }
            _uibutton.isEnabled = bsuppressed;

            // The base call comes last, after every widget has been filled.
            base.CreateScreen();
        }

        /// <summary>
        /// Stats interpolate linearly from the def_ values at level 1 to the max_ values at
        /// max_lvlimit. Example: def_hp 1000, max_hp 2000, max level 50, level 25 gives (1000·25 +
        /// 2000·24)/49 = 1489 with integer division. A type correction of 1100 then gives
        /// 1489·1100/1000 = 1637, and m_hp is added last.
        /// </summary>
        int[] CalcParams()
        {
            int[] curparam = new int[4];
            int curlv = _characterparam.level;
            int maxlv = _characterdataA.max_lvlimit;
            int curn = maxlv - curlv;
            int curm = curlv - 1;
            int gradeCorrection = _characterparam.type;
			// A max level of 1 takes the def_ values directly, which avoids dividing by maxlv - 1
			// = 0.
			if(maxlv == 1){
                curparam[0] = _characterdataA.def_hp;
                curparam[1] = _characterdataA.def_spd;
                curparam[2] = _characterdataA.def_atk;
                curparam[3] = _characterdataA.def_def;
			}else{
                curparam[0] = (_characterdataA.def_hp * curn + _characterdataA.max_hp * curm) / (maxlv - 1);
                curparam[1] = (_characterdataA.def_spd * curn + _characterdataA.max_spd * curm) / (maxlv - 1);
                curparam[2] = (_characterdataA.def_atk * curn + _characterdataA.max_atk * curm) / (maxlv - 1);
                curparam[3] = (_characterdataA.def_def * curn + _characterdataA.max_def * curm) / (maxlv - 1);
            }
            if (DATAPOOL.root.sd_charatype != null){
                for (int i = 0; i < DATAPOOL.root.sd_charatype.Length; i++){
                    // Only the first charatype row whose ID equals the character's type applies.
                    // With no match, the values stay uncorrected.
                    if (DATAPOOL.root.sd_charatype[i].ID == gradeCorrection){
                        curparam[0] = curparam[0] * (DATAPOOL.root.sd_charatype[i].correction_hp) / 1000;
                        curparam[1] = curparam[1] * (DATAPOOL.root.sd_charatype[i].correction_spd) / 1000;
                        curparam[2] = curparam[2] * (DATAPOOL.root.sd_charatype[i].correction_atk) / 1000;
                        curparam[3] = curparam[3] * (DATAPOOL.root.sd_charatype[i].correction_def) / 1000;
                        break;
                    }
                }
            }
            curparam[0] += _characterparam.m_hp;
            curparam[1] += _characterparam.m_spd;
            curparam[2] += _characterparam.m_atk;
            curparam[3] += _characterparam.m_def;
            return curparam;
        }

        void ButtonClicked(string buttonname)
		{
			switch( buttonname )
			{
                case "Button_Back":
                    RootController.root.screenController.SetScreen(SCREEN_ID.CHARACTER_EVOLUTION_SELECT_SCREEN);
                    break;
                
                case "Button_Decide":
                    // データセット
                    DataCharacter.root.charaparamK = _characterparam;
                    DataCharacter.root.charadataBK = _characterdataB;
                    DataCharacter.root.charadataAK = _characterdataA;
                    DataCharacter.root.itemgraidsK = _graids;

                    // The mask stays up through the screen change and is lowered by the effect
                    // screen once its star animations have loaded.
                    RootController.root.networkController.SetNetworkMask(true);
                    RootController.root.networkController.SetEvolution(_characterparam.id, OnEvolution);
                    break;

                case "charactericon":
                    RootController.root.screenController.PushScreen(SCREEN_ID.CHARACTER_DETAIL_SCREEN);
                    break;

				default:
					if(buttonname.Contains("Item_")){
						// "Item_42" parses to 42. The number is the static item ID placed in the
						// name by SetButton.
						int indexitem = int.Parse(buttonname.Substring("Item_".Length));
						dd_DataCommon.root._dialogType = 2;		// Data
						dd_DataCommon.root._sdItemData = dd_DataPool.root.GetSDItemData((int)indexitem);
						RootController.root.dialogController.SetDialog(DIALOG_ID.WEAPON_DETAIL, null);
					}
					break;
			}
		}

        /// <summary>
        /// A long press opens the same detail views as a tap, but only for the character icon and
        /// item icons. Long presses on the back and decide buttons do nothing.
        /// </summary>
        public void ButtonLongPressed(string buttonname)
		{
			switch( buttonname )
			{
                case "charactericon":
                    ButtonClicked(buttonname);
					break;
				default:
					if(buttonname.Contains("Item_")){
			    		ButtonClicked(buttonname);
					}
					break;
            }
		}

        void OnEvolution(string result)
        {
            // Any result other than "rc_normal" is only logged, and the screen stays on
            // confirmation.
            if(result != "rc_normal"){
                Debug.Log("OnSetFavorite error = " + result);
                return;
            }

            RootController.root.screenController.SetScreen(SCREEN_ID.CHARACTER_EVOLUTION_EFFECT_SCREEN);
        }
    }
}

/*
 * Builds the confirmation screen for merging up to five material characters into a base character
 * and sends the merge request. CreateScreen reads the selected base and the nonzero ids in the
 * shared selection array from dd_DataCommon. It spawns one base slot and five material slots, then
 * totals the materials' experience, coin cost and awakening gains. SetLevelExp turns those totals
 * into level, bar and stat previews. Both methods store "merge" values in dd_DataCommon, and the
 * effect screen reads them after OnMixChara succeeds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace EVVELIA{

public class CharacterMixConfirm : ScreenBase {
    const string _CENTER_MAIN_PANEL = "Anchor/Panel_Main";
    const string _BOTTOM_MAIN_PANEL = "Anchor_Bottom/Panel_Main";
    const string _CENTER_NUMBER_PANEL = "Anchor/Panel_Number";
    const string _BOTTOM_NUMBER_PANEL = "Anchor_Bottom/Panel_Number";

	const float _CHARA_SIZE = 0.8f;

	/// <summary>
	/// Serves as the base object's name and as the button name that ButtonClicked and
	/// ButtonLongPressed match for the base slot.
	/// </summary>
	const string _BASE_NAME = "BaseChara";
	/// <summary>
	/// Material slot names are this prefix plus the slot index, for example "MatChara_3".
	/// ButtonLongPressed parses the index back from that suffix.
	/// </summary>
	const string _MAT_NAME = "MatChara_";
	/// <summary>
	/// Slot i sits at x = -230 + i * 115, so slots 0 to 4 land at -230, -115, 0, 115 and 230,
	/// centred on the parent.
	/// </summary>
	const float _START_X_POS = -230.0f;
	const float _WIDTH = 115.0f;
	const float _Y_POS = 270.0f;
	/// <summary>
	/// The effect screen also uses this to size its arrays, so it bounds both the selection and the
	/// rebirth clip slots.
	/// </summary>
	public const int _MAX_MATERIAL = 5;

    public GameObject _prefabChara;
    public GameObject _prefabCharaEmpty;
    public GameObject _maxlevel;
    public GameObject Sprite_NextLevel;

    public UILabel _labename;
    public UILabel _labelmessage;
    public UILabel _labenameeng;
    public UILabel _labelmessageeng;

    public dd_Number[] _numparamsB;
    public dd_Number[] _numparamsP;
    public dd_Number[] _numparamsA;

    public dd_Number _numLevel;
    public dd_Number _numNextExp;
    public dd_Number _numNextLevel;
    public UISlider _barExp;
    public UISlider _barExpNext;

    public dd_Number _numUseMoeny;
    public dd_Number _numGetExp;

    public GameObject _parantbase;
    public GameObject _parantmaterial;
    public GameObject _goarrow;
    public GameObject _golevelarrow;
	 
    private dd_Number _numParamHP;
    private dd_Number _numParamAtk;
    private dd_Number _numParamDef;
    private dd_Number _numParamMag;
    private dd_Number _numParamRes;
    private dd_Number _numParamSpd;

    private chara_t _baseCharaData;
    private dd_Character _baseChara;
    /// <summary>
    /// Level reached by the base's current exp under the post-merge cap. SetLevelExp sets it and
    /// ButtonClicked compares it against the cap.
    /// </summary>
    private int baseLevel;
    /// <summary>
    /// The base's awake count plus the awakening gains from the materials, capped at awake_limit.
    /// </summary>
    private int awakenow;
    private dd_Character[] _matCharaList;
    chara_t[] _setMatChara;

    /// <summary>
    /// Total coin cost over all materials. ButtonClicked checks it against the player's coin before
    /// sending the request.
    /// </summary>
    private int _useMeony;

    public UIButton _buttonDecide;

	staticdata.chara _sdbasecharacter;
	List<chara_t> _materiallist;

	/// <summary>
	/// Set in SetLevelExp when awakening-skill materials are present but some or all of them add no
	/// awakening. ButtonClicked shows a caution once and clears the flag, so the next press goes
	/// through.
	/// </summary>
	bool _warning;
	
	public override void CreateScreen()
	{
		_baseCharaData = dd_DataCommon.root._selectChara;
		// Keeps the pre-merge awake count so the effect screen can compare it with the awake count
		// reloaded after the merge.
		dd_DataCommon.root._selectbasecharaawake = dd_DataCommon.root._selectChara.awake;

        // ステータスは内部データから設定
        // 表示設定
        int[] _nowparams = DataCharacter.root.CalcParamsWithRune(_baseCharaData, -1, -1);

        // Index order here is HP, SPD, ATK, DEF, going by the colours. The same four values are
        // saved below for the effect screen.
        _numparamsB[0].UpdateNumber(_nowparams[0].ToString(), dd_Number.NumberColor.PARAM_HP, false);
		_numparamsB[1].UpdateNumber(_nowparams[1].ToString(), dd_Number.NumberColor.PARAM_SPD, false);
		_numparamsB[2].UpdateNumber(_nowparams[2].ToString(), dd_Number.NumberColor.PARAM_ATK, false);
		_numparamsB[3].UpdateNumber(_nowparams[3].ToString(), dd_Number.NumberColor.PARAM_DEF, false);

		_sdbasecharacter = dd_DataPool.root.GetSDCharaData(_baseCharaData.chara_id);

		GameObject base_go = NGUITools.AddChild(_parantbase, _prefabChara);
		base_go.name = _BASE_NAME;
		base_go.transform.localScale = new Vector3(_CHARA_SIZE, _CHARA_SIZE, 1.0f);
		_baseChara = base_go.GetComponent<dd_Character>();
		_baseChara.Initialize();
		_baseChara.SetCharaData(_baseCharaData, _sdbasecharacter);
		_baseChara._golevelbg.SetActive(false);
        _baseChara._goLevel.SetActive(false);

		// Awakening markers on materials are shown only while the base is still below its awake
		// limit.
		bool awake = false;
		if( _baseCharaData.awake < _sdbasecharacter.awake_limit )
		{
			awake = true;
		}

		_labename.text = string.Empty;
		_labelmessage.text = string.Empty;
		_labenameeng.text = _sdbasecharacter.name[0];
		_labelmessageeng.text = _sdbasecharacter.title[0];

		_materiallist = new List<chara_t>();
		// Zero entries are empty slots. Only nonzero ids are collected, so materials are packed in
		// selection order and gaps in the array leave no gaps on screen.
		for (int i = 0; i < dd_DataCommon.root._charaSelect.Length; i++)
		{
			if ( dd_DataCommon.root._charaSelect[i] != 0 )
			{
				_materiallist.Add(dd_DataPool.root.GetCharaData(dd_DataCommon.root._charaSelect[i]));
			}
		}

		int exp = 0;
		_useMeony = 0;
		int awakenum = 0;
		int awekegolemnum = 0;

		// Always creates five slots. Slots past the material count are shown empty with a cursor
		// and add nothing to the totals.
		for (int i = 0; i < _MAX_MATERIAL; i++)
		{
				GameObject material_go = NGUITools.AddChild(_parantmaterial, _prefabChara);
				material_go.transform.localScale = new Vector3(_CHARA_SIZE, _CHARA_SIZE, 1.0f);
				material_go.name = _MAT_NAME + i.ToString("D");
				dd_Character mat_chara = material_go.GetComponent<dd_Character>();
				mat_chara.Initialize();
				float pos_x = _START_X_POS + i * _WIDTH;
				material_go.transform.localPosition = new Vector3(pos_x, 0.0f, 0.0f);

				if( i >= _materiallist.Count )
				{
					mat_chara.SetEmpty();
                    mat_chara.SetCursor(true);
					continue;
				}

				staticdata.chara sd = dd_DataPool.root.GetSDCharaData(_materiallist[i].chara_id);
				mat_chara.SetCharaData(_materiallist[i], sd);
                mat_chara.SetCursorBg(true);
				exp += CalcGetExp(_baseCharaData, _materiallist [i]);
                _useMeony += CalcUseMoney(_baseCharaData, _materiallist[i]);

				bool getaweke = false;
				// A material counts as one awakening if it shares the base's nonzero zukan value.
				// Otherwise, if its l_skill has effect_type 1, it always adds to awekegolemnum,
				// but counts as an awakening only when its rarity is at least the base's. Example:
				// base rarity 4, material rarity 3 with such a skill gives 0 awakenings and 1 in
				// awekegolemnum.
				if( _sdbasecharacter.zukan != 0 && _sdbasecharacter.zukan == sd.zukan )
				{
					awakenum++;
					getaweke = true;
				}else
				{
					staticdata.skill skilldata = dd_DataPool.root.GetSDSkillData(sd.l_skill);
					if( skilldata != null)
					{
						if( skilldata.effect_type == 1 )
						{
							if( _sdbasecharacter.rarity<=sd.rarity )
							{
								awakenum++;
								getaweke = true;
							}
							awekegolemnum++;
						}
					} 
				}
				if( awake )
				{
					if( getaweke)
					{
						mat_chara.SetLevelBreak(true);
					}	
				}
		}
    
 		
        _numUseMoeny.UpdateNumber(_useMeony.ToString(), dd_Number.NumberColor.WHITE, false);
        _numGetExp.UpdateNumber(exp.ToString(), dd_Number.NumberColor.WHITE, false);

        // Passes the total exp the base would have after the merge alongside its current exp. When
        // no material gives exp, the two are equal and the next-level display is hidden.
        SetLevelExp(exp + _baseCharaData.exp, _baseCharaData.exp, awakenum, awekegolemnum);

        // CalcUseMoney is base level times 30 per material, so the cost is zero only with no
        // materials (or a level-0 base). In that case the decide button is disabled.
        if (_useMeony == 0)
        {
            _buttonDecide.isEnabled = false;
            _buttonDecide.SetState(UIButtonColor.State.Disabled, true);
        }


		//演出用ステータスを保存
		dd_DataCommon.root._mergebaselevel = _baseCharaData.level;
		// Snapshot of the pre-merge state that CharacterMixEffectScreen animates from.
		dd_DataCommon.root._mergebaseexp = _baseCharaData.exp;
		dd_DataCommon.root._mergebaseparam[0] = _nowparams[0];
		dd_DataCommon.root._mergebaseparam[1] = _nowparams[1];
		dd_DataCommon.root._mergebaseparam[2] = _nowparams[2];
		dd_DataCommon.root._mergebaseparam[3] = _nowparams[3];

		base.CreateScreen();
	}

	/// <summary>
	/// exp is the post-merge total and baseExp the current exp. awekenum and awekegolemnum come
	/// from CreateScreen's material loop. The method updates the level, exp and stat labels and
	/// records bar rates for the effect screen.
	/// </summary>
	void SetLevelExp(int exp, int baseExp, int awekenum , int awekegolemnum)
	{
		staticdata.chara charasd = dd_DataPool.root.GetSDCharaData(_baseCharaData.chara_id);

		// Example: awake 1 with 3 gains and a limit of 3 gives awakenow 3, not 4.
		awakenow = _baseCharaData.awake;
		awakenow = awakenow + awekenum;
		if( awakenow > charasd.awake_limit )
		{
			awakenow = charasd.awake_limit;
		}

		// Uses the uncapped sum, so the warning is raised when the gains overshoot the limit and
		// any awakening-skill material is among them.
		int backaewke = _baseCharaData.awake + awekenum;
		if(	backaewke > charasd.awake_limit )
		{
			if( awekegolemnum > 0 )
			{
				_warning = true;
			}
		}

		// Also warns when awakening-skill materials are present but none of them counted as an
		// awakening, for instance because of the rarity rule above.
		if( awekenum == 0 )
		{
			if( awekegolemnum > 0 )
			{
				_warning = true;
			}
		}

		// The first cap passes -1 where the second passes the post-merge awake count. The level
		// colour uses the first, while all level and bar math uses the second.
		int befmaxlevel = dd_DataPool.root.GetCharaMaxLevel(_baseCharaData, charasd, -1);
		int nowmaxlevel = dd_DataPool.root.GetCharaMaxLevel(_baseCharaData, charasd, awakenow);

		baseLevel = dd_DataPool.root.GetCharaExpToLevel(baseExp, nowmaxlevel);
		// Index 0 serves as the exp span of the current level and index 1 as the exp already
		// gained in it. Their difference is the exp still needed, and their ratio fills the bar.
		int[] nextAndNowExpBase = dd_DataPool.root.GetNextExpAndNowExp(baseExp);
		int nextLevel = dd_DataPool.root.GetCharaExpToLevel(exp, nowmaxlevel);
		int[] nextAndNowExp = dd_DataPool.root.GetNextExpAndNowExp(exp);
		// 表示を設定
		
		if( baseLevel>=befmaxlevel )
		{
			_numLevel.UpdateNumber(baseLevel.ToString(), dd_Number.NumberColor.MAXLEVEL, false);
		}else
		{
			_numLevel.UpdateNumber(baseLevel.ToString(), dd_Number.NumberColor.WHITE, false);
		}
		
		// Equal values mean the materials add no exp, so no next level or arrow is shown.
		if( exp == baseExp )
		{
			_numNextLevel.UpdateNumber(string.Empty, dd_Number.NumberColor.WHITE, false);
			_golevelarrow.SetActive(false);
		}else if( nextLevel>=nowmaxlevel )
		{
			_numNextLevel.UpdateNumber(nextLevel.ToString(), dd_Number.NumberColor.WHITE, false);
			_maxlevel.SetActive(true);
		}else{
			Sprite_NextLevel.SetActive(true);
			_numNextLevel.UpdateNumber(nextLevel.ToString(), dd_Number.NumberColor.WHITE, false);
			// Shifts the next-level number left when it is shown without the max marker.
			_numNextLevel.gameObject.transform.localPosition = new Vector3(-51.2f, _numNextLevel.gameObject.transform.localPosition.y, 0.0f);
		}
		
		// At the cap, no further exp is needed, so "-" is shown instead of a count.
		if( baseLevel==nowmaxlevel )
		{
			_numNextExp.UpdateNumber("-".ToString(), dd_Number.NumberColor.WHITE, false);
		}else{
			_numNextExp.UpdateNumber((nextAndNowExpBase[0] - nextAndNowExpBase[1]).ToString(), dd_Number.NumberColor.WHITE, false);
		}
		
		if( baseLevel==nowmaxlevel )
		{
			_barExp.value = 1.0f;
			_barExpNext.value = 0.0f;
		}else{
			_barExp.value = (float)nextAndNowExpBase[1] / (float)nextAndNowExpBase[0];
			// When the merge crosses at least one level, the preview bar is drawn full rather than
			// at the new level's partial ratio.
			if( nextLevel > baseLevel )
			{
				_barExpNext.value = 1.0f;
			}else{
				_barExpNext.value = (float)nextAndNowExp[1] / (float)nextAndNowExp[0];
			}
		}

        // ステータスは内部データから設定
						// 表示設定
						int[] _baseparams = DataCharacter.root.CalcParamsWithRune(_baseCharaData, -1, -1);
		int[] _nextparams = DataCharacter.root.CalcParamsWithRune(_baseCharaData, nextLevel, -1);
		// Shows the signed change from current stats to stats at the previewed level, with zero in
		// gray. The _numparamsP and _numparamsA arrays need as many entries as the stat array
		// returned.
		for (int i = 0; i < _nextparams.Length; i++)
		{
			int diff = _nextparams[i] - _baseparams[i];
			if( diff > 0 )
			{
				_numparamsP[i].UpdateNumber("+"+diff.ToString(), dd_Number.NumberColor.WHITE, false);
			}else if( diff < 0 )
			{
				_numparamsP[i].UpdateNumber(diff.ToString(), dd_Number.NumberColor.WHITE, false);
			}else
			{
				_numparamsP[i].UpdateNumber("0", dd_Number.NumberColor.GRAY, false);
			}
			
			_numparamsA[i].UpdateNumber(_nextparams[i].ToString(), dd_Number.NumberColor.BASECOLOR, false);
		}
		
		//演出用ステータスを保存
		dd_DataCommon.root._mergemaxlevel = nowmaxlevel;
		dd_DataCommon.root._mergebaseexprate = _barExp.value;
		dd_DataCommon.root._mergeresultexprate = (float)nextAndNowExp[1] / (float)nextAndNowExp[0];

		// A rate of 0 marks "at cap" for the effect screen, which then draws the bar full from the
		// level fields instead.
		if( baseLevel == nowmaxlevel )
		{
			dd_DataCommon.root._mergebaseexprate = 0.0f;
		}
		if( nextLevel == nowmaxlevel )
		{
			dd_DataCommon.root._mergeresultexprate = 0.0f;
		}
	}

    /// <summary>
    /// 揃えるために用意しておく.(Python側ではintに変換の処理するため、直接マスターの値が自然光になる形に計算する)
    /// </summary>
    /// <param name="charaB"></param>
    /// <param name="charaM"></param>
    /// <returns></returns>
    public static int CalcGetExp(chara_t charaB, chara_t charaM)
    {
        staticdata.chara bSD = dd_DataPool.root.GetSDCharaData(charaB.chara_id);
        staticdata.chara mSD = dd_DataPool.root.GetSDCharaData(charaM.chara_id);

        //合成相手の種族が主カードの種族と一致する場合に 1.2倍
        float job = (bSD.job == mSD.job) ? 120.0f : 100.0f;
        //合成相手の属性が主カードの属性と一致する場合に 1.2倍
        float attribute = (bSD.attribute == mSD.attribute) ? 120.0f : 100.0f;
        //合成相手のカードのレベルによって1.1 ～ 100.0倍の補正
        float times = charaM.level * 10.0f + 100.0f;

        // Example: card_exp 100, same job and attribute, level 5 gives 100 * 120 * 120 * 150 /
        // 1000000 = 216. With neither matching it gives 150. The cast truncates any fraction.
        int exp = (int)(mSD.card_exp * job * attribute * times / 1000000.0f);

        return exp;
    }

    public static int CalcUseMoney(chara_t basec, chara_t materialc)
    {
        // The cost depends only on the base's level, so every material costs the same. For
        // example, base level 10 costs 300 per material and 1500 for five.
        return basec.level * 30;
    }

	public void ButtonClicked(string btnname)
	{
		if( btnname == "Button_Back" || btnname == _BASE_NAME )
		{
			RootController.root.screenController.SetScreen(SCREEN_ID.CHARACTER_MIX_BASE_SCREEN);
			return;
		}else if( btnname == "Button_Decide" )
		{
            // Checks coin before anything else, so the level-cap and caution dialogs are not
            // reached without enough coin.
            if (_useMeony > DATAPOOL.root.pc.coin)
            {
                RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, null, CDIALOG_ID.MONEY_SHORTAGE);
                return;
            }

		 	// Builds a fresh list of the material static data for the effect screen. Entries past
		 	// the material count stay null, and the effect screen counts only non-null entries.
		 	dd_DataCommon.root._SDselectCharaList = new staticdata.chara[_MAX_MATERIAL];
		    for (int i = 0; i < _materiallist.Count; i++)
			{
				dd_DataCommon.root._SDselectCharaList[i] = dd_DataPool.root.GetSDCharaData(_materiallist[i].chara_id);
			}

			staticdata.chara charasd = dd_DataPool.root.GetSDCharaData(_baseCharaData.chara_id);
			int nowmaxlevel = dd_DataPool.root.GetCharaMaxLevel(_baseCharaData, charasd, awakenow);
			// Blocks the merge when the base is already at the cap for its post-merge awake count
			// but not fully awakened.
			if( nowmaxlevel == baseLevel)
			{
				if( _baseCharaData.awake != charasd.awake_limit )
				{
					RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, OnLevelMaxDialog, CDIALOG_ID.BREAKER_LV_MAX);
					return;
				}
			}

			if( _warning )
			{
				_warning = false;
				RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, null, CDIALOG_ID.CAUTION_OVER_MERGE);
				return;
			}
			RootController.root.networkController.MixChara(OnMixChara, _baseCharaData.id, dd_DataCommon.root._charaSelect);
			return;
		}

		// Any other button, such as a material slot, returns to material selection.
		RootController.root.screenController.SetScreen(SCREEN_ID.CHARACTER_MIX_MATERIAL_SCREEN);
	}

	void OnLevelMaxDialog(GameObject go, string param)
	{
		switch(param)
		{
		case "Button_Close":
			RootController.root.dialogController.ReleaseDialog(go);
			break;
		}
	}
	
	/// <summary>
	/// Runs after the network merge. Any result other than "rc_normal" is logged, and the screen
	/// stays as it is.
	/// </summary>
	void OnMixChara(string result)
	{
        if (result != "rc_normal")
        {
            Debug.Log("OnMixChara error = " + result);
            return;
        }
		// 合成対象キャラデータを取得
		dd_DataCommon.root._selectChara = dd_DataPool.root.GetCharaData(dd_DataCommon.root._selectChara.id);

		// Clears the selection to five zeros so no material stays selected after the merge.
		dd_DataCommon.root._charaSelect = new int[_MAX_MATERIAL];
		//演出用ステータスを保存
		dd_DataCommon.root._mergeresultlevel = dd_DataCommon.root._selectChara.level;
		dd_DataCommon.root._mergeresultexp = dd_DataCommon.root._selectChara.exp;
		dd_DataCommon.root._mergeresultparam = 
			DataCharacter.root.CalcParamsWithRune(dd_DataCommon.root._selectChara, dd_DataCommon.root._selectChara.level, -1);

		RootController.root.screenController.SetScreen(SCREEN_ID.CHARACTER_MIX_EFFECT_SCREEN);
	}
	
	public void ButtonLongPressed(string btnname)
    {
        chara_t selectChara = null;
        if (btnname == _BASE_NAME)
        {
            selectChara = _baseCharaData;
        }
        else
        {
			// Slot names are _MAT_NAME followed by the index. Empty slots past the material list
			// do nothing.
			int matNum = int.Parse(btnname.Substring(_MAT_NAME.Length));
			
			if( matNum >= _materiallist.Count )
			{
				return;
			}
			
			selectChara = _materiallist[matNum];
        }

        if (selectChara != null)
        {
            DataCharacter.root._charaData = selectChara;
            DataCharacter.root._detailType = CharacterDetail.NONE;

            RootController.root.screenController.PushScreen(SCREEN_ID.CHARACTER_DETAIL_SCREEN);
        }

		return;
	}

    /// <summary>
    /// When a favourited material is found, its id is zeroed in the selection and the screen is
    /// rebuilt without it. The loop stops after the first favourited material.
    /// </summary>
    public override void OnPopScreen()
    {
		for( int i=0; i<_materiallist.Count; i++)
		{
			if( _materiallist[i].fav == 1 )
			{
				for (int j = 0; j < dd_DataCommon.root._charaSelect.Length; j++)
				{
					if (dd_DataCommon.root._charaSelect[j] == _materiallist[i].id)
					{
						dd_DataCommon.root._charaSelect[j] = 0;
					}
				}
				RootController.root.screenController.SetScreen(SCREEN_ID.CHARACTER_MIX_CONFIRM_SCREEN);
				break;
			}
		}
    }

}

}

/*
 * Plays the merge animation and counts up the level and stats, using values the confirm screen and
 * OnMixChara left in dd_DataCommon. Loading runs as a chain of counted callbacks. Textures for the
 * base and each non-null material are fetched, then the "merge" event player is built and its
 * dummy textures replaced. One rebirth clip is then attached per awake level, and
 * base.CreateScreen runs only when the last callback arrives. After opening, _lwfstatus tracks the
 * animation phase so skip presses jump to the matching point, and coroutines animate the exp bar
 * and stat labels.
 */
using UnityEngine;
using System.Collections;

namespace EVVELIA{
public class CharacterMixEffectScreen : ScreenBase {

    public GameObject _panelmerge;
	public GameObject _panelstatus;

    public GameObject _golevelup;
	public GameObject _SpriteMax;

    public dd_Number _numlevel;
    public dd_Number _numNextlevel;

    public dd_Number[] _numparamnow;
    public dd_Number[] _numparamadd;
    
    public UISlider _sliderexp;
 
    dd_EventPlayer _playermerge;

	/// <summary>
	/// Indexed from 1 to the post-merge awake count, one clip per awake level. Index 0 is not used.
	/// </summary>
	LWFRebirth[] _rebirthmc = new LWFRebirth[CharacterMixConfirm._MAX_MATERIAL];

    LWFObject _mergelwf;
	/// <summary>
	/// Number of non-null material entries. It picks the merge clip variant and the number of
	/// material textures to replace.
	/// </summary>
	int _materialnum;
	int _downloadnum;
    
    staticdata.chara _charabase;
    staticdata.chara[] _charamaterials;
    int _oldawake;
    int _newawake;
	int _awakenum;

    /// <summary>
    /// Phase of the animation used by skip presses. 0 means merge playing, 1 merge skipped to its
    /// end, 2 result path chosen, 3 rebirth started, 4 rebirth effects playing, 5 rebirth stopped,
    /// 10 result stopped, and 11 closing.
    /// </summary>
    int _lwfstatus;

    int _currentlevel;
    bool _finishupdatestatus;

	int _texturetotalnum;
	int _replacenum;

	public override void CreateScreen()
    {
        _panelstatus.SetActive(false);
        
        // Starts from the four pre-merge stats, with only the "now" column filled. Explicit depths
        // keep the labels layered in a fixed order.
        for (int i = 0; i < 4; i++ )
        {
            _numparamnow[i].UpdateNumber(dd_DataCommon.root._mergebaseparam[i].ToString(), dd_Number.NumberColor.BASECOLOR, false);
            _numparamnow[i].UpdateDepth(100 + i);
            _numparamadd[i].UpdateNumber(string.Empty, dd_Number.NumberColor.BASECOLOR, false);
			_numparamadd[i].UpdateDepth(110 + i);
        }

		if (dd_DataCommon.root._mergebaselevel == dd_DataCommon.root._mergemaxlevel)
        {
            _numlevel.UpdateNumber(dd_DataCommon.root._mergebaselevel.ToString(), dd_Number.NumberColor.MAXLEVEL, false);
			_numlevel.UpdateDepth(99);
			_numNextlevel.UpdateNumber(dd_DataCommon.root._mergebaselevel.ToString(), dd_Number.NumberColor.MAXLEVEL, false);
			_numNextlevel.UpdateDepth(99);
			_SpriteMax.SetActive(true);
        }else{
            _numlevel.UpdateNumber(dd_DataCommon.root._mergebaselevel.ToString(), dd_Number.NumberColor.BASECOLOR, false);
			_numlevel.UpdateDepth(99);
			_numNextlevel.UpdateNumber(dd_DataCommon.root._mergebaselevel.ToString(), dd_Number.NumberColor.BASECOLOR, false);
			_numNextlevel.UpdateDepth(99);
        }

		// At the cap, the bar is drawn full, because the stored rate is 0 in that case.
		if ( dd_DataCommon.root._mergemaxlevel == dd_DataCommon.root._mergebaselevel )
		{
			_sliderexp.value = 1.0f;
		}else{
			_sliderexp.value = dd_DataCommon.root._mergebaseexprate;
		}

        _golevelup.SetActive(false);

        _charabase = dd_DataPool.root.GetSDCharaData(dd_DataCommon.root._selectChara.chara_id);
        _charamaterials = dd_DataCommon.root._SDselectCharaList;
        _oldawake = dd_DataCommon.root._selectbasecharaawake;
        _newawake = dd_DataCommon.root._selectChara.awake;
        
        _lwfstatus = 0;
        _currentlevel = dd_DataCommon.root._mergebaselevel;

		// Counts only non-null entries, which matches how the confirm screen fills the list from
		// the front.
		_materialnum = 0;
		for( int i=0; i<_charamaterials.Length; i++)
		{
			if( _charamaterials[i] == null)
			{
				continue;
			}
			_materialnum++;
		}

		_replacenum = 0;
		// One texture for the base plus one per material. The same total gates both the download
		// and the replace callbacks.
		_texturetotalnum = _materialnum + 1;

		// The texture itself is not used here. Each callback only advances the count in
		// OnGetTexture.
		VGAssetBundleOnDemandLoader.GetTextureLoader("chara" + _charabase.gra_id, texture => {OnGetTexture();});

        for (int i = 0; i < _charamaterials.Length; i++) {
			if( _charamaterials[i] == null)
			{
				continue;
			}
			VGAssetBundleOnDemandLoader.GetTextureLoader("chara" + _charamaterials[i].gra_id, texture => {OnGetTexture();});
		}
    }

    public void OnGetTexture()
	{

		Debug.Log ("downloadnum:" + _downloadnum + " _needdownloadnum:" + _texturetotalnum);

		_downloadnum++;
		// Waits until every requested texture has arrived before building the event player.
		if( _downloadnum < _texturetotalnum )
		{
			return;
		}

		_playermerge = new dd_EventPlayer();
        _playermerge.Initialize(_panelmerge, "merge", OnPlayerMergeReady);
	}

	private void OnPlayerMergeReady(string result)
	{
		_playermerge.ReplaceTexture("base_dummy", "chara"+_charabase.gra_id, "chara", true, OnReplaceTexture);

		// Uses the first _materialnum entries, relying on materials being packed at the front of
		// the list. Dummy names are numbered from 1.
		for( int i=0; i<_materialnum; i++)
		{
			_playermerge.ReplaceTexture("material_dummy"+(i+1).ToString(), "chara"+_charamaterials[i].gra_id, "chara", true, OnReplaceTexture);
		}
	}

	private void OnReplaceTexture(string result)
	{
		_replacenum++;
		// Continues only after the base and all material textures have been swapped in.
		if( _replacenum < _texturetotalnum )
		{
			return;
		}

		_mergelwf = _playermerge.GetLwfObject();

		GameObject lwf = _playermerge.GetLwtPosition();

		// Attaches and loads one rebirth clip per awake level. Each load reports back to
		// onPostloadRebirth.
		for (int i = 1; i <= _newawake; i++)
		{
			_rebirthmc[i] = lwf.AddComponent<LWFRebirth>();
			string rebirthname = "rebirth_dummy"+i.ToString();
			_mergelwf.AttachLWF(rebirthname, _rebirthmc[i] as LWFObject, rebirthname, -1, false);
			_rebirthmc[i].Initialize("rebirth", onPostloadRebirth);
		}

		// With no awake levels there are no loads to wait for, so the counter is advanced directly
		// and base.CreateScreen still runs.
		if( _newawake == 0 )
		{
			onPostloadRebirth();
		}
	}

    private void onPostloadRebirth(string result = "")
    {
		_awakenum++;

		// Example: with _newawake 3, the first two loads return early and the third finishes
		// setup. With _newawake 0, the direct call makes the count 1, which is not below 0, so
		// setup proceeds.
		if( _awakenum < _newawake )
		{
			return;
		}

        base.CreateScreen();
    }

    public override void OnOpenScreen()
    {
        // The clip name encodes the material count, for example "_merge3" for three materials.
        _playermerge.Play(OnPlayMerge, "_merge"+_materialnum.ToString(), new string[] { "finish" }, new bool[] { true });
        base.OnOpenScreen();
    }

    private void OnPlayMerge(string result = "")
    {
        _lwfstatus = 2;

        // The rebirth sequence plays only when the merge raised the awake count. Otherwise the
        // plain result sequence plays.
        if (_oldawake < _newawake)
        {
            _lwfstatus = 3;

            _playermerge.Play(OnPlayRebirth, "_rebirth", new string[] { "effect_play", "status", "stop" }, new bool[] { false, false, true });
        }
        else
        {
            _playermerge.Play(OnPlayResult, "_result", new string[] { "status", "stop" }, new bool[] { false, true });
        }
    }

    private void OnPlayRebirth(string result)
    {
        switch (result)
        {
            case "effect_play":
                _lwfstatus = 4;
                // Earlier awake levels play the "already" state and new ones play the full effect.
                // For example, going from 1 to 3 awakes plays "_already" on clip 1 and "_play" on
                // clips 2 and 3.
                for (int i = 1; i <= _newawake; i++)
				{
					if( i <= _oldawake )
					{
						_rebirthmc[i].Play("_already");
					}else{
						_rebirthmc[i].Play("_play");
					}

				}
                break;
            case "status":
                StartCoroutine("UpdateStatus");
                break;
            case "stop":
                _lwfstatus = 5;
                break;
            case "finish":
                // Goes to base selection when the base is at its level limit, otherwise back to
                // the confirm screen for further merges.
                if (_currentlevel >= _charabase.max_lvlimit)
                {
                    RootController.root.screenController.SetScreen(SCREEN_ID.CHARACTER_MIX_BASE_SCREEN);
                }
                else
                {
                    RootController.root.screenController.SetScreen(SCREEN_ID.CHARACTER_MIX_CONFIRM_SCREEN);
                }
                break;
            default:
                break;
        }
    }

    private void OnPlayResult(string result)
    {
        switch (result)
        {
            case "status":
                StartCoroutine("UpdateStatus");
                break;
            case "stop":
                _lwfstatus = 10;
                break;
            case "finish":
                if (_currentlevel >= _charabase.max_lvlimit)
                {
                    RootController.root.screenController.SetScreen(SCREEN_ID.CHARACTER_MIX_BASE_SCREEN);
                }
                else
                {
                    RootController.root.screenController.SetScreen(SCREEN_ID.CHARACTER_MIX_CONFIRM_SCREEN);
                }
                break;
            default:
                break;
        }
    }

	IEnumerator UpdateStatus()
    {
		_panelstatus.SetActive(true);

		TweenAlpha tweener = TweenAlpha.Begin (_panelstatus, 0.5f, 1.0f);
		tweener.from = 0.0f;

		yield return new WaitForSeconds(0.5f);

        // Encodes progress as level * 100 plus bar percent. For example, level 10 at rate 0.4 is
        // 1040 and level 12 at rate 0.25 is 1225.
        int expfrom = (int)(dd_DataCommon.root._mergebaseexprate * 100.0f) + dd_DataCommon.root._mergebaselevel * 100;
        int expto = (int)(dd_DataCommon.root._mergeresultexprate * 100.0f) + dd_DataCommon.root._mergeresultlevel * 100;

		bool isfinish = false;

		// At the cap, the loop is skipped, so the bar stays as CreateScreen set it.
		if ( dd_DataCommon.root._mergemaxlevel == dd_DataCommon.root._mergebaselevel )
		{
			isfinish = true;
			yield return null;
		}
	
        while (!isfinish)
		{
            // Advances at most 5 per frame but never past the next multiple of 100. From 1098 the
            // step is 2, landing on 1100, which triggers LevelUp with level 11.
            int percent = expfrom % 100;
            int speed = 100 - percent;
            if (speed > 5)
            {
                speed = 5;
            }
            expfrom += speed;
            if (expfrom >= expto)
            {
                expfrom = expto;
                isfinish = true;
            }
            percent = expfrom % 100;
            // Exactly on a level boundary, the bar shows full and the level-up animation runs for
            // the level just reached.
            if (percent == 0)
            {
                _sliderexp.value = 1.0f;
                _currentlevel = expfrom / 100;
                StartCoroutine("LevelUp");
            }else{
			    _sliderexp.value = percent / 100.0f;
            }
			yield return null;
		}

        _finishupdatestatus = true;
	}

	/// <summary>
	/// Pops the level-up marker and new level, then recomputes stats at _currentlevel. Each stat
	/// shows its gain over the pre-merge snapshot, with a short pause between stats.
	/// </summary>
	IEnumerator LevelUp()
	{
	    _golevelup.SetActive(true);

        RootController.root.soundController.PlayJINGLE((int)SOUND_ID.JNG_LEVEL_UP);
        TweenScale tweener0 = TweenScale.Begin(_golevelup, 0.2f, new Vector3(1.0f, 1.0f, 1.0f));
        tweener0.from = new Vector3(2.0f, 2.0f, 1.0f);
        yield return new WaitForSeconds(0.1f);
        if (_currentlevel == dd_DataCommon.root._mergemaxlevel)
        {
            _numNextlevel.UpdateNumber(_currentlevel.ToString(), dd_Number.NumberColor.MAXLEVEL, false);
            _numNextlevel.UpdateDepth(99);
            _SpriteMax.SetActive(true);
        }
        else
        {
            _numNextlevel.UpdateNumber(_currentlevel.ToString(), dd_Number.NumberColor.BASECOLOR, false);
            _numNextlevel.UpdateDepth(99);
        }
        TweenScale tweener1 = TweenScale.Begin(_numNextlevel.gameObject, 0.2f, new Vector3(1.0f, 1.0f, 1.0f));
        tweener1.from = new Vector3(2.0f, 2.0f, 1.0f);
        yield return new WaitForSeconds(0.1f);

		int[] paramnum = DataCharacter.root.CalcParamsWithRune(dd_DataCommon.root._selectChara, _currentlevel, -1);
		for( int i=0; i<4; i++)
		{
			_numparamnow[i].UpdateNumber(paramnum[i].ToString(), dd_Number.NumberColor.BASECOLOR, false);
			_numparamnow[i].UpdateDepth(100+i);

			int resultparam = paramnum[i]-dd_DataCommon.root._mergebaseparam[i];
			// Only positive gains are written, so a stat with no gain keeps its previous "add"
			// text.
			if( resultparam > 0)
			{
				_numparamadd[i].UpdateNumber("+"+resultparam, dd_Number.NumberColor.BASECOLOR, false);
				_numparamadd[i].UpdateDepth(110+i);
            }
            TweenScale tweener2 = TweenScale.Begin(_numparamnow[i].gameObject, 0.2f, new Vector3(1.0f, 1.0f, 1.0f));
            tweener2.from = new Vector3(2.0f, 2.0f, 1.0f);
            TweenScale tweener3 = TweenScale.Begin(_numparamadd[i].gameObject, 0.2f, new Vector3(1.0f, 1.0f, 1.0f));
            tweener3.from = new Vector3(2.0f, 2.0f, 1.0f);
            RootController.root.soundController.PlaySE((int)SOUND_ID.JNG_NUMPARAM);
            yield return new WaitForSeconds(0.1f);
		}

	}

    public override void OnCloseScreen()
    {
        // Frees the event player's animation object when leaving the screen.
        _playermerge.ReleaseLWFObject();
        base.OnCloseScreen();
    }

    public void ButtonClicked(string btnname)
    {
        switch (btnname)
        {
            case "Button_Back":
                break;
            case "Button_Next":
            case "LWF_Button_Skip":
                switch (_lwfstatus)
                {
                    // The first skip jumps to the end of the merge clip. A second skip while that
                    // is still playing goes straight to the next sequence.
                    case 0:
                        _lwfstatus = 1;
                        _playermerge.Play(OnPlayMerge, "_end_merge"+_materialnum.ToString(), new string[] { "finish" }, new bool[] { true });
                        break;
                    case 1:
                        OnPlayMerge();
                        break;
                    case 2:
                        break;
                    // Forces the rebirth effects to play immediately, then jumps to the pause
                    // point of the rebirth clip.
                    case 3:
                        OnPlayRebirth("effect_play");
                        _playermerge.Play(OnPlayRebirth, "_pause_rebirth", new string[] { "status", "stop" }, new bool[] { false, true });
                        break;
                    case 4:
                        break;
                    case 5:
                    case 10:
                        // The first press while the count-up is still running stops it, applies
                        // the final level and bar at once, and returns. A later press fades the
                        // status panel and plays the closing clip.
                        if (!_finishupdatestatus)
                        {
                            StopCoroutine("UpdateStatus");
                            StopCoroutine("LevelUp");
                            if (dd_DataCommon.root._mergeresultlevel > dd_DataCommon.root._mergebaselevel)
                            {
                                _currentlevel = dd_DataCommon.root._mergeresultlevel;
                                StartCoroutine("LevelUp");
                            }
                            if (dd_DataCommon.root._mergemaxlevel == dd_DataCommon.root._mergeresultlevel)
                            {
                                _sliderexp.value = 1.0f;
                            }
                            else
                            {
                                _sliderexp.value = dd_DataCommon.root._mergeresultexprate;
                            }
                            _finishupdatestatus = true;
                            return;
                        }
                        TweenAlpha tweener = TweenAlpha.Begin(_panelstatus, 0.5f, 0.0f);
                        int laststatus = _lwfstatus;
                        // Phase 11 matches no case, so further presses are ignored while the
                        // closing clip plays.
                        _lwfstatus = 11;
                        if (laststatus == 5)
                        {
                            _playermerge.Play(OnPlayRebirth, "_end_rebirth", new string[] { "finish" }, new bool[] { true });
                        }
                        else
                        {
                            _playermerge.Play(OnPlayResult, "_end_result", new string[] { "finish" }, new bool[] { true });
                        }
                        break;
                    default:
                        break;
                }
                break;
            default:
                break;
        }
    }
}
}

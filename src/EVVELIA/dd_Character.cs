/*
 * Drives one character icon cell in an NGUI list. Initialize caches the portrait texture and level
 * number components and hides the overlays it handles; the SetCharaData overloads then fill in the
 * portrait (loaded asynchronously), rarity, awakening pips, level and skill view type. The flags
 * _empty, _setCheck and _setCheckNum gate the query methods. An experience animation is a chain of
 * dd_Gauge callbacks: UpdtaeExp starts it, OnLevelUpNext runs once per level gained, and
 * OnLevelUpEnd notifies the listener. Overlays passed to AddBlink are hidden at once, and Update
 * then shows them one at a time, following the shared blink controller's status counter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace EVVELIA
{
	public class dd_Character : MonoBehaviour
	{
		public const int _MAX_AWAKE = 3;
		
		/// <summary>
		/// Sort depth reapplied after every number update, so the level and parameter digits keep
		/// drawing at this layer.
		/// </summary>
		private const int _LEVEL_DEPTH = 15;
		
		/// <summary>
		/// True after Awake and SetEmpty, false after Initialize or SetCharaData; while true the
		/// Check* queries return false and SetActiveCheck does nothing.
		/// </summary>
		private bool _empty = true;
		public GameObject[] _goAwakes;
		public GameObject _goLevel;
		public GameObject _goCheck;
		public GameObject _goFormation;
		private bool _activeFormation = false;
		public GameObject _goFavorite;
		public GameObject _goLeader;
		public GameObject _goNew;
		public GameObject _goNumber;
		public GameObject _goLevelUp;
		// charaLevelUpScreenから持ってきた (s
		private string[] ParamType = new string[]{ "HP:", "SPD:", "ATK:", "DEF:" };
		private Color32[] ParamColor = new Color32[]{
			new Color32(0x84, 0xFF, 0x90, 0xFF), new Color32(0x9B, 0xD6, 0xFF, 0xFF),
			new Color32(0xFF, 0x6B, 0x6B, 0xFF), new Color32(0xFF, 0xF2, 0x66, 0xFF)
		};
		// charaLevelUpScreenから持ってきた (e
		public GameObject _goRarity;
		public GameObject _goBG;
		public GameObject _goFriend;
		public GameObject _goChara;
		public GameObject _goNumParam;
		public GameObject _goArenaAtkUp;
		public GameObject _goArenaPointUp;
		public GameObject _gokakusei;
		public GameObject _golevelbg;
		public GameObject _gocursor;
		public GameObject _prefabParamUpNum;
		private UITexture _textureChara;
		public GameObject _gocursor2; // スキル説明用カーソル
		
		// スキル表示
		public GameObject _goskillviewtype;
		
		// 覚醒 decktopから移植
		public GameObject _goawakestatus;
		public UISprite _spawakestatus;
		
		// フォーメーション 選択の数
		public GameObject _goformation;
		public GameObject _goformationposition;
		
		//装備画像
		public GameObject _goEquip;
		
		dd_Number _numLevel;
		/// <summary>
		/// Levels still to animate in the chained gauge run; OnLevelUpNext counts it down to zero.
		/// </summary>
		int _updateLevelNum;
		Action<string> _expUpdateListener;
		/// <summary>
		/// Fill ratio the bar ends on after the last level step, computed once in UpdtaeExp.
		/// </summary>
		float _afterExpRatio;
		
		staticdata.chara _sdChara;
		chara_t _chara;
		int _formationNum = 0;
		int _skillviewtype = 0; // スキル説明の表示種類
		
		/// <summary>
		/// Reflects whichever of SetMask or ReleaseMask ran last.
		/// </summary>
		public bool IsMask 
		{
			get {
				return _isMask;
			}
		}

		void Awake ()
		{
			_empty = true;
			
		}
		
		/// <summary>
		/// Must run before the level, mask and texture methods, because it caches _textureChara and
		/// _numLevel; both SetCharaData overloads call it first. It clears _empty even when no
		/// character data is set.
		/// </summary>
		public void Initialize ()
		{
			_textureChara = _goChara.GetComponent<UITexture>();
			_numLevel = _goLevel.transform.Find("Numbers_Level").GetComponent<dd_Number>();
			_numLevel.UpdateNumber("0", dd_Number.NumberColor.WHITE, false);
			_numLevel.UpdateDepth(_LEVEL_DEPTH);
			
			_goCheck.SetActive(false);
			_setCheck = false;
			_setCheckNum = false;
			SetActiveFormation(false);
			SetActiveEquip(false);
			_goFavorite.SetActive(false);
			_goLeader.SetActive(false);
			_goNew.SetActive(false);
			_goNumber.SetActive(false);
			_goNumParam.SetActive(false);
			_goFriend.SetActive(false);
			_goLevelUp.SetActive(false);
			if(_golevelbg != null) {
				_golevelbg.SetActive(false);
			}
			if (_goArenaAtkUp != null) {
				_goArenaAtkUp.SetActive(false);
			}
			if (_goArenaPointUp != null) {
				_goArenaPointUp.SetActive(false);
			}
			if(_gocursor != null) {
				_gocursor.SetActive(false);
			}
			if (_goskillviewtype != null) {
				_goskillviewtype.SetActive(false);
		    }
	        _empty = false;
		}

		public void SetNumber (int num)
		{
			_formationNum = num;
		}
		
		public void SetActiveNumber (bool active)
		{
			_goNumber.SetActive(active);
		}
		
		public void SetActiveFavorite (bool active)
		{
			_goFavorite.SetActive(active);
		}
		
		public void UpdateActiveFavorite ()
		{
			SetActiveFavorite(_chara.fav == 1 ? true : false);
		}
		
		/// <summary>
		/// Restores the look after a delete-selection pass. A character found in any deck is
		/// darkened and gets the formation marker; a favourite is darkened and unchecked whatever
		/// its deck state, because that check runs second.
		/// </summary>
		public void UpdateDeleteStatus ()
		{
			SetActiveFavorite(_chara.fav == 1 ? true : false);
			
			// 色を元に戻す
			if (CheckFormation(_chara.id) != -1) {
				SetMask();
				SetActiveFormation(true);
			} else {
				ReleaseMask();
			}
			if (_chara.fav == 1) {
				// 削除枠に変更されているキャラならばマスク
				SetMask();
				SetActiveCheck(false, 0);
			}
		}

		// フォーメーション取得に使用 -1:未使用 0:通常 1:AR
		int CheckFormation (int id)
		{
			// 通常
			deck_t[] decks = DATAPOOL.root.deck;
			// Normal decks are searched first, so an id in both a normal and an arena deck returns
			// 0.
			if (decks == null) {
				return -1;
			}
			for(int j=0;j<decks.Length;j++) {
				for(int i=0;i<decks[j].deck.Length;i++) {
					if(decks[j].deck[i] == id) {
						return 0;
					}
				}
			}
			// AR
			deck_t[] decks2 = DATAPOOL.root.arenadeck;
			if (decks2 == null) {
				return -1;
			}
			for(int j=0;j<decks2.Length;j++) {
				for(int i=0;i<decks2[j].deck.Length;i++) {
					if(decks2[j].deck[i] == id) {
						return 1;
					}
				}
			}
			return -1;
		}
		
		public bool CheckActiveFavorite ()
		{
			if (_empty) return false;
			return _goFavorite.activeSelf;
		}
		
		public void SetActiveLeader (bool active)
		{
			// アイコンの切り替え
			_goLeader.SetActive(active);
			// Leader, friend and guest share one sprite object, so whichever setter runs last
			// decides the icon, and hiding through any of them hides all three.
			_goLeader.GetComponent<UISprite>().spriteName = "icon_leader";
		}
		
		public void SetActiveFriend (bool active)
		{
			// アイコンの切り替え
			_goLeader.SetActive(active);
			_goLeader.GetComponent<UISprite>().spriteName = "icon_friend";
		}
		public void SetActiveGuest (bool active)
		{
			// アイコンの切り替え
			_goLeader.SetActive(active);
			_goLeader.GetComponent<UISprite>().spriteName = "icon_guest";
		}

		/// <summary>
		/// For a character with no player data: builds a chara_t with zero exp and no favourite
		/// flag so the shared display steps have values to read.
		/// </summary>
		public void SetCharaData (staticdata.chara sdChara)
		{
			Initialize();
	        _empty = false;
			_chara = new chara_t();
			_chara.exp = 0;
			_chara.fav = 0;
			_sdChara = sdChara;
			// The loader reports back through a callback that may run later. A missing bundle logs
			// a warning and leaves the portrait's current texture in place; otherwise the supplied
			// function is invoked to get the texture.
			VGAssetBundleOnDemandLoader.GetTextureLoader("battle_chara_S" + _sdChara.gra_id, texture => {
				if(texture == null){
					Debug.LogWarning("battle_chara_S" + _sdChara.gra_id + " notFound.");
					return;
				}
				_textureChara.mainTexture = texture();
			});

			_goRarity.SetActive(true);
			_goLevel.SetActive(true);
			_goChara.SetActive(true);
			_goBG.SetActive(false);
			if(_golevelbg != null) {
				_golevelbg.SetActive(true);
			}
			
			SetActiveFavorite(_chara.fav == 1 ? true : false);
			SetRarity(_sdChara.rarity);
			SetAwake(_chara.awake, _sdChara.awake_limit);
			SetLevel(_chara.exp);
			
			SetSkillViewType(sdChara.a_skill);
		}

		// キャラのテクスチャ部分の深度を指定
		public void SetCharaTextureDepth (int depth)
		{
			if (_textureChara != null) {
				_textureChara.depth = depth;
			}
		}
		
		public void SetCharaData (chara_t chara, staticdata.chara sdChara)
		{
			Initialize();
	        _empty = false;

			_chara = chara;
			_sdChara = sdChara;
			VGAssetBundleOnDemandLoader.GetTextureLoader("battle_chara_S" + _sdChara.gra_id, texture => {
				if(texture == null){
					Debug.LogWarning("battle_chara_S" + _sdChara.gra_id + " notFound.");
					return;
				}
				_textureChara.mainTexture = texture();
			});
			
		    _goRarity.SetActive(true);
			_goLevel.SetActive(true);
			_goChara.SetActive(true);
			_goBG.SetActive(false);
			if(_golevelbg != null) {
				_golevelbg.SetActive(true);
			}
			
			SetActiveFavorite(chara.fav == 1 ? true : false);
			SetRarity(_sdChara.rarity);
			SetAwake(_chara.awake, _sdChara.awake_limit);
			SetLevel(_chara.exp);
			// A nonzero immutable flag shows the guest icon; zero hides the shared leader icon.
			SetActiveGuest(chara.immutable == 0 ? false : true);
			
			SetSkillViewType(sdChara.a_skill);
		}
		
		
		public void InactiveCharaParam ()
		{
			if(_golevelbg != null) {
				_golevelbg.SetActive(false);
			}
			_goLevel.SetActive(false);
		}
		private void SetRarity (int rarity)
		{
			string spriteName = "icon_rarity_star_0";
			// The rarity number is appended to the prefix, e.g. rarity 4 gives
			// "icon_rarity_star_04".
			_goRarity.GetComponent<UISprite>().spriteName = spriteName + rarity.ToString();
		}
		public void MaskRarity ()
		{
			_goRarity.GetComponent<UISprite>().color = new Color(0.4f, 0.4f, 0.4f);
		}
		/// <summary>
		/// maxAwake sets how many of the three pips show and awake sets how many are lit. Example:
		/// awake 1, maxAwake 2 become 0 and 1 after the decrements, so pip 0 is lit, pip 1 shows
		/// the base sprite and pip 2 is hidden. maxAwake 0 hides all of them.
		/// </summary>
		private void SetAwake (int awake, int maxAwake)
		{
			string awakeName = "icon_awakening";
			string sitajiName = "icon_awakening_sitaji";
			awake--;
			maxAwake--;
			for (int i = 0; i < _MAX_AWAKE; ++i) {
				if (i <= maxAwake) {
					_goAwakes[i].SetActive(true);
					if (i <= awake) {
						_goAwakes[i].GetComponent<UISprite>().spriteName = awakeName;
					} else {
						_goAwakes[i].GetComponent<UISprite>().spriteName = sitajiName;
					}
				} else {
					_goAwakes[i].SetActive(false);
				}
			}
		}
		
		/// <summary>
		/// The bar fill comes from CharacterLevelUpScreen.SetCharaExpBar. The number is converted
		/// from exp and capped at the character's max level, which is drawn in the MAXLEVEL colour.
		/// </summary>
		public void SetLevel (int exp)
		{
			UISlider bar = _goLevel.transform.Find("Progress Bar").GetComponent<UISlider>();
			CharacterLevelUpScreen.SetCharaExpBar(bar, exp, _chara, _sdChara);
			
			int maxLevel = GetCharaMaxLevel();
			int level = dd_DataPool.root.GetCharaExpToLevel(exp, maxLevel);
			if (level >= maxLevel) {
				_numLevel.UpdateNumber(maxLevel.ToString(), dd_Number.NumberColor.MAXLEVEL, false);
			} else {
				_numLevel.UpdateNumber(level.ToString(), dd_Number.NumberColor.WHITE, false);
			}
			_numLevel.UpdateDepth(_LEVEL_DEPTH);
		}
		
		// MAXLEVELを獲得(周知の仕様)
		private int GetCharaMaxLevel ()
		{
			return dd_DataPool.root.GetCharaMaxLevel(_chara, _sdChara);
		}
		
		// レベルアップの演出用に
		public void ForceUodateLevel (int afterExp, int beforeExp)
		{
			int maxLevel = GetCharaMaxLevel();
			int afterLevel = dd_DataPool.root.GetCharaExpToLevel(afterExp, maxLevel);
			int beforeLevel = dd_DataPool.root.GetCharaExpToLevel(beforeExp, maxLevel);
			if (beforeLevel < afterLevel) {
				_goLevelUp.SetActive(true);
				//演出が始まるときにゲージ演出を止める
				dd_Gauge gauge = _goLevel.transform.Find("Progress Bar").gameObject.GetComponent<dd_Gauge>();
				if (gauge != null) {
					gauge.Stop();
				}
				// 上がったパラメータ表示(s
				int[] oldParam = DataCharacter.root.CalcBaseParams(_chara, beforeLevel);
				int[] newParam = DataCharacter.root.CalcBaseParams(_chara, afterLevel);
				int[] addParam = new int[oldParam.Length];
				for (int i = 0; i < oldParam.Length; ++i) {
					addParam[i] = newParam[i] - oldParam[i];
				}
				StartCoroutine(UpParam(addParam));
				// 上がったパラメータ表示(e
			}
			SetLevel(afterExp);
		}
		
		// レベルアップするしないにかかわらず更新
		public void UpdtaeExp(int afterExp, int beforeExp, Action<string> listener)
		{
			_expUpdateListener = listener;
			int maxLevel = GetCharaMaxLevel();
			int afterLevel = dd_DataPool.root.GetCharaExpToLevel(afterExp, maxLevel);
			int beforeLevel = dd_DataPool.root.GetCharaExpToLevel(beforeExp, maxLevel);
			int[] gaugeData = dd_DataPool.root.GetNextExpAndNowExp(afterExp);
			// Index 1 over index 0 gives the final bar fill. Example: [0]=200, [1]=50 gives 0.25.
			_afterExpRatio = (float)gaugeData[1]/(float)gaugeData[0];
			_updateLevelNum = afterLevel - beforeLevel;
			// Adds a new dd_Gauge to the bar for this run; its completion callback continues the
			// chain.
			dd_Gauge gauge = _goLevel.transform.Find("Progress Bar").gameObject.AddComponent<dd_Gauge>();
			// With no level gained the bar fills straight to the final ratio and ends; otherwise
			// it fills to full first and steps through the levels.
			if (_updateLevelNum <= 0) {
				gauge.SetGauge(_afterExpRatio, OnLevelUpEnd);
			} else {
				gauge.SetGauge(1.0f, OnLevelUpNext);
			}
		}
		
		private void OnLevelUpNext (string result)
		{
			// Reads _chara.level as the level after the gain. Example: level 12 with 3 to go
			// animates 9→10, then 10→11, then 11→12. On that last step the count reaches 0, so the
			// bar fills to _afterExpRatio and calls OnLevelUpEnd.
			int beforeLevel = _chara.level - _updateLevelNum;
			int afterLevel = _chara.level - _updateLevelNum +1;
			_updateLevelNum--;
			
			// LVUP!!
			_goLevelUp.SetActive(true);
			
			int[] oldParam = DataCharacter.root.CalcBaseParams(_chara, beforeLevel);
			int[] newParam = DataCharacter.root.CalcBaseParams(_chara, afterLevel);
			int[] addParam = new int[oldParam.Length];
			for (int i = 0; i < oldParam.Length; ++i) {
				addParam[i] = newParam[i] - oldParam[i];
			}
			StartCoroutine(UpParam(addParam));
			
			_numLevel.UpdateNumber(afterLevel.ToString(), dd_Number.NumberColor.WHITE, false);
			_numLevel.UpdateDepth(_LEVEL_DEPTH);
			UISlider bar = _goLevel.transform.Find("Progress Bar").GetComponent<UISlider>();
			// Empties the bar so the next level's fill starts from zero.
			bar.value = 0;
			dd_Gauge gauge = _goLevel.transform.Find("Progress Bar").gameObject.AddComponent<dd_Gauge>();
			if (_updateLevelNum == 0) {
				gauge.SetGauge(_afterExpRatio, OnLevelUpEnd);
			} else {
				gauge.SetGauge(1.0f, OnLevelUpNext);
			}
		}
		
		private void OnLevelUpEnd (string result)
		{
			if (_expUpdateListener != null) {
				_expUpdateListener("levelUpEnd");
			}
		}
		
		/// <summary>
		/// Spawns one floating label per stat gain, 0.15 s apart; MoveParam moves, fades and
		/// destroys each label.
		/// </summary>
		private IEnumerator UpParam (int[] addParam)
		{
			dd_Number.NumberColor[] paramColor = new dd_Number.NumberColor[]{
				dd_Number.NumberColor.PARAM_HP,
				dd_Number.NumberColor.PARAM_SPD, 
				dd_Number.NumberColor.PARAM_ATK,
				dd_Number.NumberColor.PARAM_DEF
			};
			GameObject[] goParam = new GameObject[addParam.Length];
			for(int i=0;i<addParam.Length;i++) {
				goParam[i] = NGUITools.AddChild(this.gameObject,_prefabParamUpNum);
				// Starts 40 units below the cell centre; MoveParam tweens it to y=80.
				goParam[i].transform.localPosition = new Vector3(0.0f, -40.0f,0.0f);
				UILabel ParamLabel = goParam[i].GetComponent<UILabel>();
				ParamLabel.text = ParamType[i] + "+" + addParam[i].ToString();
				ParamLabel.color = ParamColor[i];
				goParam[i].SetActive(true);
				StartCoroutine(MoveParam(goParam[i]));
				yield return new WaitForSeconds(0.15f);

			}
			
			// The labels are destroyed by their own MoveParam coroutines, so this wait only ends
			// the coroutine.
			yield return new WaitForSeconds(3f);
			goParam = null;
		}
		
		private IEnumerator MoveParam(GameObject movelabel)
		{
			// Rises over 1 s with ease-out, starts a 0.25 s fade at 0.75 s, and is destroyed 1.25
			// s after spawning.
			TweenPosition.Begin(movelabel, 1.0f, new Vector3(0f,80f,0f)).method = UITweener.Method.EaseOut;
			yield return new WaitForSeconds(0.75f);
			TweenAlpha.Begin(movelabel, 0.25f,0.0f);
			yield return new WaitForSeconds(0.5f);
			Destroy(movelabel);
		}

		public bool CheckEmpty ()
		{
			return _empty;
		}
		
		public bool CheckFriend ()
		{
			return _goFriend.activeSelf;
		}
		
		private bool _setCheck = false;
		private bool _setCheckNum = false;
		/// <summary>
		/// num 0 is plain checkmark mode. num 1 and up is a formation slot number placed on a 5×2
		/// grid, and slot 1 is the leader. leaderoff hides the leader icon first.
		/// </summary>
		public void SetActiveCheck (bool active, int num,bool leaderoff = false)
		{
			if (_empty) return;
			
			if(leaderoff) SetActiveLeader(false);
			_setCheck = active;
			// Cleared here; only formation mode sets it back to active.
			_setCheckNum = false;
			if(num == 0) {
				_goCheck.SetActive(active);
				_goformation.SetActive(false);
				if(active) {
					UISprite CheckSprite = _goCheck.GetComponent<UISprite>();
					CheckSprite.spriteName = "icon_checkmark";
				}
			} else { // フォーメーション選択モードの場合(0は選択モードが終了した時)
				_setCheck = active;
				_setCheckNum = active;
				_goformation.SetActive(active);
				// Slots 1–5 go on the top row and 6–10 on the bottom row. x = ((num-1)%5)*18-36,
				// so slot 1 gives -36, slot 3 gives 0 and slot 7 gives -18.
				float y = num <= 5 ? 12.0f : -12.0f;
				float x = ((num -1) % 5) * 18.0f -18.0f*2;
				_goformationposition.transform.localPosition = new Vector3(x,y,0.0f);	
				if(num == 1) {
					// A zero-length tween applies the colour at once: gold for the leader slot,
					// white for the others.
					TweenColor.Begin(_goformationposition, 0.0f, new Color(1.0f,0.7529412f,0f));
					SetActiveLeader(true);
				} else {
					TweenColor.Begin(_goformationposition, 0.0f, new Color(1.0f,1.0f,1.0f));
					SetActiveLeader(false);
				
				}
			}
		}
		
		public bool CheckActiveCheck ()
		{
			if (_empty) return false;
			return _setCheck;
		}
		// 数字が有効か
		public bool CheckActiveCheckNum ()
		{
			if (_empty) return false;
			return _setCheckNum;
		}

		public void SetActiveFormation (bool active)
		{
			_goFormation.SetActive(active);
			_activeFormation = active;
			if(active) {
				// AddBlink hides the object straight after it is activated; from then on
				// UpdateBlink decides when it shows.
				AddBlink(_goFormation);
			} else {
				RemoveBlink(_goFormation);
			}
		}
		
		public void SetActiveEquip (bool active)
		{
			if (_goEquip == null) { return; }
			_goEquip.SetActive(active);
			if(active) {
				AddBlink(_goEquip);
			} else {
				RemoveBlink(_goEquip);
			}
		}
		
		// キャラデータ渡してない時は非表示
		public void UpdateActiveEquip ()
		{
			// The equip marker shows when any slot holds a value other than -1. All -1, or an
			// empty array, hides it. Missing data leaves it unchanged.
			if (_goEquip == null) { return; }
			if (_chara == null) {
				return;
			} else if (_chara.equip == null) {
				return;
			}
			bool active = false;
			foreach (int equip in _chara.equip) {
				if (equip != -1) {
					active = true;
					break;
				}
			}
			SetActiveEquip(active);
		}
		
		public bool CheckActiveFormation ()
		{
			return _activeFormation;
		}
		
		/// <summary>
		/// Changes only the flag; no overlay visibility is touched.
		/// </summary>
		public void SetEmptyFalg (bool flag)
		{
			_empty = flag;
		}
		
		bool _isMask = false;
		public void SetMask ()
		{
			_isMask = true;
			// Darkens the portrait to 25% brightness with full alpha; ReleaseMask restores white.
			_textureChara.color = new Color(0.25f, 0.25f, 0.25f, 1.0f);
		}
		
		public void ReleaseMask ()
		{
			_isMask = false;
			_textureChara.color = new Color(1.0f,1.0f,1.0f,1.0f);
		}


		/// <summary>
		/// Swaps the level display for an arbitrary number in the given colour and hides the skill
		/// icon.
		/// </summary>
		public void ViewUpdateParam (int num, dd_Number.NumberColor numcolor = dd_Number.NumberColor.GREEN)
		{
			
			_goNumParam.SetActive(true);
			_goLevel.SetActive(false);
			if (_goskillviewtype != null) {
				_goskillviewtype.SetActive(false);
			}
			dd_Number goNum = _goNumParam.GetComponent<dd_Number>();
	        goNum.UpdateNumber(num.ToString(), numcolor, false);
			goNum.UpdateDepth(_LEVEL_DEPTH);
		}
		
		/// <summary>
		/// A skill view type of 0 means no icon. Otherwise the type is formatted to two digits,
		/// e.g. 3 gives "icon_skill_viewtype_03".
		/// </summary>
		public void ViewSkillType ()
		{
			_goNumParam.SetActive(false);
			_goLevel.SetActive(false);
			
			if(_skillviewtype == 0) {
				if (_goskillviewtype != null) {
					_goskillviewtype.SetActive(false);
				}
				return;
			}
			if (_goskillviewtype != null) {
				_goskillviewtype.SetActive(true);
				_goskillviewtype.GetComponent<UISprite>().spriteName = "icon_skill_viewtype_" + _skillviewtype.ToString("D2");
			}
		}

		public void ViewLevel ()
		{
			_goNumParam.SetActive(false);
			_goLevel.SetActive(true);
			if (_goskillviewtype != null) {
				_goskillviewtype.SetActive(false);
			}
		}

		public void SetFriend ()
		{
			// Runs SetEmpty first, so _empty stays true and the friend slot only shows its own
			// marker.
			SetEmpty();
			_goBG.SetActive(false);
			_goFriend.SetActive(true);
		}
		
		/// <summary>
		/// Hides the data overlays and turns off the formation and equip markers, which also drops
		/// them from the blink list. Level background, arena arrows, cursor and skill icon are left
		/// as they are, and _chara and _sdChara keep their values.
		/// </summary>
		public void SetEmpty ()
		{
			_empty = true;
			_goRarity.SetActive(false);
			_goLevel.SetActive(false);
			_goCheck.SetActive(false);
			_setCheck = false;
			_setCheckNum = false;
			SetActiveFormation(false);
			SetActiveEquip(false);
			_goFavorite.SetActive(false);
			_goLeader.SetActive(false);
			_goNew.SetActive(false);
			_goNumber.SetActive(false);
			_goNumParam.SetActive(false);
			_goChara.SetActive(false);
			for (int i = 0; i < _MAX_AWAKE; ++i) {
				_goAwakes[i].SetActive(false);
			}
			_goFriend.SetActive(false);
		}
		
		public staticdata.chara GetSDChara ()
		{
			return _sdChara;
		}
		
		public chara_t GetCharaData ()
		{
			return _chara;
		}
		
		public int GetSkillViewType()
		{
			return _skillviewtype;
		}
		
		//
		// ARルール (キャラクター表示部の右上の矢印)
		//
		
		public void SetArenaRule(arena_t arenaData)
		{
			SetArenaRuleParamUpView(arenaData);
			SetArenaRulePointUpView(arenaData);
		}
		
		/// <summary>
		/// Tests attribute, then job, then type, and stops at the first match; every match uses
		/// paramup_rate. Needs both data objects set. A null arena or no match hides the arrow.
		/// </summary>
		public void SetArenaRuleParamUpView(arena_t arenaData) {
			if (arenaData == null) {
				SetArenaParamUpViewRate(0);
				return;
			}
			bool hit = CheckArenaRuleOne(_sdChara.attribute,arenaData.paramup_attr);
			if(hit) { // 属性でHit
				 SetArenaParamUpViewRate(arenaData.paramup_rate);
				return;
			}
			hit = CheckArenaRuleOne(_sdChara.job,arenaData.paramup_job);
			if(hit) { // 職業でHit
				SetArenaParamUpViewRate(arenaData.paramup_rate);
				return;
			}
			hit = CheckArenaRuleOne(_chara.type,arenaData.paramup_type);
			if(hit) { // タイプでHit
				SetArenaParamUpViewRate(arenaData.paramup_rate);
				return;
			}
			SetArenaParamUpViewRate(0);
		}
		
		private void SetArenaParamUpViewRate(int rate) {
			if(_goArenaAtkUp != null) {
				if(rate != 0) {
					_goArenaAtkUp.SetActive(true);
					AddBlink(_goArenaAtkUp);
				} else {
					 _goArenaAtkUp.SetActive(false);
					RemoveBlink(_goArenaAtkUp);
				}
			}			
		}
		
		private bool CheckArenaRuleOne(int target, int[] checkList)
		{
			bool hit = false;
			foreach(int data in checkList) {
				if(target == data) {
					hit = true;
					break;
				}
			}
			return hit;
		}
		
		/// <summary>
		/// Only a character id match with a nonzero rate shows the arrow. A null arena or no match
		/// returns early and leaves the arrow as it was.
		/// </summary>
		public void SetArenaRulePointUpView(arena_t arenaData) {
			if (arenaData == null) {
				return;
			}

			bool hit = CheckArenaRuleOne(_sdChara.ID,arenaData.pointup);
			if(hit) { // キャラIDでHit
				SetArenaPointUpViewRate(arenaData.pointup_rate);
				return;
			}
		}
		
		private void SetArenaPointUpViewRate(int rate) {
			if(_goArenaPointUp != null) {
				if(rate != 0) {
					_goArenaPointUp.SetActive(true);
					AddBlink(_goArenaPointUp);
				} else {
					 _goArenaPointUp.SetActive(false);
					RemoveBlink(_goArenaPointUp);
				}
			}			
		}
		
		// デッキトップで使用(覚醒状況は別)
		public void SetKakusei(string kakuseistatus) {
			if(_goawakestatus == null) return;
			switch(kakuseistatus) {
			case "MAX":
				_gokakusei.SetActive(false);
				_spawakestatus.spriteName = "icon_awaken_max";
				break;
			case "NEEDITEM":
				_gokakusei.SetActive(false);
				_spawakestatus.spriteName = "icon_awaken_need_item";
				break;
			case "OK":
				_gokakusei.SetActive(true);
				_spawakestatus.spriteName = "icon_awaken_ok";
				break;			
			}
			_goawakestatus.SetActive(true);
		}

		// レベルブレイク対象かどうか
		public void SetLevelBreak (bool isbreak)
		{
			if(_goawakestatus == null) return;
			if(isbreak) {
				_spawakestatus.spriteName = "icon_lv_break"; // デッキトップで使用
				_goawakestatus.SetActive(true);
			} else {
				_goawakestatus.SetActive(false);
			}
		}

		// カーソルのアクティブ切替
		public void SetCursor(bool active)
		{
			if(_gocursor != null) {
				_gocursor.SetActive(active);
			}
		}
		public void SetCursorBg(bool active)
		{
			if(_gokakusei != null) {
				_gokakusei.SetActive(active);
			}
		}
		
		/// <summary>
		/// Order in this list decides which three-status block of the blink cycle shows each
		/// object.
		/// </summary>
		List<GameObject> blinkobject = new List<GameObject>();
		void AddBlink(GameObject go) {
			if(!blinkobject.Contains(go)) {
				blinkobject.Add(go);
			}
			go.SetActive(false);
			// Status values come in blocks of three, and 0–2 map to index -1, which shows nothing.
			// With 2 objects the count passed is 3: 0–2 blank, 3–5 object 0, 6–8 object 1.
			RootController.root.blinkController.UpdateMaxCount(blinkobject.Count+1);
		}
		void RemoveBlink(GameObject go) {
			// Only unregisters; the caller must hide the object itself, as SetActiveFormation and
			// SetActiveEquip do by deactivating first.
			if(blinkobject.Contains(go)) {
				blinkobject.Remove(go);
			}
		}
		void ResetBlink() {
			blinkobject = new List<GameObject>();
		}
		int blinkstatus = -1;
		int blinkindex = -1;
		void UpdateBlink() {
			if(blinkobject.Count == 0) return; //　点滅対象がなければ何もしない
			int targetFrame = RootController.root.blinkController.GetStatus();
			// Acts only when the status changes, so tweens are not restarted every frame.
			if(blinkstatus == targetFrame) return; //　前回と同じであれば何もしない
			
			blinkstatus = targetFrame;
			// Example: status 7 gives index 7/3-1=1 and phase 7%3=1.
			int targetIndex = blinkstatus / 3 -1; // block-1で行う
			// 範囲外だったら画像全非表示
			if(targetIndex < 0 || blinkobject.Count <= targetIndex) {
				for(int i=0;i<blinkobject.Count;i++) {
					blinkobject[i].SetActive(false);
				}
				return;
			}
			// ブロック単位で行う処理
			int mod = blinkstatus %3;
			// Phase 0 shows the object and fades it in over 0.2 s. Phase 1 forces full alpha if
			// the object is still hidden, for example when phase 0 was skipped. Phase 2 fades it
			// out over 0.2 s.
			switch(mod) {
			case 0:
				blinkobject[targetIndex].SetActive(true); //点滅ステータスは使用しない
				TweenAlpha tween = TweenAlpha.Begin(blinkobject[targetIndex],0.2f,1.0f);
				break;
			case 1:
				if(!blinkobject[targetIndex].activeSelf) {
					blinkobject[targetIndex].SetActive(true);
					TweenAlpha.Begin(blinkobject[targetIndex],0.0f,1.0f);
				}
				break;
			case 2:
				TweenAlpha.Begin(blinkobject[targetIndex],0.2f,0.0f);
				break;
			}
		}

		void Update() {
			UpdateBlink();
		}


		private void SetSkillViewType(int skillid) {
			// Reset first, so a skill with no skillfix data leaves the type at 0, which means no
			// icon.
			_skillviewtype = 0;
			staticdata.skillfix skilldata = dd_DataPool.root.GetSDSkillFixData(skillid);
			if(skilldata != null) {
				_skillviewtype = skilldata.skill_view_type;
			}
		}

		

	}
}

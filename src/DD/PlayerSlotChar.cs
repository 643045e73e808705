/*
 * Controls how one battle character card looks: its texture, awakening and rarity icons, skill
 * turn counter and skill-ready effects, bad-status animation and icon, damage shake, arena attack
 * lunge and shadow filters. SetCharacterParam binds the BattleCharacterParam that later calls
 * read. Initialize then applies the stored startup id and skill count and fills the effect-name
 * lists. Each frame, Update runs the shake and lunge timers and starts animations when the
 * parameter's badStatus or _goodEffect changes. Animation finish callbacks then start the next
 * effect or restore the resting look.
 */
using UnityEngine;
using System;
using System.Collections;
using DDBattle;
using DD;

namespace DD {

public class PlayerSlotChar : MonoBehaviour,IBattleActorVisual {

	#region properties
	//----------------------------------
	#region Prepared
	//----------------------------------
	public UITexture 	charSprite;
	public GameObject	slotZeroOrigin;
	public Transform	charOrigin;
	public GameObject	whiteFlash;
	public dd_Number	skillTurnNumber;
	public int startUpSkillCount;
	public int startUpcharId;
	/// <summary>
	/// When true the texture name leaves out "_S", giving battle_chara plus the graphic id.
	/// </summary>
	public bool loadElderCharaImage = false;
	
	public Transform shadowMask;
	private bool _shadowFlag = false;
	
	public UISprite _spriteCanAttack;		// 自分が攻撃可能 //
	private bool _canSkill = false;
	public GameObject _goBadStateAnimation;
	public GameObject _goSkillCountAnimation;
	private UI2DSpriteAnimation _animBadStatus;
	public AnimationEffectManager _animEffectManager;
	
	//選択時エフェクト
	public GameObject _goCharaSelect;
	public GameObject _goCharaWhite;
	//スキルターン消費が0になりました
	public GameObject _goSkillReadyEffect;
	public GameObject _goSkillReadyEffectBg;
	public GameObject _goSkillReadyTextEffect;
	public GameObject _goSkillReadyEffect2;
	/// <summary>
	/// Ten copies of the ready text, built on first use by StartCanSkillEffect and reused in turn
	/// by MakeSkillIconEffect.
	/// </summary>
	private GameObject[] _goSkillIconEffectList;
	public GameObject _goSkillTurn;
	public GameObject _goSkillTurnNum;
	public UISprite _spriteBadStateIcon;
	public GameObject _goStornMask;
	
	public GameObject[] _goAwakes;
	public GameObject _goRarity;
	#endregion
	
	//----------------------------------
	#region Attribute
	//----------------------------------
	private BattleScript skillButtonReceiver;
	private DDBattle.BattleCharacterParam myself;
	//バーサーク検出用
	private int oldSkillCount;
  	/// <summary>
  	/// badStatus reference last seen by Update; a different reference starts a new status or
  	/// recovery animation.
  	/// </summary>
  	private staticdata.buff currentBadStatus;
  	private string[] _badStatusList;   	//状態異常名
  const int _SKILL_ICON_EFFECT_MAX = 10;
	/// <summary>
	/// Update indexes this by the integer value of _goodEffect, so that value must fall within
	/// these four entries.
	/// </summary>
	private string[] _recoverStatusList;		//回復演出
	
	public bool _arenaFlag = false;
	public bool _arenaEnemyFlag = false;
	public staticdata.chara _sdChara;
	public GameObject _goCharaMain;
	public UILabel _labelTest;
	public GameObject _goSkillCount;
	public dd_Number _numSkillCountMax;
	public dd_Number _numSkillCountNow;
	
	public Transform	_tfeffect;
	
	//バーサーク演出で使用する
	public UIPanel _uiBerserkPanel;
	public UITexture _berserkCharSprite;

	public UISprite _spriteAttribute;
	
  #endregion
  #endregion

  void Start(){
  }
	
	public void Initialize () {
		// SetCharSprite reads myself, so SetCharacterParam has to run before this.
		SetCharSprite(startUpcharId);
		SetSkillCounter(startUpSkillCount);
  		_badStatusList = new string[]{ "e_state_000", "e_state_001", "e_state_002", "e_state_003", 
  										"e_state_004","e_state_005","e_state_006","e_state_007"};
  		_recoverStatusList = new string[]{"e_state_000","e_state_008","e_state_009","e_state_010"};
  		
		//お試しエフェクト
		_goSkillCountAnimation.SetActive(false);
		_goBadStateAnimation.SetActive(false);
	}
	
	public void UpdteCharacterImage(int charId){
		SetCharSprite( charId );
		ToBadStateStone();
	}
	
	public void SetCharacterParam(DDBattle.BattleCharacterParam param, BattleScript battleController) {
	
		myself = param;
    	skillButtonReceiver = battleController;
    	// Clearing the stored status makes Update compare it afresh, so if the new parameter
    	// already has a bad status, its animation starts on the next frame.
    	currentBadStatus = null;
		//選択対象エフェクト
		_goCharaSelect.SetActive(false);
		_goCharaWhite.SetActive(false);
		_goSkillReadyEffect.SetActive(false);
		_goSkillReadyEffect2.SetActive(false);
		_goSkillReadyEffectBg.SetActive(false);
		_goSkillReadyTextEffect.SetActive(false);
		_spriteBadStateIcon.gameObject.SetActive(false);
  		ToClearStateStone();
  		
	}

	//フィルター系
	public void ShadowOn(){
		shadowMask.gameObject.SetActive(true);
		// A zero-length tween sets the mask alpha to 1 at once, and the status icon is dimmed to
		// about 27% gray.
		TweenAlpha.Begin(shadowMask.gameObject, 0, 1);
		_spriteBadStateIcon.color = new Color(0.2745098f, 0.2745098f, 0.2745098f);	
		_shadowFlag = true;
	}
	
	//フィルター系
	public void ShadowOff(){
		TweenAlpha tween = TweenAlpha.Begin(shadowMask.gameObject, 0, 0);
		
		_spriteBadStateIcon.color = new Color(1f, 1f, 1f);
		_shadowFlag = false;
	}
	
	public void SetCanAttack(bool active){
		_spriteCanAttack.gameObject.SetActive(active);
	}
	
	//アリーナ用に速度に合わせた変更をする
	public void ShadowOnArena(float speed){
		shadowMask.gameObject.SetActive(true);
		// Fade time shrinks as arena speed grows: speed 2 gives 0.2 / 2 = 0.1 seconds.
		TweenAlpha.Begin(shadowMask.gameObject, 0.2f/speed, 1);
		_spriteBadStateIcon.color = new Color(0.2745098f, 0.2745098f, 0.2745098f);	
		_shadowFlag = true;
	}
	
	//アリーナ用に速度に合わせた変更をする
	public void ShadowOffArena(float speed){
		TweenAlpha tween = TweenAlpha.Begin(shadowMask.gameObject, 0.2f/speed, 0);
		_spriteBadStateIcon.color = new Color(1f, 1f, 1f);
		_shadowFlag = false;
	}
	
	public bool isShadowed{
		get{
			bool result = true;
			return _shadowFlag == result;
		}
	}
	
	public void SetCharSprite(int id) {
		//ゲーム起動中に、将候補や何かキャラ着せ替え要素が
		//入った際に、ここがnullになる気がする。
		string graid = "_00000";
		// If the lookup throws NullReferenceException a fixed graphic id is used, and _sdChara
		// keeps its previous value for the awakening, rarity and skill lines below.
		try {
			staticdata.chara dat = EVVELIA.dd_DataPool.root.GetSDCharaData(id);
			graid = dat.gra_id;
			_sdChara = dat;
		} catch(System.NullReferenceException) {
			graid = "_100003";
		}
		string nm = "battle_chara" + ((loadElderCharaImage)?(""):("_S")) + graid;
		
		// The texture arrives through a callback. A null getter only logs a warning, and the
		// berserk sprite shares the texture when it exists.
		EVVELIA.VGAssetBundleOnDemandLoader.GetTextureLoader(nm,
			delegate (Func<Texture2D> texture){
				if (texture == null){
					Debug.LogWarning(nm + " NotFound.");
					return;
				}
				charSprite.mainTexture = texture();
				if(_berserkCharSprite != null){
					_berserkCharSprite.mainTexture = texture();
				}
			}
		);
		
		SetAwake(myself.charData.awake, _sdChara.awake_limit);
		SetRarity(_sdChara.rarity);
		if (_labelTest != null) {
			_labelTest.text = _sdChara.attack_spd.ToString();
		}
		staticdata.skillfix sd = EVVELIA.dd_DataPool.root.GetSDSkillFixData(_sdChara.a_skill);
		
		_goSkillReadyTextEffect.GetComponent<UISprite>().spriteName = 
			"icon_skill_viewtype_" + sd.skill_view_type.ToString("D2");
		
	}
	
	private void SetAwake(int awake, int maxAwake) {
		if (_goAwakes == null) return;
		string on = "icon_awakening";
		string off = "icon_awakening_sitaji";
		// Both values become zero-based to match the slot index: awake 2 with limit 3 lights slots
		// 0 and 1 and leaves slot 2 as the empty base, while a limit of 1 hides slots 1 and 2.
		// Three slots are always read, so _goAwakes needs at least three entries.
		awake--;
		maxAwake--;
		for (int i = 0; i < 3; i++) {
			if (i <= maxAwake) {
				_goAwakes[i].SetActive(true);
				if (i <= awake) {
					_goAwakes[i].GetComponent<UISprite>().spriteName = on;
				} else {
					_goAwakes[i].GetComponent<UISprite>().spriteName = off;
				}
			} else {
				_goAwakes[i].SetActive(false);
			}
		}
	}
	
	private void SetRarity(int rarity) {
		if (_goRarity == null) return;
		string on = "icon_rarity_star_0";
		// Rarity 4 gives icon_rarity_star_04.
		_goRarity.GetComponent<UISprite>().spriteName = on + rarity.ToString();
	}
	
	public void SetAttributeType(int attr) {
		if (_spriteAttribute == null) {
			return;
		}
		// Attribute 0 leaves the icon in its current state; other values index the attribute icon
		// name table.
		if (attr == 0) {
			return;
		}
		_spriteAttribute.gameObject.SetActive(true);
		_spriteAttribute.spriteName = EVVELIA.CharacterDetailScreen._ATTRIBUTE_ICON_NAME[attr];
	}
	
	//バーサーク検出
	private void SetCanSkill( bool active ) {
		_canSkill = active;
		// Turning readiness off hides the ready effects, including the background that keeps
		// MakeSkillIconEffect looping, but leaves the ready text as it is.
		if( active ){
			_spriteCanAttack.spriteName = "frameef1";
		}else{
			_spriteCanAttack.spriteName = "frameef0";
			_goSkillReadyEffect.SetActive(false);
			_goSkillReadyEffect2.SetActive(false);
			_goSkillReadyEffectBg.SetActive(false);
		}
	}
	
	//スキルターン消費モードに入ったら点滅◯を消す
	public void SetSkillCounterConsumeMode(){
		SetCanSkill(false);
	}
	
	public void SetSkillCounter(int cnt, bool canSkill = false ) {
		// Shows the count without the pulse that WinkSkillCounter plays; any count of 0 or below
		// means ready.
		oldSkillCount = cnt;
		skillTurnNumber.UpdateNumber( "" + cnt, dd_Number.NumberColor.BASECOLOR, false );
		skillTurnNumber.UpdateDepth(4);
		//バーサーク検出
		bool canDo = (cnt <= 0 );
		// Whenever the stored flag differs from canDo, the ready state is set to canDo, and the
		// ready effect starts when it becomes ready.
		if( _canSkill != canDo){
			SetCanSkill( canDo );
			if( canDo ){
				StartCanSkillEffect();
			}
		}
	}
	
	public bool canSkillInvoke(){
		return _canSkill;
	}
	
	public void WinkSkillCounter( int cnt ) {
		if (oldSkillCount == cnt) {
			return;
		}
		// A changed count gets a scale pulse and is marked SKILL_COUNT_UP on the parameter, which
		// the next Update turns into the count animation.
		oldSkillCount = cnt;
		skillTurnNumber.UpdateNumber( "" + cnt, dd_Number.NumberColor.BASECOLOR, false );
		skillTurnNumber.UpdateDepth(4);
		BlinkTweenScale.Begin(skillTurnNumber.gameObject, 1, new Vector3(1.5f, 2f, 1f));
		myself._goodEffect = DDBattle.BattleCharacterParam.GOOD_EFFECT.SKILL_COUNT_UP;
		
		//バーサーク検出
		bool canDo = (cnt <= 0 );
		// Readiness follows the count here without the ready effect; SkillDownEfeectEnd starts
		// that effect when the count animation ends with the active count at 0.
		if( !_canSkill && canDo){
			SetCanSkill( true );
		}
		if( _canSkill && !canDo){
			SetCanSkill(false);
		}
		
	}

	public void SetHP(int hp, int maxhp) {
	}
	
	#region IBattleActorVisual
	//----------------------------------
	private int slot;
	public void SetSlotIndex(int idx){ slot = idx; }
	public int GetSlotIndex(){ return slot; }
	public DDBattle.BattleCharacterParam GetBCP(){	return this.myself; }
	int dmgActionTime = 0;
	int atkActionTime = 0;
	//プレイヤーはON
	int atkActionListenCount = 0;
	System.Action<string> _listenHitAction;
	float atkMove = 40;
	
	public void DamageAction(){
		// Update counts this down once per frame, moving the character by a random -10 to 9 pixels
		// on each axis and recentering it when the count reaches 0.
		dmgActionTime = 8;
		if (whiteFlash != null){
			whiteFlash.SetActive(true);
			TweenAlpha.Begin(whiteFlash, 0, 1);
			TweenAlpha.Begin(whiteFlash, 0.3f, 0);
			
		}
	}
	
	public void DamageActionArena(float speed){
		// The frame count shrinks with speed and is cut to a whole number: speed 3 gives 8 / 3 =
		// 2.67, so 2 frames, and speeds above 8 give no shake.
		float time = 8 / speed;
		dmgActionTime = (int)time;
		if (whiteFlash != null){
			whiteFlash.SetActive(true);
			TweenAlpha.Begin(whiteFlash, 0, 1);
			TweenAlpha.Begin(whiteFlash, 0.3f, 0);
			
		}
	}
	
	public void AttackAction(System.Action<string> listenHitAction){
		//プレイヤーは処理受け渡し処理必要
		_listenHitAction = listenHitAction;
		// Only arena mode starts a lunge; otherwise the listener is just stored.
		if(_arenaFlag){
			// At effect speed 1 the lunge lasts 4 frames, calls the listener at frame 2 and moves
			// 160 / 4 = 40 per step. The minimum of 2 keeps the midpoint and the integer divisor
			// above zero.
			float time = 4 / ArenaScreen._EffectSpeed;
			atkActionTime = (int)time;
			atkActionTime = (atkActionTime<2) ? 2 : atkActionTime;
			atkActionListenCount = atkActionTime / 2;
			atkMove = 160 / atkActionTime;
		}
	}
	
	private string _charaSpeedData = "";
	
	public bool isActionBusy{ get{
		return false;
	}}
	
	//追加時のアフターエフェクト
	private bool _comboFlag = false;

	private void Update(){

		if(dmgActionTime > 0){
			dmgActionTime --;
			if(dmgActionTime == 0){
				charOrigin.transform.localPosition = new Vector3(0,0,0);	
			}else{
				charOrigin.transform.localPosition = new Vector3(UnityEngine.Random.Range(-10, 10),UnityEngine.Random.Range(-10, 10),0);	
			}
		}
		
		if(atkActionTime > 0){
			atkActionTime --;
			if(atkActionTime == 0){
				charOrigin.transform.localPosition = new Vector3(0,0,0);	
			}else if(_arenaFlag){
				//アリーナは追加処理
				//プレイヤー
				if(atkActionTime == atkActionListenCount && _listenHitAction != null){
					_listenHitAction("attack");
				}
				//敵オーバーライド
				if(_arenaEnemyFlag){
					// The offset rises and falls as a triangle: with 4 frames, counts 3, 2 and 1
					// give 40, 80 and 40, then count 0 returns to the origin. Enemies lunge down
					// and players lunge up.
					charOrigin.transform.localPosition = Vector3.down * (atkActionListenCount - Mathf.Abs(atkActionListenCount - atkActionTime)) * atkMove;
				}else{
					charOrigin.transform.localPosition = Vector3.up * (atkActionListenCount - Mathf.Abs(atkActionListenCount - atkActionTime)) * atkMove;
			
				}
			}
		}
		
		if(myself != null){
			
			// When the status becomes null, a one-shot recovery effect plays and RcoverEfeectEnd
			// finishes the change; otherwise the new status effect loops.
			if(currentBadStatus != myself.badStatus){
				currentBadStatus = myself.badStatus;
				if(currentBadStatus == null){
					_goBadStateAnimation.SetActive(true);
					SetAnimBadState("e_state_011",_goBadStateAnimation.transform, false, RcoverEfeectEnd);
				} else {
					_goBadStateAnimation.SetActive(true);
					string key = currentBadStatus.effect_id;
					Debug.Log("currentBadStatus.effect_id = " + currentBadStatus.effect_id);
					SetAnimBadState(key, _goBadStateAnimation.transform, true);
				}
				SetBadStatusIcon(currentBadStatus);
		  	}
  		
			//状態
			if (myself._goodEffect == DDBattle.BattleCharacterParam.GOOD_EFFECT.SKILL_COUNT_UP){
				_goSkillReadyTextEffect.SetActive(false);
				_goSkillTurn.SetActive(true);
				_goSkillTurnNum.SetActive(true);
				_goSkillCountAnimation.SetActive(true);
				UI2DSpriteAnimation anim;
				anim = _animEffectManager.SetAnimationEffect("e_state_019", _goSkillCountAnimation.transform, true);
				anim._color = DataDungeon.root._attrColor[0];
				anim._size = 1;
				anim._singleShotDidFinished = SkillDownEfeectEnd;
				anim._autoDestroy = true;
				myself._goodEffect = DDBattle.BattleCharacterParam.GOOD_EFFECT.NONE;
			} else if(myself._goodEffect != DDBattle.BattleCharacterParam.GOOD_EFFECT.NONE){
				_goBadStateAnimation.SetActive(true);
				SetAnimBadState(_recoverStatusList[(int)myself._goodEffect], _goBadStateAnimation.transform, false, RcoverEfeectEnd);
				myself._goodEffect = DDBattle.BattleCharacterParam.GOOD_EFFECT.NONE;
			}
		}
		
	}
	
	private void SetBadStatusIcon(staticdata.buff buff) {
		if (buff == null) {
			_spriteBadStateIcon.gameObject.SetActive(false);
			ToClearStateStone();
		} else {
			_spriteBadStateIcon.gameObject.SetActive(true);
			_spriteBadStateIcon.spriteName = buff.gra_id;
			// Type 1 statuses also gray the character and show the stone mask; every other type
			// clears both.
			if (buff.type == 1) {
				ToBadStateStone();
			} else {
				ToClearStateStone();
			}
		}
	}
	
	private void SkillDownEfeectEnd() {
		_goSkillCountAnimation.SetActive(false);
		// The ready effect starts only when the count that just animated has reached 0.
		if (myself.GetActiveSkillCount() == 0) {
			StartCanSkillEffect();
		}
	}
	
	private void RcoverEfeectEnd() {
		// The status may have changed during the one-shot recovery, so a status present now
		// resumes its looping effect; otherwise the animation object is hidden.
		if(currentBadStatus != null){
			string key = currentBadStatus.effect_id;
			SetAnimBadState(key, _goBadStateAnimation.transform, true);
		}else	{
			_goBadStateAnimation.SetActive(false);
		}
		
		SetBadStatusIcon(currentBadStatus);
	}
	
	private void SetAnimBadState(string key,Transform parent,bool loop, UI2DSpriteAnimation.ActionDoneCallback callback = null) {
		
			// Only one status animation exists at a time, so the previous one is destroyed first.
			// Looping ones stay until replaced, while one-shots remove themselves and then call
			// the callback.
			if (_animBadStatus != null) {
				_animBadStatus.DestroyOwn();
				_animBadStatus = null;
			}
			_animBadStatus = _animEffectManager.SetAnimationEffect(key, parent, true);
			_animBadStatus._color = DataDungeon.root._attrColor[0];
			_animBadStatus._size = 1;
			if (loop) {
				_animBadStatus._loop = true;
				_animBadStatus._autoDestroy = false;
			} else {
				_animBadStatus._loop = false;
				_animBadStatus._autoDestroy = true;
				_animBadStatus._singleShotDidFinished = callback;
			}
	}
	
	//選択時エフェクト
	public void StartSelectEffect() {
		_goCharaSelect.SetActive(true);
		float time = 1;
		// The select ring starts fully visible at scale 1, fades out and grows to 1.5 over one
		// second, and is hidden when the scale tween ends.
		TweenAlpha.Begin(_goCharaSelect, 0, 1);
		TweenAlpha tAlpha = TweenAlpha.Begin(_goCharaSelect, time, 0);
		tAlpha.method = UITweener.Method.EaseOut;
		TweenScale.Begin(_goCharaSelect, 0, Vector3.one);
		float size = 1.5f;
		Vector3 scale = new Vector3(size, size, size);
		TweenScale tScale = TweenScale.Begin(_goCharaSelect, time, scale);
		tScale.method = UITweener.Method.EaseOut;
		EventDelegate.Set(tScale.onFinished, OnEndSelectEffect);
	}
	
	void OnEndSelectEffect() {
		_goCharaSelect.SetActive(false);
	}
	
	private void StartCanSkillEffect() {
		// Built once: ten copies of the ready text are added under the ready effect object and
		// reused on later calls.
		if (_goSkillIconEffectList == null) {
			_goSkillIconEffectList = new GameObject[_SKILL_ICON_EFFECT_MAX];
			for (int i = 0; i < _SKILL_ICON_EFFECT_MAX; i++) {
				_goSkillIconEffectList[i] = NGUITools.AddChild(_goSkillReadyEffect, _goSkillReadyTextEffect);
			}
		}
		// The turn counter is hidden while the ready text shrinks from scale 2 to 1 over 1.3
		// seconds, and then OnEffectEndReadyText continues the sequence.
		_goSkillTurn.SetActive(false);
		_goSkillTurnNum.SetActive(false);
		_goSkillReadyTextEffect.SetActive(true);
		float size = 2;
		TweenScale.Begin(_goSkillReadyTextEffect, 0, new Vector3(size, size, size));
		TweenScale tScale = TweenScale.Begin(_goSkillReadyTextEffect, 1.3f, Vector3.one);
		tScale.method = UITweener.Method.EaseOut;
		EventDelegate.Set(tScale.onFinished, OnEffectEndReadyText);
		UI2DSpriteAnimation anim;
		anim = _animEffectManager.SetAnimationEffect("e_state_019", _goSkillReadyTextEffect.transform, true);
		anim._color = DataDungeon.root._attrColor[0];
		anim._size = 1;
		anim._autoDestroy = true;
		_goSkillReadyEffect.SetActive(true);
	}
	
	void OnEffectEndReadyText() {
		WhiteSelectEffect(1.5f);
		float effectTime = 1f;
		_goSkillReadyEffect2.SetActive(true);
		// Effect2 grows from 0 to 1 over one second. Its alpha goes from 0.99 to 1 in half a
		// second, then the finish delegate fades it out over the other half.
		TweenScale.Begin(_goSkillReadyEffect2, 0, Vector3.zero);
		TweenScale tScale = TweenScale.Begin(_goSkillReadyEffect2, effectTime, Vector3.one);
		tScale.method = UITweener.Method.EaseOut;
		TweenAlpha.Begin(_goSkillReadyEffect2, 0, 0.99f);
		TweenAlpha tAlpha = TweenAlpha.Begin(_goSkillReadyEffect2, 0.5f, 1);
		tAlpha.method = UITweener.Method.EaseIn;
		VGEventDelegate.Set(tAlpha.onFinished, delegate () {
			TweenAlpha tTween = TweenAlpha.Begin(_goSkillReadyEffect2, effectTime - 0.5f, 0);
		}, true);
		tAlpha.method = UITweener.Method.EaseOut;
		_goSkillReadyEffectBg.SetActive(true);
		// The background was just made active, which keeps this coroutine's loop running.
		StartCoroutine(MakeSkillIconEffect());
	}
	
	public void WhiteSelectEffect(float size = 1.5f) {
		_goCharaWhite.SetActive(true);
		float time = 1;
		TweenAlpha.Begin(_goCharaWhite, 0, 1);
		TweenAlpha.Begin(_goCharaWhite, time, 0);
		TweenScale.Begin(_goCharaWhite, 0, Vector3.one);
		Vector3 scale = new Vector3(size, size, size);
		TweenScale.Begin(_goCharaWhite, time, scale);
	}
	
	IEnumerator MakeSkillIconEffect() {
		Vector3 viewPos = _goSkillReadyTextEffect.transform.localPosition;
		float size = 1.5f;
		Vector3 vecScale = new Vector3(size, size, size);
		int count = 0;
		float[] waitList = {0.25f, 1.5f};
		float time = 0.8f;
		float wait = 0.1f;
		// Loops while the ready background is active, so SetCanSkill(false) ends it after the
		// current wait. Each pass resets one copy to the text position, fades it from 1 to 0 and
		// grows it to 1.5 over 0.8 seconds. Waits alternate 0.25 and 1.5 seconds, so copies appear
		// in pairs, and ten copies wrap on an even index, which keeps that pattern in step.
		while (_goSkillReadyEffectBg.activeSelf) {
			TweenAlpha.Begin(_goSkillIconEffectList[count], 0, 1);
			_goSkillIconEffectList[count].transform.localPosition = viewPos;
			_goSkillIconEffectList[count].transform.localScale = Vector3.one;
			_goSkillIconEffectList[count].SetActive(true);
			TweenAlpha.Begin(_goSkillIconEffectList[count], time, 0);
			TweenScale tws = TweenScale.Begin(_goSkillIconEffectList[count], time, vecScale);
			yield return new WaitForSeconds(waitList[count % 2]);
			count++;
			if (count >= _SKILL_ICON_EFFECT_MAX) count = 0;
		}
	}
	
	public void ToBadStateStone() {
		// Stone look: a 40% gray tint on both character sprites plus the stone mask;
		// ToClearStateStone restores full color and hides the mask.
		float a = 0.4f;
		charSprite.color = new Color(a, a, a);
		if(_berserkCharSprite != null){
			_berserkCharSprite.color = new Color(a, a, a);
		}
		_goStornMask.SetActive(true);
	}
	
	public void ToClearStateStone() {
		charSprite.color = new Color(1, 1, 1);
		if(_berserkCharSprite != null){
			_berserkCharSprite.color = new Color(1, 1, 1);
		}
		_goStornMask.SetActive(false);
	}
	
	public void SetEffectStart(string effect ,  UI2DSpriteAnimation.ActionDoneCallback listener ) {
		// This one-shot effect is not kept in _animBadStatus, so status changes do not destroy it;
		// it calls listener when done and removes itself.
		_goBadStateAnimation.SetActive(true);
		UI2DSpriteAnimation anim;
		anim = _animEffectManager.SetAnimationEffect(effect, _goBadStateAnimation.transform, true);
		anim._singleShotDidFinished = listener;
		anim._size = 1;
		anim._color = new Color(1, 1, 1, 1);
		anim._autoDestroy = true;
	}
	
	public void SetSkillCount(bool isActive) {
		SkillHolder hold = myself.activeSkillInfo();
		// Without active skill info the counter is hidden, whatever isActive says.
		if (hold == null) {
			_goSkillCount.SetActive(false);
			return;
		}
		_goSkillCount.SetActive(isActive);
		if (!isActive) {
			return;
		}
		int skillMax = hold.skillfix.limitnum;
		int skillNow = hold.usableSkillCount;
		_numSkillCountMax.UpdateNumber( "/" + skillMax, dd_Number.NumberColor.BASECOLOR, false) ;
		_numSkillCountMax.UpdateDepth(14);
		// Uses left are shown in red at 0 and blue otherwise, next to a "/max" label such as "/3".
		if (skillNow == 0) {
			_numSkillCountNow.UpdateNumber( "" + skillNow, dd_Number.NumberColor.CHARGE_RED, false );
		} else {
			_numSkillCountNow.UpdateNumber( "" + skillNow, dd_Number.NumberColor.BLUE, false );
		}
		_numSkillCountNow.UpdateDepth(14);
	}

	public void DebugSetSpeedStatic(int charaUpNum, int charaSpeed, float charaUpTime) {
	}
	
	//繰り返しデバッグ用
	public void DebugSetSpeed(float time) {
	}
	
	public void DebugSetCombo() {
	}
	#endregion
}

}

/*
 * Shows one enemy in a dungeon battle and reports its reaction progress back to the battle flow.
 * SetCharacterParam has to supply the battle parameters before Start runs, because Start and
 * SetCharSprite read them. SetCharSprite looks the enemy up in the static table, sizes it, and
 * loads its animation asset on demand. LwfOnLoad then places the labels, shadow, reticle and tap
 * collider from named clips in that animation. SetHP, DamageAction and AttackAction start
 * frame-counted effects that Update plays out. The private defense state moves through damage,
 * turn end, death and treasure drop, and the battle controller polls it through the Check methods.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DDBattle;

namespace DD
{
	public class BattleQuestEnemy : MonoBehaviour, IBattleActorVisual
	{
		public UILWFObject charSprite;
		public UISprite attrSprite;
		public UISprite _spriteBadStateIcon;
		/// <summary>
		/// The last bad status that was applied. Update compares it with the battle parameters by
		/// reference, so the icon and tint only refresh when a different status object appears.
		/// </summary>
		staticdata.buff _currentBadState = null;
		public UIProgressBar hpBar;
		/// <summary>
		/// HP from the previous SetHP call. A shake only plays when HP drops below it. Start resets
		/// it to 0, so the first SetHP after Start never shakes.
		/// </summary>
		int _lastHp = 0;
		public int attributeType;
		public dd_Number actionTurnNumber;
		public UISprite _spriteTurn;
		public Transform labelsTransform;
		public GameObject _goShadow;
		public int startUpSkillCount;
		public int startUpcharId;
		/// <summary>
		/// Starts at -1 so the first WinkTurnCounter call cannot match it and be skipped.
		/// </summary>
		int oldTurnCount = -1;
		public GameObject _goReticle;
		public GameObject _goReticleImage;
		public UILabel _labelName;
		BattleScript targetButtonReceiver;
		DDBattle.BattleCharacterParam myself ;
		/// <summary>
		/// Display scale taken from the enemy table. LwfOnLoad multiplies clip offsets by it.
		/// </summary>
		float _sizeEnemy;
		float _sizeShadow;
		public int _score;
		public UIButtonScale _buttonScale;
		staticdata.enemy _sdEnemy = null;


		/// <summary>
		/// The three states DEATH_EFFECT, TRESURE and DEATH are final for SetHP, SetStateDamage,
		/// TurnStartInit and the Update animations. Only SetStateWaitEnd overwrites them.
		/// </summary>
		enum _DEFENSE_STATE
		{
			 WAIT
			,DAMAGE
			,TRESURE
			,DEATH_EFFECT
			,WAIT_END = 4
			,DEATH = 100
		};
		_DEFENSE_STATE _defenseState = _DEFENSE_STATE.WAIT;

		public GameObject _goGetItem;
		public GameObject _goGetCoin;
		public Transform AnchorUI;
		public MazeBuilder _mazeBuilder;

		private Action<string> _listenerHitAction;
		
		bool _isGone = false;
		public BoxCollider _enemycollider;
		/// <summary>
		/// Seconds the name label has been shown. ActiveName sets it back to zero, which also
		/// restarts the countdown of any DisplayNameWait already running.
		/// </summary>
		float _waitTime = 0.0f;

		string loadedAssetName;

		private static string enemy_center_indicator_position_mc = "dummy_mc";
		private static string enemy_shadow_position_mc = "shadow_mc";

		int slot;


		// no contact to other during attack
		public int dmgActionTime = 0;
		/// <summary>
		/// Frames left in the attack lunge. Update lowers it by one each frame, and it also serves
		/// as the index into atkMovePos.
		/// </summary>
		public int atkActionTime = 0;
		private List<int> atkMovePos;


		float _defaultSizeX;
		float _defaultSizeY;

		public void EnemySelectButtonTapped()
		{
			targetButtonReceiver.EnemySelectButtonTapped(this, myself);
		}

		public void SetCharacterParam(DDBattle.BattleCharacterParam param, BattleScript battleController)
		{
			myself = param;
			targetButtonReceiver = battleController;

		}

		// Use this for initialization
		void Start ()
		{
			_isGone = false;

			SetAttributeType(attributeType);
			SetCharSprite(startUpcharId);
			SetSkillCounter(startUpSkillCount, GetBCP().canSkill);

			_currentBadState = null;
			SetState(null);

			_defenseState = _DEFENSE_STATE.WAIT;
			_lastHp = 0;

		}

		/// <summary>
		/// Each handler is registered only inside the previous one, so a missing clip skips every
		/// later step. If target_mc is missing, for example, the collider is never sized. Clip
		/// offsets are added to the screen_mc offset, multiplied by the enemy scale, and Y is
		/// negated to turn animation space into UI space.
		/// </summary>
		private void LwfOnLoad(LWFObject lobj) {
			lobj.AddMovieLoadHandler("screen_mc", (screenmc)=>{
				if(screenmc == null) {
					Debug.Log("screen_mc not found");
					return;
				}
				float screenposx = LWF.Utility.GetX(screenmc);
				float screenposy = LWF.Utility.GetY(screenmc);

				lobj.AddMovieLoadHandler(enemy_center_indicator_position_mc, (dummymc) => {
					if(dummymc == null) {
						Debug.Log("dummy_mc not found");
						return;
					}
					float pnx = (screenposx + LWF.Utility.GetX(dummymc))*_sizeEnemy;
					// Puts the name and counter labels 25 units above the centre marker.
					float pny = (screenposy + LWF.Utility.GetY(dummymc))*_sizeEnemy*-1 + 25;
					labelsTransform.localPosition = new Vector3(pnx, pny, 0);

					lobj.AddMovieLoadHandler(enemy_shadow_position_mc, (shadowmc) => {
						if(shadowmc == null) {
							Debug.LogError("shadow_mc not found");
							return;
						}
						float px = (screenposx + LWF.Utility.GetX(shadowmc))*_sizeEnemy;
						float py = (screenposy + LWF.Utility.GetY(shadowmc))*_sizeEnemy*-1;
						_goShadow.transform.localPosition = new Vector3(px, py, 0);
						_goShadow.transform.localScale = new Vector3(_sizeShadow, _sizeShadow, 1);

						lobj.AddMovieLoadHandler("target_mc", (tragetmc)=> {
							if(tragetmc == null) {
								Debug.LogError("target_mc not found");
								return;
							}
							float rpx = (screenposx + LWF.Utility.GetX(tragetmc))*_sizeEnemy;
							float rpy = (screenposy + LWF.Utility.GetY(tragetmc))*_sizeEnemy*-1;
							_goReticle.transform.localPosition = new Vector3(rpx, rpy, 0);

							// もともとのカウントのままだと5回以下の敵が取れにくいので。
							float center = 100 * _sizeShadow;
							// The collider is at least 150 wide. With a shadow scale of 1.2, 100 ×
							// 1.2 = 120 is raised to 150.
							if( center < 150 )
							{
								center = 150;
							}

							// The collider is centred coly above the origin with height 2 × coly,
							// so it spans from 0 up to 2 × coly. A shadow at Y 0 and a target at Y
							// -80 give a centre of 80 and a height of 160.
							float coly = Math.Abs( LWF.Utility.GetY(shadowmc) - LWF.Utility.GetY(tragetmc) );

							_enemycollider.center = new Vector3( 0, coly, 0);
							_enemycollider.size = new Vector3( center , coly*2, 0);
							

						}, false);
					}, false);
				}, false);
				
			}, false);

			//onTap 時のScallingのHackのため外す。
			if (_buttonScale !=null) {
				Destroy(_buttonScale);
			}
		}

		/// <summary>
		/// Sets the label to transparent immediately, fades it in over 0.2 s, and then hands off to
		/// DisplayNameWait.
		/// </summary>
		public void ActiveName()
		{
			_waitTime = 0.0f;
			_labelName.gameObject.SetActive(true);
			TweenAlpha.Begin(_labelName.gameObject,0.0f,0.0f);
			TweenAlpha twa = TweenAlpha.Begin(_labelName.gameObject,0.2f,1.0f);
			VGEventDelegate.Set( twa.onFinished, () => {
					StartCoroutine("DisplayNameWait");
				}, true);

		}

		/// <summary>
		/// Keeps the name up for 3 s, measured in frame time, then fades it out over 0.2 s. At the
		/// same time it shrinks the reticle parts over 0.19 s, slightly faster. When the fade ends,
		/// both the label and the reticle are hidden.
		/// </summary>
		IEnumerator DisplayNameWait()
		{
			
			while( _waitTime < 3.0f )
			{
				_waitTime+=Time.deltaTime;
				yield return null;
			}
			

			TweenAlpha twa = TweenAlpha.Begin(_labelName.gameObject,0.2f,0.0f);
			if( _goReticleImage != null && _goReticleImage.activeSelf )
			{
				TweenScale.Begin(_goReticleImage.transform.Find("ReticleImage").gameObject,0.19f,Vector3.zero);
				TweenScale.Begin(_goReticleImage.transform.Find("ReticleTargetting").gameObject,0.19f,Vector3.zero);
			}

			VGEventDelegate.Set( twa.onFinished, () => {
					_labelName.gameObject.SetActive(false);
					if( _goReticleImage != null && _goReticleImage.activeSelf )
					{
						_goReticleImage.SetActive(false);
					}
				}, true);
			
			yield return null;
		}

		/// <summary>
		/// Uses asset "enemy_21" when the table is missing or the id is absent. In that case
		/// _sdEnemy, the name text, the score and the sizes stay unchanged. The sprite stays hidden
		/// until the asset arrives. The load callback then shows it, wires loaders that read data
		/// and textures from the bundle, and sets LwfOnLoad as the layout step.
		/// </summary>
		public void SetCharSprite(int id)
		{
			string fname = "enemy_21";

			staticdata.enemy exists = null;
			if( DATAPOOL.root.sd_enemy == null ) {
				Debug.LogError("Enemies table is null");
			} else if( !DATAPOOL.root.sd_enemy.TryGetValue(id, out exists) ) {
				Debug.LogError("Enemy id= "+id+" not found");
			} else {
				_sdEnemy = exists;
				fname = exists.gra_id;
				_labelName.text = exists.name +" Lv"+myself.charData.level.ToString();
				_labelName.gameObject.SetActive(false);
				_score = exists.defeat_score;
			}

			string assetName = fname;
			loadedAssetName = assetName;

			charSprite.gameObject.SetActive(false);
			VGDownloader.DownloadManager.OndemandLoad(assetName, (ab) => {
				charSprite.gameObject.SetActive(true);
				gameObject.SetActive(true);
				ActiveName();
				Debug.Log("Loadead enemy:"+name );
				charSprite.SetDataLoader((dpath) => {
					Debug.Log("Loading dpath:"+dpath);
					return (ab.Load(dpath, typeof(TextAsset)) as TextAsset).bytes;
				});
				charSprite.SetTextureLoader((filename) => {
					Debug.Log("Loading texture:"+filename);
					return ab.Load(filename, typeof(Texture2D)) as Texture2D;
				});
				charSprite.SetTextureUnLoader((tex) => {
					Resources.UnloadAsset(tex);
				});
				// Draw depth follows position: y = 256 and x = 512 give 0.5 + 0.5 = 1.0.
				charSprite.zOffset = transform.localPosition.y / 512.0f + transform.localPosition.x / 1024.0f;
				charSprite.path = assetName;
				charSprite.SetLoadCallback(LwfOnLoad);
				
			});

			if( exists != null )
			{
				// Scale is multiplier / denominator: 3 / 2 gives 1.5, and an enemy formed at Y
				// -140 gets 80% of that, 1.2. The table direction value multiplies X, so a
				// negative value mirrors the sprite.
				_sizeEnemy = (float)_sdEnemy.gra_size_multiplyer / (float)_sdEnemy.gra_size_denominator;
				if( myself.formedY == -140 )
				{
					_sizeEnemy *= 0.8f;
				}
				int dir = _sdEnemy.gra_direction;
				charSprite.transform.parent.transform.localScale = new Vector3( _sizeEnemy*dir, _sizeEnemy, _sizeEnemy);


				_sizeShadow = (float)_sdEnemy.gra_shadow_size_multiplyer / (float)_sdEnemy.gra_shadow_size_denominator;

				//なんか違うきがするけど、
				_sizeShadow = _sizeShadow * _sizeEnemy;
				
			}

			gameObject.SetActive(true);
		}

		/// <summary>
		/// Indexed directly by element value. Index 0 has no icon.
		/// </summary>
		static string[] attrNameTable = { null,
			"atr_icon_fire_s",
			"atr_icon_water_s",
			"atr_icon_earth_s",
			"atr_icon_thunder_s",
			"atr_icon_wind_s",
			"atr_icon_light_s",
			"atr_icon_dark_s",

		};

		/// <summary>
		/// NONE returns early and leaves both the stored attribute and the icon untouched. Any
		/// value outside the table, or one whose entry is null, is still stored, but the icon is
		/// hidden.
		/// </summary>
		public void SetAttributeType(int attr)
		{
			if (attr == (int)EVVELIA.MAGIC.Element.NONE)
			{
				return;
			}

			attributeType = attr;

			if (attributeType >= 0 && attributeType < attrNameTable.Length && attrNameTable[attributeType] != null)
			{
				attrSprite.spriteName = attrNameTable[attributeType];
			}
		else
		{
				attrSprite.enabled = false;
			}
		}

		/// <summary>
		/// Records the count so a later WinkTurnCounter with the same value does nothing. When a
		/// skill is ready, the number is drawn red and the turn sprite is tinted; otherwise both
		/// are white.
		/// </summary>
		public void SetSkillCounter(int cnt, bool canSkill = false)
		{
			oldTurnCount = cnt;
			if (canSkill) {
				actionTurnNumber.UpdateNumber( cnt.ToString(), dd_Number.NumberColor.RED_ENEMY_TURN, false);
				actionTurnNumber.UpdateDepth(100);
				_spriteTurn.color = new Color(0xFE / 255f, 0x7F / 255f, 0x7F / 255f);
			}else
			{
				actionTurnNumber.UpdateNumber( cnt.ToString(), dd_Number.NumberColor.WHITE, false);
				actionTurnNumber.UpdateDepth(100);
				_spriteTurn.color = new Color(1f, 1f, 1f);
			}
		}

		/// <summary>
		/// Does nothing if the count has not changed. The count is still recorded after the enemy
		/// is gone, even though nothing is drawn then. Depth goes to 100 while the number is
		/// redrawn and ends at 4. Only the skill-ready case also flashes the sprite.
		/// </summary>
		public void WinkTurnCounter(int cnt, bool canSkill)
		{
			if (oldTurnCount == cnt) {
				return;
			}
			oldTurnCount = cnt;

			if (_isGone) {
				return;
			}

			if (canSkill) {
				actionTurnNumber.UpdateNumber( cnt.ToString(), dd_Number.NumberColor.RED_ENEMY_TURN, false);
				actionTurnNumber.UpdateDepth(100);
				_spriteTurn.color = new Color(0xFE / 255f, 0x7F / 255f, 0x7F / 255f);
               
                StartCoroutine("LWFFlash");
			}else
			{
				actionTurnNumber.UpdateNumber( cnt.ToString(), dd_Number.NumberColor.WHITE, false);
				actionTurnNumber.UpdateDepth(100);
				_spriteTurn.color = new Color(1f, 1f, 1f);
			}
			actionTurnNumber.UpdateDepth(4);

			BlinkTweenScale.Begin(actionTurnNumber.gameObject,1.0f,new Vector3(1.5f,2.0f,1.0f));
		}

        /// <summary>
        /// Over nine frames, raises the added white up to full and back down. The last step adds 0,
        /// so the sprite returns to its plain colour.
        /// </summary>
        private IEnumerator LWFFlash()
        {
            Debug.Log("LWFFlash");
            float[] lwfColorList = { 0.3f, 0.6f, 0.9f, 1.0f, 1.0f, 0.9f, 0.6f, 0.3f, 0.0f};
            foreach(var color in lwfColorList)
            {
                var ctx = new LWF.ColorTransform(1.0f, 1.0f, 1.0f, 1.0f, color, color, color, 0f);
                charSprite.lwfObject.SetColorTransform(ctx);
                yield return null;
            }
        }

		public void WinkSkillCounter(int cnt)
		{
		}

		// 敵は死亡処理中だと非表示にするため一旦残します。
		public void SetHP(int hp, int maxhp)
		{
			// Outside tutorial phase 9999, a tutorial battle that must continue keeps the enemy at
			// 1 HP instead of 0.
			if( EVVELIA.RootController.root.tutorialController.GetPhase() != 9999)
			{
				if(EVVELIA.RootController.root.tutorialController.CheckTutorialBattleKeep() && hp <= 0 )
				{
					hp = 1;
				}
			}			

			// A living enemy always shows at least 5% of the bar: 3 of 1000 HP (0.003) is shown as
			// 0.05. Only HP 0 shows an empty bar.
			float val = (float)hp/(float)maxhp;
			if( hp > 0   &&  val < 0.05f)
			{
				val = 0.05f;
			}
			
			hpBar.value = val;

			if( _defenseState != _DEFENSE_STATE.DEATH_EFFECT && _defenseState != _DEFENSE_STATE.TRESURE && _defenseState != _DEFENSE_STATE.DEATH )
			{
				_defenseState = _DEFENSE_STATE.DAMAGE;
			}

			if( hp < _lastHp )
			{
				DamageAction();
			}
			_lastHp = hp;

			// Death starts only at exactly 0 HP. _isGone stops the score, counter and sound from
			// repeating on later calls. The sprite's 0.7 s fade calls OnFinishDeathAction when it
			// ends.
			if( hp == 0 && ! _isGone && _defenseState != _DEFENSE_STATE.DEATH_EFFECT )
			{
                Debug.Log("------------------------ HP == 0");
				_defenseState = _DEFENSE_STATE.DEATH_EFFECT;
				TweenAlpha.Begin(gameObject, 0.7f, 0f);

				TweenAlpha twa2 = TweenAlpha.Begin(charSprite.gameObject, 0.7f, 0f);
				EventDelegate.Set( twa2.onFinished, OnFinishDeathAction);

				_isGone = true;

				// The score is added once and then cleared. It is not added when the saved floor
				// is -1.
				if (_score != 0 && DataDungeon.root._saveStartData._floor != -1) {
					DataDungeon.root._dungeonScore.AddEnemyScore(_score);
					_score = 0;
				}

				DataDungeon.root._mmManager.addParam(EVVELIA.COUNT_TYPE.ETERNAL_BEAT_ENEMY, 1);

				EVVELIA.RootController.root.soundController.PlaySE(EVVELIA.SoundController.SE.BEAT_MONSTER, false, 1.0f);
			}
		}

	/// <summary>
	/// Hides the sprite by setting its alpha multiplier to 0. An enemy with a drop item waits in
	/// TRESURE until the drop effect calls OnTresureEffect. Without one, it goes straight to DEATH
	/// and releases its asset.
	/// </summary>
	void OnFinishDeathAction()
	{
		var ctx = new LWF.ColorTransform(1.0f, 1.0f, 1.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f);
		charSprite.lwfObject.SetColorTransform(ctx);

		if (myself.opt_item_id != string.Empty) {
            Debug.Log("TEST !!!!! TRESURE");
			_defenseState = _DEFENSE_STATE.TRESURE;
			EVVELIA.RootController.root.effectController.SetDropTresure(
				AnchorUI.InverseTransformPoint(gameObject.transform.position),
				AnchorUI.InverseTransformPoint(_goGetItem.transform.position),
				AnchorUI.InverseTransformPoint(_goGetCoin.transform.position),
				myself.opt_item_id,
				myself.opt_item_num,
				OnTresureEffect
			);
		} else {
            Debug.Log("TEST !!!!! DEATH");
			_defenseState = _DEFENSE_STATE.DEATH;
			//アセットのアンロード
			VGDownloader.DownloadManager.ReleaseOnDemandData(loadedAssetName);
		}
	}

	/// <summary>
	/// Takes the numeric id after the first two characters, so "wp12" gives 12. The prefix is found
	/// anywhere in the string: "wp" adds one weapon to the dungeon bag, "it" adds items, and
	/// anything else adds a character.
	/// </summary>
	public void OnTresureEffect(string result)
	{
		var ctx = new LWF.ColorTransform(1.0f, 1.0f, 1.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f);
		charSprite.lwfObject.SetColorTransform(ctx);

		_defenseState = _DEFENSE_STATE.DEATH;

		//アセットのアンロード
		VGDownloader.DownloadManager.ReleaseOnDemandData(loadedAssetName);

		int opt_id = int.Parse(myself.opt_item_id.Substring(2));
		if (myself.opt_item_id.IndexOf("wp") >= 0) {	// 武器
			weapon_t drop = new weapon_t();
			drop.weapon_id = opt_id;
			drop.id = myself.opt_item_seq;
			drop.fav = 0;
			drop.broken = 0;
			EVVELIA.dd_DataPool.KnapsackData kd = new EVVELIA.dd_DataPool.KnapsackData();
			kd.num = 1;
			kd.weapon = drop;
			kd.type = EVVELIA.dd_DataPool.KnapsackData.TYPE.WEAPON;
			kd.sdItem = null;
			DataKnapsack.root.SetKnapsackDungeon(kd);
			_mazeBuilder.UpdateItemNum();
		} else if (myself.opt_item_id.IndexOf("it") >= 0) {		// アイテム or GOLD
			staticdata.item sdItem = EVVELIA.dd_DataPool.root.GetSDItemData(opt_id);
			EVVELIA.dd_DataPool.KnapsackData kd = new EVVELIA.dd_DataPool.KnapsackData();
			kd.num = myself.opt_item_num;
			kd.weapon = null;
			kd.type = EVVELIA.dd_DataPool.KnapsackData.TYPE.ITEM;
			kd.sdItem = sdItem;
			DataKnapsack.root.SetKnapsackDungeon(kd);
			// GOLDだったら
			if (sdItem.ID == 3) {
				_mazeBuilder._numGold.UpdateNumber( DataKnapsack.root.GetMoney().ToString(), dd_Number.NumberColor.WHITE, false);
			} else {
				_mazeBuilder.UpdateItemNum();
			}
		} else {		// 仲間
			staticdata.chara sdChara = EVVELIA.dd_DataPool.root.GetSDCharaData(opt_id);
			DataKnapsack.root.SetKnapsackChara( opt_id.ToString() );
			_mazeBuilder.UpdateItemNum();
		}
	}

	public void SetSlotIndex( int idx )
	{
		slot = idx;
	}
	public int GetSlotIndex()
	{
		return slot;
	}

	public BattleCharacterParam GetBCP()
	{
		return myself;
	}

	/// <summary>
	/// Starts the eight-frame hit shake that Update plays out.
	/// </summary>
	public void DamageAction()
	{
		dmgActionTime = 8;
	}

	/// <summary>
	/// Starts a 12-frame lunge. Update reads atkMovePos at the remaining frame count, 11 down to 1,
	/// giving offsets 4, 6, 8, 7 … 0. The base scale is saved here so Update can restore it when
	/// the lunge ends.
	/// </summary>
	public void AttackAction(Action<string> listenerHitAction)
	{
		atkActionTime = 12;
		atkMovePos = new List<int>();
		atkMovePos.Add(0);
		atkMovePos.Add(0);
		atkMovePos.Add(1);
		atkMovePos.Add(2);
		atkMovePos.Add(3);
		atkMovePos.Add(4);
		atkMovePos.Add(5);
		atkMovePos.Add(6);
		atkMovePos.Add(7);
		atkMovePos.Add(8);
		atkMovePos.Add(6);
		atkMovePos.Add(4);
		atkMovePos.Add(2);

		_listenerHitAction = listenerHitAction;

		_defaultSizeX = charSprite.gameObject.transform.localScale.x;
		_defaultSizeY = charSprite.gameObject.transform.localScale.y;
	}

	public bool isActionBusy { get { return false; } }
	public bool isShadowed { get { return false; } }
	public void ShadowOn() { }
	public void ShadowOff() { }
	
	/// <summary>
	/// The hit shake and the lunge both stop advancing once a final death or treasure state is
	/// reached.
	/// </summary>
	void Update()
	{
		if (myself.badStatus != _currentBadState) {
			_currentBadState = myself.badStatus;
			SetState(_currentBadState);
		}

		if( _defenseState != _DEFENSE_STATE.DEATH_EFFECT && _defenseState != _DEFENSE_STATE.TRESURE && _defenseState != _DEFENSE_STATE.DEATH )
		{
			// no contact during action
			if (dmgActionTime > 0) {

				--dmgActionTime;
				if (dmgActionTime == 0) {

					// stop
					if (charSprite.lwfObject.transform.localPosition != Vector3.zero) {
						charSprite.lwfObject.transform.localPosition = Vector3.zero;
					}

					var ctx = new LWF.ColorTransform(1.0f, 1.0f, 1.0f, 1.0f, 0.0f, 0.0f, 0.0f, 0.0f);
					charSprite.lwfObject.SetColorTransform(ctx);

					if (_defenseState == _DEFENSE_STATE.DAMAGE)
					{
						_defenseState = _DEFENSE_STATE.WAIT;
					}
				}
				else {

					// Flash brightness falls from 7/7 to 1/7 over frames 7 to 1. Each frame the
					// sprite also jumps to an integer offset from -30 to 29.
					float lum =  dmgActionTime / 7.0f;

					//Tokenのtypeが1番の場合は焼け色で上書きする
					if (myself.badStatus != null && myself.badStatus.type == (int)staticdata.TURN_STATUS_TYPE.DAMAGE)
					{
						// Under a status of type DAMAGE, the colour already set by ToBadStateStone
						// is kept and only the shake plays.
						;
					}
					else
					{
						LWF.ColorTransform ctx = new LWF.ColorTransform(1.0f, 1.0f, 1.0f, 1.0f, lum, lum, lum, 0.0f);
						charSprite.lwfObject.SetColorTransform(ctx);
					}

	 				charSprite.lwfObject.transform.localPosition = new Vector3 (UnityEngine.Random.Range (-30, 30), UnityEngine.Random.Range (-30, 30), 0f);
				}
			}
			
			if (atkActionTime > 0) {
				--atkActionTime;
				if (atkActionTime == 0) {

	 				charSprite.transform.parent.transform.localPosition = Vector3.zero;

					charSprite.gameObject.transform.localScale = new Vector3(_defaultSizeX, _defaultSizeY, 1);
				}
				else {
				
					int move = 30;
					// Each step moves the parent down 30 units: at offset 8 that is 240 units, and
					// the scale grows by 8 / 10 = 0.8.
					charSprite.transform.parent.transform.localPosition = Vector3.down * atkMovePos[atkActionTime] * 30;

					float fac = 10;
					float x = _defaultSizeX + atkMovePos[atkActionTime] / fac;
					float y = _defaultSizeY + atkMovePos[atkActionTime] / fac;

					charSprite.gameObject.transform.localScale = new Vector3(x, y, 1);

					// Frame 9 is the deepest point of the lunge. The caller's listener receives
					// "hit" there, once per attack.
					if (atkActionTime == 9) {
						_listenerHitAction("hit");
					}
				}
			}
		}
	}


	/// <summary>
	/// Returns an enemy that is still alive to WAIT at the start of a turn.
	/// </summary>
	public void TurnStartInit()
	{
		if( _defenseState == _DEFENSE_STATE.DEATH_EFFECT || _defenseState == _DEFENSE_STATE.TRESURE || _defenseState == _DEFENSE_STATE.DEATH )
		{
			return;
		}

		_defenseState = _DEFENSE_STATE.WAIT;
	}

	/// <summary>
	/// Only an enemy that went through the turn untouched is marked finished here. A damaged one
	/// reaches WAIT when its shake ends and is handled on a later call.
	/// </summary>
	public void TurnEndStateChange()
	{
		// 何にもなく終わった状態の場合
		if( _defenseState == _DEFENSE_STATE.WAIT )
		{
			_defenseState = _DEFENSE_STATE.WAIT_END;
		}
	}

	/// <summary>
	/// An enemy that is still fading or showing its drop already counts as done for this check.
	/// </summary>
	public bool CheckDefenseActionEnd()
	{
		if( _defenseState == _DEFENSE_STATE.WAIT_END || _defenseState == _DEFENSE_STATE.TRESURE || _defenseState == _DEFENSE_STATE.DEATH_EFFECT || _defenseState == _DEFENSE_STATE.DEATH )
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// Stricter than CheckDefenseActionEnd: it waits until the death fade and any treasure effect
	/// have finished.
	/// </summary>
	public bool CheckDefenseActionEndLast()
	{
		if( _defenseState == _DEFENSE_STATE.WAIT_END || _defenseState == _DEFENSE_STATE.DEATH )
		{
			return true;
		}
		return false;
	}

	public void SetStateDamage()
	{
		if( _defenseState != _DEFENSE_STATE.DEATH_EFFECT && _defenseState != _DEFENSE_STATE.TRESURE && _defenseState != _DEFENSE_STATE.DEATH )
		{
			_defenseState = _DEFENSE_STATE.DAMAGE;
		}
	}
	
	/// <summary>
	/// Unlike the other setters, this overwrites any state, including the final ones.
	/// </summary>
	public void SetStateWaitEnd()
	{
		_defenseState = _DEFENSE_STATE.WAIT_END;
	}

	/// <summary>
	/// Multiplying by 0.4 and adding 0.4 gives a flat grey look, and stopping screen_mc freezes the
	/// animation.
	/// </summary>
	public void ToBadStateStone()
	{
		float stonecol = 0.4f;

		var ctx = new LWF.ColorTransform(stonecol, stonecol, stonecol, 1.0f, stonecol, stonecol, stonecol, 0.0f);
		charSprite.lwfObject.SetColorTransform(ctx);

		LWF.Movie m = charSprite.lwfObject.lwf.SearchMovieInstance("screen_mc");
		m.Stop();
	}

	/// <summary>
	/// Resumes the animation only once the animation data exists, so it can be called before
	/// loading finishes.
	/// </summary>
	public void ToClearStateStone()
	{
		var ctx = new LWF.ColorTransform(1.0f, 1.0f, 1.0f, 1.0f, 0.0f, 0.0f, 0.0f, 0.0f);
		charSprite.lwfObject.SetColorTransform(ctx);

		if(charSprite.lwfObject.lwf != null){
			LWF.Movie m = charSprite.lwfObject.lwf.SearchMovieInstance("screen_mc");
			m.Play();
		}
	}
	
	/// <summary>
	/// Reads the icon name from the passed buff while branching on the character's current status.
	/// Only a status of type DAMAGE gets the grey, frozen look.
	/// </summary>
	public void SetState(staticdata.buff buff = null)
	{
		if( myself.badStatus != null )
		{
			_spriteBadStateIcon.spriteName = buff.gra_id;
			if( buff.type == (int)staticdata.TURN_STATUS_TYPE.DAMAGE )
			{
				ToBadStateStone();
			}
		}
		else
		{
			_spriteBadStateIcon.spriteName = string.Empty;
			ToClearStateStone();
		}
	}
	
	#region 4.将軍の紋章
	
	/// <summary>
	/// HP percentage is truncated: 299 of 1000 is 29.9%, counted as 29, so it switches when
	/// switch_hp is 30.
	/// </summary>
	public bool CheckSwitchParamHp()
	{
		float val = (float)myself.hp / (float)myself.charData.maxhp;
		int f_val = (int)(val*100);
		return f_val < _sdEnemy.switch_hp;
	}	
	
	/// <summary>
	/// If the switch target is not found, the stats are recomputed from the current enemy.
	/// </summary>
	public void UpdateSwitchParamHp()
	{
		staticdata.enemy exists = null;
		if( DATAPOOL.root.sd_enemy == null ) {
			Debug.LogError("Enemies table is null");
		} else if( !DATAPOOL.root.sd_enemy.TryGetValue(_sdEnemy.switch_enemy_id, out exists) ) {
			Debug.LogError("Enemy id= "+_sdEnemy.switch_enemy_id+" not found");
		} else {
			_sdEnemy = exists;
		}
		
		myself.charData = DDBattle.BattleCharacterParam.MakeCharDataChangeAttribute(myself.charData, myself.charData.attribute);
		
		myself.charData.char_id = _sdEnemy.ID;
		myself.charData.type = _sdEnemy.job;
		// Level factor: with multiplyer 7, denominator 10 and level 14, the rate is (7 × (2 − 1) +
		// 10) / 10 = 1.7, so atk 100 becomes 170. At level 7 the rate is exactly 1.
		float rate = (_sdEnemy.multiplyer*(myself.charData.level/7.0f-1.0f) + _sdEnemy.denominator)/_sdEnemy.denominator;	// 第六式「レベル依存係数」
		myself.charData.atk = (int)(_sdEnemy.atk * rate);
		myself.charData.def = (int)(_sdEnemy.def * rate);
		myself.charData.spd = (int)(_sdEnemy.spd * rate);
		myself.charData.skill =  new int[] {_sdEnemy.a_skill};
		
		myself.UpdateChangeParam(_sdEnemy);
	}

	#endregion	

    /// <summary>
    /// Releases the same on-demand asset that the death path releases.
    /// </summary>
    public void UnloadAssetBundle()
    {
		VGDownloader.DownloadManager.ReleaseOnDemandData(loadedAssetName);
	}
}
}

/*
 * Drives the battle and event screen effects from one MonoBehaviour, kept mostly in fixed pools or
 * single instances that are created on first use. Attack, combo, drop and score effects come from
 * pools that are filled lazily: each request goes to the first free slot, and if every slot is
 * busy the request is logged and dropped. Screen overlays such as the berserk red screen and the
 * flash run as chains of NGUI alpha tweens, where each step's onFinished starts the next. Touch
 * feedback is polled in Update and drawn from ring buffers. The LWF event animations, the
 * all-target skill burst, the move-ball trail and the enemy skill banner each hand control back to
 * the caller through a callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace EVVELIA
{
	public class EffectController : MonoBehaviour
	{

		/***********************************
		*  Chara's Attack Start
		*/
		private const int CHARA_ATTACK_MAX = 20;
		/// <summary>
		/// Template cloned CHARA_ATTACK_MAX times the first time SetCharaAttack runs.
		/// </summary>
		public GameObject _prefabCharaAttack;//Prefab

		/// <summary>
		/// Parent transform shared by the attack, combo and berserk-ready instances.
		/// </summary>
		public GameObject _parentCharaAttack;

		/// <summary>
		/// Turned on by SetCharaAttack and SetBerserkEffect, and turned off again by
		/// ReleaseDungeonEffect.
		/// </summary>
		public GameObject _goCamera;
		/// <summary>
		/// Converts raw touch and mouse screen positions in Update into world points.
		/// </summary>
		public Camera _camera;

		//Controller Object List

		private GameObject[] _goCharaAttackList;
		/// <summary>
		/// Holds the component of each entry in _goCharaAttackList at the same index; its _useFlag
		/// marks the slot as busy.
		/// </summary>
		private EffectCharaAttack[] _effectCharaAttackList;

		/***********************************
		*  Chara's Attack Combo Start
		*/
		private const int CHARA_ATTACK_COMBO_MAX = 10;
		public GameObject _prefabCharaAttackCombo;//Prefab
		
		//Controller Object List
		
		private GameObject[] _goCharaAttackComboList;
		/// <summary>
		/// Matches _goCharaAttackComboList by index; its _useFlag marks a slot as busy.
		/// </summary>
		private EffectCharaAttackCombo[] _effectCharaAttackComboList;

		/***********************************
		*  Berserk
		*/
		public GameObject _prefabBerserkEffect;//Prefab
		/// <summary>
		/// A single reused instance that is created once and reactivated on every SetBerserkEffect
		/// call.
		/// </summary>
		private GameObject _goBerserkEffect;

		//Chara's Attack End


		/***********************************
		*  Enemy Drop Start
		*/
		private const int ENEMY_DROP_MAX = 5;
		public GameObject _prefabDropTresure;//Prefab

		//Controller Object List
		
		private GameObject[] _goDropTresure;
		/// <summary>
		/// Matches _goDropTresure by index; the drop pool holds only ENEMY_DROP_MAX (5) slots.
		/// </summary>
		private EffectDropTreasure[] _effectDropTresure;
		//Enemy Drop End

		/***********************************
		*  For Event Start
		*/

		public GameObject _lwfParent;
		/// <summary>
		/// Replaced each time SetLwfEvent, SetUnlock, SetUpgrade or UseRune runs, so ReleaseLwf
		/// only reaches the most recent player.
		/// </summary>
		private dd_EventPlayer _lwfPlayer;
		/// <summary>
		/// Stored so the load callbacks, which receive only the load result, can pass the caller's
		/// end callback to Play.
		/// </summary>
		private System.Action<string> _lwfEndListener;
		/// <summary>
		/// Texture name set by SetUnlock or SetUpgrade and read later, once the LWF has loaded.
		/// </summary>
		private string _replacebuildinglogo;

		//For Event End

		/***********************************
		*  Mask Start
		*/

		public GameObject maskSprite;
		/// <summary>
		/// Shown together with maskSprite while any object added through AddEffectObject is alive.
		/// </summary>
		public GameObject effectObjectPanel;

		//Mask End

		/***********************************
		*  BerserkRedScreen Start
		*/

		public GameObject _goPanel;
		/// <summary>
		/// Parent for the overlays, drops, scores, touch sprites and other NGUI effects; its alpha
		/// is the target of the red-screen and flash tweens.
		/// </summary>
		public GameObject _prefabBerserkRedScreen;//Prefab
		public UIPanel _uiPanel;
		/// <summary>
		/// The current red overlay; stays set after the flag is cleared until the white-out chain
		/// destroys it.
		/// </summary>
		private GameObject _goBerserkRedScreen;
		/// <summary>
		/// Overlay that the end chain is fading, kept apart so that a new overlay created meanwhile
		/// is left alone.
		/// </summary>
		private GameObject _goBerserkRedScreenEnd;
		/// <summary>
		/// True while a red overlay exists and has not yet begun its end chain; it stops
		/// SetBerserkRedScreem from stacking overlays.
		/// </summary>
		private bool _berserkFlag = false;

		//BerserkRedScreen End

		/***********************************
		*  FlashScreen Start
		*/
		
		public GameObject _prefabFlashScreen;//Prefab
		private GameObject _goFlashScreen;
		/// <summary>
		/// True while a flash overlay exists; cleared when the fade-out step destroys it.
		/// </summary>
		private bool _flasFlag = false;

		//FlashScreen End

		/***********************************
		* for Arena Start
		*/

		public GameObject _lwfPanel;
		public UILWFObject _lwfArenaUp;
		public UILWFObject _lwfArenaDown;
		public GameObject _prefabTutorialBerserk;
		/// <summary>
		/// At most one tutorial instance exists at a time; OffBerserkEffect destroys it.
		/// </summary>
		private GameObject _goTutorialBerserk;

		
		/***********************************
		* for Arena End
		*/


		/***********************************
		*  Effect Score Start
		*/

		private const int CHARA_SCORE_MAX = 5;
		public GameObject _prefabScore;//Prefab
		
		//Controller Object List
		
		private GameObject[] _goScore;
		/// <summary>
		/// Matches _goScore by index; its _useFlag marks a slot as busy.
		/// </summary>
		private EffectScore[] _effectScore;
		//Effect Score End


		/***********************************
		*　ButtonEffect Start
		*/

		public GameObject _buttoneffectprefab;

		/***********************************
		*　ButtonEffect End
		*/

		/***********************************
		*　DebugView Start
		*/
		public GameObject _goPanelDebugView;
		public UILabel _labelDebug;
		/***********************************
		*　DebugView End
		*/

		/***********************************
		*　MoveBall Start
		*/
		public GameObject _prefabMoveEffect;
		/***********************************
		*　MoveBall End
		*/

		/***********************************
		*　EnemySkillName Start
		*/
		public GameObject _prefabEnemySkill;
		/// <summary>
		/// The banner currently playing; it is destroyed and cleared by the banner's own completion
		/// callback.
		/// </summary>
		private EffectEnemySkill _enemySkill;
		/***********************************
		*　EnemySkillName End
		*/

		/***********************************
		*　Touch Start
		*/
		public static bool _starttoucheffect;
		private const int _TOUCH_MAX = 10;
		private const int _LONG_TOUCH_MAX = 30;
		/// <summary>
		/// Number of trail sprites placed between the previous and the current position for each
		/// long-touch step.
		/// </summary>
		private const int _LONG_TOUCH_NUM = 5;
		public GameObject _prefabTouch;
		public GameObject _prefabLongTouch;
		private GameObject[] _goTouchEffects;
		/// <summary>
		/// Jagged pool of _LONG_TOUCH_MAX trails with _LONG_TOUCH_NUM sprites each, reused in ring
		/// order.
		/// </summary>
		private GameObject[][] _goLongTouchEffects;
		private Vector3 _vecTouchPosition;
		/// <summary>
		/// Position from the previous SetTouchEffect call; long-touch trails start from here.
		/// </summary>
		private Vector3 _vecTouchLastPosition;
		/// <summary>
		/// Ring index of the next single-tap sprite, wrapped to 0 at _TOUCH_MAX.
		/// </summary>
		private int _touchcount;
		/// <summary>
		/// Ring index of the next trail, wrapped to 0 at _LONG_TOUCH_MAX.
		/// </summary>
		private int _longtouchcount;
		private Vector3 _TOUCH_SCALE_FROM = new Vector3(1.0f, 1.0f, 1.0f);
		private Vector3 _TOUCH_SCALE_TO = new Vector3(4.0f, 4.0f, 1.0f);
		private Vector3 _TOUCHPARTS_SCALE_FROM = new Vector3(0.5f, 0.5f, 1.0f);
		private Vector3 _TOUCHPARTS_SCALE_TO = new Vector3(2.0f, 2.0f, 1.0f);
		/// <summary>
		/// Frame counter for long touches; Update resets it whenever it spawns an effect.
		/// </summary>
		int count;

		/// <summary>
		/// Whether any touch or mouse press was seen in the previous frame, used to spot a release.
		/// </summary>
		bool lasttouch;
		Vector2 lastTouchPosition;
		/***********************************
		*　Touch End
		*/


		/***********************************
		*　EffectAll Start
		*/
		public GameObject _parentEffectAll;
		public GameObject _effectAllAttackPosUp;
		public GameObject[] _effectAllAttackPosUpList;
		public GameObject _effectAllAttackPosDown;
		public GameObject[] _effectAllAttackPosDownList;
		public GameObject _goEffectBlackMask;
		public UISprite _spriteEffectColorMask;
		/// <summary>
		/// Eight colours built once by SetAttributeColor and indexed by the skill prefab's
		/// attribute cast to int.
		/// </summary>
		private Color[] _attributeColorList;

		/// <summary>
		/// Passed back to _endListenerEffectAll unchanged once the burst sequence ends.
		/// </summary>
		private DDBattle.SkillTargetData[] _effectAllTargetList;
		private staticdata.SkillEffectPrefab _sdSkillEffectPrefab;
		private bool _effectAllForEnemy;
		private System.Action<DDBattle.SkillTargetData[]> _endListenerEffectAll;
		private GameObject _effectAllAttackPos;
		/// <summary>
		/// Refers to the Up or Down array itself, not to a copy, so the shuffle reorders that
		/// public array in place.
		/// </summary>
		private GameObject[] _effectAllAttackPosList;
		private DD.DungeonScreen _dungeonScreen;
		private DD.AnimationEffectManager _animEffectManager;
		/***********************************
		*　EffectAll End
		*/

		/***********************************
		*　EffectSkillGuide Start
		*/
		public GameObject _prefabSkillGuide;
		private EffectSkillGuide _skillGuide;
		/***********************************
		*　EffectSkillGuide End
		*/

		private ArrayList effectObjectList = new ArrayList();
		/// <summary>
		/// Builds the attack pool on first use, then starts the effect on the first slot whose
		/// _useFlag is false. The value passed on is 5 - attackNum, plus 10 when charaSlotIndex is
		/// above 5. For example, attackNum 2 gives 3 at slot 3 and 13 at slot 7. If all 20 slots
		/// are busy, the request only logs an error, and done is never called from here.
		/// </summary>
		public void	SetCharaAttack
		(
			Vector3 startPos, Vector3 endPos, Vector3 actionCountPos,
			Texture[] textureL, Color color,
			int attackNum, int charaSlotIndex,
			float comboTimeRatioAppear, float comboTimeRatioUpper,
			DDBattle.BattleActor actor, DDBattle.BattleActor.BONUS_TYPE bonus,
			DD.AnimationEffectManager animEffectManager,
			System.Action<bool> done
		)
		{
			_goCamera.SetActive(true);
			if(_goCharaAttackList == null)
			{
				//create
				_goCharaAttackList = new GameObject[CHARA_ATTACK_MAX];
				_effectCharaAttackList = new EffectCharaAttack[CHARA_ATTACK_MAX];
				for(int i=0; i<CHARA_ATTACK_MAX; i++)
				{
					_goCharaAttackList[i] = (GameObject)GameObject.Instantiate(_prefabCharaAttack);
					_goCharaAttackList[i].transform.parent = _parentCharaAttack.transform;
					_goCharaAttackList[i].transform.localScale = Vector3.one;
					_goCharaAttackList[i].SetActive(false);
					_effectCharaAttackList[i] = _goCharaAttackList[i].GetComponent<EffectCharaAttack>();
				}
			}
			
			// Linear scan for the first free slot; the error branch is reached only when the last
			// slot is also busy.
			for(int i=0; i<CHARA_ATTACK_MAX; i++)
			{
				if(!_effectCharaAttackList[i]._useFlag)
				{
					int num = 5 - attackNum;
					num += charaSlotIndex > 5 ? 10 : 0;
					_effectCharaAttackList[i].StartEffect(startPos, endPos, actionCountPos, textureL, color, num, charaSlotIndex, comboTimeRatioAppear, comboTimeRatioUpper, actor, bonus, animEffectManager, done);
					break;
				}
				else
				{
					if(i == CHARA_ATTACK_MAX - 1)
					{
						Debug.LogError("CharaAttackEffect Short");
					}
				}
			}
		}

		/// <summary>
		/// Combo effects share the attack parent and use the same lazy pool and first-free-slot
		/// rule, with 10 slots.
		/// </summary>
		public void SetCharaAttackCombo(Vector3 startPos)
		{
			if(_goCharaAttackComboList == null)
			{
				//create
				_goCharaAttackComboList = new GameObject[CHARA_ATTACK_COMBO_MAX];
				_effectCharaAttackComboList = new EffectCharaAttackCombo[CHARA_ATTACK_COMBO_MAX];
				for(int i=0; i<CHARA_ATTACK_COMBO_MAX; i++)
				{
					_goCharaAttackComboList[i] = (GameObject)GameObject.Instantiate(_prefabCharaAttackCombo);
					_goCharaAttackComboList[i].transform.parent = _parentCharaAttack.transform;
					_goCharaAttackComboList[i].transform.localScale = Vector3.one;
					_goCharaAttackComboList[i].SetActive(false);
					_effectCharaAttackComboList[i] = _goCharaAttackComboList[i].GetComponent<EffectCharaAttackCombo>();
				}
			}
			
			for(int i=0; i<CHARA_ATTACK_COMBO_MAX; i++)
			{
				if(!_effectCharaAttackComboList[i]._useFlag)
				{
					_effectCharaAttackComboList[i].StartEffect(startPos);
					break;
				}
				else
				{
					if(i == CHARA_ATTACK_COMBO_MAX - 1)
					{
						Debug.LogError("CharaAttackEffectCombo Short");
					}
				}
			}
		}

		/// <summary>
		/// Drops are created as NGUI children of _goPanel rather than under the attack parent. When
		/// all 5 slots are busy, the request and its done callback are dropped after an error is
		/// logged.
		/// </summary>
		public void SetDropTresure(Vector3 startPos, Vector3 endPos, Vector3 coinPos, string itemId, int itemNum, System.Action<string> done)
		{
			if(_goDropTresure == null)
			{
				//create
				_goDropTresure = new GameObject[ENEMY_DROP_MAX];
				_effectDropTresure = new EffectDropTreasure[ENEMY_DROP_MAX];
				for(int i=0; i<ENEMY_DROP_MAX; i++)
				{
					_goDropTresure[i] = NGUITools.AddChild(_goPanel, _prefabDropTresure);
					_goDropTresure[i].transform.localScale = Vector3.one;
					_goDropTresure[i].SetActive(false);
					_effectDropTresure[i] = _goDropTresure[i].GetComponent<EffectDropTreasure>();
				}
			}
			
			for(int i=0; i<ENEMY_DROP_MAX; i++)
			{
				if(!_effectDropTresure[i]._useFlag)
				{
					_effectDropTresure[i].StartEffect(startPos, endPos, coinPos, itemId, itemNum, done);
					break;
				}
				else
				{
					if(i == ENEMY_DROP_MAX - 1)
					{
						Debug.LogError("_effectDropTresure Short");
					}
				}
			}
		}

		/// <summary>
		/// Instantiates the berserk-ready effect once and restarts it at startPos on every call.
		/// </summary>
		public void SetBerserkEffect(Vector3 startPos)
		{
			_goCamera.SetActive(true);
			if(_goBerserkEffect == null)
			{
				_goBerserkEffect = (GameObject)GameObject.Instantiate(_prefabBerserkEffect);
				_goBerserkEffect.transform.parent = _parentCharaAttack.transform;
				_goBerserkEffect.transform.localScale = Vector3.one;
			}
			_goBerserkEffect.SetActive(true);
			_goBerserkEffect.GetComponent<EffectBerserkReady>().StartEffect(startPos);
		}

		/// <summary>
		/// Creates the tutorial overlay only when the tutorial phase is not 9999 and no instance
		/// exists yet, so repeated calls start it only once.
		/// </summary>
		public void SetTutorialBerserkEffect()
		{
			if(RootController.root.tutorialController.GetPhase() != 9999)
			{
				if(_goTutorialBerserk == null)
				{
					_goTutorialBerserk = (GameObject)GameObject.Instantiate(_prefabTutorialBerserk);
					_goTutorialBerserk.transform.parent = _goPanel.transform;
					_goTutorialBerserk.GetComponent<EffectTutorialBerserk>().StartEffect();
				}
			}
		}

		/// <summary>
		/// The tutorial overlay is destroyed only inside this check, so it stays up if the berserk
		/// effect was never created.
		/// </summary>
		public void OffBerserkEffect()
		{
			if(_goBerserkEffect != null)
			{
				_goBerserkEffect.SetActive(false);
				if(_goTutorialBerserk != null)
				{
					_goTutorialBerserk.SetActive(false);
					Destroy(_goTutorialBerserk);
				}
			}
		}

		/// <summary>
		/// Destroys every pooled object and nulls the object arrays. Because creation checks those
		/// arrays, the next Set call rebuilds its pool from the prefab. It also hides the effect
		/// camera.
		/// </summary>
		public void ReleaseDungeonEffect()
		{
			if(_goCharaAttackList != null)
			{
				for(int i=0; i<_goCharaAttackList.Length; i++)
				{
					Destroy(_goCharaAttackList[i]);
					_goCharaAttackList[i] = null;
				}
				_goCharaAttackList = null;
			}
			if(_goCharaAttackComboList != null)
			{
				for(int i=0; i<_goCharaAttackComboList.Length; i++)
				{
					Destroy(_goCharaAttackComboList[i]);
					_goCharaAttackComboList[i] = null;
				}
				_goCharaAttackComboList = null;
			}
			if(_goDropTresure != null)
			{
				for(int i=0; i<_goDropTresure.Length; i++)
				{
					Destroy(_goDropTresure[i]);
					_goDropTresure[i] = null;
				}
				_goDropTresure = null;
			}
			if(_goScore != null)
			{
				for(int i=0; i<_goScore.Length; i++)
				{
					Destroy(_goScore[i]);
					_goScore[i] = null;
				}
				_goScore = null;
			}
			if(_goBerserkEffect != null)
			{
				Destroy(_goBerserkEffect);
				_goBerserkEffect = null;
			}
			_goCamera.SetActive(false);
		}

		/// <summary>
		/// Load and play happen in two steps: Initialize loads the named LWF under _lwfParent, and
		/// OnLWFLoad plays it once the load finishes.
		/// </summary>
		public void SetLwfEvent(string lwfName, System.Action<string> lwfEndCallBack)
		{
			_lwfPlayer = new dd_EventPlayer();
			_lwfEndListener = lwfEndCallBack;
			_lwfPlayer.Initialize(_lwfParent, lwfName, OnLWFLoad);
		}

		private void OnLWFLoad(string result)
		{
			// Plays from the "_play" label and passes the stored end callback to the player.
			_lwfPlayer.Play(_lwfEndListener, "_play", new string[]{"finish"}, new bool[]{false});
		}

		/// <summary>
		/// Same load-then-play pattern as SetLwfEvent, using the "unlock" LWF; the logo is saved so
		/// it can be swapped in after loading.
		/// </summary>
		public void SetUnlock(string logo, System.Action<string> lwfEndCallBack)
		{
			_replacebuildinglogo = logo;

			_lwfPlayer = new dd_EventPlayer();
			_lwfEndListener = lwfEndCallBack;
			_lwfPlayer.Initialize(_lwfParent, "unlock", OnUnlckLoad);
		}

		private void OnUnlckLoad(string result)
		{
			// Textures can be replaced only once the LWF has loaded, which is why this happens in
			// the callback and not in SetUnlock.
			_lwfPlayer.ReplaceTexture("unlock_dummy", _replacebuildinglogo, "building_label");
			_lwfPlayer.Play(_lwfEndListener, "_play", new string[]{"finish"}, new bool[]{false});
		}

		public void ReleaseLwf()
		{
			if(_lwfPlayer != null)
			{
				_lwfPlayer.ReleaseEventPlayer();
			}
			_lwfPlayer = null;
		}

		/// <summary>
		/// Loads the "upgrade" LWF; OnUpgradeLoad swaps in the logo, starts the sound coroutine and
		/// plays.
		/// </summary>
		public void SetUpgrade(string logo, System.Action<string> lwfEndCallBack)
		{
			Debug.Log("logo:" + logo);
			_replacebuildinglogo = logo;
			
			_lwfPlayer = new dd_EventPlayer();
			_lwfEndListener = lwfEndCallBack;
			_lwfPlayer.Initialize(_lwfParent, "upgrade", OnUpgradeLoad);
		}

		private void OnUpgradeLoad(string result)
		{
			// For the logo "unlock_building_5", the texture swap is skipped and the LWF keeps its
			// own texture.
			if(_replacebuildinglogo != "unlock_building_5")
			{
				_lwfPlayer.ReplaceTexture("upgrade_dummy", _replacebuildinglogo, "building_label");
			}

			StartCoroutine("PlayUpgradeSE");

			_lwfPlayer.Play(_lwfEndListener, "_play", new string[]{"finish"}, new bool[]{false});
		}

		/// <summary>
		/// Plays the level-up sound three times, at about 0.3, 0.6 and 0.9 seconds after the
		/// upgrade LWF has loaded.
		/// </summary>
		private IEnumerator PlayUpgradeSE()
		{
			yield return new WaitForSeconds(0.3f);
			RootController.root.soundController.PlaySE((int)staticdata.se_set.RESULT_LEVELUP, false, 1.0f);
			yield return new WaitForSeconds(0.3f);
			RootController.root.soundController.PlaySE((int)staticdata.se_set.RESULT_LEVELUP, false, 1.0f);
			yield return new WaitForSeconds(0.3f);
			RootController.root.soundController.PlaySE((int)staticdata.se_set.RESULT_LEVELUP, false, 1.0f);
		}
		
		/// <summary>
		/// Reuses the "upgrade" LWF without a texture swap or sound; type is not read.
		/// </summary>
		public void UseRune(string type, System.Action<string> lwfEndCallBack)
		{			
			_lwfPlayer = new dd_EventPlayer();
			_lwfEndListener = lwfEndCallBack;
			_lwfPlayer.Initialize(_lwfParent, "upgrade", OnUseRune);
		}
		
		private void OnUseRune(string result)
		{
			_lwfPlayer.Play(_lwfEndListener, "_play", new string[]{"finish"}, new bool[]{false});
		}

		/// <summary>
		/// The overlay is created only on the first call while _berserkFlag is false. Later calls
		/// just update the panel alpha, so callers can drive the intensity every frame.
		/// </summary>
		public void SetBerserkRedScreem(float alpha)
		{
			if(!_berserkFlag)
			{
				_goBerserkRedScreen = NGUITools.AddChild(_goPanel, _prefabBerserkRedScreen);
				_goBerserkRedScreen.GetComponent<UI2DSprite>().color = Color.red;
				_berserkFlag = true;
			}
			_uiPanel.alpha = alpha;
		}

		/// <summary>
		/// Begins a four-step chain on _goPanel: fade to 0 over 0.8 s, turn the overlay white, fade
		/// to 1 over 0.3 s, fade to 0 over 0.7 s, then destroy the overlay. It does nothing unless
		/// an active red overlay exists.
		/// </summary>
		public void EndBerserkRedScreem()
		{
			if(_goBerserkRedScreen != null && _berserkFlag)
			{
				_goBerserkRedScreenEnd = _goBerserkRedScreen;
				TweenAlpha ta = TweenAlpha.Begin(_goPanel, 0.8f, 0);
				VGEventDelegate.Set(ta.onFinished, OnFinishBerserkRedScreenEnd);
				// The flag is cleared at once, so a SetBerserkRedScreem call during the fade
				// creates a new overlay. The running chain keeps its own reference in
				// _goBerserkRedScreenEnd.
				_berserkFlag = false;
			}
		}

		private void OnFinishBerserkRedScreenEnd()
		{
			_goBerserkRedScreenEnd.GetComponent<UI2DSprite>().color = Color.white;
			TweenAlpha ta = TweenAlpha.Begin(_goPanel, 0.3f, 1.0f);
			VGEventDelegate.Set(ta.onFinished, OnBerserkWhiteOut);
		}
		
		private void OnBerserkWhiteOut()
		{
			TweenAlpha ta = TweenAlpha.Begin(_goPanel, 0.7f, 0);
			VGEventDelegate.Set(ta.onFinished, OnBerserkWhiteOutEnd);
		}

		/// <summary>
		/// The flag is cleared again only if no newer overlay has replaced the one being destroyed,
		/// so a red screen started during the fade keeps its flag.
		/// </summary>
		private void OnBerserkWhiteOutEnd()
		{
			if(_goBerserkRedScreen == _goBerserkRedScreenEnd)
			{
				_berserkFlag = false;
			}
			Destroy(_goBerserkRedScreenEnd);
			_uiPanel.alpha = 1.0f;
		}

		/// <summary>
		/// Creates one white overlay and sets the panel fully transparent, ready for
		/// FadeInFlashScreen.
		/// </summary>
		public void SetFlashScreen()
		{
			if(!_flasFlag)
			{
				_goFlashScreen = NGUITools.AddChild(_goPanel, _prefabFlashScreen);
				_goFlashScreen.GetComponent<UI2DSprite>().color = Color.white;
				_flasFlag = true;
			}
			_uiPanel.alpha = 0;
		}

		/// <summary>
		/// Fades the panel to full alpha over 1 s. With no callback, the chain goes on to fade out
		/// and destroy the overlay. A caller that passes a callback takes over the chain and must
		/// call OnFinishFadeInFlashScreen itself.
		/// </summary>
		public void FadeInFlashScreen(EventDelegate.Callback OnFadeInCallBack = null){

			if(_goFlashScreen != null && _flasFlag)
			{
				TweenAlpha ta = TweenAlpha.Begin(_goPanel, 1f, 1f);
				ta.method = UITweener.Method.EaseOut;
				if (OnFadeInCallBack == null)
				{
					VGEventDelegate.Set(ta.onFinished, () => OnFinishFadeInFlashScreen());
				}
				else
				{
					VGEventDelegate.Set(ta.onFinished, OnFadeInCallBack);
				}
				_berserkFlag = false;
			}
		}

		/// <summary>
		/// Fades the panel back to 0 over 1 s. The default next step is OnFinishFadeOutFlashScreen;
		/// a custom callback takes its place.
		/// </summary>
		public void OnFinishFadeInFlashScreen(EventDelegate.Callback OnFadeOutCallBack = null){
			TweenAlpha ta = TweenAlpha.Begin(_goPanel, 1f, 0f);
			ta.method = UITweener.Method.EaseIn;
			if (OnFadeOutCallBack == null)
			{
				VGEventDelegate.Set(ta.onFinished, OnFinishFadeOutFlashScreen);
			}
			else
			{
				VGEventDelegate.Set(ta.onFinished, OnFadeOutCallBack);
			}
		}

		/// <summary>
		/// Clears the flash flag, destroys the overlay and restores panel alpha to 1 so that other
		/// children of the panel are visible again.
		/// </summary>
		public void OnFinishFadeOutFlashScreen(){
			if(_goFlashScreen != null)
			{
				_flasFlag = false;
				Destroy(_goFlashScreen);
				_uiPanel.alpha = 1.0f;
			}
		}

		public void SetMaskView(bool isVisible)
		{
			if(maskSprite != null)
			{
				maskSprite.SetActive(isVisible);
			}
		}

		/// <summary>
		/// Returns null and changes nothing when prefab is null. Otherwise it parents the new
		/// object under effectObjectPanel, records it for ClearEffectObjects and shows the mask and
		/// panel.
		/// </summary>
		public GameObject AddEffectObject(GameObject prefab)
		{
			GameObject obj = null;
			if(prefab != null)
			{
				obj = NGUITools.AddChild(effectObjectPanel, prefab);
				effectObjectList.Add(obj);
				maskSprite.SetActive(true);
				effectObjectPanel.SetActive(true);
			}
			return obj;
		}
		
		/// <summary>
		/// Objects are destroyed at once, but the mask and panel are hidden only after delayTime
		/// seconds through Invoke of MaskOff.
		/// </summary>
		public void ClearEffectObjects(float delayTime = 0.0f)
		{
			foreach(GameObject obj in effectObjectList)
			{
				NGUITools.Destroy(obj);
			}
			effectObjectList.Clear();
			Invoke("MaskOff", delayTime);
		}

		private void MaskOff()
		{
			maskSprite.SetActive(false);
			effectObjectPanel.SetActive(false);
		}

		/// <summary>
		/// Builds both touch pools on first use and converts the world point into _goPanel local
		/// space. It then restarts the next ring slot: a single wave for a tap, or a trail from the
		/// previous position for a long touch.
		/// </summary>
		public void SetTouchEffect( Vector2 touchPos, bool islongtouch = false )
		{

			if(_goTouchEffects == null)
			{
				_goTouchEffects = new GameObject[_TOUCH_MAX];
				for(int i=0; i<_TOUCH_MAX; i++)
				{
					_goTouchEffects[i] = NGUITools.AddChild(_goPanel, _prefabTouch);
					_goTouchEffects[i].SetActive(false);
				}
			}
			
			if(_goLongTouchEffects == null)
			{
				_goLongTouchEffects = new GameObject[_LONG_TOUCH_MAX][];
				for(int i=0; i<_LONG_TOUCH_MAX; i++)
				{
					_goLongTouchEffects[i] = new GameObject[_LONG_TOUCH_NUM];
					for(int j=0; j<_LONG_TOUCH_NUM; j++)
					{
						_goLongTouchEffects[i][j] = NGUITools.AddChild(_goPanel, _prefabLongTouch);
						_goLongTouchEffects[i][j].SetActive(false);
					}
				}
			}

			// The previous position is kept before it is overwritten, because MakeLongTouchWave
			// spreads its sprites between the two.
			_vecTouchLastPosition = _vecTouchPosition;
			_vecTouchPosition = _goPanel.transform.worldToLocalMatrix.MultiplyPoint(touchPos);

			if(islongtouch)
			{
				//Long
				for(int j=0; j<_LONG_TOUCH_NUM; j++)
				{
					// The slot is deactivated first so that its old tweens restart on the sprites
					// when the wave turns them back on.
					_goLongTouchEffects[_longtouchcount][j].SetActive(false);
				}
				MakeLongTouchWave();
				// The counter advances only after MakeLongTouchWave has read it; with 30 trails,
				// the 31st long touch reuses trail 0.
				_longtouchcount++;
				_longtouchcount = (_longtouchcount >= _LONG_TOUCH_MAX) ? 0 : _longtouchcount;
			}
			else
			{
				//First
				_goTouchEffects[_touchcount].SetActive(false);
				MakeWave();
				_touchcount++;
				_touchcount = (_touchcount >= _TOUCH_MAX) ? 0 : _touchcount;
			}
		}

		/// <summary>
		/// Snaps the sprite to a random rotation and the touch position with zero-length tweens,
		/// then fades alpha from 1 to 0 and scales from 1 to 4 over 0.35 s.
		/// </summary>
		private void MakeWave()
		{
			GameObject go = _goTouchEffects[_touchcount];
			Vector3 pos = new Vector3 ( _vecTouchPosition.x, _vecTouchPosition.y, _vecTouchPosition.z);
			
			go.SetActive(true);
			TweenRotation.Begin(go, 0.0f, Quaternion.Euler(0.0f, 0.0f, Random.Range(0.0f, 360.0f)));
			TweenPosition.Begin(go, 0.0f, pos);
			
			TweenAlpha ta = TweenAlpha.Begin(go, 0.35f, 0.0f);
			ta.from = 1.0f;
			
			TweenScale tc = TweenScale.Begin(go, 0.35f, _TOUCH_SCALE_TO);
			tc.from = _TOUCH_SCALE_FROM;
		}

		/// <summary>
		/// Spaces the sprites evenly from the last position to the current one, at fractions
		/// (j+1)/5. For example, going from x=0 to x=100 puts them at 20, 40, 60, 80 and 100. Each
		/// sprite fades and grows from 0.5 to 2 over 0.5 s, with z fixed at 1.
		/// </summary>
		private void MakeLongTouchWave()
		{
			GameObject[] goList = _goLongTouchEffects[_longtouchcount];
			Vector3 posL = new Vector3 ( _vecTouchLastPosition.x, _vecTouchLastPosition.y, _vecTouchLastPosition.z);
			Vector3 posT = new Vector3 ( _vecTouchPosition.x, _vecTouchPosition.y, _vecTouchPosition.z);

			for(int j=0; j<_LONG_TOUCH_NUM; j++)
			{
				float px = posL.x + ((posT.x - posL.x) * (j+1) / _LONG_TOUCH_NUM);
				float py = posL.y + ((posT.y - posL.y) * (j+1) / _LONG_TOUCH_NUM);

				goList[j].SetActive(true);
				TweenPosition.Begin(goList[j], 0.0f, new Vector3(px, py, 1));
				TweenRotation.Begin(goList[j], 0.0f, Quaternion.Euler(0.0f, 0.0f, Random.Range(0.0f, 360.0f)));
				
				TweenAlpha ta = TweenAlpha.Begin(goList[j], 0.5f, 0.0f);
				ta.from = 1.0f;
				
				TweenScale tc = TweenScale.Begin(goList[j], 0.5f, _TOUCHPARTS_SCALE_TO);
				tc.from = _TOUCHPARTS_SCALE_FROM;
			}
		}

		/// <summary>
		/// Polls input each frame while _starttoucheffect is set. A Began touch produces a tap
		/// wave, and a Moved touch or held mouse button produces a trail. A press that ends with no
		/// input this frame produces one more tap at the last position.
		/// </summary>
		void Update()
		{
			if (_starttoucheffect)
			{
				bool num = false;
				bool long_num = false;
				Vector2 tappos;

				tappos = new Vector2();

				// With several touches, the position of the last touch in the list is the one
				// used, and both flags can be set in the same frame.
				foreach (Touch touch in Input.touches)
				{
					tappos = touch.position;
					
					if (touch.phase == TouchPhase.Began)
					{
						num = true;
					}
					else if (touch.phase == TouchPhase.Moved)
					{
						long_num = true;
					}
				}
				
				// The mouse is checked only when no touch began this frame; GetKeyDown on "mouse
				// 0" catches the frame the left button goes down.
				if (!num)
				{
					if (Input.GetKeyDown("mouse 0"))
					{
						num = true;
						tappos = Input.mousePosition;
					}
					else if (Input.GetMouseButton(0))
					{
						long_num = true;
						tappos = Input.mousePosition;
					}
				}

				if(long_num)
				{
					count++;
					
					// count was just incremented from the 0 it is reset to, so a trail step is
					// emitted on every frame of a held touch.
					if(count > 0)
					{
						this.SetTouchEffect(_camera.ScreenToWorldPoint(tappos), true);
						count = 0;
					}
				}

				if (num)
				{
					SetTouchEffect(_camera.ScreenToWorldPoint(tappos), false);
					count = 0;
				}
				
				// Release detection: nothing is pressed now, but something was last frame, so a
				// final tap wave is drawn at the remembered position.
				if(!num && !long_num && lasttouch){
					SetTouchEffect(_camera.ScreenToWorldPoint(lastTouchPosition), false);
					count = 0;
				}
				lasttouch = num || long_num;
				lastTouchPosition = tappos;
			}
		}

		/// <summary>
		/// Destroys both arena LWF objects and nulls the fields, so a second call does nothing.
		/// </summary>
		public void DeleteArenaLwfObject()
		{
			if(_lwfArenaUp != null)
			{
				GameObject.Destroy(_lwfArenaUp.gameObject);
				_lwfArenaUp = null;
			}
			if(_lwfArenaDown != null)
			{
				GameObject.Destroy(_lwfArenaDown.gameObject);
				_lwfArenaDown = null;
			}
		}

		/// <summary>
		/// Score pool of 5 slots, created lazily under _goPanel; requests are dropped with an error
		/// when every slot is busy.
		/// </summary>
		public void SetScoreEffect(Vector3 startPos, int scoreNum){
			if(_goScore == null){
				//create
				_goScore = new GameObject[CHARA_SCORE_MAX];
				_effectScore = new EffectScore[CHARA_SCORE_MAX];
				for(int i=0; i<CHARA_SCORE_MAX; i++)
				{
					_goScore[i] = NGUITools.AddChild(_goPanel, _prefabScore);
					_goScore[i].transform.localScale = Vector3.one;
					_effectScore[i] = _goScore[i].GetComponent<EffectScore>();
				}
			}

			for(int i=0; i<CHARA_SCORE_MAX; i++)
			{
				if(!_effectScore[i]._useFlag)
				{
					_effectScore[i].StartEffect(startPos, scoreNum);
					break;
				}
				else
				{
					if(i == CHARA_SCORE_MAX - 1)
					{
						Debug.LogError("CharaAttackEffect Short");
					}
				}
			}
		}

		/// <summary>
		/// Scans all child widgets, including inactive ones, for the lowest depth and the largest
		/// width and height. For example, depths 5 and 8 with widths 100 and 200 give depth 4 and
		/// width 200 for the effect. It returns null when no widget has a non-zero width and
		/// height.
		/// </summary>
		public GameObject SetButtonEffect(GameObject go)
		{
			int depth = 9999;
			int width = 0;
			int height = 0;
			UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>(true);
			
			for (int i = 0, imax = widgets.Length; i < imax; ++i)
			{
				UIWidget w = widgets[i];
				
				if (w.depth < depth) depth = w.depth;
				
				if (w.width > width) width = w.width;
				if (w.height > height) height = w.height;
			}
			if(width == 0)return null;
			if(height == 0)return null;

			GameObject effectobj = NGUITools.AddChild(go, _buttoneffectprefab);
			NGUITools.SetLayer(effectobj, go.layer);

			ButtonEffect button = effectobj.GetComponent<ButtonEffect>();
			// Placing the effect at depth - 1 draws it beneath every widget of the button.
			button.SetEffect(depth - 1, width, height, new Color(0.83f, 0.83f, 0.37f, 1f));
			return effectobj;
		}

		/// <summary>
		/// Launches 10 balls staggered by 0.05 s, from 0 to 0.45 s. Only the first carries the
		/// listener, which fires about 1 s after the call while later balls are still flying.
		/// </summary>
		public void SetMoveBallEffect(Vector3 posS, Vector3 posT, string type, bool iscoin, System.Action<string> listener = null)
		{
			StartCoroutine(SetMoveBallEffectCoroutine(0f, posS, posT, type, iscoin, listener));
			float time = 0.05f;
			for(int i=0; i<9; i++)
			{
				StartCoroutine(SetMoveBallEffectCoroutine(time, posS, posT, type, iscoin, null));
				time += 0.05f;
			}
						 
		}

		/// <summary>
		/// Each ball plays a pop sound and flies from posS to posT in world space over 1 s. Its
		/// inner ball swings to a random x offset between -200 and 200 while the effect scales to
		/// 1.2, then returns to 0 and scale 1 before being destroyed.
		/// </summary>
		private IEnumerator SetMoveBallEffectCoroutine(float waitsec, Vector3 posS, Vector3 posT, string type, bool iscoin, System.Action<string> listener)
		{
			if(waitsec != 0f)
			{
				yield return new WaitForSeconds(waitsec);
			}
			GameObject effectgo = NGUITools.AddChild(_goPanel, _prefabMoveEffect);
			
			EffectMoveBall moveball = effectgo.GetComponent<EffectMoveBall>();
			GameObject ball = moveball.GetMovePosition();
			
			moveball.SetEffectActive(type);
			
			RootController.root.soundController.PlaySE((int)staticdata.se_set.POP, false, 1.0f);

			TweenPosition tp1 = TweenPosition.Begin(effectgo, 1f, posT);
			tp1.from = posS;
			tp1.worldSpace = true;
			tp1.method = UITweener.Method.EaseInOut;
			
			float randompos = Random.Range(-200f, 200f);		
			TweenPosition tp2 = TweenPosition.Begin(ball, 0.5f, new Vector3(randompos, 0, 0));
			tp2.method = UITweener.Method.EaseOut;
			tp2.style = UITweener.Style.Once;
			TweenScale ts1 = TweenScale.Begin(effectgo, 0.5f, new Vector3(1.2f, 1.2f, 1.0f));
			ts1.method = UITweener.Method.EaseOut;
			ts1.style = UITweener.Style.Once;
			
			yield return new WaitForSeconds(0.5f);
			TweenPosition tp3 = TweenPosition.Begin(ball, 0.5f, new Vector3(0, 0, 0));
			tp3.method = UITweener.Method.EaseOut;
			tp3.style = UITweener.Style.Once;
			TweenScale ts2 = TweenScale.Begin(effectgo, 0.5f, new Vector3(1f, 1f, 1.0f));
			ts2.method = UITweener.Method.EaseOut;
			ts2.style = UITweener.Style.Once;
			
			yield return new WaitForSeconds(0.5f);
			Destroy(effectgo);
			effectgo = null;
			if(listener != null)
			{
				listener(string.Empty);
			}
		}

		/// <summary>
		/// Appends the line to the on-screen label and logs the whole accumulated text, so each log
		/// entry grows with every call.
		/// </summary>
		public void SetDebugText(string text)
		{
			if(!_goPanelDebugView.activeSelf)
			{
				_goPanelDebugView.SetActive(true);
			}
			_labelDebug.text = _labelDebug.text + "\n" + text;
			Debug.Log(_labelDebug.text);
		}

		/// <summary>
		/// Saves every argument for the later steps of the chain, tints the colour mask by
		/// attribute at alpha 0, and fades the black mask from 0 to 0.4 over 0.5 s. When that fade
		/// finishes, OnEndBlackMaskEffectAll starts the bursts.
		/// </summary>
		public void SetSkillEffectAll(DDBattle.SkillTargetData[] targetList, staticdata.SkillEffectPrefab sdEffectPrefab, bool forEnemy, DD.AnimationEffectManager animEffectManager, DD.DungeonScreen dungeonScreen, System.Action<DDBattle.SkillTargetData[]> endListener)
		{
			SetAttributeColor();

			_effectAllTargetList = targetList;
			_sdSkillEffectPrefab = sdEffectPrefab;
			_endListenerEffectAll = endListener;
			_effectAllForEnemy = forEnemy;
			_dungeonScreen = dungeonScreen;
			_animEffectManager = animEffectManager;
			
			_parentEffectAll.SetActive(true);
			_goEffectBlackMask.SetActive(true);

			_spriteEffectColorMask.alpha = 0f;
			_spriteEffectColorMask.color = _attributeColorList[(int)_sdSkillEffectPrefab.attribute];
			_spriteEffectColorMask.gameObject.SetActive(true);

			_goEffectBlackMask.transform.GetComponent<UI2DSprite>().alpha = 0f;
			TweenAlpha TA = TweenAlpha.Begin(_goEffectBlackMask, 0.5f, 0.4f);
			TA.method = UITweener.Method.EaseIn;
			VGEventDelegate.Set(TA.onFinished, OnEndBlackMaskEffectAll);
		}

		private void OnEndBlackMaskEffectAll()
		{

			// Enemy targets use the Up positions and all other targets use the Down positions.
			if(_effectAllForEnemy)
			{
				_effectAllAttackPos = _effectAllAttackPosUp;
				_effectAllAttackPosList = _effectAllAttackPosUpList;

			}
			else
			{
				_effectAllAttackPos = _effectAllAttackPosDown;
				_effectAllAttackPosList = _effectAllAttackPosDownList;
			}

			// Fisher–Yates shuffle of the chosen position array, which changes the order of the
			// public array kept for later calls.
			System.Random randomInstance = new System.Random();
			
			int length = _effectAllAttackPosList.Length;
			while (length > 1) {
				length--;
				int i = randomInstance.Next(length + 1);
				GameObject tmp = _effectAllAttackPosList[i];
				_effectAllAttackPosList[i] = _effectAllAttackPosList[length];
				_effectAllAttackPosList[length] = tmp;
			}

			StartCoroutine(StartBombEffectAll());
		}

		/// <summary>
		/// Spawns one burst per shuffled position with random 0.05 to 0.15 s gaps and shakes the
		/// camera from the second burst on. At index 5 it also spawns a large attribute-coloured
		/// burst whose completion calls OnEndEffectAll, the only path to the end listener. After
		/// the loop, the colour mask fades in.
		/// </summary>
		private IEnumerator StartBombEffectAll()
		{
			for(int i=0; i<_effectAllAttackPosList.Length; i++)
			{
				if(i != 0)
				{
					float time = Random.Range(0.05f, 0.15f);
					yield return new WaitForSeconds(time);
				}

				if(i>0 && _dungeonScreen != null)
				{
					_dungeonScreen.ShakePlayerCamera(0.1f, 15);
				}
				DD.UI2DSpriteAnimation ui2ssa = _animEffectManager.SetAnimationEffect(_sdSkillEffectPrefab.prefabName, _effectAllAttackPosList[i].transform);
				// Small bursts always use colour index 0; only the large burst is tinted by
				// attribute.
				ui2ssa._color = _attributeColorList[0];
				float size = Random.Range(2f, 6f);
				ui2ssa._size = size;
				ui2ssa._autoDestroy = true;

				if(i==5)
				{
					if(_dungeonScreen != null)
					{
						_dungeonScreen.ShakePlayerCamera(0.25f, 15);
					}
					DD.UI2DSpriteAnimation ui2ssa2 = _animEffectManager.SetAnimationEffect("e_attack_010", _effectAllAttackPos.transform);
					ui2ssa2._depth = 150;
					ui2ssa2._color = _attributeColorList[(int)_sdSkillEffectPrefab.attribute];
					ui2ssa2._size = 10f;
					ui2ssa2._singleShotDidFinished = new DD.UI2DSpriteAnimation.ActionDoneCallback(OnEndEffectAll);
					ui2ssa2._autoDestroy = true;
				}
			}
			TweenAlpha.Begin(_spriteEffectColorMask.gameObject, 0.3f, 1);

			yield return new WaitForSeconds(0.75f);
		}
		
		/// <summary>
		/// Fades the colour mask out and the black mask to 0.3, then hides every EffectAll object
		/// and hands the stored target list to the end listener.
		/// </summary>
		private void OnEndEffectAll()
		{
			TweenAlpha.Begin(_spriteEffectColorMask.gameObject, 0.5f, 0);
			TweenAlpha TA = TweenAlpha.Begin(_goEffectBlackMask, 0.5f, 0.3f);
			TA.method = UITweener.Method.EaseIn;
	
			VGEventDelegate.Set(TA.onFinished, delegate(){
				_parentEffectAll.SetActive(false);
				_goEffectBlackMask.SetActive(false);
				_spriteEffectColorMask.gameObject.SetActive(false);
				_endListenerEffectAll(_effectAllTargetList);
			});
		}

		/// <summary>
		/// Builds the eight-entry colour table once, from 0–255 components divided by 255; entries
		/// 0 and 4 are white.
		/// </summary>
		private void SetAttributeColor()
		{
			if(_attributeColorList == null)
			{
				float c = 255f;
				_attributeColorList = new Color[]{new Color(1f, 1f, 1f), new Color(255/c, 66/c, 0/c),new Color(66/c, 167/c, 252/c), new Color(254/c, 173/c, 45/c), new Color(1f, 1f, 1f), new Color(111/c, 252/c, 83/c), new Color(245/c, 255/c, 129/c), new Color(106/c, 48/c, 255/c)};
			}
		}

		/// <summary>
		/// Shows the enemy skill banner 160 units above the panel centre. On completion it destroys
		/// the banner, clears the field and passes preemptiveSkill on to endListener.
		/// </summary>
		public void SetEnemySkill(System.Action<bool> endListener, staticdata.skillfix sdSkillFix, bool preemptiveSkill)
		{
			GameObject enemySkillGo = NGUITools.AddChild(_goPanel, _prefabEnemySkill);
			enemySkillGo.transform.localPosition = new Vector3(0f, 160f, 0f);
			_enemySkill = enemySkillGo.GetComponent<EffectEnemySkill>();
			_enemySkill.StartEffect((string result)=>{
				Destroy(_enemySkill.gameObject);
				_enemySkill = null;
				endListener(preemptiveSkill);
			},
 			                       sdSkillFix,
			                       preemptiveSkill);
		}

		/// <summary>
		/// Creates a new guide under _goPanel each time and keeps only the latest one in
		/// _skillGuide.
		/// </summary>
		public void SetSkillGuide(Vector3 skillGuidePos)
		{
			GameObject skillGuideGo = NGUITools.AddChild(_goPanel, _prefabSkillGuide);
			_skillGuide = skillGuideGo.GetComponent<EffectSkillGuide>();
			_skillGuide.StartEffect(skillGuidePos);
		}
		
		/// <summary>
		/// Does nothing when no guide exists; otherwise it hides the guide, frees its frame list
		/// and destroys it.
		/// </summary>
		public void ReleaseSkillGuide()
		{
			if(_skillGuide == null)
			{
				return;
			}
			_skillGuide.gameObject.SetActive(false);
			_skillGuide.ReleaseFrameList();
			Destroy(_skillGuide.gameObject);
			_skillGuide = null;
		}
	}
}

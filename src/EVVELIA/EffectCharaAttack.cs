/*
 * Plays a character attack as a sequence driven by Update. The character fades in while its bottom
 * part grows, then rises 30 units and may play a bonus effect. It then shrinks away while a
 * colored ball fades in, and the ball flies to the target while shrinking. Each Start method sets
 * _sequence and _sequenceEndTime and resets _timer. The matching Update method compares _timer
 * with _sequenceEndTime to move on, though some steps advance from a tween's onFinished callback
 * instead. StartEffect resets every transform and color that later steps animate. When the ball
 * arrives, the object deactivates and the done callback receives true.
 */
using UnityEngine;
using System;
using System.Collections;

using DD;
using DDBattle;

namespace EVVELIA
{
	public class EffectCharaAttack : MonoBehaviour
	{
		public bool _useFlag;
		public UIPanel _panel;

		private enum _SEQUENCE
		{
			START		= 0,
			CHARA_EXPANSION,
			CHARA_MOVE_UP,
			CHARA_PARAM_UP,
			CHARA_TO_BALL,
			GO_ENEMY,
		};
		/// <summary>
		/// Length in seconds of the shrink step; the ball begins fading in after
		/// _PROGRESS_BOLL_START, so it reaches full alpha over the last 0.05 s.
		/// </summary>
		private float _PROGRESS_CHARA_REDUCTION = 0.15f;
		private float _PROGRESS_BOLL_START = 0.1f;

		public GameObject _goPos;
		public GameObject _goMaterialBall;
		public GameObject _goBall;
		public GameObject _goActionCount;

		private Material _materialsBall;
		private _SEQUENCE _sequence;
		private float _timer;
		private float _sequenceEndTime;
		private Vector3 _startPos;
		private Vector3 _endPos;
		private Vector3 _actionCountPos;
		private int _depth;
		private int _charaSlotIndex;
		private Color _color;
		private bool _combo;
		private bool _charaParamUp;
		private BattleActor.BONUS_TYPE _bonus;
		private AnimationEffectManager _animEffectManager;

		private float _comboTimeRatioAppear;
		private float _comboTimeRatioUpper;

		private Action<bool> doneAction;

		public UITextureWithAlpha _texureCharaL;
		public GameObject _goCharaL;
		public GameObject _goCharaBottom;
		public GameObject _goCharaCenter;

		private BattleActor _actor;

		public const float _CHARA_APPEAR_TIME		= 0.3f;
		public const float	_TOP_CHARA_TIME			= 0.3f;
		/// <summary>
		/// Added to the rise time only for slots below 5.
		/// </summary>
		public const float	_UNDER_CHARA_TIME		= 0.0f;

		private Vector3 vecComboPos;

		private const float _SIZE_MIN				= 0.3f;


		void Update()
		{
			// Seconds since the current step began; each Start method resets it to zero.
			_timer += Time.deltaTime;

			switch( _sequence ){
			case _SEQUENCE.START:			//なにもやらないよウェイト
				break;
			case _SEQUENCE.CHARA_EXPANSION:	//キャラ肥大
				UpdateCharaApper();
				break;
			case _SEQUENCE.CHARA_MOVE_UP:	//キャラ再び上昇
				UpdateCharaAlpha();
				break;
			case _SEQUENCE.CHARA_PARAM_UP:
				UpdateCharaAlphaParamUp();
				break;
			case _SEQUENCE.CHARA_TO_BALL:	//キャラ消え、玉出現
				UpdateBollApper();
				break;
			// Movement in this step is left to the tweens, and the tween's finish callback ends
			// the effect.
			case _SEQUENCE.GO_ENEMY:		//玉向かう
				break;
			}
		}

		/// <summary>
		/// textureL needs at least two entries, the color texture and its mask.
		/// comboTimeRatioAppear and comboTimeRatioUpper scale the fade-in and rise durations.
		/// </summary>
		public void StartEffect( Vector3 startPos, Vector3 endPos, Vector3 actionCountPos, Texture[] textureL, Color color, int depth, int charaSlotIndex, float comboTimeRatioAppear, float comboTimeRatioUpper, BattleActor actor, BattleActor.BONUS_TYPE bonus, AnimationEffectManager animEffectManager, Action<bool> done )
		{
			_useFlag = true;
			gameObject.SetActive(true);
			_bonus = bonus;
			_animEffectManager = animEffectManager;

			_color = color;
			_sequenceEndTime = 0;
			_sequence = _SEQUENCE.START;
			_timer = 0;

			_depth = depth;
			_panel.depth = _depth;
			_charaSlotIndex = charaSlotIndex;
			_comboTimeRatioAppear = comboTimeRatioAppear;
			_comboTimeRatioUpper = comboTimeRatioUpper;

			_goPos.transform.localPosition = Vector3.zero;
			_goPos.transform.localRotation = new Quaternion();
			_goPos.transform.localScale = Vector3.one;
			_goCharaBottom.transform.localScale = Vector3.zero;
			_goCharaCenter.transform.localScale = Vector3.one;
			_startPos = new Vector3( startPos.x, startPos.y, _depth );
			// Lowered by 256 because the ball sits 256 above _goPos, so the ball itself ends at
			// endPos.y.
			_endPos = new Vector3( endPos.x, endPos.y-256, _depth );
			doneAction = done;
			_materialsBall = _goMaterialBall.GetComponent<MeshRenderer>().material;
			_materialsBall.color = new Color( _color.r, _color.g, _color.b, 0.0f );
			// A TweenScale left from an earlier GoEnemy would keep driving the ball's scale, so it
			// is destroyed before the scale is reset.
			if( _goBall.GetComponent<TweenScale>() != null ) Destroy( _goBall.GetComponent<TweenScale>() );
			_goBall.transform.localPosition = new Vector3(0,256,0);
			_goBall.transform.localRotation = new Quaternion();
			_goBall.transform.localScale = Vector3.one;
				
			TweenPosition.Begin( _goPos, 0, _startPos );

			// Any bonus other than NONE adds the CHARA_PARAM_UP step.
			_charaParamUp = (bonus == BattleActor.BONUS_TYPE.NONE)?false:true;
			_texureCharaL.mainTexture = textureL[0];
			_texureCharaL.maskTexture = textureL[1];

			_texureCharaL.color = new Color( 1.0f, 1.0f, 1.0f, 0.0f );
			// _actor is assigned after this call, but only later steps read it, and they run in
			// later frames.
			StartCharaExpansion();

			_actor = actor;
			_combo = false;
		}

		private void StartCharaExpansion()
		{
			_sequence = _SEQUENCE.CHARA_EXPANSION;
			// With a ratio of 1.0 the fade lasts 0.3 s. A ratio of 0 makes progress infinite on
			// the first Update, which clamps to 1 and ends the step at once.
			_sequenceEndTime = _CHARA_APPEAR_TIME * _comboTimeRatioAppear;
			_timer = 0;
			TweenScale tweenScale = TweenScale.Begin( _goCharaBottom, _sequenceEndTime, Vector3.one );
		}

		private void UpdateCharaApper()
		{
			float progress = 0.0f;
			progress = _timer / _sequenceEndTime;
			if( progress >= 1 ) progress = 1;
			float alpha = progress;
			_texureCharaL.color = new Color( 1.0f, 1.0f, 1.0f, alpha );

			if( progress >= 1.0f ){
				StartCharaMoveUp();
			}
		}

		private void StartCharaMoveUp()
		{
			_sequence = _SEQUENCE.CHARA_MOVE_UP;
			// The rise time is 0.3 plus _UNDER_CHARA_TIME for slots below 5, then scaled by the
			// ratio: with a ratio of 0.5 it lasts 0.15 s.
			_sequenceEndTime = _TOP_CHARA_TIME + ((_charaSlotIndex<5)?_UNDER_CHARA_TIME:0);
			_sequenceEndTime = _sequenceEndTime * _comboTimeRatioUpper;
			_timer = 0;
			float height = 30;
			Vector3 goal = new Vector3(_startPos.x, _startPos.y + height, _depth );
			// The combo label appears 256 above the rise goal.
			vecComboPos = new Vector3(goal.x, goal.y+256, _depth );
			TweenPosition tweenPos = TweenPosition.Begin( _goPos, _sequenceEndTime, goal );
			tweenPos.method = UITweener.Method.EaseOut;
			// After the rise, this callback rather than Update changes the step. With a bonus it
			// goes to CHARA_PARAM_UP; otherwise it shows the combo once if the actor has one, then
			// goes to CHARA_TO_BALL.
			VGEventDelegate.Set( tweenPos.onFinished, delegate() {
				if( _charaParamUp ){
					StartCharaParamUp();
				}else{
					if( _actor.combo && !_combo ){
						RootController.root.effectController.SetCharaAttackCombo( vecComboPos );
						_combo = true;
					}

					StartCharaToBall();
				}
			}, true );
		}

		/// <summary>
		/// Acts only within BattleScript._CHECK_TIME_RANGE of the rise's end, making the character
		/// opaque and perhaps showing the combo. _combo keeps the combo from showing twice,
		/// whichever of this method or the tween callback comes first.
		/// </summary>
		private void UpdateCharaAlpha()
		{

			float sequenceEndTimeMijikaku = _sequenceEndTime + BattleScript._CHECK_TIME_RANGE;
			if( _timer < sequenceEndTimeMijikaku ){
				if( _sequenceEndTime - BattleScript._CHECK_TIME_RANGE < _timer ){
					_texureCharaL.color = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
					if( _actor.combo && !_combo ){
						RootController.root.effectController.SetCharaAttackCombo( vecComboPos );
						_combo = true;
					}
				}
			}
		}

		private void StartCharaParamUp()
		{
			_sequence = _SEQUENCE.CHARA_PARAM_UP;
			_sequenceEndTime = 1.0f;
			_timer = 0;
			// The coroutine runs alongside Update, and UpdateCharaAlphaParamUp, not the coroutine,
			// ends this step.
			StartCoroutine( CharaParamUp() );
		}

		private IEnumerator CharaParamUp()
		{
			string effectKey = string.Empty;
			switch( _bonus ){
				case BattleActor.BONUS_TYPE.ATK_UP:
					effectKey = "e_state_025";
					break;
				case BattleActor.BONUS_TYPE.HP_RECOVER:
					effectKey = "e_state_008";
					break;
				case BattleActor.BONUS_TYPE.SKILL_TURN_DOWN:
					effectKey = "e_state_009";
					break;
				case BattleActor.BONUS_TYPE.BERSERK_GAUGE_UP:
					effectKey = "e_state_010";
					break;
			}
			// A bonus with no effect key plays no effect, but the step still lasts its full
			// second.
			if( effectKey == string.Empty ){
				yield break;
			}


			UI2DSpriteAnimation ui2ssa = _animEffectManager.SetAnimationEffect( effectKey, _goCharaCenter.transform, true );
			ui2ssa._color = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
			ui2ssa._size = 4.0f;

			yield return new WaitForSeconds( _sequenceEndTime );

			Destroy( ui2ssa.gameObject );
		}

		private void UpdateCharaAlphaParamUp()
		{
			float progress = 0.0f;
			progress = _timer / _sequenceEndTime;
			// Alpha falls from 1 to 0.7 over the second, for example to 0.85 at 0.5 s.
			_texureCharaL.color = new Color( 1.0f, 1.0f, 1.0f, 1.0f-progress*(0.3f) );

			if( _charaParamUp && _timer > _sequenceEndTime ){
				StartCharaToBall();
			}
		}

		private void StartCharaToBall()
		{
			_sequence = _SEQUENCE.CHARA_TO_BALL;
			_sequenceEndTime = _PROGRESS_CHARA_REDUCTION;
			_timer = 0;
			//常にキャラは消える
			TweenScale tweenScale = TweenScale.Begin( _goCharaCenter, _sequenceEndTime, Vector3.zero );
			// The character scales to zero while _goPos rises a further 150, to 180 above the
			// start in total.
			Vector3 travelAmount = new Vector3(_startPos.x, _startPos.y + 30 + 150, _depth );
			TweenPosition tweenPos = TweenPosition.Begin( _goPos, _sequenceEndTime, travelAmount );
		}

		private void UpdateBollApper()
		{
			float progressCharaReduction = _PROGRESS_CHARA_REDUCTION;
			float progress = 0.0f;
			// The ball stays invisible for the first 0.1 s, then fades in linearly: at 0.125 s,
			// progress = (0.125 - 0.1) / (0.15 - 0.1) = 0.5.
			if( _PROGRESS_BOLL_START < _timer ){
				progress = (_timer-_PROGRESS_BOLL_START) / (progressCharaReduction-_PROGRESS_BOLL_START);
			}
			if( progress >= 1 ) progress = 1;
			_materialsBall.color = new Color( _color.r, _color.g, _color.b, progress );

			if( progress >= 1.0f ){
				GoEnemy();
			}
		}

		private void GoEnemy()
		{
			_sequenceEndTime = 0.15f;
			_sequence = _SEQUENCE.GO_ENEMY;
			_timer = 0;
			Vector3 ballTo = new Vector3(0.3f, 0.3f, 0.3f );
			// The scale tween ends 0.01 s before the move, so the ball reaches 0.3 scale before
			// OnEffectFinish deactivates the object.
			TweenScale tweenScale = TweenScale.Begin( _goBall, _sequenceEndTime-0.01f, ballTo );
			TweenPosition tweenPos = TweenPosition.Begin( _goPos, _sequenceEndTime, _endPos );
			tweenPos.method = UITweener.Method.EaseOut;
			VGEventDelegate.Set( tweenPos.onFinished, delegate() {
				this.OnEffectFinish( this.gameObject );
			}, true );
		}

		/// <summary>
		/// Clears _useFlag before deactivating and calling doneAction, which is invoked without a
		/// null check.
		/// </summary>
		private void OnEffectFinish( GameObject effect )
		{
			_useFlag = false;
			effect.SetActive( false );
			doneAction( true );
		}
	}
}

/*
 * Runs the berserk button. Gauge points pass through the skill buff's multiplier into the gauge,
 * and UpdateGauge compares the gauge's full or not-full state with the last one seen. Reaching
 * full slides the button in from the right; when the slide ends it starts a repeating pulse of
 * pooled effect sprites and a looping gauge animation. Dropping below full calls
 * OnPushBerserkButton, which stops the pulse, hides and resets the button and destroys the gauge
 * animation.
 */
using UnityEngine;
using System.Collections;

namespace DD
{
	public class BerserkMain : MonoBehaviour
	{
		public enum	_BUTTON_TYPE
		{
			NOT_USE,
			MAX,
		};

		const float	_buttonPosY			= 164.0f;
		const float	_BUTTON_POS_X		= 480.0f;

		const int	_EFFECT_MAX			= 10;

		public BerserkGauge			_gauge;
		public GameObject			_goSpriteHi;
		public GameObject			_goCanBerserkEffect;
		public GameObject			_goButton;
		public GameObject			_goSkillEffectPos;
		public AnimationEffectManager	_animEffectManager;

		GameObject[]			_goEffectList;
		bool					_effect;

		DDBattle.BattleCharacterParam	_skillBuff;
		UI2DSpriteAnimation		_ui2sa2Gauge;
		_BUTTON_TYPE			_type;

		void	Start()
		{
			_goButton.transform.localPosition	= new Vector3( _BUTTON_POS_X, _buttonPosY, 0 );
			_effect				= false;
			// Ten effect copies are created once and reused in turn by MakeBerserkButtonEffect.
			_goEffectList		= new GameObject[_EFFECT_MAX];
			for ( int i = 0; i < _EFFECT_MAX; i++ )
			{
				_goEffectList[i]	= NGUITools.AddChild( gameObject, _goCanBerserkEffect );
			}
			_goSpriteHi.SetActive( false );

			// エフェクト
			UI2DSpriteAnimation	spEffect	= _animEffectManager.SetAnimationEffect( "e_boostbutton",
								_goButton.transform, false );
			spEffect._color	= new Color( 1.0f, 1.0f, 1.0f );
			spEffect._fps	= 15;
			spEffect._size	= 1.0f;
			spEffect._loop	= true;
			spEffect._depth	= 100;
		}

		public void	Init(  )
		{
			// Forgets the last seen state, so a full gauge at the next UpdateGauge triggers the
			// slide-in again.
			_type	= _BUTTON_TYPE.NOT_USE;
		}

		public void	SetSkillBuff( DDBattle.BattleCharacterParam skillBuff )
		{
			_skillBuff			= skillBuff;
		}

		public float	GetSkillBuffTimeRatio()
		{
			// With no buff, time and damage are not scaled (ratio 1) and no HP is recovered (ratio
			// 0).
			if ( _skillBuff == null )
			{
				return	1.0f;
			}

			return	_skillBuff.GetBerserkTimeRatio();
		}

		public float	GetSkillBuffDamageRatio( int attribute, int job )
		{
			if ( _skillBuff == null )
			{
				return	1.0f;
			}

			return	_skillBuff.GetBerserkDamageRatio( attribute, job );
		}

		public float	GetSkillBuffRecoverHPRatio()
		{
			if ( _skillBuff == null )
			{
				return	0.0f;
			}

			return	_skillBuff.GetBerserkRecoverHPRatio();
		}

		public void	AddGauge( float addPoint )
		{
			float	ratio			= 1.0f;
			if ( _skillBuff != null )
			{
				ratio	= _skillBuff.GetBerserkAddGaugeRatio();
			}
			// Example: with a ratio of 1.5, adding 0.2 fills the gauge by 0.3.
			addPoint	*= ratio;

			_gauge.AddGauge( addPoint );
			UpdateGauge();
		}

		public void	SetGauge( float setPoint )
		{
			// Unlike AddGauge, this does not call UpdateGauge, so the button follows only on the
			// next UpdateGauge call.
			_gauge.SetGauge( setPoint );
		}

		public float	GetGauge()
		{
			return	_gauge.GetGauge();
		}

		public void	UpdateGauge()
		{
			_BUTTON_TYPE	type		= _gauge.GetButtonType();
			// Acts only when the state changes, so repeated calls while full do not restart the
			// slide-in.
			if ( _type != type )
			{
				if ( type == _BUTTON_TYPE.NOT_USE )
				{
					OnPushBerserkButton();
				}
				else
				if ( type == _BUTTON_TYPE.MAX )
				{
					_goButton.SetActive( true );
					Vector3			vPos	= new Vector3( 0, _buttonPosY, 0.0f );
					TweenPosition	tp		= TweenPosition.Begin( _goButton, 0.2f, vPos );
					tp.method				= UITweener.Method.EaseIn;
					VGEventDelegate.Set( tp.onFinished, () =>
						{
							// _effect stops a second pulse coroutine from starting before the
							// button is pushed.
							if ( !_effect )
							{
								_effect				= true;
								StartCoroutine( MakeBerserkButtonEffect() );

								// ゲージエフェクト
								_ui2sa2Gauge					= _animEffectManager.SetAnimationEffect(
									"e_boostgauge", _gauge.gameObject.transform, false );
								_ui2sa2Gauge.gameObject.transform.localPosition	= new Vector3( 300.0f, 20, 0 );
								_ui2sa2Gauge._fps				= 15;
								_ui2sa2Gauge._color				= new Color( 1.0f, 1.0f, 1.0f );
								_ui2sa2Gauge._size				= 1.25f;
								_ui2sa2Gauge._loop				= true;
								_ui2sa2Gauge._depth				= 50;
							}
						}, true );
				}

				_goSpriteHi.SetActive( type == _BUTTON_TYPE.MAX );
				_type	= type;
			}
		}

		IEnumerator MakeBerserkButtonEffect()
		{
			Vector3	viewPos	= _goButton.transform.localPosition;
			float	size	= 1.5f;
			Vector3	vecScale	= new Vector3( size, size, size );
			int		count	= 0;

			// Sprites appear alternately 0.2 and 1.0 seconds apart, which gives pairs of pulses.
			float[]	waitList	= new float[] { 0.2f, 1.0f };
			float	time		= 0.35f;
			float	wait		= 0.1f;
			// The loop ends on its first pass after OnPushBerserkButton clears _effect.
			while ( _effect )
			{
				_goEffectList[count].transform.localPosition	= viewPos;
				_goEffectList[count].transform.localScale		= Vector3.one;
				_goEffectList[count].SetActive( true );
				// Alpha is set to 0.99 at once and eased to 1 over 0.1 seconds, then fades to 0
				// over the remaining 0.25 seconds, while the sprite scales to 1.5 over 0.35
				// seconds.
				TweenAlpha.Begin( _goEffectList[count], 0.0f, 0.99f );
				TweenAlpha	ta	= TweenAlpha.Begin( _goEffectList[count], wait, 1.0f );
				ta.method		= UITweener.Method.EaseIn;
				VGEventDelegate.Set( ta.onFinished, () =>
					{
						TweenAlpha.Begin( _goEffectList[count], time - wait, 0.0f );
					}, true );
				TweenScale	ts	= TweenScale.Begin( _goEffectList[count], 0.35f, vecScale ); 

				yield return	new WaitForSeconds( waitList[count % 2] );
				count++;
				// Wraps around the pool of ten.
				if ( count >= _EFFECT_MAX )
				{
					count	= 0;
				}
			}
		}

		public void	OnPushBerserkButton( )
		{
			// Also reached from UpdateGauge when the gauge drops below full; the button goes back
			// to its off-screen start at x 480.
			_effect	= false;
			_goSpriteHi.SetActive( false );
			_goButton.SetActive( false );
			_goButton.transform.localPosition	= new Vector3( _BUTTON_POS_X, _buttonPosY, 0 );

			if ( _ui2sa2Gauge != null )
			{
				_ui2sa2Gauge.gameObject.SetActive( false );
				GameObject.Destroy( _ui2sa2Gauge.gameObject );
				_ui2sa2Gauge	= null;
			}
		}

		public _BUTTON_TYPE	GetButtonType( )
		{
			return	_type;
		}
		
	}
}

/*
 * Plays a looping skill-ready effect each time the object is enabled. Leftover tweens on the three
 * background sprites are removed and the whole effect is made transparent. After 0.1 seconds the
 * effect fades in, the flare starts, and each background starts its own endless chain of tweens.
 * Each step starts the next from its tween's finish callback, and random durations make the layers
 * drift out of step.
 */
using UnityEngine;
using System.Collections;


namespace DD
{
	public class EffectSkillCan : MonoBehaviour
	{
		public GameObject				_goSkillBg00;
		public GameObject				_goSkillBg01;
		public GameObject				_goSkillBg02;
		public EffectSkillCanFlare		_flareEffect;

		public EffectSkillCan()
		{
		}

		void	OnEnable()
		{
			// Tweens left from an earlier run are removed so that their finish callbacks do not
			// start a second chain.
			DestroyUITweener( _goSkillBg00 );
			DestroyUITweener( _goSkillBg01 );
			DestroyUITweener( _goSkillBg02 );

			// A zero-duration tween sets alpha to 0 at once, which hides everything during the
			// 0.1-second delay.
			TweenAlpha.Begin( gameObject, 0.0f, 0.0f );
			_flareEffect.gameObject.SetActive( false );

			StartCoroutine( StartSkillEffect() );
		}

		IEnumerator		StartSkillEffect()
		{
			yield return	new WaitForSeconds( 0.1f );
			TweenAlpha.Begin( gameObject, 0.3f, 1.0f );

			StartSkillBg00();
			StartSkillBg01();
			StartSkillBg02();

			_flareEffect.gameObject.SetActive( true );
			_flareEffect.StartFlare();
		}

		void	DestroyUITweener( GameObject go )
		{
			if ( go.GetComponent< TweenScale >() != null )
			{
				GameObject.Destroy( go.GetComponent< TweenScale >() );
			}
			if ( go.GetComponent< TweenPosition >() != null )
			{
				GameObject.Destroy( go.GetComponent< TweenPosition >() );
			}
			if ( go.GetComponent< TweenAlpha >() != null )
			{
				GameObject.Destroy( go.GetComponent< TweenAlpha >() );
			}
		}

		void	StartSkillBg00()
		{
			_goSkillBg00.GetComponent< UISprite >().alpha	= 0.0f;
			_goSkillBg00.transform.localScale	= Vector3.one;
			Skill00_0();
		}
		/// <summary>
		/// Layer 0 cycles: it stretches wide to (1.1, 0.8) while fading in, squeezes to (0.8, 1.2)
		/// while fading out, pauses 0.5 seconds, and repeats.
		/// </summary>
		void	Skill00_0()
		{
			float	duration	= Random.Range( 0.1f, 0.5f );
			// The alpha tween ends 0.01 seconds before the scale tween, whose finish starts the
			// next step.
			TweenAlpha.Begin( _goSkillBg00, duration - 0.01f, 1.0f );

			Vector3		vScale	= new Vector3( 1.10f, 0.8f, 1.0f );
			TweenScale	ts		= TweenScale.Begin( _goSkillBg00, duration, vScale );
			ts.method			= UITweener.Method.EaseOut;
			VGEventDelegate.Set( ts.onFinished, () =>
				{
					Skill00_1();
				}, true );
		}

		void	Skill00_1()
		{
			float	duration	= Random.Range( 0.5f, 1.0f );
			TweenAlpha.Begin( _goSkillBg00, duration - 0.01f, 0.0f );

			Vector3		vScale	= new Vector3( 0.8f, 1.2f, 1.0f );
			TweenScale	ts		= TweenScale.Begin( _goSkillBg00, duration, vScale );
			ts.method			= UITweener.Method.EaseOut;
			VGEventDelegate.Set( ts.onFinished, () =>
				{
					StartCoroutine( Skill00_2() );
				}, true );
		}
		IEnumerator	Skill00_2()
		{
			yield return	new WaitForSeconds( 0.5f );
			Skill00_0();
		}

		void	StartSkillBg01()
		{
			_goSkillBg01.GetComponent< UISprite >().alpha	= 0.0f;
			Skill01_0();
		}

		/// <summary>
		/// Layer 1 cycles: it grows from half size to 1.2 while fading in over 1 second, fades out
		/// over 0.5 to 1 second, then pauses 0.7 seconds. The next step follows the alpha tween, so
		/// the scale tween may still be running.
		/// </summary>
		void	Skill01_0()
		{
			_goSkillBg01.transform.localScale	= new Vector3( 0.5f, 0.5f, 1.0f );
			Vector3	vScale	= new Vector3( 1.2f, 1.2f, 1.0f );
			TweenScale.Begin( _goSkillBg01, Random.Range( 1.0f, 1.6f ), vScale );

			TweenAlpha	ta	= TweenAlpha.Begin( _goSkillBg01, 1.0f, 1.0f );
			ta.method		= UITweener.Method.EaseOut;
			VGEventDelegate.Set( ta.onFinished, () =>
				{
					Skill01_1();
				}, true );
		}

		void	Skill01_1()
		{
			float	duration	= Random.Range( 0.5f, 1.0f );
			TweenAlpha	ta		= TweenAlpha.Begin( _goSkillBg01, duration, 0.0f );
			ta.method			= UITweener.Method.EaseOut;
			VGEventDelegate.Set( ta.onFinished, () =>
				{
					StartCoroutine( Skill01_2() );
				}, true );
		}

		IEnumerator		Skill01_2()
		{
			yield return	new WaitForSeconds( 0.7f );
			Skill01_0();
		}

		void	StartSkillBg02()
		{
			_goSkillBg02.GetComponent< UISprite >().alpha	= 1.0f;
			_goSkillBg02.transform.localScale	= Vector3.one;
			Skill02_0();
		}

		/// <summary>
		/// Layer 2 stays opaque and both steps tween toward the same 1.1 scale, so after the first
		/// step its size holds while the chain keeps restarting.
		/// </summary>
		void	Skill02_0()
		{
			float	duration	= Random.Range( 0.5f, 1.0f );
			Vector3				vScale	= new Vector3( 1.10f, 1.10f, 1.0f );
			TweenScale	ts		= TweenScale.Begin( _goSkillBg02, duration, vScale );
			ts.method			= UITweener.Method.EaseOut;
			VGEventDelegate.Set( ts.onFinished, () =>
				{
					Skill02_1();
				}, true );
		}
		void	Skill02_1()
		{
			float	duration	= Random.Range( 0.5f, 1.0f );
			Vector3				vScale	= new Vector3( 1.10f, 1.10f, 1.0f );
			TweenScale	ts		= TweenScale.Begin( _goSkillBg02, duration, vScale );
			ts.method			= UITweener.Method.EaseOut;
			VGEventDelegate.Set( ts.onFinished, () =>
				{
					Skill02_0();
				}, true );
		}
	}
}

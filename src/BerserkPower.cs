/*
 * Drives a spinning sprite whose size, red tint and spin speed all follow one power value. Splash
 * plays a shrink-then-grow fade and hides the object, and Wakeup restores it at power 1.
 */
using UnityEngine;
using System.Collections;
using EVVELIA;

public class BerserkPower : MonoBehaviour
{

	UISprite    _sprite;
	private Transform cachedTransform;

	private Transform tf {
		get {
			if( null == cachedTransform ) {
				cachedTransform = this.transform;
			}
			return cachedTransform;
		}
	}

	float	_power;
	public float power {
		get { return _power;}
		set { 
			_power			= value;

			// A negative power is treated as 1, not 0.
			if ( _power < 0.0f ) 
			{
				_power = 1.0f;
			}
			tf.localScale	= new Vector3( _power, _power, 1.0f );

			// Green and blue fall by a sixth per unit of power, so power 3 gives the color (1,
			// 0.5, 0.5).
			float	f		= 1.0f-(1.0f / 6 ) * _power;
			if ( _sprite == null )
			{
				_sprite			= this.gameObject.GetComponent< UISprite >();
			}
			_sprite.color	= new Color( 1.0f, f, f, 1.0f );
		}
	}

	void Awake() {}

	void Start()
	{
	}

	void Update( )
	{
		var euler = tf.localEulerAngles;
		// Spin rate grows with power squared: power 2 turns 40 degrees per second.
		euler.z += power * power * 10.0f * Time.deltaTime;
		tf.localEulerAngles = euler;
	}

	IEnumerator SplashCorutine()
	{
		UISprite	sp		= GetComponent< UISprite >();
		
		var df = power;
		while( df > 1.0f ) {
			df *= 0.8f;
			tf.localScale = new Vector3( df, df, 1.0f );
			yield return null;
		}
		var alpha = 1.0f;
		// Alpha keeps 90% per frame, so it takes 22 frames to fall from 1 below 0.1, while the
		// scale grows back each frame.
		while( alpha > 0.1f ) {
			df /= 0.8f;
			alpha *= 0.9f;
			sp.alpha	= alpha;
			tf.localScale = new Vector3( df, df, 1.0f );
			yield return null;
		}

		tf.gameObject.SetActive( false );
	}

	public void Splash() {
		StartCoroutine("SplashCorutine");
	}

	public void Wakeup() {
		var sp		= GetComponent< UISprite >();
		sp.alpha	= 1.0f;
		power		= 1.0f;
		tf.gameObject.SetActive( true );
	}
}

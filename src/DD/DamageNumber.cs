/*
 * Pops up a damage or heal number. Setup picks a color by damage type, builds one sprite per
 * decimal digit, and starts tweens that scale the number and move it to an offset based on the
 * attacker's slot. Update counts the shown value up toward the real one and redraws the digits.
 * After a short hold it fades and destroys the object; numbers of 1000 or more first zoom to
 * double size and hold for half a second.
 */
using UnityEngine;
using System.Collections.Generic;

namespace DD
{
	public class DamageNumber : MonoBehaviour
	{
		const int	_BIG_SIZE_THRESHOLD	= 1000;

		public GameObject	numberSpritPrefab;
		public int			attribute;
		public int			val;
		public bool			little;
		public GameObject	_goNumber;
		public float		_damageLastPosY;
		public Transform	AnchorUI;
		/// <summary>
		/// Holds the digit sprites from the ones place upward; only the first one added starts
		/// enabled.
		/// </summary>
		List<UISprite> childnum;

		Color selectedColor;
		int showValue;
		int diffValue;
		Vector3 delta;
		bool detach = false;
		int _damage;
		float _speed;
		DDBattle._DAMGAE_TYPE _type;
		int _depth;

		string[] fontName = new string[]{
			"fonts_30_0",
			"fonts_30_1",
			"fonts_30_2",
			"fonts_30_3",
			"fonts_30_4",
			"fonts_30_5",
			"fonts_30_6",
			"fonts_30_7",
			"fonts_30_8",
			"fonts_30_9",
		};

		void Awake()
		{
			gameObject.SetActive(false);
		}
			
		void AddOne(float pos)
		{
			bool f = false;
			if (childnum == null)
			{
				childnum = new List<UISprite>();
				f = true;
			}
			GameObject go	= NGUITools.AddChild( _goNumber, numberSpritPrefab );
			UISprite	csp	= go.GetComponent<UISprite>();
			childnum.Add ( csp );

			go.transform.localScale		= Vector3.one;
			// Digits are spaced 14 less than the sprite width, so they overlap slightly; pos
			// counts digit steps.
			go.transform.localPosition	= new Vector3(pos * (csp.width - 14), csp.height*0.5f, 0);
			csp.color = selectedColor;
			csp.enabled = f;

			gameObject.GetComponent<UIPanel>().depth = _depth;
		}

		/// <summary>
		/// ダメージポップアップ
		/// </summary>
		/// <param name="val">減った量</param>
		/// <param name="maxVal">最大HP</param>
		/// <param name="little">ダメージ/回復が小さかったらTrue</param>
		/// <param name="type">HEAL, ADD以外は全部ダメージ処理</param>
		public void	Setup(int attr, int val, int maxVal, bool little, DDBattle._DAMGAE_TYPE type, int depth, int attackerSlotIndex = -1, float speed = 1.0f)
		{
			gameObject.SetActive( true );

			_damage			= val;
			_type			= type;
			_speed			= speed;
			_depth			= depth;
			float duration 	= 1.0f / _speed;
			this.val= val;
			this.little = little;

			//数字の色変更
			if (_type == DDBattle._DAMGAE_TYPE.DAMAGE)
			{
				selectedColor= new Color(1.0f,1.0f,1.0f,1.0f);
			}
			else if (_type == DDBattle._DAMGAE_TYPE.RESIST)
			{
				selectedColor= new Color(0.7f,0.7f,0.7f,1.0f);
			}
			else if (_type == DDBattle._DAMGAE_TYPE.WEAK)
			{
				selectedColor= new Color(1.0f,0.76f,0.2f,1.0f);
			}
			else if (_type == DDBattle._DAMGAE_TYPE.HEAL)
			{
				selectedColor= new Color(0.83f,1.0f,0.04f,1.0f);
			}
			else if (_type == DDBattle._DAMGAE_TYPE.ADD)
			{
				selectedColor= new Color(0.99607843f, 0.49803922f, 0.49803922f);
			}
			else
			{
				selectedColor= new Color(1.0f,1.0f,1.0f,1.0f);
			}

			float ns =0f;
			// The digit count comes from log10; zero is handled apart because Log10(0) is negative
			// infinity.
			if (val != 0) { ns = Mathf.Log10((float)val); }
			int n10l = (int)ns;
			// Example: val 345 gives ns of about 2.54, n10l 2 and pos 1.5, so the three digits go
			// at 1.5, 0.5 and -0.5 steps. The do-while gives 0 one digit.
			float pos = n10l * 0.5f + 0.5f;
			int smp = val;
			do
			{
				smp /= 10;
				AddOne(pos);
				pos -= 1.0f;
			}while(smp > 0);
			// The count-up starts at a random value below min(9, val) and steps so that it ends in
			// about 15 frames per second of duration; for val 300 at speed 1, the step is 300/15+1
			// = 21.
			showValue = Random.Range(0,Mathf.Min(9,val));
			diffValue = val / (int)(duration * 15) + 1;

			float y	= 0.0f;
			if (little)
			{
				y			= 50.0f;
				delta		= new Vector3 (0,y,0);
			}
			else
			{
				int		numSlot	= 5;	// スロット数
				if ( attackerSlotIndex != -1 )
				{
					int		index	= 0;	// そのエフェクトを出すスロットがどこの要素値2から見て何番目にあるか
					int		lineNo	= 0;	// 0:要素値2のライン 1:要素値1のライン
					if ( attackerSlotIndex < numSlot )
					{
						index	= attackerSlotIndex;
						lineNo	= 0;
					}
					else
					{
						index	= numSlot-1 -( attackerSlotIndex - numSlot );
						lineNo	= 1;
					}

					float	spaceX	= 60.0f;
					float	x			= -spaceX * 2 + index * spaceX;
					float	y2			= 200.0f - 100 * lineNo;

					if ( _type == DDBattle._DAMGAE_TYPE.ADD )
					{
						y2	-= 30.0f;
					}

					delta		= new Vector3 (x, y2, 0);
				}
			}
			detach = false;

			gameObject.SetActive( true );
			float scale1 = 1.0f;
			TweenScale	tws		= TweenScale.Begin (_goNumber ,  duration * 0.50f , new Vector3 (scale1,scale1,scale1));
			tws.method			= UITweener.Method.EaseOut;
			VGEventDelegate.Set( tws.onFinished, () =>
				{
					GameObject.Destroy( tws.GetComponent<TweenScale>() );
				}, true );

			TweenPosition	twp = gameObject.GetComponent<TweenPosition>();
			twp.from			= gameObject.transform.localPosition;
			// The panel moves only sideways, by delta.x, to a fixed y of 30; the vertical offset
			// goes on the number child below.
			twp.to				= new Vector3( gameObject.transform.localPosition.x + delta.x, 30, 0 );
			twp.duration        = duration * 0.5f;

			// はみ出てたら下げる処理
			Vector3	vWorldDamageLastPos	= AnchorUI.InverseTransformPoint( transform.position );
			float	yFuture				= vWorldDamageLastPos.y + _damageLastPosY;
			float	overScreen			= OverScreen( yFuture );

			float	y1		= 0.0f;
			// overScreen is 0 unless the projected y passes 400, and then the number drops another
			// 100. Even slots drop 50 when the number fits and odd slots when it does not, so
			// neighbouring numbers alternate.
			if ( overScreen < 1.0f )
			{
				y1		= delta.y - ( ( attackerSlotIndex % 2 == 0 ) ? 50 : 0 );
			}
			else
			{
				y1		= delta.y - 100 - ( ( attackerSlotIndex % 2 == 1 ) ? 50 : 0 );
			}

			Vector3			vPos	= new Vector3( 0, y1, 0 );
			TweenPosition tp   	= TweenPosition.Begin( _goNumber, duration * 0.50f , vPos);
			tp.method			= UITweener.Method.EaseOut;
		}

		/// <summary>
		/// はみ出ていないか
		/// </summary>
		/// <param name="num"></param>
		/// <returns>はみ出していたら補正量、はみ出ていなかったら0.0f</returns>
		float	OverScreen( float num )
		{
			float	area	= 400.0f;

			float	y		= num - area;
			if ( y < 0.0f )
			{
				return	 0.0f;
			}

			return	 y;
		}

		void Update ( )
		{
			if (diffValue > 0)
			{
				showValue += diffValue;
			}

			// Clamping here ends the count-up, and diffValue 0 then lets stalltime start counting.
			if (showValue > val)
			{
				delta = Vector3.zero;
				showValue = val;
				diffValue = 0;
			}

			int		i	= showValue;
			bool	f	= true;
			if( stalltime == 0 )
			{
				foreach (UISprite csp in childnum)
				{
					int s = i % 10;
					i /= 10;
					// Keeps leading zeros hidden: a sprite turns on only for a nonzero digit, a
					// nonzero higher remainder, the first digit, or a sprite already shown.
					if ((i != 0) || (s != 0) || f || csp.enabled)
					{
						f = false;
						csp.spriteName = fontName[s];
						csp.enabled = true;
					}
				}
			}

			// The hold counts frames, not seconds: 20 frames, or 10 for big numbers.
			int stallduration = 20;	// これはアニメーションが終わるまでの時間
			if (_damage >= _BIG_SIZE_THRESHOLD)
			{
				stallduration = 10;
			}

			if (diffValue == 0)
			{
				stalltime++;
			}

			// The TweenAlpha check keeps the fade from being started again on each frame once it
			// exists.
			if ( stalltime > stallduration && GetComponent<TweenAlpha>() == null )
			{
				if ( _damage >= _BIG_SIZE_THRESHOLD )
				{
					if ( _goNumber.GetComponent<TweenScale>() == null )
					{
						float scale2	= 2.0f;
						TweenScale	ts	= TweenScale.Begin (_goNumber ,  0.2f , new Vector3 (scale2,scale2,scale2));
						ts.method		= UITweener.Method.EaseOut;
						VGEventDelegate.Set( ts.onFinished, () =>
							{
								TweenPosition	tp	= TweenPosition.Begin( _goNumber, 0.5f, _goNumber.transform.localPosition );
								VGEventDelegate.Set( tp.onFinished, () =>
									{
										TweenAlpha	ta	= TweenAlpha.Begin( gameObject, 0.2f / _speed, 0.0f );
										VGEventDelegate.Set( ta.onFinished, () =>
											{
												GameObject.Destroy( gameObject );
											}, true );
									}, true );
							}, true );
					}
				}
				else
				{
					TweenAlpha	ta	= TweenAlpha.Begin( gameObject, 0.2f / _speed, 0.0f );
					VGEventDelegate.Set( ta.onFinished, () =>
						{
							GameObject.Destroy( gameObject );
						}, true );
				}
			}
		}

		int stalltime = 0;
	}
}

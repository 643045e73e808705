/*
 * Judges a traced attack. StartAttack opens a one-second window timed in Update. FindSetPattern
 * looks up the pattern matching the attacked slots, flashes a white overlay, fades the view in and
 * draws the route as line segments. CheckPlusDamage then grants the bonus only if a pattern was
 * found, the window has not run out and the attacker's job or attribute matches. Init clears
 * everything through Release, including the segments and the current pattern.
 */
using UnityEngine;

namespace DD
{
	public class BattleAttackPattern : MonoBehaviour
	{
		public GameObject _prefabLineBall;
		public GameObject _goWhiteFlash;
		public UILabel _labelTest;

		private staticdata.battleAttackPattern _currentSDBattlePattern;
		private GameObject[] _goLineBallList;
		private UISprite[] _spriteLineBallList;
		private bool _attackStart;
		private bool _timeOver;
		private float _timer;

		public void Init()
		{
			this.Release();
		}

		private void Update()
		{
			if (_attackStart == false)
			{
				return;
			}

			_timer += Time.deltaTime;

			// This only raises the flag. _attackStart stays true, so _timer keeps growing until
			// Release stops it or StartAttack resets it to 0.
			if (1f < _timer)
			{
				_timeOver = true;
			}
		}

		public void StartAttack()
		{
			_timer = 0f;
			_timeOver = false;
			_attackStart = true;
		}

		/// <summary>
		/// データ検索して、エフェクト表示
		/// </summary>
		/// <param name="attackList">攻撃してきた場所のリスト</param>
		public void FindSetPattern(int[] attackList)
		{
			this._currentSDBattlePattern = EVVELIA.dd_DataPool.root.GetSDBattleAttackPatternDataSearchAttack(attackList);

			// With no matching pattern nothing is shown and _currentSDBattlePattern stays null, so
			// CheckPlusDamage returns false.
			if (null == this._currentSDBattlePattern)
			{
				return;
			}

			// The overlay rises to full alpha in 0.1 seconds. The callback then fades it back to 0
			// over 0.3 seconds and destroys that second tween.
			TweenAlpha tweenAlpha = TweenAlpha.Begin(_goWhiteFlash, 0.1f, 1f);
			tweenAlpha.method = UITweener.Method.EaseOut;
			VGEventDelegate.Set(tweenAlpha.onFinished, new EventDelegate.Callback(() =>
			{
				// 2回目
				TweenAlpha tweenAlpha2 = TweenAlpha.Begin(_goWhiteFlash, 0.3f, 0f);
				tweenAlpha2.method = UITweener.Method.EaseOut;
				VGEventDelegate.Set(tweenAlpha2.onFinished, new EventDelegate.Callback(() =>
				{
					GameObject.Destroy(tweenAlpha2);
				}), true);
			}), true);

			TweenAlpha.Begin(gameObject, 0.3f, 1f);

			this.SetTracingView();

			// The label shows the time reached when the pattern was found, adding TimeOver once
			// the one-second window has passed.
			if (_timeOver)
			{
				_labelTest.text = _currentSDBattlePattern.testMessage + "\nTimeOver\n time = " + _timer.ToString();
			}
			else
			{
				_labelTest.text = _currentSDBattlePattern.testMessage + "\n time = " + _timer.ToString();
			}
		}

		public bool CheckPlusDamage(PlayerSlotChar attacker)
		{
			if (null == this._currentSDBattlePattern)
			{
				return false;
			}

			// _timeOver is read at call time, so a call more than a second after StartAttack
			// returns false even when the pattern was found in time.
			if (_timeOver)
			{
				return false;
			}

			if ((_currentSDBattlePattern.job == attacker._sdChara.job) || (_currentSDBattlePattern.attribute == attacker._sdChara.attribute))
			{
				return true;
			}

			return false;
		}

		private void SetTracingView()
		{
			// A pattern of n slot ids needs n-1 segments, one for each neighbouring pair.
			int endNum = _currentSDBattlePattern.pattern.Length - 1;

			// The segments are built once and reused; a later pattern with more points than
			// before adds the missing segments.
			if (null == this._goLineBallList || this._goLineBallList.Length < endNum)
			{
				// Only the new tail of each array gets fresh segments; existing ones are kept and
				// repositioned below.
				int oldNum = (null == _goLineBallList) ? 0 : _goLineBallList.Length;
				System.Array.Resize(ref _goLineBallList, endNum);
				System.Array.Resize(ref _spriteLineBallList, endNum);

				for (int i = oldNum; i < endNum; ++i)
				{
					_goLineBallList[i] = NGUITools.AddChild(gameObject, _prefabLineBall);
					_spriteLineBallList[i] = _goLineBallList[i].transform.Find("Sprite").GetComponent<UISprite>();
				}
			}

			for (int j = 0; j < endNum; ++j)
			{
				_goLineBallList[j].SetActive(true);
			}

			float ballHaba = 30f;
			int[] a = _currentSDBattlePattern.pattern;

			// Each segment sits on its start slot, turns toward the next slot and is 30 units
			// longer than the gap. Slots 4 and 5 lie at (256, 92) and (256, -92), giving -90
			// degrees and a length of 214.
			for (int i = 0; i < endNum; ++i)
			{
				Vector3 now = GetCharaPos(a[i]);
				Vector3 next = GetCharaPos(a[i + 1]);

				_goLineBallList[i].transform.localPosition = now;

				float atan = Mathf.Atan2(next.y - now.y, next.x - now.x);
				float angle = atan * Mathf.Rad2Deg;
				float length = (Vector3.Distance(next, now) + ballHaba);

				_goLineBallList[i].transform.localEulerAngles = new Vector3(0f, 0f, angle);
				_spriteLineBallList[i].SetDimensions((int)length, (int)ballHaba);
			}
		}

		public static Vector3 GetCharaPos(int slotId)
		{
			// Slots 0 to 4 form the top row, left to right at y 92; slots 5 to 9 form the bottom
			// row, right to left at y -92; columns are 128 units apart. So slot 5 lies below slot
			// 4 and slot 9 below slot 0, and a slotId outside 0 to 9 throws.
			int[] baseW = new int[] { -2, -1, 0, 1, 2, 2, 1, 0, -1, -2 };

			float x = baseW[slotId] * 128f;
			float y = slotId < 5 ? 92f : -92f;
			return new Vector3(x, y, 0f);
		}

		private void Release()
		{
			// Needs a UIWidget on this object. After destroying the segments it sets that widget's
			// alpha to 0, hiding the view until FindSetPattern fades it in again.
			_attackStart = false;
			_timeOver = false;
			this._currentSDBattlePattern = null;
			_labelTest.text = string.Empty;

			if (null != _spriteLineBallList)
			{
				for (int i = 0; i < _spriteLineBallList.Length; ++i)
				{
					// Destroys the UISprite components first, then the segment objects that held
					// them.
					GameObject.Destroy(_spriteLineBallList[i]);
					_spriteLineBallList[i] = null;
				}
				_spriteLineBallList = null;
			}

			if (null != _goLineBallList)
			{
				for (int i = 0; i < _goLineBallList.Length; ++i)
				{
					GameObject.Destroy(_goLineBallList[i]);
					_goLineBallList[i] = null;
				}
				_goLineBallList = null;
			}

			// 表示OFF
			gameObject.GetComponent<UIWidget>().alpha = 0f;

			// Removes the TweenAlpha that FindSetPattern's fade-in added, so the alpha of 0 set
			// above is not tweened back.
			if (null != gameObject.GetComponent<TweenAlpha>())
			{
				GameObject.Destroy(gameObject.GetComponent<TweenAlpha>());
			}
		}
	}
}

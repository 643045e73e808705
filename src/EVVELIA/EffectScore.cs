using UnityEngine;

namespace EVVELIA
{
	/// <summary>
	/// Pooled score popup: it shows the score at the given point, rises 50 over 1 s and fades
	/// out; _useFlag stays set until the fade ends, so the pool skips it until then.
	/// </summary>
	public class EffectScore : MonoBehaviour
	{
		public UILabel _labelScore;

		public bool _useFlag;

		public void StartEffect(Vector3 startPos, int score)
		{
			_useFlag = true;
			gameObject.SetActive(true);
			_labelScore.text = score.ToString();
			TweenAlpha.Begin(gameObject, 0.1f, 1f);
			gameObject.transform.localPosition = startPos;
			Vector3 goalPos = new Vector3(startPos.x, startPos.y + 50, startPos.z);
			TweenPosition tweenPos = TweenPosition.Begin(gameObject, 1f, goalPos);
			tweenPos.method = UITweener.Method.EaseOut;
			VGEventDelegate.Set(tweenPos.onFinished, delegate() {
				TweenAlpha tweenAlp = TweenAlpha.Begin(gameObject, 0.1f, 0f);
				tweenAlp.method = UITweener.Method.EaseOut;
				VGEventDelegate.Set(tweenAlp.onFinished, delegate() {
					gameObject.SetActive(false);
					_useFlag = false;
				}, true);
			}, true);
		}
	}
}

using UnityEngine;

namespace DD
{
	/// <summary>
	/// The flare that sweeps over a card whose skill can be used: it fades in and out again and
	/// again until the card's effect is turned off.
	/// </summary>
	public class EffectSkillCanFlare : MonoBehaviour
	{
		public void StartFlare()
		{
			TweenAlpha.Begin(gameObject, 0.0f, 0.0f);
			TweenAlpha ta = TweenAlpha.Begin(gameObject, 0.5f, 1.0f);
			ta.method = UITweener.Method.EaseOut;
			VGEventDelegate.Set(ta.onFinished, () =>
				{
					TweenAlpha fade = TweenAlpha.Begin(gameObject, 0.5f, 0.0f);
					fade.method = UITweener.Method.EaseIn;
					VGEventDelegate.Set(fade.onFinished, () =>
						{
							if (gameObject.activeSelf)
							{
								StartFlare();
							}
						}, true);
				}, true);
		}
	}
}

// Stand-in for the NGUI widget kit: TweenAlpha, tweens the alpha of the widget or panel on its object.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIRect mRect;
	bool mCached = false;
	float mAlpha = 1f;

	// The widget or panel on the object, else the first one under it.
	UIRect rect
	{
		get
		{
			if (!mCached)
			{
				mCached = true;
				mRect = GetComponent<UIRect>();
				if (mRect == null) mRect = GetComponentInChildren<UIRect>();
			}
			return mRect;
		}
	}

	public float value
	{
		get { return rect != null ? rect.alpha : mAlpha; }
		set
		{
			if (rect != null) rect.alpha = value;
			else mAlpha = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.Lerp(from, to, factor);
	}

	// Tweens from the current alpha to alpha; with no duration the alpha is set at once and no
	// finish is reported.
	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = UITweener.Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

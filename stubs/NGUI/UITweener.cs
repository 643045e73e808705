// Stand-in for the NGUI widget kit: UITweener, the base of the tweens: moves a value from 'from' to 'to' over the frames and fires onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
	}

	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	// The tween whose onFinished is running.
	public static UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	// Applied to the eased factor; null leaves it as it is.
	public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
	// Runs on the unscaled clock, so a paused game still plays its UI tweens.
	public bool ignoreTimeScale = true;
	public float delay = 0f;
	public float duration = 1f;

	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool mStarted = false;
	float mStartTime = 0f;
	float mFactor = 0f;
	// +1 plays forward, -1 backward.
	float mDirection = 1f;

	public float amountPerDelta
	{
		get { return duration > 0f ? 1f / duration : 1000f; }
	}

	protected virtual void Start()
	{
		Update();
	}

	protected virtual void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		float time = ignoreTimeScale ? Time.unscaledTime : Time.time;

		if (!mStarted)
		{
			// The first frame only starts the clock.
			mStarted = true;
			mStartTime = time + delay;
			delta = 0f;
		}
		if (time < mStartTime) return;

		mFactor += amountPerDelta * delta * mDirection;

		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
				mDirection = -mDirection;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= Mathf.Floor(mFactor);
				mDirection = -mDirection;
			}
		}

		if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			// Off before the callbacks, so that a callback can start this tween again.
			enabled = false;
			Finish();
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	// Callbacks may set new finish delegates on this tween; those replace the ones that ran.
	// Otherwise the delegates that are not one-shot stay for the next finish.
	void Finish()
	{
		UITweener prev = current;
		current = this;
		List<EventDelegate> ran = onFinished;
		onFinished = new List<EventDelegate>();
		EventDelegate.Execute(ran);
		if (onFinished.Count == 0) onFinished = ran;
		current = prev;
	}

	// The callback becomes the only finish delegate.
	public void SetOnFinished(EventDelegate.Callback del)
	{
		EventDelegate.Set(onFinished, del);
	}

	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		switch (method)
		{
		case Method.EaseIn:
			val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
			break;
		case Method.EaseOut:
			val = Mathf.Sin(0.5f * Mathf.PI * val);
			break;
		case Method.EaseInOut:
			val = val - Mathf.Sin(val * 2f * Mathf.PI) / (2f * Mathf.PI);
			break;
		}
		OnUpdate(animationCurve != null ? animationCurve.Evaluate(val) : val, isFinished);
	}

	// Sets the tweened value for the eased factor.
	protected abstract void OnUpdate(float factor, bool isFinished);

	public void Play()
	{
		Play(true);
	}

	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
		Update();
	}

	// The tween of that kind on the object (added if missing), set to play forward from its start
	// over duration seconds.
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.style = Style.Once;
		comp.animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
		comp.enabled = true;
		return comp;
	}
}

// Stand-in for the NGUI widget kit: TweenPosition, tweens the position of its object (local, or world when worldSpace).
using UnityEngine;

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public bool worldSpace = false;

	public Vector3 value
	{
		get { return worldSpace ? transform.position : transform.localPosition; }
		set
		{
			if (worldSpace) transform.position = value;
			else transform.localPosition = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from * (1f - factor) + to * factor;
	}

	// Tweens from the current local position to pos; with no duration the position is set at once
	// and no finish is reported.
	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = UITweener.Begin<TweenPosition>(go, duration);
		comp.from = comp.value;
		comp.to = pos;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

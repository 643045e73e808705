// Stand-in for the NGUI widget kit: TweenColor, tweens the color of the widget on its object.
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	UIWidget mWidget;
	bool mCached = false;
	Color mColor = Color.white;

	UIWidget widget
	{
		get
		{
			if (!mCached)
			{
				mCached = true;
				mWidget = GetComponent<UIWidget>();
			}
			return mWidget;
		}
	}

	public Color value
	{
		get { return widget != null ? widget.color : mColor; }
		set
		{
			if (widget != null) widget.color = value;
			else mColor = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Color.Lerp(from, to, factor);
	}

	// Tweens from the current color to color; with no duration the color is set at once and no
	// finish is reported.
	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = UITweener.Begin<TweenColor>(go, duration);
		comp.from = comp.value;
		comp.to = color;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

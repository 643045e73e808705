// Stand-in for the NGUI widget kit: UIButtonColor, the button state (normal, hover, pressed, disabled) and its colors.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled,
	}

	// The object whose widget shows the state; this object when not set.
	public GameObject tweenTarget;

	public Color hover = new Color(0.88f, 0.78f, 0.59f, 1f);
	public Color pressed = new Color(0.72f, 0.64f, 0.48f, 1f);
	public Color disabledColor = Color.grey;

	protected State mState = State.Normal;
	protected UIWidget mWidget;
	protected Color mDefaultColor = Color.white;
	protected bool mInitDone = false;

	// The target widget's color when the button was set up.
	public Color defaultColor
	{
		get
		{
			if (!mInitDone) OnInit();
			return mDefaultColor;
		}
		set
		{
			if (!mInitDone) OnInit();
			mDefaultColor = value;
		}
	}

	public State state
	{
		get { return mState; }
		set { SetState(value, false); }
	}

	protected virtual void OnInit()
	{
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		mWidget = tweenTarget.GetComponent<UIWidget>();
		if (mWidget != null) mDefaultColor = mWidget.color;
	}

	protected virtual void Awake()
	{
		if (!mInitDone) OnInit();
	}

	// Nothing is animated here, so instant or not the target takes the state's color at once.
	public virtual void SetState(State state, bool instant)
	{
		if (!mInitDone) OnInit();
		mState = state;
		if (mWidget == null) return;
		switch (state)
		{
		case State.Hover: mWidget.color = hover; break;
		case State.Pressed: mWidget.color = pressed; break;
		case State.Disabled: mWidget.color = disabledColor; break;
		default: mWidget.color = mDefaultColor; break;
		}
	}
}

// Stand-in for the NGUI widget kit: UIButton (enabled state, state sprites and the onClick list).
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
	// The button whose onClick is running.
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] string mNormalSprite;
	[SerializeField] string mHoverSprite;
	[SerializeField] string mPressedSprite;
	[SerializeField] string mDisabledSprite;
	UISprite mSprite;

	// A button with a collider is enabled while the collider is; without one, while the component is.
	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = GetComponent<Collider>();
			return col == null || col.enabled;
		}
		set
		{
			if (isEnabled == value) return;
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
			else enabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	public string normalSprite
	{
		get
		{
			if (!mInitDone) OnInit();
			return mNormalSprite;
		}
		set
		{
			if (!mInitDone) OnInit();
			mNormalSprite = value;
			if (mState == State.Normal) SetSprite(value);
		}
	}

	public string hoverSprite
	{
		get { return mHoverSprite; }
		set
		{
			mHoverSprite = value;
			if (mState == State.Hover) SetSprite(value);
		}
	}

	public string pressedSprite
	{
		get { return mPressedSprite; }
		set
		{
			mPressedSprite = value;
			if (mState == State.Pressed) SetSprite(value);
		}
	}

	public string disabledSprite
	{
		get { return mDisabledSprite; }
		set
		{
			mDisabledSprite = value;
			if (mState == State.Disabled) SetSprite(value);
		}
	}

	// The normal sprite is the one the target sprite shows when the button is set up.
	protected override void OnInit()
	{
		base.OnInit();
		mSprite = mWidget as UISprite;
		if (mSprite != null && mNormalSprite == null) mNormalSprite = mSprite.spriteName;
	}

	protected virtual void OnEnable()
	{
		if (!mInitDone) OnInit();
		if (!isEnabled) SetState(State.Disabled, true);
		else if (mState != State.Normal) SetState(State.Normal, true);
	}

	public override void SetState(State state, bool instant)
	{
		if (!mInitDone) OnInit();
		base.SetState(state, instant);
		switch (state)
		{
		case State.Hover: SetSprite(mHoverSprite); break;
		case State.Pressed: SetSprite(mPressedSprite); break;
		case State.Disabled: SetSprite(mDisabledSprite); break;
		default: SetSprite(mNormalSprite); break;
		}
	}

	// A state without its own sprite shows the normal one; with neither, the sprite is left as it is.
	void SetSprite(string sp)
	{
		if (mSprite == null) return;
		if (string.IsNullOrEmpty(sp)) sp = mNormalSprite;
		if (!string.IsNullOrEmpty(sp)) mSprite.spriteName = sp;
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (!isEnabled) return;
		SetState(isPressed ? State.Pressed : State.Normal, false);
	}

	protected virtual void OnClick()
	{
		if (current == null && isEnabled)
		{
			current = this;
			EventDelegate.Execute(onClick);
			current = null;
		}
	}
}

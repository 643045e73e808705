// Stand-in for the NGUI widget kit: UIToggle, a checkbox or tab whose mark shows when it is on; toggles of one group exclude each other.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	static List<UIToggle> list = new List<UIToggle>();

	// The toggle whose onChange is running.
	public static UIToggle current;

	// Toggles with the same group other than 0 are tabs: turning one on turns the others off.
	public int group = 0;

	// The mark shown while the toggle is on.
	public UIWidget activeSprite;

	// The state the toggle takes when it starts.
	public bool startsActive = false;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mIsActive = true;
	bool mStarted = false;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value || !mIsActive) Set(value, true);
		}
	}

	public bool isChecked
	{
		get { return value; }
		set { this.value = value; }
	}

	void OnEnable()
	{
		if (!list.Contains(this)) list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}

	void Start()
	{
		mStarted = true;
		mIsActive = !startsActive;
		Set(startsActive, false);
	}

	void OnClick()
	{
		if (enabled) value = !value;
	}

	void Set(bool state, bool notify)
	{
		if (mIsActive == state) return;

		if (state && group != 0)
		{
			list.RemoveAll(t => t == null);
			UIToggle[] all = list.ToArray();
			for (int i = 0; i < all.Length; ++i)
			{
				UIToggle t = all[i];
				if (t != this && t != null && t.group == group && t.mStarted) t.Set(false, notify);
			}
		}

		mIsActive = state;
		if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;

		if (notify && current == null)
		{
			current = this;
			EventDelegate.Execute(onChange);
			current = null;
		}
	}
}

// Stand-in for the NGUI widget kit: UIWrapContent, an endless list that moves children leaving the view to its other end.
using System.Collections.Generic;
using UnityEngine;

// Lives on the object whose children are the items, under a UIScrollView; the items are one
// itemSize apart along the scroll view's axis.
public class UIWrapContent : MonoBehaviour
{
	public int itemSize = 100;

	protected UIScrollView mScroll;
	protected UIPanel mPanel;
	protected bool mHorizontal = false;
	protected List<Transform> mChildren = new List<Transform>();
	Vector2 mLastOffset;

	protected virtual void Start()
	{
		SortBasedOnScrollMovement();
		WrapContent();
	}

	protected virtual void Update()
	{
		if (mPanel != null && mPanel.clipOffset != mLastOffset) WrapContent();
	}

	protected bool CacheScrollView()
	{
		mScroll = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (mScroll == null) return false;
		mPanel = mScroll.panel;
		mHorizontal = mScroll.movement == UIScrollView.Movement.Horizontal;
		return mPanel != null;
	}

	public void SortBasedOnScrollMovement()
	{
		if (!CacheScrollView()) return;
		CollectChildren();
		if (mHorizontal) mChildren.Sort(delegate(Transform a, Transform b) { return a.localPosition.x.CompareTo(b.localPosition.x); });
		else mChildren.Sort(delegate(Transform a, Transform b) { return b.localPosition.y.CompareTo(a.localPosition.y); });
		ResetChildPositions();
	}

	// Orders the items by name and lays them out again from the start.
	public void SortAlphabetically()
	{
		if (!CacheScrollView()) return;
		CollectChildren();
		mChildren.Sort(delegate(Transform a, Transform b) { return string.CompareOrdinal(a.name, b.name); });
		ResetChildPositions();
	}

	void CollectChildren()
	{
		mChildren.Clear();
		for (int i = 0; i < transform.childCount; ++i) mChildren.Add(transform.GetChild(i));
	}

	void ResetChildPositions()
	{
		for (int i = 0; i < mChildren.Count; ++i)
		{
			Transform t = mChildren[i];
			t.localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
			UpdateItem(t, i);
		}
	}

	// Moves every item that is more than half the list's length away from the view's center by
	// whole list lengths to the other side, and refreshes it.
	public void WrapContent()
	{
		if (mPanel == null && !CacheScrollView()) return;
		mLastOffset = mPanel.clipOffset;
		if (mChildren.Count == 0) CollectChildren();
		if (mChildren.Count == 0) return;

		float extents = itemSize * mChildren.Count * 0.5f;
		Vector3[] corners = mPanel.worldCorners;
		Vector3 center = transform.InverseTransformPoint((corners[0] + corners[2]) * 0.5f);

		for (int i = 0; i < mChildren.Count; ++i)
		{
			Transform t = mChildren[i];
			Vector3 pos = t.localPosition;
			float distance = mHorizontal ? pos.x - center.x : pos.y - center.y;
			if (Mathf.Abs(distance) <= extents) continue;
			float shift = -Mathf.Round(distance / (extents * 2f)) * extents * 2f;

			if (mHorizontal) pos.x += shift;
			else pos.y += shift;
			t.localPosition = pos;
			UpdateItem(t, i);
		}
	}

	// Refreshes a moved item (DebugWrapContentForCharacterList hands it on to its screen).
	protected virtual void UpdateItem(Transform item, int index) { }
}

// Stand-in for the NGUI widget kit: UIScrollView and UIDragScrollView (content moved inside a clipping panel).
using UnityEngine;

// The scroll view sits on the same object as its clipping panel. Scrolling moves that object and
// moves the clip offset back by the same amount, so the view stays put and the content slides.
public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
		Custom,
	}

	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public float momentumAmount = 35f;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;
	public OnDragNotification onDragFinished;

	// Left over from the last drag; nothing drags here, so it stays as set.
	public Vector3 currentMomentum = Vector3.zero;

	UIPanel mPanel;
	bool mIgnoreCallbacks;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	// Bounds of the active widgets under the scroll view, in its own space.
	public Bounds bounds
	{
		get
		{
			UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
			if (widgets.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
			Transform t = transform;
			bool first = true;
			Vector3 min = Vector3.zero, max = Vector3.zero;
			for (int i = 0; i < widgets.Length; ++i)
			{
				Vector3[] corners = widgets[i].worldCorners;
				for (int c = 0; c < 4; ++c)
				{
					Vector3 p = t.InverseTransformPoint(corners[c]);
					if (first)
					{
						min = max = p;
						first = false;
					}
					else
					{
						min = Vector3.Min(min, p);
						max = Vector3.Max(max, p);
					}
				}
			}
			Bounds b = new Bounds(Vector3.zero, Vector3.zero);
			b.SetMinMax(min, max);
			return b;
		}
	}

	public bool canMoveHorizontally { get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; } }

	public bool canMoveVertically { get { return movement == Movement.Vertical || movement == Movement.Unrestricted; } }

	// True when the content is taller than the view.
	public virtual bool shouldMoveVertically
	{
		get { return panel != null && Mathf.RoundToInt(bounds.size.y - panel.GetViewSize().y) > 0; }
	}

	void Start()
	{
		if (horizontalScrollBar != null) EventDelegate.Add(horizontalScrollBar.onChange, OnScrollBar);
		if (verticalScrollBar != null) EventDelegate.Add(verticalScrollBar.onChange, OnScrollBar);
	}

	// A scroll bar moved by its owner scrolls the content to match.
	void OnScrollBar()
	{
		if (mIgnoreCallbacks) return;
		mIgnoreCallbacks = true;
		float x = horizontalScrollBar != null ? horizontalScrollBar.value : 0f;
		float y = verticalScrollBar != null ? verticalScrollBar.value : 0f;
		SetDragAmount(x, y, false);
		mIgnoreCallbacks = false;
	}

	// The view centers the content can be scrolled between, in the panel's space. Content smaller
	// than the view stays at its top-left edge.
	bool GetRange(out float left, out float right, out float top, out float bottom)
	{
		left = right = top = bottom = 0f;
		UIPanel p = panel;
		if (p == null) return false;
		Bounds b = bounds;
		if (b.min.x == b.max.x || b.min.y == b.max.y) return false;
		Vector2 view = p.GetViewSize();
		float hx = view.x * 0.5f;
		float hy = view.y * 0.5f;
		left = b.min.x + hx;
		right = b.max.x - hx;
		top = b.max.y - hy;
		bottom = b.min.y + hy;
		if (right < left) right = left;
		if (bottom > top) bottom = top;
		return true;
	}

	// x: 0 shows the left edge of the content, 1 the right; y: 0 shows the top, 1 the bottom.
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		float left, right, top, bottom;
		if (!GetRange(out left, out right, out top, out bottom)) return;
		Vector4 clip = panel.finalClipRegion;
		Vector3 relative = Vector3.zero;
		if (canMoveHorizontally) relative.x = clip.x - Mathf.Lerp(left, right, x);
		if (canMoveVertically) relative.y = clip.y - Mathf.Lerp(top, bottom, y);
		Move(relative);
		if (updateScrollbars) UpdateScrollbars();
	}

	public void ResetPosition()
	{
		SetDragAmount(0f, 0f, true);
	}

	// Scrolls to where the scroll bars point.
	public void UpdatePosition()
	{
		if (horizontalScrollBar == null && verticalScrollBar == null) return;
		mIgnoreCallbacks = true;
		float x = horizontalScrollBar != null ? horizontalScrollBar.value : 0f;
		float y = verticalScrollBar != null ? verticalScrollBar.value : 0f;
		SetDragAmount(x, y, false);
		mIgnoreCallbacks = false;
	}

	public void MoveRelative(Vector3 relative)
	{
		Move(relative);
		UpdateScrollbars();
	}

	void Move(Vector3 relative)
	{
		UIPanel p = panel;
		transform.localPosition += relative;
		if (p != null)
		{
			Vector2 co = p.clipOffset;
			co.x -= relative.x;
			co.y -= relative.y;
			p.clipOffset = co;
		}
	}

	// Sets the scroll bars to the part of the content now in view.
	public void UpdateScrollbars()
	{
		float left, right, top, bottom;
		if (!GetRange(out left, out right, out top, out bottom)) return;
		Vector4 clip = panel.finalClipRegion;
		bool ignore = mIgnoreCallbacks;
		mIgnoreCallbacks = true;
		if (horizontalScrollBar != null && right > left) horizontalScrollBar.value = (clip.x - left) / (right - left);
		if (verticalScrollBar != null && top > bottom) verticalScrollBar.value = (top - clip.y) / (top - bottom);
		mIgnoreCallbacks = ignore;
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

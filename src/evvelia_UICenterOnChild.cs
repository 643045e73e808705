/*
 * NGUI center-on-child variant that measures the view center from a separately assigned clipping
 * panel rather than from the scroll view's own panel. It recenters when enabled and whenever a
 * drag on the scroll view or its scroll bars finishes. It picks the child nearest the center after
 * allowing for momentum, and can step one child further when a drag passes nextPageThreshold.
 */
using UnityEngine;

public class evvelia_UICenterOnChild : UICenterOnChild {
	public UIPanel _panelClipping;

	void OnEnable() { Recenter(_panelClipping); }

	void OnDragFinished() { if (enabled) Recenter(_panelClipping); }

	public void Recenter(UIPanel panelClipping)
	{
		if (mScrollView == null)
		{
			// The scroll view is found once and its drag-finished callbacks are pointed at this
			// component; if no scroll view is found, the component disables itself.
			mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);

			if (mScrollView == null)
			{
				Debug.LogWarning(GetType() + " requires " + typeof(UIScrollView) + " on a parent object in order to work", this);
				enabled = false;
				return;
			}
			else
			{
				mScrollView.onDragFinished = OnDragFinished;
				if (mScrollView.horizontalScrollBar != null)
					mScrollView.horizontalScrollBar.onDragFinished = OnDragFinished;
				if (mScrollView.verticalScrollBar != null)
					mScrollView.verticalScrollBar.onDragFinished = OnDragFinished;
			}
		}
		if (mScrollView.panel == null) return;

		// Corners 0 and 2 are opposite corners, so their midpoint is the panel center.
		Vector3[] corners = panelClipping.worldCorners;

		Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;
		// Shifting the pick point against the momentum favors the child the drag was heading
		// toward.
		Vector3 pickingPoint = panelCenter - mScrollView.currentMomentum * (mScrollView.momentumAmount * 0.1f);
		// Momentum is cleared after use so the view does not keep coasting.
		mScrollView.currentMomentum = Vector3.zero;

		float minDistance = float.MaxValue;

		Transform trans = transform;
		Transform closest = null;
		int closest_k = 0;

		for (int i = 0, imax = trans.childCount; i < imax; ++i)
		{
			Transform t = trans.GetChild(i);
			float sqrDist = Vector3.SqrMagnitude(t.position - pickingPoint);

			if (sqrDist < minDistance)
			{
				minDistance = sqrDist;
				closest = t;
				closest_k = i;
			}
		}
		// Paging applies only while a touch is active and the nearest child is already the
		// centered one.
		if (nextPageThreshold > 0f && UICamera.currentTouch != null && mCenteredObject != null && mCenteredObject.transform == trans.GetChild(closest_k))
		{
			Vector2 totalDelta = UICamera.currentTouch.totalDelta;

			float delta = 0f;
			
			switch (mScrollView.movement)
			{
				case UIScrollView.Movement.Horizontal:
					delta = totalDelta.x;
					break;
				case UIScrollView.Movement.Vertical:
					delta = totalDelta.y;
					break;
				default:
					delta = totalDelta.magnitude;
					break;
			}

			// A drag past the threshold in the positive direction picks the previous child and one
			// in the negative direction picks the next child, each limited to existing children.
			if (delta > nextPageThreshold)
			{
				if (closest_k > 0)
				{
					closest = trans.GetChild(closest_k - 1);
				}
			}
			else if (delta < -nextPageThreshold && closest_k < trans.childCount - 1)
			{
				closest = trans.GetChild(closest_k + 1);
			}
		}
		CenterOn(closest, panelCenter);
	}

	public void CenterOn(Transform target,UIPanel panelClipping)
	{
		Vector3[] corners = panelClipping.worldCorners;
		Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;		
		base.CenterOn(target,panelCenter);
	}
}

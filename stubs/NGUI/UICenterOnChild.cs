// Stand-in for the NGUI widget kit: UICenterOnChild, scrolls its scroll view so the child nearest the view's center sits in the middle.
using UnityEngine;

// Lives on the object whose children are the pages, under a UIScrollView. Nothing is animated
// here, so the content is put in place at once.
public class UICenterOnChild : MonoBehaviour
{
	// A drag longer than this that ends on the centered child turns one page; 0 turns this off.
	public float nextPageThreshold = 0f;

	protected UIScrollView mScrollView;
	protected GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	void OnEnable() { Recenter(); }

	void OnDragFinished() { if (enabled) Recenter(); }

	bool FindScrollView()
	{
		if (mScrollView != null) return true;
		mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (mScrollView == null)
		{
			Debug.LogWarning(GetType() + " requires " + typeof(UIScrollView) + " on a parent object in order to work", this);
			enabled = false;
			return false;
		}
		mScrollView.onDragFinished = OnDragFinished;
		if (mScrollView.horizontalScrollBar != null) mScrollView.horizontalScrollBar.onDragFinished = OnDragFinished;
		if (mScrollView.verticalScrollBar != null) mScrollView.verticalScrollBar.onDragFinished = OnDragFinished;
		return true;
	}

	public void Recenter()
	{
		if (!FindScrollView()) return;
		if (mScrollView.panel == null) return;
		Transform trans = transform;
		if (trans.childCount == 0) return;

		Vector3[] corners = mScrollView.panel.worldCorners;
		Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;
		// A fling is carried on: the pick point moves along the momentum the drag left.
		Vector3 pickingPoint = panelCenter - mScrollView.currentMomentum * (mScrollView.momentumAmount * 0.1f);
		mScrollView.currentMomentum = Vector3.zero;

		float minDistance = float.MaxValue;
		int closest_k = 0;
		for (int i = 0; i < trans.childCount; ++i)
		{
			Transform t = trans.GetChild(i);
			if (!t.gameObject.activeInHierarchy) continue;
			float sqrDist = Vector3.SqrMagnitude(t.position - pickingPoint);
			if (sqrDist < minDistance)
			{
				minDistance = sqrDist;
				closest_k = i;
			}
		}
		Transform closest = trans.GetChild(closest_k);

		if (nextPageThreshold > 0f && UICamera.currentTouch != null && mCenteredObject != null && mCenteredObject.transform == closest)
		{
			Vector2 totalDelta = UICamera.currentTouch.totalDelta;
			float delta;
			switch (mScrollView.movement)
			{
			case UIScrollView.Movement.Horizontal: delta = totalDelta.x; break;
			case UIScrollView.Movement.Vertical: delta = totalDelta.y; break;
			default: delta = totalDelta.magnitude; break;
			}
			if (delta > nextPageThreshold && closest_k > 0) closest = trans.GetChild(closest_k - 1);
			else if (delta < -nextPageThreshold && closest_k < trans.childCount - 1) closest = trans.GetChild(closest_k + 1);
		}
		CenterOn(closest, panelCenter);
	}

	public void CenterOn(Transform target)
	{
		if (!FindScrollView() || mScrollView.panel == null) return;
		Vector3[] corners = mScrollView.panel.worldCorners;
		CenterOn(target, (corners[2] + corners[0]) * 0.5f);
	}

	// Moves the scroll view along its axes so that target lands on panelCenter (world space).
	protected void CenterOn(Transform target, Vector3 panelCenter)
	{
		if (target == null || mScrollView == null || mScrollView.panel == null)
		{
			mCenteredObject = null;
			return;
		}
		Transform panelTrans = mScrollView.panel.transform;
		mCenteredObject = target.gameObject;

		Vector3 offset = panelTrans.InverseTransformPoint(target.position) - panelTrans.InverseTransformPoint(panelCenter);
		if (!mScrollView.canMoveHorizontally) offset.x = 0f;
		if (!mScrollView.canMoveVertically) offset.y = 0f;
		offset.z = 0f;
		mScrollView.MoveRelative(-offset);
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// UICenterOnChild for a UIWrapContent carousel. The wrap content moves its children around, so
/// the child order no longer matches the order on screen: the next page is the neighbour by
/// position along the scroll axis, not by child index.
/// </summary>
public class UICenterOnChildForWrapContent : UICenterOnChild {

	UIScrollView _scrollView;

	void OnEnable() { Recenter(); }

	void OnDragFinished() { if (enabled) Recenter(); }

	public new void Recenter()
	{
		if (_scrollView == null)
		{
			_scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);

			if (_scrollView == null)
			{
				Debug.LogWarning(GetType() + " requires " + typeof(UIScrollView) + " on a parent object in order to work", this);
				enabled = false;
				return;
			}
		}
		if (_scrollView.panel == null) return;

		Transform trans = transform;
		if (trans.childCount == 0) return;

		Vector3[] corners = _scrollView.panel.worldCorners;
		Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;
		Vector3 pickingPoint = panelCenter - _scrollView.currentMomentum * (_scrollView.momentumAmount * 0.1f);
		_scrollView.currentMomentum = Vector3.zero;

		// Children in their order on screen: left to right, or top to bottom.
		bool vertical = (_scrollView.movement == UIScrollView.Movement.Vertical);
		List<Transform> children = new List<Transform>();
		for (int i = 0, imax = trans.childCount; i < imax; ++i)
			children.Add(trans.GetChild(i));
		children.Sort(delegate(Transform a, Transform b) {
			return vertical ? b.position.y.CompareTo(a.position.y) : a.position.x.CompareTo(b.position.x);
		});

		float minDistance = float.MaxValue;
		int closest_k = 0;
		for (int i = 0; i < children.Count; ++i)
		{
			float sqrDist = Vector3.SqrMagnitude(children[i].position - pickingPoint);
			if (sqrDist < minDistance)
			{
				minDistance = sqrDist;
				closest_k = i;
			}
		}
		Transform closest = children[closest_k];

		// A drag that ends on the page already centered still turns the page once it is longer
		// than nextPageThreshold.
		if (nextPageThreshold > 0f && UICamera.currentTouch != null && centeredObject != null && centeredObject.transform == closest)
		{
			Vector2 totalDelta = UICamera.currentTouch.totalDelta;
			float delta = vertical ? totalDelta.y : totalDelta.x;

			if (delta > nextPageThreshold && closest_k > 0)
				closest = children[closest_k - 1];
			else if (delta < -nextPageThreshold && closest_k < children.Count - 1)
				closest = children[closest_k + 1];
		}
		CenterOn(closest);
		// UICenterOnChild hands the drag's end to its own Recenter when it centers.
		_scrollView.onDragFinished = OnDragFinished;
	}
}

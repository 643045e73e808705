// Stand-in for the NGUI widget kit: UIRect, the base of widgets and panels (alpha, corners, anchors).
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	// One side of the rectangle, placed at a fraction of the target's side plus a pixel offset.
	public class AnchorPoint
	{
		public Transform target;
		public float relative = 0f;
		public int absolute = 0;

		public AnchorPoint() { }

		public AnchorPoint(float relative) { this.relative = relative; }

		public void Set(float relative, float absolute)
		{
			this.relative = relative;
			this.absolute = Mathf.FloorToInt(absolute + 0.5f);
		}
	}

	public enum AnchorUpdate
	{
		OnEnable,
		OnUpdate,
		OnStart,
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

	public abstract float alpha { get; set; }

	// Corners in world space: bottom-left, top-left, top-right, bottom-right.
	public abstract Vector3[] worldCorners { get; }

	// x and y are the bottom-left corner in the parent's space.
	public abstract void SetRect(float x, float y, float width, float height);

	public bool isAnchored
	{
		get { return leftAnchor.target != null || rightAnchor.target != null || bottomAnchor.target != null || topAnchor.target != null; }
	}

	// Places the sides on their targets' rectangles; a side without a target keeps its place.
	public void UpdateAnchors()
	{
		if (!isAnchored) return;

		Vector3[] own = worldCorners;
		Transform parent = transform.parent;
		Vector3 bl = ToParent(parent, own[0]);
		Vector3 tr = ToParent(parent, own[2]);
		float left = bl.x, bottom = bl.y, right = tr.x, top = tr.y;

		left = Side(leftAnchor, parent, true, left);
		right = Side(rightAnchor, parent, true, right);
		bottom = Side(bottomAnchor, parent, false, bottom);
		top = Side(topAnchor, parent, false, top);

		SetRect(left, bottom, right - left, top - bottom);
	}

	static Vector3 ToParent(Transform parent, Vector3 world)
	{
		return parent != null ? parent.InverseTransformPoint(world) : world;
	}

	static float Side(AnchorPoint anchor, Transform parent, bool horizontal, float current)
	{
		if (anchor.target == null) return current;
		UIRect rect = anchor.target.GetComponent<UIRect>();
		Vector3 min, max;
		if (rect != null)
		{
			Vector3[] c = rect.worldCorners;
			min = ToParent(parent, c[0]);
			max = ToParent(parent, c[2]);
		}
		else
		{
			min = max = ToParent(parent, anchor.target.position);
		}
		float lo = horizontal ? min.x : min.y;
		float hi = horizontal ? max.x : max.y;
		return Mathf.Lerp(lo, hi, anchor.relative) + anchor.absolute;
	}

	protected virtual void OnEnable()
	{
		if (updateAnchors == AnchorUpdate.OnEnable) UpdateAnchors();
	}

	protected virtual void Start()
	{
		if (updateAnchors == AnchorUpdate.OnStart) UpdateAnchors();
	}

	protected virtual void Update()
	{
		if (updateAnchors == AnchorUpdate.OnUpdate) UpdateAnchors();
	}
}

// Stand-in for the NGUI widget kit: UIWidget, a rectangle with color, alpha, depth, size and pivot.
using UnityEngine;

/// <summary>
/// Keeps a widget's color, pivot, size and depth, and sets mChanged whenever a setter changes one
/// of them. Width and height go through SetDimensions, which turns negative sizes into zero. The
/// corners come from the size and the pivot and are mapped to world space, which is how
/// UIScrollView measures its content.
/// </summary>
public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	protected bool mChanged = true;

	public Color color
	{
		get { return mColor; }
		set
		{
			if (mColor != value)
			{
				mColor = value;
				mChanged = true;
			}
		}
	}

	public override float alpha
	{
		get { return mColor.a; }
		set
		{
			Color c = mColor;
			c.a = value;
			color = c;
		}
	}

	public int depth
	{
		get { return mDepth; }
		set
		{
			if (mDepth != value)
			{
				mDepth = value;
				mChanged = true;
			}
		}
	}

	public virtual int width
	{
		get { return mWidth; }
		set { SetDimensions(value, mHeight); }
	}

	public virtual int height
	{
		get { return mHeight; }
		set { SetDimensions(mWidth, value); }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set
		{
			if (mPivot != value)
			{
				mPivot = value;
				mChanged = true;
			}
		}
	}

	// Where the pivot lies inside the rectangle: (0,0) bottom-left, (1,1) top-right.
	public Vector2 pivotOffset
	{
		get
		{
			float x = 0.5f, y = 0.5f;
			switch (mPivot)
			{
			case Pivot.TopLeft: case Pivot.Left: case Pivot.BottomLeft: x = 0f; break;
			case Pivot.TopRight: case Pivot.Right: case Pivot.BottomRight: x = 1f; break;
			}
			switch (mPivot)
			{
			case Pivot.TopLeft: case Pivot.Top: case Pivot.TopRight: y = 1f; break;
			case Pivot.BottomLeft: case Pivot.Bottom: case Pivot.BottomRight: y = 0f; break;
			}
			return new Vector2(x, y);
		}
	}

	public virtual Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

	public virtual Material material { get; set; }

	public virtual Texture mainTexture
	{
		get { return material != null ? material.mainTexture : null; }
		set { }
	}

	public void SetDimensions(int w, int h)
	{
		if (w < 0) w = 0;
		if (h < 0) h = 0;
		if (mWidth != w || mHeight != h)
		{
			mWidth = w;
			mHeight = h;
			mChanged = true;
		}
	}

	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		transform.localPosition = pos;
	}

	// Corners in the widget's own space: bottom-left, top-left, top-right, bottom-right.
	public Vector3[] localCorners
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * mWidth;
			float y0 = -po.y * mHeight;
			float x1 = x0 + mWidth;
			float y1 = y0 + mHeight;
			return new Vector3[] {
				new Vector3(x0, y0, 0f),
				new Vector3(x0, y1, 0f),
				new Vector3(x1, y1, 0f),
				new Vector3(x1, y0, 0f),
			};
		}
	}

	public override Vector3[] worldCorners
	{
		get
		{
			Vector3[] c = localCorners;
			Transform t = transform;
			for (int i = 0; i < 4; ++i) c[i] = t.TransformPoint(c[i]);
			return c;
		}
	}

	public override void SetRect(float x, float y, float width, float height)
	{
		Vector2 po = pivotOffset;
		int w = Mathf.FloorToInt(width + 0.5f);
		int h = Mathf.FloorToInt(height + 0.5f);
		Vector3 pos = transform.localPosition;
		pos.x = Mathf.Floor(x + po.x * w + 0.5f);
		pos.y = Mathf.Floor(y + po.y * h + 0.5f);
		transform.localPosition = pos;
		SetDimensions(w, h);
	}
}

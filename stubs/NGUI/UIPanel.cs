// Stand-in for the NGUI widget kit: UIPanel (alpha, depth and clip region of the widgets under it) and UIDrawCall.Clipping.
using UnityEngine;

public class UIDrawCall
{
	public enum Clipping
	{
		None,
		TextureMask,
		SoftClip,
		ConstrainButDontClip,
	}
}

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth = 0;
	[SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	// Center x, y and size w, h in the panel's space.
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	[SerializeField] Vector2 mClipOffset = Vector2.zero;
	[SerializeField] Vector2 mClipSoftness = new Vector2(4f, 4f);

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public UIDrawCall.Clipping clipping
	{
		get { return mClipping; }
		set { mClipping = value; }
	}

	public Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { mClipOffset = value; }
	}

	public Vector2 clipSoftness
	{
		get { return mClipSoftness; }
		set { mClipSoftness = value; }
	}

	// The visible region in the panel's space: the clip region moved by the offset, or a screen-sized
	// region there when the panel does not clip.
	public Vector4 finalClipRegion
	{
		get
		{
			if (mClipping == UIDrawCall.Clipping.None)
			{
				return new Vector4(mClipOffset.x, mClipOffset.y, Screen.width, Screen.height);
			}
			return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w);
		}
	}

	// Size of the visible region without its soft edges.
	public Vector2 GetViewSize()
	{
		Vector4 r = finalClipRegion;
		if (mClipping == UIDrawCall.Clipping.SoftClip)
		{
			return new Vector2(r.z - mClipSoftness.x * 2f, r.w - mClipSoftness.y * 2f);
		}
		return new Vector2(r.z, r.w);
	}

	public override Vector3[] worldCorners
	{
		get
		{
			Vector4 r = finalClipRegion;
			float x0 = r.x - r.z * 0.5f;
			float y0 = r.y - r.w * 0.5f;
			float x1 = x0 + r.z;
			float y1 = y0 + r.w;
			Transform t = transform;
			return new Vector3[] {
				t.TransformPoint(new Vector3(x0, y0, 0f)),
				t.TransformPoint(new Vector3(x0, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y0, 0f)),
			};
		}
	}

	// Sets the clip region; x and y are its bottom-left corner in the parent's space.
	public override void SetRect(float x, float y, float width, float height)
	{
		Vector3 origin = transform.localPosition;
		mClipRange = new Vector4(x + width * 0.5f - origin.x - mClipOffset.x, y + height * 0.5f - origin.y - mClipOffset.y, width, height);
	}
}

// Stand-in for the NGUI widget kit: UITexture, a widget showing a whole texture with a material and shader.
using UnityEngine;

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;
	[SerializeField] Material mMat;
	[SerializeField] Shader mShader;

	public override Texture mainTexture
	{
		get
		{
			if (mTexture != null) return mTexture;
			return mMat != null ? mMat.mainTexture : null;
		}
		set
		{
			if (mTexture != value)
			{
				mTexture = value;
				mChanged = true;
			}
		}
	}

	public override Material material
	{
		get { return mMat; }
		set
		{
			if (mMat != value)
			{
				mMat = value;
				mChanged = true;
			}
		}
	}

	public Shader shader
	{
		get
		{
			if (mShader != null) return mShader;
			return mMat != null ? mMat.shader : null;
		}
		set
		{
			if (mShader != value)
			{
				mShader = value;
				mChanged = true;
			}
		}
	}

	// Sizes the widget to the texture's pixel size.
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		Texture tex = mainTexture;
		if (tex != null) SetDimensions(tex.width, tex.height);
	}
}

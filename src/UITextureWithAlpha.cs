using UnityEngine;

/// <summary>
/// A UITexture drawn with its alpha taken from a second texture: character images ship as a
/// colour texture "chara"+id and a mask "chara"+id+"_mask". The shadow widget shares both.
/// </summary>
public class UITextureWithAlpha : UITexture
{
	[SerializeField]
	private Texture _maskTexture;

	public Texture maskTexture
	{
		get { return _maskTexture; }
		set { _maskTexture = value; }
	}
}

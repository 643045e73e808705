/*
 * Puts an on-demand loaded texture into the banner, hides the banner object when no texture comes
 * back, and tells an optional listener "Complete".
 */
using UnityEngine;
using System;


namespace EVVELIA
{
public class GachaBanner : MonoBehaviour
{
	/** バナーイメージ  */
	public GameObject	bannerimage;
	/** 画像  */
	public UITexture	bannertexture;

	/**　共通コンポートを用いて、提供の画像にセット　 */
	public void SetTexture( string imagename, Action<string> listener = null )
	{
		bannertexture.mainTexture = null;

		VGAssetBundleOnDemandLoader.GetTextureLoader(
			imagename,
			(Func<Texture2D> texture) =>
			{
				if ( texture == null )
				{
					bannerimage.SetActive(false);
					return;
				}
				
	    		bannertexture.mainTexture = texture();
	    		
	    		if ( bannertexture.mainTexture == null )
	    		{
					bannerimage.SetActive(false);
				}

	    		// This is reached even when the delegate gave a null texture, so "Complete" does
	    		// not mean an image is shown.
	    		if ( listener != null )
	    		{
	    			listener("Complete");
	    		}
    			return;
			}
		);
	}
}
}

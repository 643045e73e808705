/*
 * Loads a background sprite asynchronously and reveals it by clearing a black overlay; callers
 * poll CheckLoadEnd to learn when loading has run.
 */
using UnityEngine;
using System.Collections;

namespace EVVELIA
{
	public class ScreenBackGround : MonoBehaviour
	{
		public UI2DSprite _spriteBlack;
		public UI2DSprite _spriteBg;
		bool _loadEnd = false;

		public void SetBackGround(string bgName)
		{
			_loadEnd = false;
			StartCoroutine(SetSprite(bgName));
		}

		/// <summary>
		/// An asset bundle containing the name takes priority. Otherwise the sprite comes from
		/// Resources under background/, and the overlay is cleared only if that load found a
		/// sprite.
		/// </summary>
		IEnumerator SetSprite(string bgName)
		{
			var bundle = VGDownloader.DownloadManager.FindContainsAsset(bgName);

			if (bundle != null) {
				AssetBundleRequest bg = bundle.LoadAsync(bgName, typeof(Sprite));
				yield return bg;
				_spriteBg.sprite2D = bg.asset as Sprite;
				TweenAlpha.Begin(_spriteBlack.gameObject, 0f, 0f);
			} else {
				_spriteBg.sprite2D = Resources.Load<Sprite>("background/" + bgName);

				if ( _spriteBg.sprite2D != null ) {
					TweenAlpha.Begin(_spriteBlack.gameObject, 0f, 0f);
				}
			}
			_loadEnd = true;
		}

		public bool CheckLoadEnd()
		{
			return _loadEnd;
		}

		/// <summary>
		/// Fades the overlay to 0.65 alpha over one second, dimming the background.
		/// </summary>
		public void StartBlackMask()
		{
			TweenAlpha.Begin(_spriteBlack.gameObject, 1f, 0.65f);
		}
	}
}

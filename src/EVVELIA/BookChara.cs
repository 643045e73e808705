/*
 * Fills one character cell of the picture book: SetCharaData stores the static record and, only
 * for an owned entry, requests its small battle texture and sets the rarity sprite, showing the
 * rarity, number and character objects only when owned, while the book number is drawn in every
 * case.
 */
using UnityEngine;

namespace EVVELIA
{
	/// <summary>
	/// CharaBook1 Controllerクラス
	/// </summary>
	public class BookChara : MonoBehaviour
	{
		/// <summary>レアリティアイコン</summary>
		public GameObject	_goRarity;
		/// <summary>図鑑No</summary>
		public GameObject	_goNo;
		/// <summary>背景色</summary>
		public GameObject	_goBG;
		/// <summary>元キャラアイコン</summary>
		public GameObject	_goChara;
		/// <summary>キャラテクスチャ</summary>
		public UITexture	_textureChara;
		public dd_Number	_numNo;
		
		private staticdata.chara	_sdChara;
		
		/// <summary>キャラクター情報の設定</summary>
		public void SetCharaData(staticdata.chara sdChara, bool haveFlag)
		{
			_sdChara = sdChara;
			if (haveFlag) {
				// The callback receives a texture getter; a null getter only logs a warning and
				// leaves the current texture in place.
				VGAssetBundleOnDemandLoader.GetTextureLoader("battle_chara_S" + _sdChara.gra_id, delegate(System.Func<Texture2D> texture) {
					if (texture == null) {
						Debug.LogWarning("battle_chara_S" + _sdChara.gra_id + " notFound.");
						return;
					}
					_textureChara.mainTexture = texture();
				});
				SetRarity(_sdChara.rarity);
			}
			_goRarity.SetActive(haveFlag);
			_goNo.SetActive(haveFlag);
			_goChara.SetActive(haveFlag);
			SetBookNo(_sdChara.zukan);
		}

		private void SetRarity(int rarity)
		{
			string	head	= "icon_rarity_star_0";
			// The rarity is appended as plain text, so rarity 3 gives "icon_rarity_star_03".
			_goRarity.GetComponent<UISprite>().spriteName =  head + rarity; 
		}

		private void SetBookNo(int num){
		
			_numNo.UpdateNumber(num.ToString(), dd_Number.NumberColor.WHITE);
			_numNo.UpdateDepth(15);
		}

	}

}

/*
 * Fills one weapon or material cell of the picture book from static data. SetWeaponData and
 * SetItemData both store the record, load the "icon" texture for its gra_id only when the entry is
 * owned, and draw the book number in every case. Weapons also set the job and rarity sprites when
 * owned, while items always hide the rarity object.
 */
using UnityEngine;

namespace EVVELIA
{
	/// <summary>
	/// Book Controllerクラス
	/// </summary>
	public class BookItem : MonoBehaviour
	{
		private const int _LEVEL_DEPTH = 15;
		
		public GameObject	_goRarity;
		public GameObject	_goWeaponIcon;
		public GameObject	_goNo;
		public GameObject	_goIcon;
		public GameObject	_goBg;

		public dd_Number	_numNo;
		
		public UITexture	_textureEquip;
		
		private staticdata.weapon _sdWeapon;
		private staticdata.item	_sdItem;

		/// <summary>武器情報の設定</summary>
		public void SetWeaponData(staticdata.weapon sdWeapon, bool haveFlag)
		{
			_sdWeapon = sdWeapon;
			if (haveFlag) {
				_textureEquip.mainTexture = VGDownloader.DownloadManager.GetTextureLoader().Invoke(_sdWeapon.gra_id, "icon");
				SetJobIcon(_sdWeapon.job);
				SetRarity(_sdWeapon.rarity);
			}

			_goRarity.SetActive(haveFlag);
			_goWeaponIcon.SetActive(false);
			_goNo.SetActive(haveFlag);
			_goIcon.SetActive(haveFlag);
			SetBookNo(_sdWeapon.zukan);
		}

		public void SetItemData(staticdata.item item, bool haveFlag) 
		{
			_sdItem = item;
			if (haveFlag) {
				_textureEquip.mainTexture = VGDownloader.DownloadManager.GetTextureLoader().Invoke(_sdItem.gra_id, "icon");
			}

			_goRarity.SetActive(false);
			_goWeaponIcon.SetActive(false);
			_goNo.SetActive(haveFlag);
			_goIcon.SetActive(haveFlag);
			SetBookNo(_sdItem.zukan);
		}

		private void SetJobIcon(int job)
		{
			// job indexes CharacterDetailScreen._WEAPON_ICON_NAME directly, so it must be a valid
			// index into that array.
			_goWeaponIcon.GetComponent<UISprite>().spriteName = CharacterDetailScreen._WEAPON_ICON_NAME[job]; 
		}

		private void SetRarity(int rarity)
		{
			string	head	= "icon_rarity_star_0";
			_goRarity.GetComponent<UISprite>().spriteName =  head + rarity; 
		}

		private void SetBookNo(int num){
			
			_numNo.UpdateNumber(num.ToString(), dd_Number.NumberColor.WHITE);
			// _LEVEL_DEPTH keeps the number at depth 15, the same depth the character cell uses.
			_numNo.UpdateDepth(_LEVEL_DEPTH);
		}
	}
	
}

/*
 * Shows a character's attribute icon, weapon icon by job, and first title plus first name, looked
 * up in CharacterDetailScreen's static tables.
 */
using UnityEngine;

namespace EVVELIA {
	public class CharaMini : MonoBehaviour {
		public UISprite _spriteWeaponIcon;
		public UISprite _spriteAtr;
		public UILabel	_labelName;

		public void SetCharaData (staticdata.chara sdChara) {
			_spriteAtr.spriteName = CharacterDetailScreen._ATTRIBUTE_ICON_S_NAME[sdChara.attribute];
			_spriteWeaponIcon.spriteName = CharacterDetailScreen._WEAPON_ICON_NAME [sdChara.job];
			_labelName.text = sdChara.title [0] + " " + sdChara.name [0];
		}
	}
}

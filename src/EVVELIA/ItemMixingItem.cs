/*
 * Drives one icon cell in the mixing and upgrade views: the item texture, held-versus-required
 * counts or a held-only count, a crystal price, a check mark, a clickable button, and a locked
 * look. Screens instantiate the prefab and then call the setters they need.
 */
using UnityEngine;

namespace EVVELIA
{
    public class ItemMixingItem : MonoBehaviour
    {
        [SerializeField]
        dd_Number _numberBase;
        [SerializeField]
        dd_Number _numberValue;
        [SerializeField]
        dd_Number _numberCrystal;
        [SerializeField]
        UISprite _spriteCrystal;
        [SerializeField]
        UISprite _spritePossession;

        public UITexture _texture;

        public UISprite _spriteCheck;

        public GameObject _gotapicon;

        public GameObject _gobutton;

        /// <summary>
        /// A cell counts as full when num &gt;= max. At 3/5, the icon is grayed, the value is red,
        /// the check is hidden and the tap icon is shown. At 5/5, the icon is white and the check
        /// is shown.
        /// </summary>
        public void SetNumber(int num, int max)
        {
			bool full = num >= max;
			SetIconGrayOut(!full);
			_numberValue.color = full ? dd_Number.NumberColor.WHITE : dd_Number.NumberColor.RED;
            _spriteCheck.gameObject.SetActive(full);
            if (_gotapicon != null) _gotapicon.SetActive(!full);

            //值札
            _numberValue.UpdateNumber(num.ToString(), dd_Number.NumberColor.BASECOLOR);
            _numberValue.UpdateDepth(10);

            _numberBase.gameObject.SetActive(true);
            _numberBase.color = dd_Number.NumberColor.WHITE;
            _numberBase.UpdateNumber("/" + max.ToString(), dd_Number.NumberColor.BASECOLOR);
            _numberBase.UpdateDepth(10);
            _spritePossession.gameObject.SetActive(false);
        }
        //素材欄用
        public void SetNumberPossession(int num)
        {
            _numberValue.pivot = dd_Number.Pivot.Center;
            _numberValue.UpdateNumber("x " + num.ToString(), dd_Number.NumberColor.WHITE);
            _numberValue.UpdateDepth(10);
            _numberBase.gameObject.SetActive(false);

        }

        public void SetCrystal(bool visible, int num)
        {
            _spriteCrystal.gameObject.SetActive(visible);
            _numberCrystal.UpdateNumber(num.ToString(), dd_Number.NumberColor.BASECOLOR);
            _numberCrystal.UpdateDepth(10);
        }

        public void SetBackgroundVisible(bool isVisible)
        {
            GetComponent<UISprite>().enabled = isVisible;
        }

        /// <summary>
        /// The screens pass names such as "ITEM_" plus an ID, which ItemMixingDetailScreen parses
        /// back in ButtonClicked.
        /// </summary>
        public void SetButton(bool isEnabled, string name)
        {
            _gobutton.GetComponent<BoxCollider>().enabled = isEnabled;
            _gobutton.GetComponent<MessageTransfar>().enabled = isEnabled;
            _gobutton.name = name;
        }
        


        public void SetIconGrayOut(bool isGrayOut)
        {
            _texture.color = isGrayOut ? Color.gray : Color.white;
        }

        /// <summary>
        /// Hides every counter, the crystal, the check and the tap icon, and darkens the texture to
        /// 0.4 gray.
        /// </summary>
        public void SetItemLock()
        {
            _spriteCrystal.gameObject.SetActive(false);
            _numberBase.gameObject.SetActive(false);
            _numberValue.gameObject.SetActive(false);
            _spritePossession.gameObject.SetActive(false);
            _spriteCheck.gameObject.SetActive(false);
            if (_gotapicon != null) _gotapicon.SetActive(false);
            _texture.color = new Color(0.4f,0.4f,0.4f,1.0f);
        }
    }
}

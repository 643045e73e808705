/*
 * Fills one present row. SetPresentData is for an unclaimed present and names its claim button
 * after the row; SetPresentLogData is for a received present from the log. Both format an epoch
 * time as year/month/day hour:minute and show the message. Both then pick a character icon or a
 * weapon or item icon from the item id. UpdateGetState switches which of the two buttons is
 * active.
 */
namespace EVVELIA
{
	using System;
	using UnityEngine;
	
	public class PresentItem : MonoBehaviour
    {
        public GameObject _prefabChara;
        public GameObject _prefabIcon;
		public GameObject _goIconPos;
        public GameObject _goButtonOn;
        public GameObject _goButtonOff;

        public UILabel _labelText;
        public UILabel _labelTitle;
        public UILabel _labelTime;

        public void SetPresentData(present_t data, string buttonName)
        {
            UpdateGetState(false);

            // The clicked button reports this name, and PresentScreen parses the row index from
            // it.
            _goButtonOn.name = buttonName;
			DateTime date = DDLocalNotification.root.GetEpochTimeToDateTime(data.expire_time);
            _labelTime.text = date.Year.ToString() + "/" + date.Month.ToString("D2") + "/" + date.Day.ToString("D2") + " " + date.Hour.ToString("D2") + ":" + date.Minute.ToString("D2");
			
			_labelText.text = data.message;
			
			// Any id containing "ch" anywhere takes the character branch; every other id goes
			// through the weapon icon.
			if (data.item_id.IndexOf("ch") >= 0)
			{
				dd_Character narikiri = dd_Icon.SetCharaIconData(_goIconPos, _prefabChara, data.item_id, -1);
				// Shrinks the character to 80% and moves it 17 units down.
				narikiri.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
				narikiri.transform.localPosition = new Vector3(0, -17, 0);
				
				staticdata.chara sdChara = narikiri.GetSDChara();
				_labelTitle.text = sdChara.name[0] + " " + sdChara.title[0];
			}
			else
			{
				dd_WeaponIcon wpIcon = dd_Icon.SetWeaponIconData(_goIconPos, _prefabIcon, data.item_id, -1);
				
				staticdata.weapon wp = wpIcon.GetSDWeapon();
				// Weapon data is checked first, then item data. If neither is found, the title
				// keeps its previous text.
				if (wp != null) {
					_labelTitle.text = wp.name + " x" + data.item_num;
					return;
				}
				staticdata.item it = wpIcon.GetSDItem();
				if (it != null) {
					_labelTitle.text = it.name + " x" + data.item_num;
					return;
				}
			}
        }

        public void SetPresentLogData(present_log_t data)
        {
            UpdateGetState(true);

            DateTime date = DDLocalNotification.root.GetEpochTimeToDateTime(data.create_time);
            _labelTime.text = date.Year.ToString() + "/" + date.Month.ToString("D2") + "/" + date.Day.ToString("D2") + " " + date.Hour.ToString("D2") + ":" + date.Minute.ToString("D2");

            _labelText.text = data.message;

            if (data.item_id.IndexOf("ch") >= 0)
            {
                dd_Character narikiri = dd_Icon.SetCharaIconData(_goIconPos, _prefabChara, data.item_id, -1);
                narikiri.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
                narikiri.transform.localPosition = new Vector3(0, -17, 0);

                staticdata.chara sdChara = narikiri.GetSDChara();
                _labelTitle.text = sdChara.name[0] + " " + sdChara.title[0];
            }
            else
            {
                dd_WeaponIcon wpIcon = dd_Icon.SetWeaponIconData(_goIconPos, _prefabIcon, data.item_id, -1);
                staticdata.weapon wp = wpIcon.GetSDWeapon();
                if (wp != null)
                {
                    _labelTitle.text = wp.name + " x" + data.item_num;
                    return;
                }
                staticdata.item it = wpIcon.GetSDItem();
                if (it != null)
                {
                    _labelTitle.text = it.name + " x" + data.item_num;
                    return;
                }
            }
        }

        /// <summary>
        /// true shows the claimed state, with the off button active and the on button hidden.
        /// </summary>
        public void UpdateGetState(bool getFlag)
        {
            if (getFlag)
            {
                _goButtonOn.SetActive(false);
                _goButtonOff.SetActive(true);
            }
            else
            {
                _goButtonOn.SetActive(true);
                _goButtonOff.SetActive(false);
            }
        }
    }
}

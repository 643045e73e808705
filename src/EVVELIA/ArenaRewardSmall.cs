/*
 * Fills one reward cell from an id string. The first two characters choose the kind and the rest
 * is the numeric id: "ch" gives a character icon, "wp" a weapon icon and "it" an item icon. Each
 * branch places the icon under _goIconPos and sets the name and count. The level warning appears
 * only for a character shown at max level.
 */
namespace EVVELIA
{
	using UnityEngine;

	// アリーナ報酬 報酬1個表示
	public class ArenaRewardSmall : MonoBehaviour
	{
		public GameObject _goIconPos;
		public GameObject _prefabChara_s;
		public GameObject _prefabWeaponIcon;
        public dd_Number _numItem;  // 個数
        public UILabel _labelName;
        public UILabel _labelGold;
        public UILabel _labelWarning; // 最大値実装注意

        string _num;

		public void SetRewardData(string itemId, int itemNum, bool maxlevel = true)
		{
			// The text after the first two characters must be a number: "wp105" gives 105, and
			// anything non-numeric makes int.Parse throw before anything is shown.
			int id = int.Parse (itemId.Substring (2));


            _labelGold.text = string.Empty;

			// The three kind checks are separate if statements, and each uses IndexOf to test
			// whether its marker appears in the id.
			if (itemId.IndexOf("ch") >= 0) {
				staticdata.chara sdChara = dd_DataPool.root.GetSDCharaData (id);
				GameObject go = NGUITools.AddChild (_goIconPos, _prefabChara_s);
				go.transform.localScale = new Vector3 (0.8f, 0.8f, 1f);
				go.transform.localPosition = new Vector3 (0f, -17f, 0f);
				dd_Character script = go.GetComponent<dd_Character> ();
				script.Initialize ();
                chara_t chara = dd_DataPool.root.GetMaxCharaData(sdChara);
                // Passing false switches to the minimum-level data, which is what the total-reward
                // rows request.
                if (!maxlevel)
                {
                    chara = dd_DataPool.root.GetMinCharaData(sdChara);
                }
				script.SetCharaData (chara, sdChara);
				script.InactiveCharaParam ();

				_labelName.text = sdChara.name [0];
                _numItem.UpdateNumber("x" + itemNum.ToString(), dd_Number.NumberColor.BASECOLOR, false);
				_numItem.UpdateDepth (35);

                if (maxlevel)
                {
                    // Client text 124 supplies the warning shown next to max-level character
                    // stats.
                    staticdata.clientText sdText = dd_DataPool.root.GetSDClientTextData(124);
                    _labelWarning.text = sdText.message;
                    _labelWarning.gameObject.SetActive(true);
                }
                else
                {
                    _labelWarning.gameObject.SetActive(false);
                }
            }

			if (itemId.IndexOf("wp") >= 0) {
				staticdata.weapon sdWeapon = dd_DataPool.root.GetSDWeaponData (id);
				GameObject go = NGUITools.AddChild (_goIconPos, _prefabWeaponIcon);
				dd_WeaponIcon script = go.GetComponent<dd_WeaponIcon> ();
                script.Initialize();
                script.SetWeaponData (sdWeapon);
				_labelName.text = sdWeapon.name;
				_numItem.UpdateNumber ("x" + itemNum.ToString(), dd_Number.NumberColor.BASECOLOR, false);
				_numItem.UpdateDepth (35);

                _labelWarning.gameObject.SetActive(false);
            }

			if (itemId.IndexOf("it") >= 0) {
				dd_DataPool.ItemData item = new dd_DataPool.ItemData ();
				item.num = itemNum;
				item.sd = dd_DataPool.root.GetSDItemData (id);
				GameObject go = NGUITools.AddChild (_goIconPos, _prefabWeaponIcon);
				dd_WeaponIcon script = go.GetComponent<dd_WeaponIcon> ();
				script.Initialize ();
				script.SetItemData (item);
				_labelName.text = item.sd.name;
                // Item "it3" shows its amount in the gold label as count plus name, for example
                // "500 name", instead of the x-count number.
                if (itemId == "it3")
                {
                    _labelGold.text = itemNum.ToString() + " " + item.sd.name;
                }
                else
                {
                    _numItem.UpdateNumber("x" + itemNum.ToString(), dd_Number.NumberColor.BASECOLOR, false);
                    _numItem.UpdateDepth(35);
                }

                _labelWarning.gameObject.SetActive(false);
            }
		}
	}
}

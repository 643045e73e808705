/*
 * Adds a weapon-icon prefab 100 units below this object's origin and fills it from the item data.
 * It then labels the entry with the item's name and count separated by a space; for example, a
 * count of 3 gives "name 3".
 */
namespace EVVELIA
{
	using UnityEngine;

	// アリーナ報酬 アイテム表示
	public class ArenaRewardItem : MonoBehaviour
	{
		public GameObject _prefabWeaponIcon;
        public GameObject _goName;

		public void UpdateItem(dd_DataPool.ItemData item)
		{
			GameObject go = NGUITools.AddChild (this.gameObject, _prefabWeaponIcon);
			go.transform.localPosition = new Vector3 (0f, -100f, 0f);
			dd_WeaponIcon script = go.GetComponent<dd_WeaponIcon> ();
            script.Initialize();
            script.SetItemData(item);

            _goName.GetComponent<UILabel>().text = item.sd.name + " " + item.num.ToString();
        }
	}
}

/*
 * Places a weapon icon 150 units left and 100 units down inside this object, then shows the
 * weapon's name and its base HP, SPD, ATK and DEF in white.
 */
namespace EVVELIA
{
	using UnityEngine;

	// アリーナ報酬 武器表示
	public class ArenaRewardWeapon : MonoBehaviour
	{
		public GameObject _prefabWeaponIcon;
		public GameObject _goParamHP;
		public GameObject _goParamSPD;
		public GameObject _goParamATK;
		public GameObject _goParamDEF;
		public GameObject _goName;

		public void UpdateWeapon(staticdata.weapon sdWeapon)
		{
			GameObject go = NGUITools.AddChild (this.gameObject, _prefabWeaponIcon);
			go.transform.localPosition = new Vector3 (-150f, -100f, 0f);
			dd_WeaponIcon script = go.GetComponent<dd_WeaponIcon> ();
			script.Initialize ();
			script.SetWeaponData (sdWeapon);

			// The four stat numbers are looked up from their holder objects on every call, so each
			// holder must carry a dd_Number component.
			dd_Number numHP = _goParamHP.GetComponent<dd_Number> ();
			dd_Number numSPD = _goParamSPD.GetComponent<dd_Number> ();
			dd_Number numATK = _goParamATK.GetComponent<dd_Number> ();
			dd_Number numDEF = _goParamDEF.GetComponent<dd_Number> ();

			// The values shown are the def_ fields of the static weapon record.
			numHP.UpdateNumber (sdWeapon.def_hp.ToString (), dd_Number.NumberColor.WHITE, false);
			numSPD.UpdateNumber (sdWeapon.def_spd.ToString (), dd_Number.NumberColor.WHITE, false);
			numATK.UpdateNumber (sdWeapon.def_atk.ToString (), dd_Number.NumberColor.WHITE, false);
			numDEF.UpdateNumber (sdWeapon.def_def.ToString (), dd_Number.NumberColor.WHITE, false);

			_goName.GetComponent<UILabel>().text = sdWeapon.name;
		}

	}
}

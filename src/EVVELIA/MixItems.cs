/*
 * Fills one recipe row: the product icon and title, the material icons with owned and required
 * counts, an optional coin cost and the state of the mix button. Initialize must come before the
 * icon setters, because SetItem, SetWeapon and SetMaterialWeapon read _islock to mask their icons.
 * Each icon is instanced from one prefab and named Button_Item_, Button_Weapon_ or
 * Button_MaterialWeapon_ plus an ID, which the owning screen can parse from taps. SetMixMax and
 * SetCoin can only turn the mix button off.
 */
using UnityEngine;

namespace EVVELIA
{
	public class MixItems : MonoBehaviour
	{
		public GameObject	_prefabicon;
		public	UILabel		_labeltitle;
		public	UILabel		_labellevellimit;
		public GameObject	_golevelcover;
		public	GameObject	_parentmain;
		public	GameObject	_parentmaterial;
		public	GameObject	_gobutton;
		public	GameObject	_gobuttoncover;
		public	UIGrid		_materialgrid;
		public dd_Number _numcoin;

		private bool _islock;
		private dd_WeaponIcon _mainicon;

		/// <summary>
		/// Only the locked case changes anything; an unlocked row keeps the prefab's default
		/// visibility.
		/// </summary>
		public void Initialize(bool islock, int locklevel = -1)
		{
			_islock = islock;
			if (_islock)
			{
				// Takes the level-limit text from client text 119 with $LEVEL$ replaced; when that
				// entry is missing, it uses LEVEL: followed by the number.
				staticdata.clientText sclt =  dd_DataPool.root.GetSDClientTextData (119);
				if( sclt != null){
				   _labellevellimit.text = (sclt.message).Replace("$LEVEL$",locklevel.ToString());
				}else{
				  _labellevellimit.text = "LEVEL:" + locklevel.ToString();
				}
				_golevelcover.SetActive(true);
				_gobutton.SetActive(false);
				_gobuttoncover.SetActive(true);
			}
		}

		public void SetMixMax(bool ismax)
		{
			// Only hides the button; passing false leaves the current state as it is.
			if (ismax)
			{
				_gobutton.SetActive(false);
				_gobuttoncover.SetActive(true);
			}
		}

		public void SetButtonName(string buttonname)
		{
			_gobutton.name = buttonname;
		}

		public void SetCoin(int coin)
		{
			if (_numcoin != null)
			{
                // The cost turns gray and the mix button is hidden when the player's coins fall
                // short; 50 coins against a cost of 80 gives gray.
                bool isenough = DATAPOOL.root.pc.coin >= coin;
				dd_Number.NumberColor color = dd_Number.NumberColor.GRAY;
				if (isenough)
				{
					color = dd_Number.NumberColor.BASECOLOR;
				}
                _numcoin.UpdateNumber(coin.ToString(), color, false);
				_numcoin.UpdateDepth(10);
				if (!isenough)
				{
					SetMixMax(true);
				}
			}
		}

		public void SetMainItem(string itemid)
		{
			// Product ids containing it are shown as items with the owned count and max -1, which
			// is a plain icon; ids containing wp are shown as weapons. Any other id adds no icon.
			if (itemid.Contains ("it")) {
				int num = dd_DataPool.root.GetItemNum(itemid);
				int max = -1;
				staticdata.item sditem = dd_DataPool.root.GetSDItemData(itemid);
				_mainicon = SetItem(_parentmain, sditem, num, max, 1.0f);
				if (_labeltitle != null) {
					_labeltitle.text = sditem.name;
				}
			} else if (itemid.Contains ("wp")) {
				staticdata.weapon sdweapon = dd_DataPool.root.GetSDWeaponData (itemid);
				_mainicon = SetWeapon (_parentmain, sdweapon, 1.0f);
				if (_labeltitle != null) {
					_labeltitle.text = sdweapon.name;
				}
			}
			
		}

		/// <summary>
		/// Each material's owned count is shown against its required count, then the grid lays the
		/// icons out.
		/// </summary>
		public void SetMaterials(staticdata.itemmix_material[] materials)
		{
			for (int i = 0; i < materials.Length; ++i)
			{
				int num = dd_DataPool.root.GetItemNum(materials[i].id);
				int max = materials[i].num;
				staticdata.item sditem = dd_DataPool.root.GetSDItemData(materials[i].id);
				SetItem(_parentmaterial, sditem, num, max, 0.8f);
			}
			_materialgrid.Reposition();
		}

		/// <summary>
		/// The first entry is a weapon instance id, shown with its equip state; the rest are item
		/// ids paired by index with their required counts in materialnum.
		/// </summary>
		public void SetMaterials(int[] materials, int[] materialnum)
		{
			for (int i = 0; i < materials.Length; ++i)
			{
				if (i == 0)
				{
					weapon_t weapon = dd_DataPool.root.GetWeaponData(materials[i]);
					SetMaterialWeapon(_parentmaterial, weapon, 0.8f);
					continue;
				}
				int num = dd_DataPool.root.GetItemNum(materials[i]);
				int max = materialnum[i];
				staticdata.item sditem = dd_DataPool.root.GetSDItemData(materials[i]);
				SetItem(_parentmaterial, sditem, num, max, 0.8f);
			}
			_materialgrid.Reposition();
		}


		private dd_WeaponIcon SetItem(GameObject parent, staticdata.item itemdata, int num, int max, float viewrate)
		{
			GameObject icon = NGUITools.AddChild(parent,_prefabicon);
			NGUITools.SetLayer(icon, parent.layer);
			icon.name = "Button_Item_" + itemdata.ID;
			icon.transform.localScale = new Vector3(viewrate,viewrate,1.0f);

			dd_WeaponIcon button = icon.GetComponent<dd_WeaponIcon>();
			button.Initialize();
			// max -1 shows a plain item icon; any other value shows owned/required material
			// counts.
			if (max != -1)
			{
				button.SetMaterialIcon(itemdata, num, max);
			}
			else
			{
				button.SetItemData(itemdata);
			}

			if (_islock)
			{
				button.SetMask();
			}

			return button;
		}

		private dd_WeaponIcon SetWeapon(GameObject parent, staticdata.weapon weapondata, float viewrate)
		{
			GameObject icon = NGUITools.AddChild(parent, _prefabicon);
			NGUITools.SetLayer(icon, parent.layer);
			icon.name = "Button_Weapon_" + weapondata.ID;
			icon.transform.localScale = new Vector3(viewrate, viewrate, 1.0f);

			dd_WeaponIcon button = icon.GetComponent<dd_WeaponIcon>();
			button.Initialize();
			button.SetWeaponData(weapondata);

			if (_islock)
			{
				button.SetMask();
			}

			return button;
		}

		private void SetMaterialWeapon(GameObject parent, weapon_t weaponparam, float viewrate)
		{
			GameObject icon = NGUITools.AddChild(parent, _prefabicon);
			NGUITools.SetLayer(icon, parent.layer);
            icon.name = "Button_MaterialWeapon_" + weaponparam.id;
			icon.transform.localScale = new Vector3(viewrate, viewrate, 1.0f);
			
			dd_WeaponIcon button = icon.GetComponent<dd_WeaponIcon>();
			button.Initialize();
			button.SetWeaponData(weaponparam);
			
			if (_islock)
			{
				button.SetMask();
			}
			// Marks the material weapon when the player has it equipped.
			if (dd_DataCommon.root.CheckEquipWeapon(weaponparam))
			{
				button.SetActiveEquip(true);
			}
		}

		public dd_WeaponIcon GetMainIcon(){
			return _mainicon;
		}
	}
}

/*
 * Dialog shown when a gimmick yields a weapon or an item. dd_DataCommon.root._dialogType chooses
 * the branch. The weapon branch shows the stat panel and the weapon icon; the item branch hides
 * the stats and centers the icon. Both read their data from dd_DataCommon.root. The name they
 * write into _labelName then becomes the $item_name$ replacement for the base, so the fill methods
 * must run before base.CreateScreen.
 */
using UnityEngine;
using System;
using EVVELIA;

namespace EVVELIA
{
	public class DialogGimmickItemGet : DialogGimmickBase 
	{
		

		public const int _TYPE_WEAPON = 0;
		public const int _TYPE_ITEM = 1;

		public GameObject _prefabWeapon;
		public GameObject _goParam;
		public GameObject _goIcon;
		public dd_Number _numHp;
		public dd_Number _numSpd;
		public dd_Number _numAtk;
		public dd_Number _numDef;
		public UILabel _labelName;
		public UILabel _labelDetail;

		private dd_WeaponIcon _weaponIcon;
		private weapon_t _weaponData;
		private staticdata.weapon _sdWeaponData;
		private dd_DataPool.ItemData _itemData;
		private int _type;

		public override void CreateScreen( int id, DialogAction listener, System.Object option )
		{
			_type = dd_DataCommon.root._dialogType;

			// A type other than the two constants fills nothing, and _labelName keeps its prefab
			// text.
			switch( _type )
			{
			case _TYPE_WEAPON:
				_goParam.SetActive(true);
				_weaponData = dd_DataCommon.root._weaponData;
				_sdWeaponData = dd_DataPool.root.GetSDWeaponData( _weaponData.weapon_id );
				// When the master data lookup finds nothing, the window opens without an icon or
				// stats.
				if( _sdWeaponData == null ) {
					Debug.Log( "_sdWeaponData = null" );
				} else {
					SetWeaponData();
				}
				
				break;
			case _TYPE_ITEM:
				_goParam.SetActive(false);
				var goIconPos = _goIcon.transform.localPosition;
				// With the stat panel hidden, the icon moves to x = 0 and keeps its y and z.
				_goIcon.transform.localPosition = new Vector3( 0, goIconPos.y, goIconPos.z );
				_itemData = dd_DataCommon.root._itemData;
				if( _itemData == null ) {
					Debug.Log( "_itemData = null" );
				} else {
					SetItemData();
				}

				break;
			}

			// This reads the name that SetWeaponData or SetItemData just wrote, which is why
			// base.CreateScreen runs last.
			ReplaceTable[] replace = new ReplaceTable[]{ new ReplaceTable( "$item_name$", _labelName.text ) };
			base.CreateScreen( id, listener, new DialogCommon.IdWithReplacer( CDIALOG_ID.NETWORK_ERROR, replace  ) );
		}

		protected override void OnOpenScreen()
		{
			// Jingle 3 is the value of DefConst.JINGLE.TREASURE_GET.
			RootController.root.soundController.PlayJINGLE( 3 );//sound
			
			base.OnOpenScreen();
		}

		protected override void OnCloseScreen()
		{
			RootController.root.dialogController.OnCloseScreen( this.gameObject );
		}

		private void SetWeaponData()
		{
			GameObject contentRoot = contentsRoot.Find("Anchor/Panel_Window/CharacterPos").gameObject;
			// Each call adds a new icon child under CharacterPos.
			GameObject weaponObj = NGUITools.AddChild(contentRoot, _prefabWeapon);
			_weaponIcon = weaponObj.GetComponent<dd_WeaponIcon>();
			_weaponIcon.Initialize();
			_weaponIcon.SetWeaponData( _sdWeaponData );

			_numHp.UpdateNumber( _sdWeaponData.def_hp.ToString(), dd_Number.NumberColor.WHITE, false );
			_numHp.UpdateDepth( 15 );
			_numSpd.UpdateNumber( _sdWeaponData.def_spd.ToString(), dd_Number.NumberColor.WHITE, false );
			_numSpd.UpdateDepth( 15 );
			_numAtk.UpdateNumber( _sdWeaponData.def_atk.ToString(), dd_Number.NumberColor.WHITE, false );
			_numAtk.UpdateDepth( 15 );
			_numDef.UpdateNumber( _sdWeaponData.def_def.ToString(), dd_Number.NumberColor.WHITE, false );
			_numDef.UpdateDepth( 15 );
			_labelName.text = _sdWeaponData.name;
			_labelDetail.text = _sdWeaponData.text;
		}

		private void SetItemData()
		{
			GameObject contentRoot = contentsRoot.Find("Anchor/Panel_Window/CharacterPos").gameObject;
			// Items reuse the weapon icon prefab, filled through its SetItemData method.
			GameObject weaponObj = NGUITools.AddChild(contentRoot, _prefabWeapon);
			_weaponIcon = weaponObj.GetComponent<dd_WeaponIcon>();
			_weaponIcon.Initialize();
			_weaponIcon.SetItemData( _itemData.sd );

			_labelName.text = _itemData.sd.name;
			_labelDetail.text = _itemData.sd.text;
		}
	}
}

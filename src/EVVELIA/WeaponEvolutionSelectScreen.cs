/*
 * Lists every evolution open to the weapons in DATAPOOL. Each weapon adds one EvolutionWeapon per
 * evolution path in its static data, and each of these becomes a row built from a prefab inside a
 * scroll view. Each row gets a flag telling whether the evolved level is above the selected
 * building's level. Sorting only moves and renames rows; clicks map back through the index kept in
 * each button name, so _weapons keeps its original order. Choosing a row stores its plan in shared
 * common data and opens the confirm screen.
 */
using LWF;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EVVELIA
{
public class WeaponEvolutionSelectScreen : ScreenBase
{
	#region 武器進化合成のデータ
	/// <summary>
	/// One evolution path of one owned weapon. Index 0 of _materialids holds that weapon's id (not
	/// its weapon_id) with a count of 1, and the static materials follow from index 1.
	/// </summary>
	public class EvolutionWeapon
	{
		public weapon_t _baseweaponparam;
		public int _evolutionindex;
		public int _evolutionweaponid;
		public staticdata.weapon _evolutionweapondata;
		public int[] _materialids;
		public int[] _materialnum;
		public int _coin;
		public int _level;	// 進化後のレベル
	}
	#endregion

	public dd_Number _numweaponnum;
	public dd_Number _numweaponmax;
	public dd_Number _numbuildinglevel;

	public GameObject _prefabmixweapon;
	public dd_ScrollBar _scrollvar;
	public UIScrollView _scrollview;
	public GameObject _parent;
	public GameObject _bordertop;
	public GameObject _borderbottom;

	private GameObject[] _goweapons;
	private dd_WeaponIcon[] _evolutionweapons;
	private List<EvolutionWeapon> _weapons;

	public override void CreateScreen()
	{
		_scrollvar.SetScrollBar( 560 );

		dd_DataCommon.root.InitializeEquipWeaponList();

		_weapons = new List<EvolutionWeapon>();

		// 武器リスト生成
		if( DATAPOOL.root.weapon != null && DATAPOOL.root.weapon.Length > 0 )
		{
			foreach( weapon_t pw in DATAPOOL.root.weapon )
			{
				staticdata.weapon sdw = dd_DataPool.root.GetSDWeaponData( pw.weapon_id );
				// A weapon with no static data or no evolution list adds no rows.
				if( sdw == null ) { continue; }
				if( sdw.evolution == null ) { continue; }

				for( int i = 0; i < sdw.evolution.Length; i++ )
				{
					EvolutionWeapon ew = new EvolutionWeapon();
					ew._baseweaponparam = pw;
					ew._evolutionindex = i;
					ew._evolutionweaponid = sdw.evolution[i].weapon_id;
					ew._evolutionweapondata = dd_DataPool.root.GetSDWeaponData( sdw.evolution[i].weapon_id );
					ew._coin = sdw.evolution[i].money;
					// フィールドweaponのIDと進化元武器のweaponIDを相互参照させるためようのデータ
					ew._materialids = new int[sdw.evolution[i].material.Length+1];
					ew._materialnum = new int[sdw.evolution[i].material.Length+1];
					ew._materialids[0] = pw.id;
					ew._materialnum[0] = 1;
					// The evolved weapon's static level, compared with the building level further
					// down.
					ew._level = ew._evolutionweapondata.lv;

					for( int j = 0; j < sdw.evolution[i].material.Length; j++ )
					{
						ew._materialids[j+1] = sdw.evolution[i].material[j];
						ew._materialnum[j+1] = sdw.evolution[i].num[j];
					}
					_weapons.Add( ew );
				}
			}
		}
		
		_numweaponnum.UpdateNumber( dd_DataPool.root.GetTotalWeaponNum().ToString(), dd_Number.NumberColor.BASECOLOR, false );
		_numweaponmax.UpdateNumber( "/" + DATAPOOL.root.pc.weapon_num_max.ToString(), dd_Number.NumberColor.BASECOLOR, false );
		_numweaponnum.UpdateDepth( 10 );
		_numweaponmax.UpdateDepth( 10 );

		// 建物から作れる武器のレベルを参照
		int lv = 1;
		town_building_t building = dd_DataPool.root.GetBuildingData(dd_DataCommon.root._selectTownIndex);
		if(building != null)
		{
			lv = building.level;
			_numbuildinglevel.UpdateNumber(lv.ToString(), dd_Number.NumberColor.BASECOLOR, false);
			_numbuildinglevel.UpdateDepth( 10 );
		}

		if( _weapons.Count > 0 )
		{
			_goweapons = new GameObject[_weapons.Count];
			_evolutionweapons = new dd_WeaponIcon[_weapons.Count];
			for( int i = 0; i < _weapons.Count; i++ )
			{
				Debug.Log( "weapon:" + _weapons[i]._materialids[0] + " level:" + _weapons[i]._level );
				_goweapons[i] = NGUITools.AddChild( _parent, _prefabmixweapon );
				NGUITools.SetLayer( _goweapons[i], _parent.layer );
				_goweapons[i].name = "Evolution_" + i.ToString( "D3" );
				// True when the evolved level is above the building level, for example evolved
				// level 3 against building level 2.
				bool unlock = ( _weapons[i]._level > lv ? true : false );
			
				MixItems script = _goweapons[i].GetComponent<MixItems>();
				script.Initialize( unlock, _weapons[i]._level );
				// The button name keeps the index into _weapons, which ButtonClicked parses.
				// Sorting never renames buttons, so this mapping survives any reordering.
				script.SetButtonName( "Button_Evolution_" + i );
				script.SetMainItem( "wp" + _weapons[i]._evolutionweaponid );
				script.SetMaterials( _weapons[i]._materialids, _weapons[i]._materialnum );
				script.SetCoin( _weapons[i]._coin );
			
				_evolutionweapons[i] = script.GetMainIcon();
			}

			_bordertop.transform.localPosition = new Vector3( 0, 65, 0 );
			// Rows are 130 apart, starting at y 0, and the borders sit half a row outside them.
			// With three rows the bottom border is at -(3*130-65) = -325.
			_borderbottom.transform.localPosition = new Vector3( 0, ( _weapons.Count * 130 - 65 ) * -1, 0 );
		}
		
		_scrollview.SetDragAmount( 0, 0, true );
		_scrollview.ResetPosition();

		// Applies the stored sort order as soon as the list is built.
		if( _weapons.Count > 0 ) { this.OnSort( null, string.Empty ); }
		
		base.CreateScreen();
	}

	// ソート
	protected void OnSort( GameObject go, string result )
	{
		// This guard also covers the sort dialog callback when no rows were built.
		if( _evolutionweapons == null ) { return; }
		if( _evolutionweapons.Length == 0 ) { return; }

		RootController.root.mainStatus.UpdateSort( dd_DataCommon.root._sortID );
		_evolutionweapons = sorting( dd_DataCommon.root._sortID, _evolutionweapons );
	}

	protected dd_WeaponIcon[] sorting( MainStatus.SORT sortid, dd_WeaponIcon[] evolutionweapons )
	{
		// Indexed by the numeric value of the sort id, so this order must match MainStatus.SORT.
		// The null slot at index 6 keeps the current order.
		MainStatus.SortWeaponFunc[] list = { MainStatus.SortRarity, 
			MainStatus.SortHP, 
			MainStatus.SortATK, 
			MainStatus.SortDEF, 
			MainStatus.SortSPD, 
			MainStatus.SortType,
			null, //There is no sort target as a property of T
			MainStatus.SortGet };

		//↑で定義した関数のデリゲートから、実際に利用する関数を選択する  
		MainStatus.SortWeaponFunc func = list[(int)sortid];
		dd_WeaponIcon[] ret = ( func != null ? func(evolutionweapons) : evolutionweapons );

		for( int i = 0; i < ret.Length; i++ )
		{
			// Relies on the icon sitting two levels below its row object. The row is renamed and
			// moved to its sorted place, so the third row goes to y -260.
			Transform t = ret[i].transform.parent.parent;
			t.gameObject.name = "Evolution_" + i.ToString( "D3" );
			t.localPosition = new Vector3( 0, -130 * i, 0 );
		}

		return ret;
	}

	public class EvolWeapon
	{
		public staticdata.weapon sdWeapon;
		public int evolNum;
		public List<int> idList;
	}

	private void FixedUpdate()
	{
		if( _goweapons == null ) { return; }
		if( _goweapons.Length <= 0 ) { return; }

		int len = _goweapons.Length;
		for( int i = 0; i < len; i++ )
		{
			SetMenuVisible( -1, _goweapons[i] );
		}
	}
	
	public void ButtonClicked( string buttonname )
	{
		switch( buttonname )
		{
		case "Button_Back":
			RootController.root.screenController.SetScreen( SCREEN_ID.TOWN_TOP_SCREEN );
			break;
			
		case "Button_Sort":
			dd_DataCommon.root._sortWeaponFlag = true;
			RootController.root.dialogController.SetDialog( DIALOG_ID.SORT_DIALOG, OnSort );
			break;
			
		default:
			// --- 武器進化
			if( buttonname.StartsWith( "Button_Evolution_" ) != false )
			{
				int idx = int.Parse( buttonname.Substring( "Button_Evolution_".Length ) );
				// The plan reaches the confirm screen through shared data, so it must be stored
				// before the switch.
				dd_DataCommon.root._evolutionweapon = _weapons[idx];
				RootController.root.screenController.SetScreen( SCREEN_ID.WEAPON_EVOLUTION_CONFIRM_SCREEN );
			}
			else
			// --- 通常ポップアップ(素材)
			if( buttonname.StartsWith( "Button_Item_" ) != false )
			{
				int item_id = int.Parse( buttonname.Substring( "Button_Item_".Length ) );

				// 素材アイテム
				dd_DataCommon.root._dialogType = 2;
				dd_DataCommon.root._sdItemData = dd_DataPool.root.GetSDItemData( item_id );
				RootController.root.dialogController.SetDialog( DIALOG_ID.WEAPON_DETAIL, null );
			}
			else
			// --- 通常ポップアップ(進化後)
			if( buttonname.StartsWith( "Button_Weapon_" ) != false )
			{
				int weapon_id = int.Parse( buttonname.Substring( "Button_Weapon_".Length ) );

				// 進化後の武器
				dd_DataCommon.root._dialogType = 1;
				dd_DataCommon.root._sdWeaponData = dd_DataPool.root.GetSDWeaponData( weapon_id );
				RootController.root.dialogController.SetDialog( DIALOG_ID.WEAPON_DETAIL, null );
			}
			else
			// --- 通常ポップアップ(進化元)
			if( buttonname.StartsWith( "Button_MaterialWeapon_" ) != false )
			{
				// Unlike the other detail popups, this one loads an owned weapon (type 0) instead
				// of static data.
				int weapon_id = int.Parse( buttonname.Substring( "Button_MaterialWeapon_".Length ) );

				dd_DataCommon.root._dialogType = 0;
				dd_DataCommon.root._weaponData = dd_DataPool.root.GetWeaponData( weapon_id );
				RootController.root.dialogController.SetDialog( DIALOG_ID.WEAPON_DETAIL, null );
			}
			break;
		}
	}

	/// <summary>
	/// A long press does exactly what a click does.
	/// </summary>
	public void ButtonLongPressed( string btnname ) { ButtonClicked( btnname ); }
}
}

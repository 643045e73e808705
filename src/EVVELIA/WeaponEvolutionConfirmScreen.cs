/*
 * Shows one weapon evolution, using the plan that the select screen stored in shared common data.
 * It displays the before and after stats, one icon per required material with the owned and
 * required counts, and the coin cost. The decide button is enabled only when every material count
 * and the coin total are met; pressing it masks the UI and sends the evolution request. On success
 * the graphic ids gathered here are stored for the effect screen, which clears the network mask
 * once its animation is ready.
 */
using LWF;
using UnityEngine;

namespace EVVELIA
{
public class WeaponEvolutionConfirmScreen : ScreenBase
{
	public GameObject _prefabicon;
	public GameObject _prefabmaterial;

	public UILabel _labelbeforename;
	public GameObject _goboforepos;
	public dd_Number _numbeforehp;
	public dd_Number _numbeforespd;
	public dd_Number _numbeforeatk;
	public dd_Number _numbeforedef;

	public UILabel _labelaftername;
	public GameObject _goafterpos;
	public dd_Number _numafterhp;
	public dd_Number _numafterspd;
	public dd_Number _numafteratk;
	public dd_Number _numafterdef;

	public GameObject _gomaterialpos;
	public dd_Number _numcoin;
	public UIGrid _materialgrid;
	public UIButton _buttondecide;

	/// <summary>
	/// Plan picked on the select screen. Slot 0 of its material arrays holds the base weapon
	/// itself, not an item.
	/// </summary>
	private WeaponEvolutionSelectScreen.EvolutionWeapon _evolution;
	private staticdata.weapon _beforeweapon;
	private staticdata.weapon _afterweapon;

	/// <summary>
	/// Seven graphic ids handed to the effect screen. Index 0 is the base weapon, 1 the evolved
	/// weapon, 2 stays empty, and 3 onward hold the materials, so at most four materials fit.
	/// </summary>
	private string[] _graphiclabels;


	public override void CreateScreen()
	{
		_evolution = dd_DataCommon.root._evolutionweapon;
		_beforeweapon = dd_DataPool.root.GetSDWeaponData( _evolution._baseweaponparam.weapon_id );
		_afterweapon = _evolution._evolutionweapondata;

		// Every entry starts empty because the effect screen skips empty entries when it counts
		// materials.
		_graphiclabels = new string[7];
		for( int i = 0; i < 7; i++ ) { _graphiclabels[i] = string.Empty; }
		_graphiclabels[0] = _beforeweapon.gra_id;
		_graphiclabels[1] = _afterweapon.gra_id;

		GameObject go = NGUITools.AddChild( _goboforepos, _prefabicon );
		// The name carries the weapon ID so that ButtonClicked can parse it back from a click and
		// open that weapon's detail dialog.
		go.name = "Button_Weapon_" + _beforeweapon.ID;
		NGUITools.SetLayer( go, _goafterpos.layer );
		dd_WeaponIcon icon = go.GetComponent<dd_WeaponIcon>();
		icon.Initialize();
		icon.SetWeaponData( _beforeweapon );

		_labelbeforename.text = _beforeweapon.name;
		_numbeforehp.UpdateNumber( _beforeweapon.def_hp.ToString(), dd_Number.NumberColor.BASECOLOR, false );
		_numbeforehp.UpdateDepth( 15 );
		_numbeforespd.UpdateNumber( _beforeweapon.def_spd.ToString(), dd_Number.NumberColor.BASECOLOR, false );
		_numbeforespd.UpdateDepth( 15 );
		_numbeforeatk.UpdateNumber( _beforeweapon.def_atk.ToString(), dd_Number.NumberColor.BASECOLOR, false );
		_numbeforeatk.UpdateDepth( 15 );
		_numbeforedef.UpdateNumber( _beforeweapon.def_def.ToString(), dd_Number.NumberColor.BASECOLOR, false );
		_numbeforedef.UpdateDepth( 15 );

		GameObject go2 = NGUITools.AddChild( _goafterpos, _prefabicon );
		go2.name = "Button_Weapon_" + _afterweapon.ID;
		NGUITools.SetLayer( go2, _goafterpos.layer );
		dd_WeaponIcon icon2 = go2.GetComponent<dd_WeaponIcon>();
		icon2.Initialize();
		icon2.SetWeaponData( _afterweapon );

		_labelaftername.text = _afterweapon.name;
		_numafterhp.UpdateNumber( _afterweapon.def_hp.ToString(), dd_Number.NumberColor.BASECOLOR, false );
		_numafterhp.UpdateDepth( 15 );
		_numafterspd.UpdateNumber( _afterweapon.def_spd.ToString(), dd_Number.NumberColor.BASECOLOR, false );
		_numafterspd.UpdateDepth( 15 );
		_numafteratk.UpdateNumber( _afterweapon.def_atk.ToString(), dd_Number.NumberColor.BASECOLOR, false );
		_numafteratk.UpdateDepth( 15 );
		_numafterdef.UpdateNumber( _afterweapon.def_def.ToString(), dd_Number.NumberColor.BASECOLOR, false );
		_numafterdef.UpdateDepth( 15 );

		bool flag = true;
		// Starts at 1 to skip slot 0, the base weapon entry. For a plan with two materials the
		// arrays have length 3, and the ids land in _graphiclabels[3] and [4].
		for( int i = 1; i < _evolution._materialids.Length; i++ )
		{
			int itemid = _evolution._materialids[i];
			int reqnum = _evolution._materialnum[i];

			dd_DataPool.ItemData itemdata = dd_DataPool.root.GetItemData( _evolution._materialids[i] );

			GameObject go4 = NGUITools.AddChild( _gomaterialpos, _prefabmaterial );
			NGUITools.SetLayer( go4, _gomaterialpos.layer );
			ItemMixingItem script = go4.GetComponent<ItemMixingItem>();
			script._texture.mainTexture = VGDownloader.DownloadManager.GetTextureLoader()( itemdata.sd.gra_id, "icon" );
			script.SetNumber( itemdata.num, reqnum );
			script.SetButton( true, "Button_Material_" + itemid );

			// A single material that falls short is enough to keep the decide button disabled.
			if( itemdata.num < reqnum ) { flag = false; }

			_graphiclabels[2+i] = itemdata.sd.gra_id;
		}
		_materialgrid.Reposition();

		_buttondecide.isEnabled = flag;

		// When the player can afford it, the coin cost is drawn in white. Otherwise it is drawn in
		// red and the decide button is disabled, whatever the materials say.
		bool hit = ( DATAPOOL.root.pc.coin >= _evolution._coin ? true : false );
		
		if( hit != false )
		{
			_numcoin.UpdateNumber( _evolution._coin.ToString(), dd_Number.NumberColor.WHITE, false ); 
		}
		else
		{
			_numcoin.UpdateNumber( _evolution._coin.ToString(), dd_Number.NumberColor.CHARGE_RED, false );
			_buttondecide.isEnabled = false;
		}
		_numcoin.UpdateDepth( 10 );

		base.CreateScreen();
	}
	
	public void ButtonClicked( string buttonname )
	{
		switch( buttonname )
		{
		case "Button_Back":

			RootController.root.screenController.SetScreen( SCREEN_ID.WEAPON_EVOLUTION_SELECT_SCREEN );
			break;
			
		case "Button_Decide":

			// After a successful reply the mask stays on and the effect screen clears it; only a
			// failed reply clears it here.
			RootController.root.networkController.SetNetworkMask( true );
			RootController.root.networkController.EvolWeapon(_evolution._baseweaponparam.id, 
			                                                 _evolution._evolutionindex,
			                                           OnEvolWeapon );
			break;
			
		default:

			if( buttonname.StartsWith( "Button_Weapon_" ) != false )
			{
				int id = int.Parse( buttonname.Substring( "Button_Weapon_".Length ) );

				// Type 1 goes with the static weapon data set on the next line; type 2 below goes
				// with static item data.
				dd_DataCommon.root._dialogType = 1;
				dd_DataCommon.root._sdWeaponData = dd_DataPool.root.GetSDWeaponData( id );
				RootController.root.dialogController.SetDialog( DIALOG_ID.WEAPON_DETAIL, null );
			}
			else
			if( buttonname.StartsWith( "Button_Material_" ) != false )
			{
				int id = int.Parse( buttonname.Substring( "Button_Material_".Length ) );

				dd_DataCommon.root._dialogType = 2;
				dd_DataCommon.root._sdItemData = dd_DataPool.root.GetSDItemData( id );
				RootController.root.dialogController.SetDialog( DIALOG_ID.WEAPON_DETAIL, null );
			}
			break;
		}
	}
	
	private void OnEvolWeapon( string result )
	{
		if( result != "rc_normal" )
		{
			RootController.root.networkController.SetNetworkMask( false );
			return;
		}

		dd_DataCommon.root.evolutiongraphicids = _graphiclabels;

		// The whole screen stack is emptied before the effect screen is shown.
		RootController.root.screenController.PopScreenAll();
		RootController.root.screenController.SetScreen( SCREEN_ID.WEAPON_EVOLUTION_EFFECT_SCREEN );
	}
}
}

using UnityEngine;
using System.Collections.Generic;

namespace EVVELIA
{
	/// <summary>
	/// Buys with crystals what the knapsack saved from the last endless run lacks (DataKnapsack's fill-up list, at
	/// each item's real_money), then packs the knapsack again. The listener gets the pressed button when the dialog
	/// has done: it closes the dialog itself.
	/// </summary>
	public class DialogFillUpKnapsack : DialogBase
	{
		public GameObject _parentList;
		public GameObject _prefabItem;
		public dd_Number _numCrystal;
		public dd_Number _numHave;

		private int _needCrystals;

		public override void CreateScreen( int id, DialogAction listener, object option )
		{
			_needCrystals = DataKnapsack.root.GetFillUpCrystalsNum();
			foreach( dd_DataPool.KnapsackData kd in DataKnapsack.root.GetFillUpList() )
			{
				dd_WeaponIcon icon = NGUITools.AddChild( _parentList, _prefabItem ).GetComponent<dd_WeaponIcon>();
				icon.Initialize();
				icon.SetItemData( kd );
			}
			_parentList.GetComponent<UIGrid>().Reposition();
			_numCrystal.UpdateNumber( _needCrystals.ToString(), dd_Number.NumberColor.WHITE, false );
			_numHave.UpdateNumber( DATAPOOL.root.pc.real_money_point.ToString(), dd_Number.NumberColor.WHITE, false );

			base.CreateScreen( id, listener, option );
		}

		protected override void ButtonClicked( string buttonname )
		{
			switch( buttonname )
			{
			case "Button_Yes":
				if( DATAPOOL.root.pc.real_money_point < _needCrystals )
				{
					RootController.root.dialogController.SetDialog( DIALOG_ID.DIALOG_COMMON, OnCrystalShortageDialog, new DialogCommon.IdWithReplacer( CDIALOG_ID.CRYSTAL_SHORTAGE, null ) );
					return;
				}
				List<int> ids = new List<int>();
				List<int> counts = new List<int>();
				foreach( dd_DataPool.KnapsackData kd in DataKnapsack.root.GetFillUpList() )
				{
					ids.Add( kd.sdItem.ID );
					counts.Add( kd.num );
				}
				RootController.root.networkController.BuyMaterial( ids.ToArray(), counts.ToArray(), OnBuyMaterial );
				break;
			case "Button_No":
			case "Button_Back":
				_listener( gameObject, buttonname );
				break;
			}
		}

		/// <summary>
		/// The items are held now, so packing the saved knapsack again finds nothing short.
		/// </summary>
		private void OnBuyMaterial( string result )
		{
			if( result != "rc_normal" )
			{
				Debug.Log( "OnBuyMaterial error = " + result );
				return;
			}
			DataKnapsack.root.LoadKnapsackLocal();
			_listener( gameObject, "Button_Yes" );
		}

		private void OnCrystalShortageDialog( GameObject go, string param )
		{
			RootController.root.dialogController.ReleaseDialog( go );
			if( param == "Button_Yes" )
			{
				dd_DataCommon.root.OpenChargeCrystal();
			}
		}

		protected override void OnCloseScreen()
		{
			RootController.root.dialogController.OnCloseScreen( gameObject );
		}
	}
}

/*
 * Draws an immediate-mode debug menu: a toggle square and a column of buttons. Each button fires a
 * network call, opens a dialog or jumps to a screen. Several first write the selected town index
 * into shared common data, where the opened screen can read it.
 */
using UnityEngine;

namespace EVVELIA {
//WindowRectでtestメニュー
public class TownmapTest : MonoBehaviour
{
	/// <summary>
	/// Position and size of the first menu button. Each later button sits one height below the one
	/// before, so with the default height of 20 the second is at y 20 and the third at y 40.
	/// </summary>
	public Rect rect = new Rect(20, 0, 150, 20);
	public bool  visible = true;

	void OnGUI()
	{
		bool vStatus = true;
		Rect r = rect;
		
		// The unlabeled 20 by 20 square at the top-left toggles visibility, since XOR with true
		// flips the flag on each click. The square is drawn before the early return, so it stays
		// on screen while the menu is hidden.
		if( GUI.Button( new Rect( 0, 0, 20, 20 ), string.Empty ) != false ) { visible ^= vStatus; }
		if( visible == false ) { return; }

		if( GUI.Button( r, "Town/index" ) != false )
		{
			// The reply message is only written to the log, at error level.
			RootController.root.networkController.GetTownIndex(( string msg )=>
			{
				Debug.LogError( msg );
			});
		}

		// Dialog系
		r.y += r.height;
		if(GUI.Button(r, "DialogOpenBuilding"))
		{
			dd_DataCommon.root._selectTownIndex = 6;
			RootController.root.dialogController.SetDialog(DIALOG_ID.OPEN_BUILDING_DIALOG, null);
		}

		r.y += r.height;
		if(GUI.Button(r, "DialogMixCheck"))
		{
			RootController.root.dialogController.SetDialog(DIALOG_ID.MIX_CHECK_DIALOG, null);
		}

		r.y += r.height;
		if(GUI.Button(r, "DialogMixFinish"))
		{
			RootController.root.dialogController.SetDialog(DIALOG_ID.MIX_FINISH_DIALOG, null);
		}

		r.y += r.height;
		if(GUI.Button(r, "DialogItemOver"))
		{
			RootController.root.dialogController.SetDialog(DIALOG_ID.ITEM_OVER_DIALOG, null);
		}

		// スクリーン系
		r.y += r.height;
		if(GUI.Button(r, "ItemMixingScreen"))
		{
			// The weapon evolution select screen reads _selectTownIndex to find its building, so
			// the index has to be written before the screen switch.
			dd_DataCommon.root._selectTownIndex = 6;
			RootController.root.screenController.SetScreen(SCREEN_ID.ITEM_MIXING_SCREEN);
		}

		r.y += r.height;
		if(GUI.Button(r, "ItemMixingDetailScreen" ) )
		{
			dd_DataCommon.root._selectTownIndex = 6;
			RootController.root.screenController.SetScreen(SCREEN_ID.ITEM_MIXING_DETAIL_SCREEN);
		}

		r.y += r.height;
		if(GUI.Button(r, "BuildingUpgradeScreen" ) )
		{
			RootController.root.screenController.SetScreen(SCREEN_ID.BUILDING_UPGRADE_SCREEN);
		}

		r.y += r.height;
		// These five buttons all open the same town top screen and differ only in the town index
		// stored just before.
		if(GUI.Button(r, "TownTopScreen/倉庫" ))
		{
			dd_DataCommon.root._selectTownIndex = 5;
			RootController.root.screenController.SetScreen(SCREEN_ID.TOWN_TOP_SCREEN);
		}

		r.y += r.height;
		if(GUI.Button(r, "TownTopScreen/薬屋" ))
		{
			dd_DataCommon.root._selectTownIndex = 6;
			RootController.root.screenController.SetScreen(SCREEN_ID.TOWN_TOP_SCREEN);
		}

		r.y += r.height;
		if(GUI.Button(r, "TownTopScreen/宿舎" ))
		{
			dd_DataCommon.root._selectTownIndex = 7;
			RootController.root.screenController.SetScreen(SCREEN_ID.TOWN_TOP_SCREEN);
		}

		r.y += r.height;
		if(GUI.Button(r, "TownTopScreen/鍛冶屋" ))
		{
			dd_DataCommon.root._selectTownIndex = 14;
			RootController.root.screenController.SetScreen(SCREEN_ID.TOWN_TOP_SCREEN);
		}

		r.y += r.height;
		if(GUI.Button(r, "TownTopScreen/武器屋" ))
		{
			dd_DataCommon.root._selectTownIndex = 17;
			RootController.root.screenController.SetScreen(SCREEN_ID.TOWN_TOP_SCREEN);
		}

		r.y += r.height;
		if(GUI.Button(r, "InAppBilling" ))
		{
			RootController.root.dialogController.SetDialog(DIALOG_ID.SHOP_CHECK_AGE, null);
		}
	}
}
}

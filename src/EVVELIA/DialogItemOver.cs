/*
 * Shows a "storage full" notice for items, weapons or characters, depending on
 * dd_DataCommon.itemovertype. Each case sets the current and maximum counts, a building type, and
 * the sprite and names of the buttons. ButtonClicked routes by those names, so the renaming in
 * CreateScreen must happen before any click. A building flagged lv_limit_flg 1 gets a cover on the
 * upgrade button and blocks its click. The other buttons store the building type in
 * _selectTownIndex, switch to the sell, mix or delete screen, and then set the main-menu tab to
 * match the building type.
 */
using UnityEngine;

namespace EVVELIA
{
    public class DialogItemOver : DialogBase
    {
	    public dd_Number	_numnow;
	    public dd_Number	_nummax;
	    public GameObject[]	_gobuttons;
	    public UIButton[]	_buttons;
	    public UISprite[]	_spbuttons;
	    public GameObject[]	_gobuttoncover;
	    
	    public UIGrid		_grid;
	    public UILabel		_labeltitle;
	    public UILabel		_labelmessage;
	
        /// <summary>
        /// Building type tied to the full category (5 items, 17 weapons, 7 characters); it feeds
        /// the building lookup and the main-menu tab choice.
        /// </summary>
        private int _buildtype;
        /// <summary>
        /// Set when the building's static data has lv_limit_flg 1; it makes the upgrade-button
        /// cases return without navigating.
        /// </summary>
        private bool _isbuildlimit;

	    public override void CreateScreen(int id, DialogAction listener ,object option)
	    {
		    string c = string.Empty;
            string m = string.Empty;

            int num = 0;

            // An itemovertype outside 0 to 3 leaves both counts empty, the building type 0 and
            // text id 0.
            switch (dd_DataCommon.root.itemovertype) {
            case 0:
                c = dd_DataPool.root.GetTotalItemNum().ToString();
                m = "/" + DATAPOOL.root.pc.material_num_max.ToString();
                _buildtype = 5;
                _spbuttons[1].spriteName = "button_moji_01_sale";
                // The third button is hidden for items and weapons, which only have upgrade and
                // sell; characters keep it for deletion.
                _gobuttons[2].SetActive(false);
                // The names encode category and slot (Button_<type>_<slot>), and ButtonClicked
                // switches on exactly these strings.
                _gobuttons[0].name = "Button_0_0";
                _gobuttons[1].name = "Button_0_1";
                num = 186;
                break;
            case 1:
                c = dd_DataPool.root.GetTotalWeaponNum().ToString();
                m = "/" + DATAPOOL.root.pc.weapon_num_max.ToString();
                _buildtype = 17;
                _spbuttons[1].spriteName = "button_moji_01_sale";
                _gobuttons[2].SetActive(false);
                _gobuttons[0].name = "Button_1_0";
                _gobuttons[1].name = "Button_1_1";
                num = 187;
                break;
            case 2:
            case 3:
                c = dd_DataPool.root.GetCharacterListLength( false).ToString();
                m = "/" + DATAPOOL.root.pc.chara_num_max.ToString();
                _buildtype = 7;
                _spbuttons[1].spriteName = "button_moji_01_strength";
                _gobuttons[0].name = "Button_2_0";
                _gobuttons[1].name = "Button_2_1";
                _gobuttons[2].name = "Button_2_2";
                num = (dd_DataCommon.root.itemovertype == 3)? 11: 11;
                break;
            }

            _numnow.UpdateNumber( c, dd_Number.NumberColor.BASECOLOR, false);
            _numnow.UpdateDepth(10);
            _nummax.UpdateNumber( m, dd_Number.NumberColor.BASECOLOR, false);
            _nummax.UpdateDepth(10);
            
		    staticdata.clientText	noticetext = dd_DataPool.root.GetSDClientTextData(num);
		    if( noticetext != null)
		    {
			    _labeltitle.text	= noticetext.title;
			    _labelmessage.text	= noticetext.message;
		    }
		    // Repositioned after button visibility and texts are set, so the grid lays out the
		    // buttons that are currently shown.
		    _grid.Reposition();
		
		    town_building_t		building = dd_DataPool.root.GetBuildingData( _buildtype);
		    // The flag is read from the building's current id, not its next_id as in the unlock
		    // dialogs.
		    staticdata.building	builddata = dd_DataPool.root.GetSDBuildingData( building.id);
		    if(builddata.lv_limit_flg == 1)
		    {
			    _gobuttoncover[0].SetActive(true);
			    _isbuildlimit = true;
		    }
		    
		    base.CreateScreen(id, listener ,option);
	    }

	    /// <summary>Screen閉じた</summary>
	    protected override void OnCloseScreen ()
	    {
		    RootController.root.dialogController.OnCloseScreen( this.gameObject);
	    }
	
	    /// <summary>ボタン押下</summary>
	    protected override void ButtonClicked (string buttonname)
	    {
		    switch( buttonname)
		    {
		    case "Button_Back":
		    // Close returns early, so the main-menu selection at the end is not changed.
		    case "Button_Close":
			    // Dialog削除
			    RootController.root.dialogController.ReleaseDialog( this.gameObject);
			    return;
		    case "Button_0_0":
		    case "Button_1_0":
		    case "Button_2_0":
			    // A level-limited building ignores the upgrade press entirely, and the menu tab is
			    // left unchanged as well.
			    if( _isbuildlimit)
				    return;
			    dd_DataCommon.root._selectTownIndex = _buildtype;
			    RootController.root.screenController.SetScreen( SCREEN_ID.BUILDING_UPGRADE_SCREEN);
			    break;
		    case "Button_0_1":
			    dd_DataCommon.root._selectTownIndex = _buildtype;
			    dd_DataCommon.root._listType = dd_ListScreen.LIST_TYPE.ITEM;
			    RootController.root.screenController.SetScreen( SCREEN_ID.WEAPON_SELL_SCREEN);
			    break;
		    case "Button_1_1":
			    dd_DataCommon.root._selectTownIndex = _buildtype;
			    dd_DataCommon.root._listType = dd_ListScreen.LIST_TYPE.WEAPON;
			    RootController.root.screenController.SetScreen( SCREEN_ID.WEAPON_SELL_SCREEN);
			    break;
		    // Mix and delete set tab 1 here, and the trailing switch sets it again because
		    // _buildtype is 7 in the character case.
		    case "Button_2_1":// 合成
			    RootController.root.mainStatus.SetMainMenuSelected( 1);
			    dd_DataCommon.root._selectTownIndex = _buildtype;
			    RootController.root.screenController.SetScreen( SCREEN_ID.CHARACTER_MIX_BASE_SCREEN);
			    break;
		    case "Button_2_2":// 処分
			    RootController.root.mainStatus.SetMainMenuSelected( 1);
			    dd_DataCommon.root._selectTownIndex = _buildtype;
			    RootController.root.screenController.SetScreen( SCREEN_ID.CHARACTER_DELETE_SELECT_SCREEN);
			    break;
		    default:
			    // Unknown names return so that the tab update below runs only after a navigation.
			    return;
		    }
            // Tab follows the building: type 7 selects tab 1, while types 5 and 17 select tab 0;
            // other values leave it unchanged.
            switch(_buildtype){
            case 7:
                RootController.root.mainStatus.SetMainMenuSelected( 1);
                break;
            case 5:
            case 17:
                RootController.root.mainStatus.SetMainMenuSelected( 0);
                break;
            }
	    }
    }
}

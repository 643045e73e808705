/*
 * Unity component that draws one slot icon for a weapon, an item, a material, an empty slot or an
 * unequip button. It toggles child objects for the check, equip, favorite, new, mask, count, break
 * and cursor overlays. Each data setter first calls Initialize, which finds the "Texture_Icon"
 * texture and hides the overlays. The setter then loads the texture by gra_id through the download
 * manager's "icon" loader and turns on only the overlays it needs. _notDataFlag marks slots
 * without a real weapon: it hides the parameter number and makes GetSDWeapon return a blank
 * record.
 */
using UnityEngine;

namespace EVVELIA
{
	public class dd_WeaponIcon : MonoBehaviour {
		private const int _LEVEL_DEPTH = 50;
	
		public GameObject	_goCheck;
		public GameObject	_goEquip;
		public GameObject	_goFavorite;
		public GameObject	_goNew;
		public GameObject	_goRarity;
		public GameObject	_goWeaponIcon;
		public GameObject	_goMask;
		public GameObject	_goHave;
		public GameObject	_goIcon;
		public GameObject	_goBg;
		public GameObject	_goNumParam;
		public GameObject	_gobreak;
		public GameObject	_goCloseButton;
		public GameObject	_gocursor;

		public  GameObject _gomaterial;
		public dd_Number _nummaterialmax;
		public dd_Number _nummaterialnum;

		public const string _CLOSE_BUTTON_HEAD = "CloseButton";

		/// <summary>
		/// Set only by Initialize, so every texture-setting path needs Initialize to have run
		/// first.
		/// </summary>
		private UITexture	_textureEquip;
		private bool		_notDataFlag;

		private weapon_t				_weaponData;
		private staticdata.weapon		_sdWeapon;
		private dd_DataPool.ItemData	_itemData;

		public int			_evolListNum;

		private bool		_setEquip;
		private bool		_setCheck;


		public GameObject 	_gotapicon;


		void Awake( )
		{
		}

		public void	Initialize()
		{
			// Must run before SetWeaponReleaseButton, which uses this texture without calling
			// Initialize itself.
			_textureEquip					= transform.Find( "Texture_Icon" ).gameObject.GetComponent<UITexture>();
		
			_goCheck.SetActive( false );
			_setCheck = false;
			_goEquip.SetActive( false );
			_setEquip = false;
			_goFavorite.SetActive( false );
			_goNew.SetActive( false );
			_goMask.SetActive( false );
			_goNumParam.SetActive( false );
			_goHave.SetActive( false );
			_goCloseButton.SetActive( false );
			_goBg.SetActive( false );
			_goWeaponIcon.SetActive( false );
			_goIcon.SetActive( true );
			// The near-zero alpha keeps the empty texture hidden until a setter raises it to 1.
			_textureEquip.alpha = 0.01f;
			_goRarity.SetActive( false );

			// The cursor and break objects are optional and null-checked wherever they are used;
			// the other references are used without checks.
			if( _gocursor != null ){
				_gocursor.SetActive( false );
			}
			
			if( _gobreak != null ){
				_gobreak.SetActive( false );
			}
		}

		public void SetActiveFavorite( bool active )
		{
			_goFavorite.SetActive( active );
		}

		public bool CheckActiveFavorite()
		{
			return _goFavorite.activeSelf;
		}

		/// <summary>
		/// Builds a placeholder weapon with id int.MaxValue, -1000 stats, and rarity and job of -1,
		/// then shows the "icon_cancel" texture. It does not call Initialize, so overlays left from
		/// an earlier state stay as they were.
		/// </summary>
		public void SetWeaponReleaseButton( )
		{
			_weaponData = new weapon_t();
			_weaponData.id = int.MaxValue;	// OPENEDの値
			_sdWeapon = new staticdata.weapon();
			_sdWeapon.def_hp	= -1000;
			_sdWeapon.def_atk	= -1000;
			_sdWeapon.def_def	= -1000;
			_sdWeapon.def_spd	= -1000;
			_sdWeapon.rarity	= -1;
			_sdWeapon.job		= -1;

			// Marks the slot as no-data so that ViewUpdateParam hides the number and GetSDWeapon
			// returns a blank weapon.
			_notDataFlag = true;
			_textureEquip.mainTexture = VGDownloader.DownloadManager.GetTextureLoader()("icon_cancel","icon");
			_textureEquip.alpha = 1.0f;
			_goRarity.SetActive( false );
			_goWeaponIcon.SetActive( false );
			_goBg.SetActive( false );
		}

		public void SetWeaponData( weapon_t weaponData )
		{
			Initialize();

			_notDataFlag = false;
			_weaponData = weaponData;
			// The static record is looked up by weapon_id, not by the owned weapon's id.
			_sdWeapon = dd_DataPool.root.GetSDWeaponData( _weaponData.weapon_id );
			_textureEquip.mainTexture = VGDownloader.DownloadManager.GetTextureLoader()(_sdWeapon.gra_id,"icon");
			_textureEquip.alpha = 1.0f;
			SetJobIcon( _sdWeapon.job );
			SetRarity( _sdWeapon.rarity );
			// Favorite is shown only when fav equals 1, and the break overlay only when broken is
			// nonzero.
			SetActiveFavorite( (_weaponData.fav==1) );
			_goBg.SetActive( true );

			SetBroken(_weaponData.broken != 0);


		}

		public void SetWeaponData( dd_DataPool.KnapsackData knapsackData )
		{
			Initialize();
			SetWeaponData( knapsackData.weapon );	

		}

		/// <summary>
		/// If sdWeapon.ID is -1, the icon is shown as an empty slot.
		/// </summary>
		public void SetWeaponData( staticdata.weapon sdWeapon )
		{
			Initialize();

			_notDataFlag = false;
			_sdWeapon = sdWeapon;
			_weaponData = new weapon_t();
			_weaponData.id = 0; // SetStatusData()でのNullReferenceException回避のため0を設定。
			// The empty-slot path returns before any texture loads, leaving the icon hidden but
			// the background shown.
			if( sdWeapon.ID == -1 )
			{
				SetEmpty();
				return;
			}
			_textureEquip.mainTexture = VGDownloader.DownloadManager.GetTextureLoader()(_sdWeapon.gra_id,"icon");
			_textureEquip.alpha = 1.0f;
			SetJobIcon( _sdWeapon.job );
			SetRarity( _sdWeapon.rarity );
			SetActiveFavorite( false );
			_goBg.SetActive( true );
		}

		public void SetItemData( dd_DataPool.ItemData item )
		{
			Initialize();

			// Kept so that GetSDItem can return its static record.
			_itemData = item;
			SetItemIcon();
		}

		public void SetItemData( staticdata.item item )
		{
			Initialize();

			_itemData = new dd_DataPool.ItemData();
			_itemData.sd = item;
			// -1 hides the owned count, since SetHaveNum shows only counts of zero or more.
			_itemData.num = -1;
			SetItemIcon();
		}

		public void SetItemData( dd_DataPool.KnapsackData knapsackData )
		{
			Initialize();

			_itemData = new dd_DataPool.ItemData();
			_itemData.sd = knapsackData.sdItem;
			_itemData.num = knapsackData.num;
			SetItemIcon();
		}

		private void SetItemIcon()
		{
			_textureEquip.mainTexture = VGDownloader.DownloadManager.GetTextureLoader()(_itemData.sd.gra_id,"icon");
			_textureEquip.alpha = 1.0f;
			_goRarity.SetActive( false );
			SetHaveNum( _itemData.num );
			_goWeaponIcon.SetActive( false );
			_goBg.SetActive( true );
		}


		/// <summary>
		/// Shows num over max. For example, num 2 and max 5 draw a red "2" and "/5" and turn on the
		/// tap icon and the mask, while num 5 or more draws white with no mask. The item is not
		/// stored, so GetSDItem still returns any earlier item data.
		/// </summary>
		public void SetMaterialIcon( staticdata.item item ,int num,int max)
		{
			Initialize();

			_textureEquip.mainTexture = VGDownloader.DownloadManager.GetTextureLoader()(item.gra_id,"icon");
			_textureEquip.alpha = 1.0f;
			_goRarity.SetActive( false );
		
			_goWeaponIcon.SetActive( false );


			// All material parts are optional; without _gomaterial only the texture and background
			// are shown.
			if( _gomaterial != null  ){
				_gomaterial.SetActive( true );

				if( _nummaterialnum != null ){
					_nummaterialnum.color=(num>=max)?dd_Number.NumberColor.WHITE:dd_Number.NumberColor.RED;
					_nummaterialnum.UpdateNumber( num.ToString(), dd_Number.NumberColor.BASECOLOR, false );	
					_nummaterialnum.UpdateDepth( _LEVEL_DEPTH );
				}

				if( _nummaterialmax != null ){
					_nummaterialmax.UpdateNumber( "/"+max.ToString(), dd_Number.NumberColor.BASECOLOR, false );
					_nummaterialmax.UpdateDepth( _LEVEL_DEPTH );
				}

				if( _gotapicon != null ){
					_gotapicon.SetActive(  (num < max ) );
				}

				if( num < max ){
					SetMask();
				}



			}



			_goBg.SetActive( true );
		}

		public void SetStrId( string strId )
		{
			// IDヘッダ(wp_ot_or_it_)のチェック
			// ここでのチェックは単純にFindで検索し、-1か
			// そうでないかで分類する。
			int strNumId = int.Parse(  strId.Substring(2) );
			// The digits after the first two characters are parsed, so "wp123" loads weapon 123
			// and "it45" loads item 45; a non-numeric remainder throws.
			if( strId.IndexOf( "wp" ) >= 0 )
			{
				// 武器
				staticdata.weapon sd_weapon = dd_DataPool.root.GetSDWeaponData( strNumId );
				SetWeaponData( sd_weapon );
			}
			// Tested separately from "wp", so an id containing both substrings runs both setters
			// and ends up as an item.
			if( strId.IndexOf( "it" ) >= 0 )
			{
				// アイテムID
				staticdata.item sd_item = dd_DataPool.root.GetSDItemData( strNumId );
				SetItemData( sd_item );
			}
		}

		private void SetJobIcon( int job )
		{
		}

		private void SetRarity( int rarity )
		{
			// Example: rarity 3 gives the sprite "icon_rarity_star_03".
			string prev = "icon_rarity_star_0";
			_goRarity.SetActive(true);
			_goRarity.GetComponent<UISprite>().spriteName = prev + rarity.ToString();
		}

		public void SetActiveCheck( bool active,int num)
		{
			_goCheck.SetActive( active );
			_setCheck = active;

			// Turning the check off leaves the sprite name unchanged.
			if( active==true )
			{
				UISprite sprite = _goCheck.GetComponent< UISprite >();
				// num 0 shows the plain checkmark; num 3 shows "icon_select_03".
				if( num==0 ){
					sprite.spriteName ="icon_checkmark";
				}
				else{
				sprite.spriteName ="icon_select_"+num.ToString("D2");
				}
			}
		}
	
		/// <summary>
		/// Returns the tracked flag rather than the object's active state, unlike the favorite and
		/// mask checks.
		/// </summary>
		public bool CheckActiveCheck()
		{
			return _setCheck;
		}

		public void SetActiveEquip( bool active )
		{
			_goEquip.SetActive( active );
			_setEquip = active;
		}

		public bool CheckActiveMask()
		{
			return _goMask.activeSelf;
		}

		public bool CheckNotDataFlag()
		{
			return _notDataFlag;
		}

		public bool CheckActiveEquip()
		{
			return _setEquip;
		}

		/// <summary>
		/// The default argument shows the break overlay; with no break object, nothing happens.
		/// </summary>
		public void SetBroken(bool active = true)
		{
			if( _gobreak != null ){
				_gobreak.SetActive( active );
			}
		}

		public void ReleaseBroken()
		{
			if( _gobreak != null ){
				_gobreak.SetActive( false );
			}
		}

		/// <summary>
		/// Returns false when the icon has no break object.
		/// </summary>
		public bool CheckActiveBroken()
		{
			if( _gobreak != null ){
				return _gobreak.activeSelf;
			}
			return false;

		}

		public void SetMask()
		{
			_goMask.SetActive( true );
		}

		public void ReleaseMask()
		{
			_goMask.SetActive( false );
		}

		public void SetActiveCloseButton( bool active )
		{
			_goCloseButton.SetActive( active );
			if( active )
			{
				UpdateCloseButtonName();
			}
		}

		public void	UpdateCloseButtonName()
		{
			// For example, an icon object named "Icon_4" gets a close button named
			// "CloseButtonIcon_4", which ties the button's name to its icon.
			_goCloseButton.name = _CLOSE_BUTTON_HEAD + transform.name;
		}

		/// <summary>
		/// No-data slots always hide the number; otherwise num is drawn in numcolor, green by
		/// default, at depth 50.
		/// </summary>
		public void ViewUpdateParam( int num ,dd_Number.NumberColor numcolor = dd_Number.NumberColor.GREEN )
		{
			if( _notDataFlag == true )
			{
				_goNumParam.SetActive( false );
				return;
			}
			_goNumParam.SetActive( true );
			dd_Number numcomp = _goNumParam.GetComponent< dd_Number >();
			numcomp.UpdateNumber( num.ToString(), numcolor , false );
			numcomp.UpdateDepth( _LEVEL_DEPTH );
		}

		/// <summary>
		/// Same as the other overload, but draws "-" instead of a value.
		/// </summary>
		public void	ViewUpdateParam()
		{
			if( _notDataFlag == true )
			{
				_goNumParam.SetActive( false );
				return;
			}
			_goNumParam.SetActive( true );
			dd_Number numcomp = _goNumParam.GetComponent< dd_Number >();
			numcomp.UpdateNumber( "-", dd_Number.NumberColor.GREEN, false );
			numcomp.UpdateDepth( _LEVEL_DEPTH );
		}

		public staticdata.weapon GetSDWeapon()
		{
			if( _notDataFlag )
			{
				// 装備解除ボタン時は空のデータを返す。
				return new staticdata.weapon();
			}
			return _sdWeapon;
		}

		public weapon_t GetWeaponData()
		{
			return _weaponData;
		}

		public staticdata.item GetSDItem()
		{
			// Null until an item setter has run.
			if( _itemData != null )
			{
				return _itemData.sd;
			}
			return null;
		}

		public void SetHaveNum( int num )
		{
			// Negative counts hide the badge; for example, 7 draws "x7" in yellow at depth 35.
			if( num >= 0 )
			{
				_goHave.SetActive( true );
				dd_Number numcomp = _goHave.transform.Find("Numbers_Param").GetComponent< dd_Number >();
				numcomp.UpdateNumber( "x" + num.ToString(), dd_Number.NumberColor.YELLOW, false );
				numcomp.UpdateDepth( 35 );
			}else{
				_goHave.SetActive( false );
			}
		}

		/// <summary>
		/// Unlike Initialize, this also hides the main icon object, but it keeps the background on
		/// so the slot reads as empty.
		/// </summary>
		public void SetEmpty( )
		{
			_notDataFlag = true;
			_goRarity.SetActive( false );
			_goWeaponIcon.SetActive( false );
			_goCheck.SetActive( false );
			_setCheck = false;
			_goEquip.SetActive( false );
			_setEquip = false;
			_goFavorite.SetActive( false );
			_goNew.SetActive( false );
			_goMask.SetActive( false );
			_goNumParam.SetActive( false );
			_goIcon.SetActive( false );
			_goCloseButton.SetActive( false );
			_goHave.SetActive( false );
			_goBg.SetActive( true );

			if( _gobreak != null ){
				_gobreak.SetActive( false );
			}
		}

		public void SetCursor( bool isactive )
		{
			if( _gocursor != null ){
				_gocursor.SetActive( isactive );
			}
		}
	}
}

using UnityEngine;

namespace EVVELIA
{
	/// <summary>
	/// One item-shop row: icon, name, coin price and the stock left (the endless-corridor lineup
	/// has no stock limit).
	/// </summary>
	public class ButtonShopItem : MonoBehaviour
	{
		public UILabel _labelName;
		public dd_WeaponIcon _icon;
		public dd_Number _numPrice;
		public dd_Number _numStock;
		public GameObject _goStock;
		public GameObject _goMask;

		/// <summary>
		/// Fills the row and returns the coin price of one item. The master has no buying price,
		/// so an item costs what the shops pay for it (sell_money).
		/// </summary>
		public int SetShopItem( item_t item, bool infinity )
		{
			staticdata.item sdItem = dd_DataPool.root.GetSDItemData( item.item_id );
			int price = ( sdItem != null ) ? sdItem.sell_money : 0;

			_labelName.text = ( sdItem != null ) ? sdItem.name : string.Empty;
			_icon.Initialize();
			_icon.SetStrId( item.item_id );

			_numPrice.UpdateNumber( price.ToString(), dd_Number.NumberColor.BASECOLOR, false );
			_numPrice.UpdateDepth( 35 );

			_goStock.SetActive( !infinity );
			if( !infinity )
			{
				_numStock.UpdateNumber( item.num.ToString(), dd_Number.NumberColor.BASECOLOR, false );
				_numStock.UpdateDepth( 35 );
			}
			return price;
		}

		public void SetEnabled( bool isEnabled )
		{
			UIButton button = GetComponent<UIButton>();
			if( button != null )
			{
				button.isEnabled = isEnabled;
			}
			_goMask.SetActive( !isEnabled );
		}
	}
}

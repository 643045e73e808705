/*
 * Confirms the sale of some number of one item. The item, the count and the coin total are read
 * from shared common data that must be filled before the dialog opens, and they are shown in the
 * labels. Yes sends a sell request to the server, and the reply decides whether the listener hears
 * "CompleteItem".
 */
using UnityEngine;

namespace EVVELIA
{
public class ItemSellConfirmDialog : DialogBase 
{
	public UILabel _labeltitle;
	public UILabel _labelname;
	public UILabel _labelmessage;
	public dd_Number _numitemnum;
	public dd_Number _numcoin;

	private dd_DataPool.ItemData _itemData;
	private int _sellNum;
	private int _money;

	public override void CreateScreen( int id, DialogAction listener, object option )
	{
		_itemData = dd_DataCommon.root._itemData;
		_sellNum = dd_DataCommon.root._numSellItems;
		_money = dd_DataCommon.root._moneyItemSell;

		_labelname.text = _itemData.sd.name;
		_numitemnum.UpdateNumber( _sellNum.ToString(), dd_Number.NumberColor.BASECOLOR, false );
		_numitemnum.UpdateDepth( 15 );
		_numcoin.UpdateNumber( _money.ToString(), dd_Number.NumberColor.BASECOLOR, false );
		_numcoin.UpdateDepth( 15 );

		// Both labels are blanked first, so a missing entry 80 leaves them empty instead of
		// showing whatever text they held before.
		_labeltitle.text = string.Empty;
		_labelmessage.text = string.Empty;

		staticdata.clientText c = dd_DataPool.root.GetSDClientTextData( 80 );
		if( c != null )
		{
			_labeltitle.text = c.title;
			_labelmessage.text = c.message;
		}
		base.CreateScreen( id, listener, option );
	}

	protected override void ButtonClicked(string buttonname)
	{
		switch (buttonname)
		{
		case "Button_Yes":
			RootController.root.networkController.SellItem(_itemData.sd.ID, _sellNum, OnSellItem);
			break;
		case "Button_No":
		case "Button_Back":
			RootController.root.dialogController.ReleaseDialog(gameObject);
			break;
		}
	}

	private void OnSellItem(string result)
	{
		RootController.root.dialogController.ReleaseDialog(gameObject);

		// Any reply other than "rc_normal" is logged, and the dialog closes without calling the
		// listener.
		if (result != "rc_normal")
		{
			Debug.Log("OnSellItem error = " + result);
			return;
		}

		_listener(gameObject, "CompleteItem");

		RootController.root.dialogController.ReleaseDialog(gameObject);
	}
}
}

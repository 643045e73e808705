/*
 * Confirms selling a list of weapons taken from shared character data. One icon per weapon is
 * added under a parent object, and the message shows the gold amount from that same data. Yes
 * sends all the weapon ids to the server; the listener hears "CompleteWeapon" on success or
 * "Cancel" when the player backs out.
 */
using UnityEngine;
using System.Collections.Generic;

namespace EVVELIA
{
public class WeaponDeleteComfirmDialog : DialogBase 
{
	public GameObject _prefabicon;
	public UILabel _labeltitle;
	public UILabel _labelmessage;
	public GameObject _parent;
	
	private List<weapon_t> _weapons;

	public override void CreateScreen(int id, DialogAction listener, object option)
	{
		_weapons = DataCharacter.root._weaponList;

		SetText();

		int num = _weapons.Count;
		for( int i = 0; i < num; i++ ) 
		{
			GameObject go = NGUITools.AddChild(_parent, _prefabicon);
			NGUITools.SetLayer(go, _parent.layer);
			dd_WeaponIcon icon = go.GetComponent<dd_WeaponIcon>();
			icon.Initialize();
			icon.SetWeaponData(_weapons[i]);
		}

		base.CreateScreen(id, listener, option);
	}

	/// <summary>
	/// buttonname
	/// </summary>
	/// <param name="buttonname"></param>
	protected override void ButtonClicked(string buttonname)
	{
		switch(buttonname)
		{
		case "Button_Yes":
			ActionWeapon();
			break;
		case "Button_No":
		case "Button_Back":
			_listener( gameObject, "Cancel" );
			RootController.root.dialogController.ReleaseDialog(gameObject);
			break;
		}
	}
	
	/// <summary>
	/// Virtual, so a subclass can show other text. This version swaps the "$gold$" placeholder in
	/// text entry 38 for the gold amount, so with 500 gold "Get $gold$" becomes "Get 500".
	/// </summary>
	protected virtual void SetText()
	{
		int gold = DataCharacter.root._deleteGold;
		staticdata.clientText cl = dd_DataPool. root.GetSDClientTextData( 38 );

		_labeltitle.text = cl.title;

		string tmp = cl.message;
		_labelmessage.text = tmp.Replace("$gold$", gold.ToString());
	}

	/// <summary>
	/// Virtual, so a subclass can send a different request while still reusing OnComplete and
	/// GetWeaponIds.
	/// </summary>
	protected virtual void ActionWeapon()
	{
		RootController.root.networkController.SellWeapon(GetWeaponIds(), OnComplete);
	}

	protected void OnComplete(string result)
	{
		// On failure the reply is only logged. The dialog stays open and the listener is not
		// called.
		if (result != "rc_normal")
		{
			Debug.Log("SellWeapon error = " + result);
			return;
		}
		
		_listener( gameObject, "CompleteWeapon" );
		RootController.root.dialogController.ReleaseDialog(gameObject);
	}
	
	/// <summary>
	/// Gives one id per weapon, in list order; an empty list gives an empty array.
	/// </summary>
	protected int[] GetWeaponIds()
	{
		int[] weaponIds = new int[_weapons.Count];

		for (int i = 0; i < _weapons.Count; i++)
		{
			weaponIds[i] = _weapons[i].id;
		}
		return weaponIds;
	}
}
}

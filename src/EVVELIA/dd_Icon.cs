/*
 * Builds an icon under a parent from a prefab and picks its kind from a string id. The first two
 * characters of the id name the kind, and the rest is a number. "ch" gives a character icon, "wp"
 * a weapon icon and "it" an item icon with a count. SetIconData tries the character path first and
 * then the weapon and item path.
 */
using UnityEngine;

// -------------------------------------------------------------
/// <summary>
/// VG DATA : Icon管理 
/// </summary>
// -------------------------------------------------------------
namespace EVVELIA{
public class dd_Icon
{
	public dd_Icon(){}
	
	//チャラシコン設定------------------------------------------->
	public static dd_Character SetCharaIconData( GameObject parent, GameObject prefab, string id, int num )
	{
		// "ch12" gives 12; the tail after two characters is parsed before the prefix check, so
		// every id needs a numeric tail.
		int charaId = int.Parse( id.Substring(2));
		// IndexOf finds "ch" anywhere in the id, not only at the start.
		if ( id.IndexOf("ch") >= 0 )
		{
			staticdata.chara				charaData = dd_DataPool.root.GetSDCharaData( charaId );
			GameObject				go      = NGUITools.AddChild( parent, prefab );
			go.name = id;
			dd_Character			character = go.GetComponent<dd_Character>();
			// Initialize runs before the data is set.
			character.Initialize();
			character.SetCharaData( charaData );  // キャラデーター取得
			character.InactiveCharaParam(); // キャラのパラメーターを非表示に
			return character;
		}
		return null;
	}
	
	//武器防具アイテムのアイコン設定------------------------------------------->
	public static dd_WeaponIcon SetWeaponIconData( GameObject parent, GameObject prefab, string id, int num )
	{
		int weaponId = int.Parse( id.Substring(2));
		if ( id.IndexOf("wp") >= 0 )
		{
			staticdata.weapon				weaponData = dd_DataPool.root.GetSDWeaponData( weaponId );
			GameObject				go      = NGUITools.AddChild( parent, prefab );
			go.name = id;
			dd_WeaponIcon			weapon = go.GetComponent<dd_WeaponIcon>();
			weapon.Initialize();
			weapon.SetWeaponData( weaponData ); // 武器データセット
			return weapon;
		}
		else if ( id.IndexOf("it") >= 0 )
		{
			dd_DataPool.ItemData		itemData = new dd_DataPool.ItemData();
			// The count num is used only for items.
			itemData.num = num;
			itemData.sd  = dd_DataPool.root.GetSDItemData( weaponId );
			GameObject				go      = NGUITools.AddChild( parent, prefab );
			go.name = id;
			dd_WeaponIcon			weapon = go.GetComponent<dd_WeaponIcon>();
			weapon.Initialize();
			
			// アイテムをセット
			weapon.SetItemData( itemData );
			return weapon;
		}
		return null;
	}
	
	// アイコンの文字列から、キャラ・武器・防具を判定してセットする
	public static void SetIconData( GameObject parent, GameObject prefab, string id, int num )
	{
		// A non-character id falls through to the weapon and item check.
		dd_Character c = SetCharaIconData( parent, prefab, id, num );
		if ( c != null )
			return;
		SetWeaponIconData( parent, prefab, id, num );
	}
	
}

}

/*
 * Adds a reward icon under a parent object, choosing the prefab and data by ID prefix. "it" items
 * and "wp" weapons use the item icon prefab, "ch" characters use the character prefab, and any
 * other prefix returns null without creating anything. When a data lookup or setup throws, the
 * exception is caught, a warning is logged, and the icon is set to empty instead.
 */
using UnityEngine;
using EVVELIA;

namespace EVVELIA
{
	public class CreateRewardIcon :  DialogBase
	{
		public override void CreateScreen(int id, DialogAction listener, object option)
		{
			base.CreateScreen(id, listener, option);
		}
		
		/// <summary>
		/// Strips the two-letter prefix and parses the rest, so "ch102" becomes 102. Other prefixes
		/// log an error and return -1. A non-numeric remainder makes int.Parse throw.
		/// </summary>
		public int convertCharIdToInt(string item_id){

			int newid = -1;
			if (item_id.StartsWith ("ch") || item_id.StartsWith("it"))
			{
				item_id = item_id.Remove (0, 2);
				newid = int.Parse(item_id);
			}
			else{
				Debug.LogError("convertItemIdToIntError.");
			}
			return newid;
		}
		
		// 報酬アイテムアイコン追加
		public GameObject AddRewardItem(GameObject parentGameObject, string item_id, int depth, GameObject[] resource)
		{
			if(item_id.StartsWith("it")){
				// resource is indexed by ResourceDefine.Enum, so the array must contain that slot.
				GameObject itemObject = NGUITools.AddChild(parentGameObject, resource[(int)ResourceDefine.Enum.RECEIVE_ITEM_ICON]);
				if(itemObject != null){
					dd_WeaponIcon itemIcon = itemObject.GetComponent<dd_WeaponIcon>();
					if(itemIcon != null){

						try
						{
							staticdata.item sdData = dd_DataPool.root.GetSDItemData(item_id);
							itemIcon.Initialize();
							itemIcon.SetItemData(sdData);
						}
						catch( System.Exception )
						{
							Debug.LogWarning("InvalidBonusItem " + item_id );
							itemIcon.SetEmpty();
						}
					}
				}
				return itemObject;
			}else if(item_id.StartsWith("ch")){
				
				GameObject charaObject = NGUITools.AddChild(parentGameObject, resource[(int)ResourceDefine.Enum.RECEIVE_CHARA]);
				if(charaObject != null){
					
					dd_Character charaIcon = charaObject.GetComponent<dd_Character>();
					if(charaIcon != null){

						// Scale and position are set before the data loads, so an icon that falls
						// back to empty keeps the same layout. A parse failure inside this block
						// also ends in SetEmpty.
						try
						{
							charaIcon.Initialize();

							charaIcon.transform.localScale = new Vector3(0.8f,0.8f,1);
							charaIcon.transform.localPosition = new Vector3(0,-20,0);
							
							int char_id = convertCharIdToInt(item_id);
							
							staticdata.chara sdData = dd_DataPool.root.GetSDCharaData (char_id);
							charaIcon.SetCharaData(sdData);
							charaIcon.SetCharaTextureDepth(depth);
							charaIcon.InactiveCharaParam();
						}
						catch( System.Exception )
						{
							Debug.LogWarning("InvalidBonusChara " + item_id );
							charaIcon.SetEmpty();
						}
						
					}
				}
				return charaObject;
			}else if(item_id.StartsWith("wp")){
				// Weapons reuse the item icon prefab but load weapon data into it.
				GameObject weaponObject = NGUITools.AddChild(parentGameObject, resource[(int)ResourceDefine.Enum.RECEIVE_ITEM_ICON]);
				if(weaponObject != null){
					dd_WeaponIcon weaponIcon = weaponObject.GetComponent<dd_WeaponIcon>();
					if(weaponIcon != null){

						try
						{
							staticdata.weapon sdData = dd_DataPool.root.GetSDWeaponData(item_id);
							weaponIcon.Initialize();
							weaponIcon.SetWeaponData(sdData);
						}
						catch( System.Exception )
						{
							Debug.LogWarning("InvalidBonusItem " + item_id );
							weaponIcon.SetEmpty();
						}
					}
				}
				return weaponObject;
			}
			// An unrecognised prefix creates nothing and returns null.
			return null;
		}
	}
}

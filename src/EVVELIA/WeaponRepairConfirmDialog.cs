/*
 * Reuses the delete confirm dialog for repairs: it fills client text 37's $gold$ with
 * DataCharacter._deleteGold and sends the selected weapon ids to RepairWeapon.
 */
using UnityEngine;
using EVVELIA;

namespace EVVELIA
{
	public class WeaponRepairConfirmDialog : WeaponDeleteComfirmDialog
	{
		protected override void SetText()
		{
			int coin = DataCharacter.root._deleteGold;

			staticdata.clientText text = dd_DataPool.root.GetSDClientTextData(37);
			
			_labeltitle.text = text.title;
			string message = text.message;
			_labelmessage.text = message.Replace("$gold$",coin.ToString());
		}
		
		protected override void ActionWeapon()
		{
			RootController.root.networkController.RepairWeapon(GetWeaponIds(),OnComplete);
		}
	}
}

/*
 * Shows a notice for the dungeon selected in DataDungeon, giving the key item's name, how many the
 * dungeon costs, how many the player holds and the item's possession limit. CreateScreen gathers
 * these from the dungeon's static data and the item pool, fills the message template and number
 * widgets, and picks the key sprite. The yes and no buttons are hidden, so the only action is
 * closing the dialog.
 */
using UnityEngine;
using staticdata;
using System.Collections.Generic;


namespace EVVELIA
{
	/// <summary>
	/// ダイアログ：ステージ選択時に鍵を使用する確認ダイアログ
	/// </summary>
	public class DialogStageSelectUseItemWarning : DialogBase
	{

		public GameObject _buttonclose;
		public GameObject _buttonyes;
  		public GameObject _buttonno;
		public UILabel _labelText;
		public UISprite _spriteKey;
		public dd_Number _numBase;
		public dd_Number _numHave;
		public dd_Number _numUse;

		private DungeonDataSet _dungeonData = null;

		public override void CreateScreen(int id, DialogAction listener, object option)
		{
			_buttonyes.SetActive(false);
			_buttonno.SetActive(false);
			_buttonclose.SetActive(true);

			_dungeonData = DataDungeon.root._saveStartData._SelectedDungeon;
			// The first two characters of use_item are dropped and the rest is parsed as the item
			// ID, so a value such as "it7" gives 7.
			int itemID = int.Parse(_dungeonData._sdDungeon.use_item.Substring(2));
			staticdata.item itemData = dd_DataPool.root.GetSDItemData( itemID );
			string itemtitle = itemData.name;
			int itemprice = _dungeonData._sdDungeon.price;
			int itemnum = dd_DataPool.root.GetItemNum(_dungeonData._sdDungeon.use_item);
			int maxnum = itemData.max_possessions;


			staticdata.clientText clientTextData = dd_DataPool.root.GetSDClientTextData(56);
			string text = clientTextData.message;
			text = text.Replace("$item$", itemtitle);
			text = text.Replace("$item$", itemtitle);
			text = text.Replace("$num$", itemprice.ToString() );
			_labelText.text = text;


			// Shown as "/" plus the limit, next to the held count, e.g. "5" and "/20".
			_numBase.UpdateNumber("/"+maxnum.ToString(), dd_Number.NumberColor.BASECOLOR);
			_numBase.UpdateDepth(35);

			_numHave.UpdateNumber(itemnum.ToString(), dd_Number.NumberColor.BASECOLOR);
			_numHave.UpdateDepth(35);

			_numUse.UpdateNumber("x"+itemprice.ToString(), dd_Number.NumberColor.BASECOLOR);
			_numUse.UpdateDepth(35);

			SetKeyColor(_dungeonData._sdDungeon.use_item);


			base.CreateScreen(id, listener, option);

			return;
		}

		protected override void OnCloseScreen()
		{
			RootController.root.dialogController.OnCloseScreen(this.gameObject);
		}

		protected override void ButtonClicked(string buttonname)
		{
			Debug.Log("buttonname = " + buttonname);
			switch (buttonname)
			{
			case "Button_Back": // 戻る!!!!
			case "Button_Close": // 戻る!!!!
				RootController.root.dialogController.ReleaseDialog( this.gameObject );
				break;
			}
		}

		private void SetKeyColor(string item)
		{
			Dictionary<string, string> spriteNameTable = new Dictionary<string, string>()
			{
				{"it7", "dungeon_index_02"},
				{"it8", "dungeon_index_01"},

			};

			// Only "it7" and "it8" have entries; any other use_item makes this lookup throw
			// KeyNotFoundException.
			_spriteKey.spriteName = spriteNameTable[item];
		}
	}
}

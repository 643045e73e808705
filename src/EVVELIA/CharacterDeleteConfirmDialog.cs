/*
 * Confirms selling the characters held in DataCharacter.root._charaList. CreateScreen fills the
 * caution title and result message from client text 8 and builds one scaled-down character cell
 * per entry; pressing Yes sends the IDs of those cells to the server. On success the dialog is
 * released and OnCloseScreen reports "sell" to the listener, while No or Back report "not sell"
 * and release at once.
 */
using UnityEngine;
using System.Collections.Generic;

namespace EVVELIA
{
	/// <summary>
	/// キャラ売却ダイアログ
	/// </summary>
	public class CharacterDeleteConfirmDialog : DialogBase
	{
		private const string _ITEM_NAME = "item_";
		private const int _RARE_RARITY = 3;
		private const string _LIST_PANEL_PASS = "Anchor/Panel_List";

		//アイテムのプレハブ
		public GameObject 					_prefabCharacter;

		//「テキスト表示」
		public UILabel	 					_labelResultText;
		public UILabel	 					_labelCaution;

		public GameObject					_goCaution;
		private List<dd_Character> 			_listCharacter;
		private dd_Character[] 				_viewChara;
		
		private UnityEngine.GameObject[] 	_goItemList;
		protected UnityEngine.GameObject 	_panelList;
		
		private bool 						_dispCaution;
        private bool                        _completesell;

		// Use this for initialization		
		public override void CreateScreen(int id, DialogAction listener, object option)
		{
			// 売却対象のキャラクターリスト
			_listCharacter                  = DataCharacter.root._charaList;

			// メッセージ

			staticdata.clientText text      = dd_DataPool.root.GetSDClientTextData(8);
			_labelCaution.text              = text.title;
			
			string	message                 = text.message;
			// Placeholders become plain numbers, so a _deleteGold of 1500 turns "$gold$" into
			// "1500".
			message                        = message.Replace("$gold$", "" + DataCharacter.root._deleteGold);
			message                        = message.Replace("$orb$", "" + DataCharacter.root._deleteOrb);
			_labelResultText.text           = message;

			// ボタン配置

			_panelList                      = transform.Find(_LIST_PANEL_PASS).gameObject;
			int listCount                   = _listCharacter.Count;
			_viewChara                      = new dd_Character[listCount];
			_goItemList                     = new GameObject[listCount];
			// Cells are created from the last index down; each gets the item_ name with a
			// two-digit index and 80 percent scale, and SetDataOne binds list entry i to cell i.
			for (int i = listCount - 1; i >= 0; i--) {
				_goItemList[i] = NGUITools.AddChild(_panelList, _prefabCharacter);
				NGUITools.SetLayer(_goItemList[i], _panelList.layer);
				_goItemList[i].name         = _ITEM_NAME +  i.ToString("D2");
				_goItemList[i].gameObject.transform.localScale = new Vector3(0.8f,0.8f,0.8f);


				// プレハブの複製では元のゲームオブジェクトの親のレイヤーになるので変換しなければならんのです。
				NGUITools.SetLayer(_goItemList[i], _panelList.layer);
				SetDataOne(i);
			}
			
			base.CreateScreen(id, listener, option);
		}
		
		protected override void OnCloseScreen()
		{
			//ダイアログが閉じたことを通知する
			RootController.root.dialogController.OnCloseScreen(gameObject);
            // _completesell is set only by a successful sale, so closing through any other path
            // sends no "sell" event.
            if (_completesell)
            {
                //売却しましたーっていう
                _listener(gameObject, "sell");
            }
		}
		
		protected override void ButtonClicked(string buttonname)
		{
			Debug.Log("buttonname = " + buttonname);
			switch (buttonname) {
			case "Button_Yes": //「はい」ボタンを押した時
				// OnSellChara runs when the request returns; the dialog stays open until then.
				RootController.root.networkController.SellChara(GetCharaIDList(), OnSellChara);
				break;
			case "Button_Back": //「いいえ」ボタンを押した時
			case "Button_No": //「いいえ」ボタンを押した時
				
				_listener(gameObject, "not sell");
				RootController.root.dialogController.ReleaseDialog(gameObject);
				break;
			}
			
		}
		
		private void OnSellChara(string result)
		{
			// Any result other than "rc_normal" is only logged, leaving the dialog open and
			// _completesell false.
			if (result != "rc_normal") {
				Debug.Log("OnSellChara error = " + result);
				return;
			}

            //売却しました
            _completesell = true;
            //このダイアログ終わり
            RootController.root.dialogController.ReleaseDialog(gameObject);
		}
		
		private void SetDataOne(int index)
		{
			_viewChara[index] = new dd_Character();
			_viewChara[index] = _goItemList[index].GetComponent<dd_Character>();
			_viewChara[index].Initialize();
			
			// The static record is looked up by the owned character's chara_id, and both are
			// passed to the cell.
			chara_t myChara = _listCharacter[index].GetCharaData();
			
			staticdata.chara sdChara = dd_DataPool.root.GetSDCharaData(myChara.chara_id);

			_viewChara[index].SetCharaData(myChara, sdChara);
		}
		
		//売却するキャラクターのIDの配列をつくっている
		private int[] GetCharaIDList()
		{
			// IDs follow cell order, which matches _listCharacter order because cell i was bound
			// to entry i.
			int[] resultList = new int[_viewChara.Length];
			for (int i = 0; i < _viewChara.Length; i++) {
				resultList[i] = _viewChara[i].GetCharaData().id;
			}
			return resultList;
		}
	}
}

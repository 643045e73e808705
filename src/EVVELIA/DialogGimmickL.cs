/*
 * Large gimmick dialog that shows one of three panel layouts, chosen by the dungeon object text
 * ID, for a chest or an altar. The base CreateScreen runs first with the default labels. This
 * class then turns panels on or off and points _titleLabel and _messageLabel at the labels of the
 * chosen panel. It loads the gimmick picture from Resources and calls UpdateText again so the text
 * lands on the new labels.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using EVVELIA;

namespace EVVELIA
{
	public class DialogGimmickL : DialogGimmickBase 
	{
		public GameObject _goPanelCrystal;		// クリスタル
		public dd_Number _numCrystal;			// クリスタル
		public dd_Number _numNeedCrystal;		// クリスタル
		public UITexture _textureCrystalTresure;// クリスタル
		public UILabel _labelCrystalTresureTitle;// クリスタル
		public UILabel _labelCrystalTresureMessage;// クリスタル
		
		public GameObject _goPanelKey;			// かぎ
		public dd_Number _numKey;				// かぎ
		public UITexture _textureKeyTresure;	// かぎ
		public UITexture _textureKeyIcon;		// かぎ
		public UILabel _labelKeyTresureTitle;	// かぎ
		public UILabel _labelKeyTresureMessage;	// かぎ
		
		public GameObject _goPanelTresureNormal;// 木箱
		public UITexture _textureNormalTresure;	// 木箱
		public UILabel _labelNormalTresureTitle;// 木箱
		public UILabel _labelNormalTresureMessage;// 木箱

		public GameObject[] _goPanelNormal;		// 通常
		public UITexture _textureNormal;		// 通常

		private UITexture _textureObjectGra;
		private int _openItemId;
		private int _graId;
		
		
		public override void CreateScreen( int id, DialogAction listener, System.Object option )
		{
			// This runs before the labels are swapped, so its text goes to the default labels;
			// UpdateText below writes it to the chosen ones.
			base.CreateScreen( id, listener, option );

			_openItemId = dd_DataCommon.root._openItemId;
			_graId = dd_DataCommon.root._gimmickGraId;
			// Indexed by _graId. IDs 19 and 16 keep the _graId read from dd_DataCommon, and other
			// IDs overwrite it below.
			string[] GIMMIC_GRA = {"","battle_icon_altar","battle_icon_spring","","battle_icon_box_normal","battle_icon_box_wood","battle_icon_box_bronze","battle_icon_box_silver","battle_icon_box_gold"};

			// ID 19 needs the key item _openItemId. The key panel is shown when the knapsack holds
			// one; otherwise the crystal panel shows the price.
			if( _doTextData.ID == 19 ){			//かぎつきの宝箱
				dd_DataPool.KnapsackData itemData = null;
				List<dd_DataPool.KnapsackData> knapsackList = DataKnapsack.root.GetKnapsackList();
				// Takes the first entry of item type with a positive count whose master ID
				// matches; all other entries are skipped.
				for( int i = 0; i < knapsackList.Count; i++ ) {
					if( knapsackList[i].type != dd_DataPool.KnapsackData.TYPE.ITEM ) continue;
					if( knapsackList[i].num <= 0 ) continue;
					if( knapsackList[i].sdItem.ID == _openItemId ) {
						itemData = knapsackList[i];
						break;
					}
				}

				if( itemData == null ){
					//クリスタル買い取り
					_goPanelCrystal.SetActive( true );
					_goPanelKey.SetActive( false );
					staticdata.item sdItem = dd_DataPool.root.GetSDItemData( _openItemId );
					// Shows the player's real_money_point next to the item's real_money price.
					_numCrystal.UpdateNumber( DATAPOOL.root.pc.real_money_point.ToString(), dd_Number.NumberColor.BASECOLOR, false );
					_numCrystal.UpdateDepth( 10 );
					_numNeedCrystal.UpdateNumber( sdItem.real_money.ToString(), dd_Number.NumberColor.BASECOLOR, false );
					_numNeedCrystal.UpdateDepth( 10 );
					_textureObjectGra = _textureCrystalTresure;
					_titleLabel = _labelCrystalTresureTitle;
					_messageLabel = _labelCrystalTresureMessage;
				}else{
					//かぎで開ける
					_goPanelCrystal.SetActive( false );
					_goPanelKey.SetActive( true );
					_numKey.UpdateNumber( itemData.num.ToString(), dd_Number.NumberColor.BASECOLOR, false );
					_numKey.UpdateDepth( 10 );
					// The key icon is fetched through the downloader's texture loader using the
					// item's gra_id.
					_textureKeyIcon.mainTexture = VGDownloader.DownloadManager.GetTextureLoader()( itemData.sdItem.gra_id, "icon" );
					_textureObjectGra = _textureKeyTresure;
					_titleLabel = _labelKeyTresureTitle;
					_messageLabel = _labelKeyTresureMessage;
				}
				_goPanelTresureNormal.SetActive( false );
				for( int i = 0; i < _goPanelNormal.Length; i++ ){
					_goPanelNormal[i].SetActive( false );
				}
			}else if( _doTextData.ID == 16 ){	//木箱
				_goPanelTresureNormal.SetActive( true );
				_goPanelCrystal.SetActive( false );
				_goPanelKey.SetActive( false );
				_textureObjectGra = _textureNormalTresure;
				_titleLabel = _labelNormalTresureTitle;
				_messageLabel = _labelNormalTresureMessage;
				for( int i = 0; i < _goPanelNormal.Length; i++ ){
					_goPanelNormal[i].SetActive( false );
				}
			}else{								//啓示の祭壇
				// ID 1 gets entry 1 of GIMMIC_GRA, and any other ID reaching this branch gets
				// entry 2.
				if( _doTextData.ID == 1 ) _graId = 1;
				else _graId = 2;
				_goPanelTresureNormal.SetActive( false );
				_goPanelCrystal.SetActive( false );
				_goPanelKey.SetActive( false );
				_textureObjectGra = _textureNormal;
				for( int i = 0; i < _goPanelNormal.Length; i++ ){
					_goPanelNormal[i].SetActive( true );
				}
			}



			Debug.Log( _graId.ToString() + " : " + GIMMIC_GRA[_graId] );
			// Loads from a Resources folder; for example, _graId 2 loads
			// "gimmic_icon/battle_icon_spring".
			_textureObjectGra.mainTexture = (Texture2D)Resources.Load("gimmic_icon/" + GIMMIC_GRA[_graId], typeof(Texture2D));
			UpdateText( option );

			OnOpenScreen();
		}

		protected override void OnCloseScreen()
		{
			RootController.root.dialogController.OnCloseScreen( this.gameObject );
		}

	}
}

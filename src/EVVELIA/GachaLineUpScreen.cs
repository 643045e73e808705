/*
 * Builds the gacha lineup list from the top down in one panel: first the rarity rate table, then,
 * for each rarity, a star header and its items, lowering posY by each element's height. Characters
 * in the first rarity get a card 420 high, characters in later rarities a row 60 high, and weapons
 * a row 200 high. The main status, menu and back button stay hidden while this screen is open, and
 * ButtonClicked restores them before popping back.
 */
using UnityEngine;
using System;

namespace EVVELIA
{
public class GachaLineUpScreen : ScreenBase
{
	// ユニティゲームオブジェクト.

	/** バナー・テクスチャー */
	public UITexture _bannerTexture;
	/** プレハブ・キャラ */
	public GameObject _prefabCharaMini;
	public GameObject _prefabRarity;
	public GameObject _prefabRate;
	public GameObject _prefabChara;
	public GameObject _prefabWeapon;
	public GameObject _prefabMaterial;
	public GameObject _prefabItem;




	// プライベイト.

	/** リンアップデータ */
	gacha_lineup_rarity_t[] _lineupData;
	float posY;


	public override void CreateScreen()
	{
		// May be null. In that case only the rate table object and one 60 gap are laid out.
		_lineupData = DATAPOOL.root.gacha_lineup.list;

		posY = 0;

		GameObject go_parent = contentsRoot.Find("Anchor_Top/Panel_List").gameObject;

		// キャラ、武器、道具に対する確率の一覧を表示
		GameObject	go_rate = NGUITools.AddChild(go_parent, _prefabRate);
		go_rate.transform.localPosition = new Vector3(0, posY, 0);
		RarityRateList list = go_rate.GetComponent<RarityRateList>();
		list.SetRarityRate(_lineupData);

		// 確率一覧の高さ分を採用。
		posY += list.GetPosY();
		// The table's bottom, for example -170 for two rarities, plus this gap puts the first
		// header at -230.
		posY += -60.0f;

		// 提供のラインナップデータがnullじゃなかったら
		if ( _lineupData != null )
		{
			// ループ開始。　レアリティの数だけ
			for ( int list1 = 0 ; list1 < _lineupData.Length; list1++ )
			{
				// 提供のリンアップデータからオブジェクト生成
				gacha_lineup_rarity_t lineup1 = _lineupData[list1];

	 			// 親のゲームオブジェクトにプレハブからゲームオブジェクトを生成
				GameObject	go_Rarity1 = NGUITools.AddChild(go_parent, _prefabRarity);
				// Each element is placed at the current posY before posY drops by its height. The
				// star sprite pads the rarity to two digits, so rarity 5 gives
				// icon_rarity_star_05.
				go_Rarity1.transform.localPosition = new Vector3(0, posY, 0);

				// レアリティを表示
				go_Rarity1.transform.Find("Sprite").GetComponent<UISprite>().spriteName = "icon_rarity_star_" + lineup1.rarity.ToString( "D2" );

				posY += -60.0f;


				// デバックレベル情報
				Debug.Log("Rarity:" + lineup1.rarity);

				// 提供のリンアップデータにアイテムがあったら
				if ( lineup1.items != null )
				{
					Debug.Log("list1.items:" + lineup1.items.Length);

					// ループ開始。　アイテム数まで
					for ( int list2 = 0 ; list2 < lineup1.items.Length; list2++ )
					{
						// The text after the first two characters is parsed as the id, so "ch12"
						// gives 12, and int.Parse throws if it isn't digits. The kind is found by
						// "ch" or "wp" appearing anywhere in the string. An id with neither adds
						// nothing and leaves posY unchanged.
						int itemIndex = int.Parse( lineup1.items[list2].Substring(2) );

						// キャラであれば
						if ( lineup1.items[list2].IndexOf( "ch" ) >= 0 )
						{
							staticdata.chara charaData = dd_DataPool.root.GetSDCharaData( itemIndex );
							// 最初のレアリティならば
							if ( list1 == 0 )
							{
								// Only rarities at index 0 of the lineup data get the large card,
								// so the data's order decides which characters are shown large.
								GameObject go_itemChara = NGUITools.AddChild( go_parent, _prefabChara );
								go_itemChara.transform.localPosition = new Vector3( 0, posY, 0 );
								ArenaRewardChara rewardChara = go_itemChara.GetComponent<ArenaRewardChara>();
								rewardChara.UpdateChara( charaData );
								posY += -420.0f;

							}
							// それ以外なら
							else
							{
								GameObject go_charaMini = NGUITools.AddChild( go_parent, _prefabCharaMini );
	
								go_charaMini.transform.localPosition = new Vector3( 0, posY, 0 );
								// キャラの小さい表示
								CharaMini charaMini = go_charaMini.GetComponent<CharaMini>();
								charaMini.SetCharaData( charaData );
	
								posY += -60.0f;
							}
						}
						// 武器であれば
						else if ( lineup1.items[list2].IndexOf( "wp" ) >= 0 )
						{
							staticdata.weapon weaponData = dd_DataPool.root.GetSDWeaponData( itemIndex );

							GameObject go_itemWeapon = NGUITools.AddChild( go_parent, _prefabWeapon );
							go_itemWeapon.transform.localPosition = new Vector3( 0, posY, 0 );
							ArenaRewardWeapon rewardWeapon = go_itemWeapon.GetComponent<ArenaRewardWeapon>();
							rewardWeapon.UpdateWeapon( weaponData );
							posY += -200.0f;
						}
					}
				}
			}
		}
	
		// Scrolls back to the start before the panel is moved to its fixed offset.
		UIScrollView sc = contentsRoot.Find("Anchor_Top/Panel_List").GetComponent<UIScrollView>();
		sc.SetDragAmount(0.0f, 0.0f, true);

		GameObject go_list = contentsRoot.Find("Anchor_Top/Panel_List").gameObject;
		go_list.transform.localPosition = new Vector3(0, -306.0f, 0);

		// These are hidden here and shown again in ButtonClicked, so any way out of this screen
		// has to restore them.
		RootController.root.screenController.SetMainStatus(false);
		RootController.root.screenController.SetMainMenu(false);
		// 戻るを消す
		RootController.root.screenController.RemoveBackButton();
		
		base.CreateScreen();
	}


	public void ButtonClicked( string btnname )
	{
		switch ( btnname )
		{
		// とじるボタンが押されていたら
		case "Button_Back":
		// Both names take the same path, and status, menu and back button come back before the
		// screen is popped.
		case "Button_Close":
			RootController.root.screenController.SetMainStatus(true);
			RootController.root.screenController.SetMainMenu(true);
			RootController.root.screenController.SetBackButton();
			RootController.root.screenController.PopScreen();
			break;
		}
	}
}
}

using UnityEngine;
using System;

namespace EVVELIA
{
public class GachaScreen : ScreenBase
{
	/** メニューパス名 */
	const string _MENU_PASS = "Anchor_Top/Panel_Menu";
	/** アイテム */
	const string _ITEM_NAME = "item_";
	/** 詳細 */
	const string _DETAIL_NAME = "detaile_";

	/** 友達ガチャ種別 */
	public const int _GACHA_TYPE_FRIEND = 0;
	/** 怪獣ガチャ種別 */
	public const int _GACHA_TYPE_BREAKER = 1;
	/** BOXガチャ種別 */
	public const int _GACHA_TYPE_BOX = 5;
	/** ステップアップガチャ種別 */
	public const int _GACHA_TYPE_STEP_UP = 6;

	// ユニティゲームオブジェクト.
	
	/** プレハブ・友達ガチャ */
	public GameObject _prefabFriend;
	/** プレハブ・怪獣ガチャ */
	public GameObject _prefabBreaker;
	/** プレハブ・ステップガチャ */
	public GameObject _prefabStepUp;
	/** プレハブ・BOXガチャ */
	public GameObject _prefabBox;

	/** メニュープレハブ */
	public GameObject _prefab_menu;



	// プライベイト.

	/** Y位置 */
#if		UNITY_ANDROID
	float	_START_POS_Y = 150f;
#else	//	UNITY_ANDROID
	float	_START_POS_Y = 216f;
#endif	//	UNITY_ANDROID

	float	_HEIGHT = 150f;
	
	/** 親 */
	GameObject	_parent;
	/** ボタン */
	GameObject[]	_goButton;
	/** ガチャリストビュー */
	GachaListBase[]	_gachaListView;

	gacha_group_t[] _gachaList;


	public override void CreateScreen()
	{
		RootController.root.mainStatus.SetMainMenuSelected(4);

		if(RootController.root.tutorialController.GetPhase() == TutorialController.PHASE.PLAY_TUTORIAL_GACHA_STEP)
		{
			gacha_info_t gacha_info = new gacha_info_t();

			gacha_group_t[] group_list = new gacha_group_t[1];
			group_list[0] = new gacha_group_t();

			gacha_t[] temp = new gacha_t[1];

			for( int i = 0 ; i < DATAPOOL.root.sd_gacha.Length ; ++i )
			{
				staticdata.gacha sd_ga = DATAPOOL.root.sd_gacha[i];

				if(sd_ga.ID == 1)
				{
					// Add to DataPool.

					gacha_t ga = new gacha_t();

					ga.ID		= sd_ga.ID;
					ga.group	= sd_ga.group;
					ga.begin	= (int)sd_ga.begin;
					ga.end		= (int)sd_ga.end;
					ga.name		= sd_ga.name;
					ga.type		= sd_ga.type;
					ga.price	= sd_ga.price1;
					ga.use_item	= sd_ga.use_item;

					int[] gra_id = new int[sd_ga.gra_id.Length];
					for( int j = 0 ; j < gra_id.Length; ++j)
					{
						gra_id[j] = int.Parse(sd_ga.gra_id[j]);
					}

					ga.gra_id = gra_id;

					temp[0] = ga;
					break;
				}
			}

			group_list[0].list = new gacha_t[temp.Length];

			for( int i = 0 ; i < group_list[0].list.Length ; ++i )
			{
				group_list[0].list[i] = temp[i];
			}

			gacha_info.groups = group_list;

			DATAPOOL.root.gacha_info = gacha_info;

			OnGetGachaList("rc_normal");

			return;
		}


		RootController.root.networkController.GetGachaList( OnGetGachaList );
	}


	private void OnGetGachaList( string result )
	{
		if ( result != "rc_normal" )
		{
			Debug.Log( "OnGetGachaList error = " + result);
			return;
		}

		_gachaList	= DATAPOOL.root.gacha_info.groups;

		_parent		= contentsRoot.Find( _MENU_PASS ).gameObject;

		// AndroidはGameオプションにて遷移先を指定出来る。
		// 指定したい遷移先が未実装の場合に使用する
		int	_length = _gachaList.Length;
	
#if		UNITY_ANDROID
		if ( dd_DataCommon._GDC_NOT_USE_FLAG )
		{
			_length = 1;
		}
#endif	//	UNITY_ANDROID
	
	
		_goButton = new GameObject[ _length ];
		_gachaListView = new GachaListBase[ _length ];


		float posY = 0.0f;
		for ( int i = 0; i < _length; i++ )
		{
			gacha_t[] gachaList = _gachaList[i].list;

			switch( gachaList[0].type )
			{
			case _GACHA_TYPE_FRIEND:
				continue;

			case _GACHA_TYPE_BREAKER:
				// プレハブからオブジェクトを作成する
				_goButton[i]		= NGUITools.AddChild( _parent, _prefabBreaker );
				// オブジェクトからコンポーネントを取得する
				_gachaListView[i] 	= _goButton[i].GetComponent< GachaListBreakers >();
				break;

			case _GACHA_TYPE_STEP_UP:
				// プレハブからオブジェクトを作成する
				_goButton[i]		= NGUITools.AddChild( _parent, _prefabStepUp );
				// オブジェクトからコンポーネントを取得する
				_gachaListView[i] 	= _goButton[i].GetComponent< GachaListStepUp >();
				break;

			case _GACHA_TYPE_BOX:
				// プレハブからオブジェクトを作成する
				_goButton[i]		= NGUITools.AddChild( _parent, _prefabBox );
				// オブジェクトからコンポーネントを取得する
				_gachaListView[i] 	= _goButton[i].GetComponent< GachaListBox >();
				break;
			}


			NGUITools.SetLayer( _goButton[i], _parent.layer );

			string buttonName = _ITEM_NAME + i.ToString( "D2" );
			// 名前を付けておく
    		_goButton[i].name = buttonName;
    		_gachaListView[i].SetButtonName( buttonName );
    		buttonName = _DETAIL_NAME + i.ToString( "D2" );
    		_gachaListView[i].SetDetailButtonName( buttonName );
			
			_gachaListView[i].SetData( gachaList );
			
			_goButton[i].gameObject.transform.localPosition = new Vector3( _goButton[i].gameObject.transform.localPosition.x, posY );
			
			posY -= _gachaListView[i].GetObjectHeight() + 20.0f;
		}



		UIScrollView sc = contentsRoot.Find( _MENU_PASS ).GetComponent< UIScrollView >();
		sc.SetDragAmount(0.0f, 0.0f, true);
		// リストの先頭に移動する
		sc.ResetPosition();

		base.CreateScreen();
	}


	public override void OnOpenScreen()
	{
		if( RootController.root.tutorialController.GetPhase() == TutorialController.PHASE.PLAY_TUTORIAL_GACHA_TOP )
		{
			// チュートリアル中はスワイプができないようにする

			UIScrollView scrollview = contentsRoot.Find( _MENU_PASS ).GetComponent< UIScrollView >();
			scrollview.enabled = false;
			RootController.root.tutorialController.NextTutorial( string.Empty );
		}


		base.OnOpenScreen();
	}


	public override void OnFinishScreen()
	{
		base.OnFinishScreen();
	}




	public override void OnCloseScreen()
	{
		base.OnCloseScreen();
	}


	public void ButtonClicked( string btnname )
	{
		Debug.Log(btnname);
		switch ( btnname )
		{
		case "Button_Back":
			RootController.root.screenController.SetScreen( SCREEN_ID.MAP_SCREEN );
			break;

		default:
			if ( btnname.IndexOf( _DETAIL_NAME ) != -1 )
			{
				int idx = int.Parse( btnname.Substring( _DETAIL_NAME.Length ) );
				return;
			}

			int index = int.Parse( btnname.Substring( _ITEM_NAME.Length ) );
			dd_DataCommon.root._selectGachaList = _gachaList[index].list;
			
			switch( _gachaList[index].list[0].type )
			{
			case _GACHA_TYPE_FRIEND:
				RootController.root.screenController.SetScreen( SCREEN_ID.GACHA_FRIEND_SCREEN );
				break;
				
			case _GACHA_TYPE_BREAKER:
				RootController.root.screenController.SetScreen( SCREEN_ID.GACHA_BREAKER_SCREEN );
				break;
				
			case _GACHA_TYPE_STEP_UP:
				dd_DataCommon.root._selectGachaStep = _gachaList[index].stepup;
				RootController.root.screenController.SetScreen( SCREEN_ID.GACHA_STEP_UP_SCREEN );
				break;
				
			case _GACHA_TYPE_BOX:
				dd_DataCommon.root._selectGachaBox = _gachaList[index].box;
				RootController.root.screenController.SetScreen( SCREEN_ID.GACHA_BOX_SCREEN );
				break;
			}
			break;
		}
	}
}
}

/*
 * Friend-point gacha screen: it splits the selected gacha list into a single-pull and a ten-pull
 * entry, shows their prices, the friendship points and a banner, and sends pull or lineup
 * requests. A successful pull sets the friend flag and goes to the shared breaker effect screen,
 * which then routes to the friend result screen.
 */
using UnityEngine;

namespace EVVELIA
{
	public class GachaFriendScreen : ScreenBase
	{
		private const string _MAIN_PANEL_PASS = "Anchor/Panel_Main";

		public UITexture texture;
		public GameObject buttonGachaOne;
		public GameObject buttonGachaTen;
		public dd_Number numCrystal;
		public dd_Number numUseOne;
		public dd_Number numUseTen;

		private gacha_t[]	_gachaList;
		private gacha_t		_gachaOne;
		private gacha_t		_gachaTen;

		public override void CreateScreen ()
		{
			// The list comes from the shared data selected before this screen opened; it must hold
			// at least one entry for the banner and the lineup.
			_gachaList = dd_DataCommon.root._selectGachaList;

			_gachaOne = null;
			_gachaTen = null;

			for(int i = 0; i < _gachaList.Length; i++)
			{
				// The type is read from the ID's digits: an ID mod 100 of 10 or more is the ten
				// pull (for example 2012), otherwise an ID mod 10 of 1 is the single pull (for
				// example 2001); if several entries match, the later one wins.
				if((_gachaList[i].ID % 100) >= 10)
				{
					_gachaTen = _gachaList[i];
				}
				else if((_gachaList[i].ID % 10) == 1)
				{
					_gachaOne = _gachaList[i];
				}
			}

			// A button is shown only when a matching gacha exists, so the click handlers below
			// only run for entries that were found.
			if(_gachaOne != null)
			{
				numUseOne.UpdateNumber(string.Empty + _gachaOne.price, dd_Number.NumberColor.BASECOLOR);
				numUseOne.UpdateDepth(35);
				buttonGachaOne.SetActive(true);
			}
			else
			{
				buttonGachaOne.SetActive(false);
			}

			if(_gachaTen != null)
			{
				numUseTen.UpdateNumber(string.Empty + _gachaTen.price, dd_Number.NumberColor.BASECOLOR);
				numUseTen.UpdateDepth(35);
				buttonGachaTen.SetActive(true);
			}
			else
			{
				buttonGachaTen.SetActive(false);
			}

			// UPDATE
			int numCrystalValue = DATAPOOL.root.pc.friendship_point;
			numCrystal.UpdateNumber( numCrystalValue.ToString(), dd_Number.NumberColor.BASECOLOR );
			// The banner name comes from the first gacha's first gra_id; a null loader only logs a
			// warning and leaves the texture unchanged.
			VGAssetBundleOnDemandLoader.GetTextureLoader("banner_" + _gachaList[0].gra_id[0], (System.Func<Texture2D> texture) => {
				
				if(texture == null) {
					Debug.LogWarning("banner_" + _gachaList[0].gra_id[0] + " notFound.");
					return;
				}
				
				this.texture.mainTexture = texture();
			});

			base.CreateScreen();
		}

		public override void OnOpenScreen()
		{
			base.OnOpenScreen();
		}

		/**
		 * ボタン押下時の処理
		 **/
		public void ButtonClicked( string btnname )
		{
			Debug.Log( btnname );

			switch ( btnname ){
				
			case "Button_Back":
				RootController.root.screenController.SetScreen( SCREEN_ID.GACHA_SCREEN );
				break;
				
			case "Button_LineUp":
				RootController.root.networkController.GetGachaLineUp( _gachaList[0].group, OnGetGachaLineUp );
				break;
				
			case "Button_Gacha1":
				// At character capacity, a dialog is shown instead of sending the pull.
				if ( DATAPOOL.root.pc.chara_num_max <= DATAPOOL.root.chara.Count ){
					RootController.root.dialogController.SetDialog( DIALOG_ID.DIALOG_COMMON, null, CDIALOG_ID.BREAKER_OVER );
				}else{
					RootController.root.networkController.ExecGacha( _gachaOne.ID, 1, OnExecGacha );
				}
				break;
				
			case "Button_Gacha10":
				if ( DATAPOOL.root.pc.chara_num_max <= DATAPOOL.root.chara.Count ){
					RootController.root.dialogController.SetDialog( DIALOG_ID.DIALOG_COMMON, null, CDIALOG_ID.BREAKER_OVER );
				}else{
					RootController.root.networkController.ExecGacha( _gachaTen.ID, 1, OnExecGacha );
				}
				break;			
				
			}
		}
		
		/// <summary>
		/// Raises the execute gacha event.
		/// </summary>
		/// <param name="result">Result.</param>
		private void OnExecGacha( string result )
		{
			// A non-"rc_normal" result is logged, and the screen stays where it is.
			if( result != "rc_normal")
			{
				// エラーチェック
				Debug.Log("OnExecGacha error = "+result);
				return;
			}
			// Marks this as a friend pull so that the effect screen ends on the friend result
			// screen.
			dd_DataCommon.root._isFriendGacha = true;
			RootController.root.screenController.SetScreen( SCREEN_ID.GACHA_BREAKER_EFFECT_SCREEN );
		}


		//ラインアップを取得しました
		private void OnGetGachaLineUp( string result )
		{
			if( result != "rc_normal")
			{
				// エラーチェック
				Debug.Log("OnGetGachaLineUp error = "+result);
				return;
			}

			// The lineup screen is pushed over this one, so it can return here.
			RootController.root.screenController.PushScreen( SCREEN_ID.GACHA_LINE_UP_SCREEN );
			return;
		}
	}
}

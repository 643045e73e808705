/*
 * Main breaker gacha screen: it builds the gacha plate from a prefab and sends the pull or lineup
 * requests chosen by the buttons. On a successful pull it clears the friend flag and moves to the
 * breaker effect screen; the effect screen reads that flag to choose the result screen.
 */
using UnityEngine;

namespace EVVELIA
{
	public class GachaBreakerScreen : ScreenBase
	{

		public GameObject _prefabSummonBreakers;

		public GameObject _parentSummonBreakers;

		private GameObject _goSummonBreakers;

		private SummonBreakersPlate _plateSummonBreakers;


		//=============================================================================================
		// Public methods
		// Use this for initialization
		public override void CreateScreen () {

			RootController.root.mainStatus.SetMainMenuSelected(4);

			// The plate is created under the parent and moved onto the parent's layer, so it is
			// drawn with that UI.
			_goSummonBreakers = NGUITools.AddChild( _parentSummonBreakers, _prefabSummonBreakers );
			NGUITools.SetLayer( _goSummonBreakers, _parentSummonBreakers.layer );
			_plateSummonBreakers = _goSummonBreakers.GetComponent<SummonBreakersPlate>();

			_plateSummonBreakers.Initialize();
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
				// The lineup request uses the group of the plate's first gacha entry.
				RootController.root.networkController.GetGachaLineUp( _plateSummonBreakers.GetGachaListByIndex(0).group, OnGetGachaLineUp );
				break;
			case "Button_Gacha1":
				// In tutorial phase 1800, the single pull sends ID -1 and skips the capacity
				// check.
				if(RootController.root.tutorialController.GetPhase() == 1800){
					RootController.root.networkController.ExecGacha(-1, 1, OnExecGacha);
				}else{
					// When owned characters reach capacity, a dialog is shown and no request is
					// sent.
					if ( DATAPOOL.root.pc.chara_num_max <= DATAPOOL.root.chara.Count ){
						RootController.root.dialogController.SetDialog( DIALOG_ID.DIALOG_COMMON, null, CDIALOG_ID.BREAKER_OVER );
					}else{
						RootController.root.networkController.ExecGacha( _plateSummonBreakers.GetGachaOne().ID, 1, OnExecGacha );
					}
				}
				break;
			case "Button_Gacha10":
				if ( DATAPOOL.root.pc.chara_num_max <= DATAPOOL.root.chara.Count ){
					RootController.root.dialogController.SetDialog( DIALOG_ID.DIALOG_COMMON, null, CDIALOG_ID.BREAKER_OVER );
				}else{
					RootController.root.networkController.ExecGacha( _plateSummonBreakers.GetGachaTen().ID, 1, OnExecGacha );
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
			// Any result other than "rc_normal" is logged, and the screen stays where it is.
			if( result != "rc_normal")
			{
				// エラーチェック
				Debug.Log("OnExecGacha error = "+result);
				return;
			}
			// Marks this as a non-friend pull so that the effect screen goes on to the breaker
			// result screen.
			dd_DataCommon.root._isFriendGacha = false;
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

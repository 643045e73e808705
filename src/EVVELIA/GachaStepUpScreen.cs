/*
 * A step-up gacha screen that builds one summon plate under a scroll view. Its button names lead
 * to going back, a lineup request or a ten-pull. Network results come back as a string, and only
 * "rc_normal" moves on: a pull goes to the effect screen and a lineup to a pushed lineup screen.
 * Any other result is only logged.
 */
using UnityEngine;
using System;

namespace EVVELIA
{
public class GachaStepUpScreen : ScreenBase
{
	public	GameObject	_prefabStepUpSummon;
	public	GameObject	_parentStepUpSummon;

	GameObject			_goStepUpSummon;
	StepUpSummonPlate	_plateStepUpSummon;


	public override void CreateScreen()
	{
		RootController.root.mainStatus.SetMainMenuSelected(4);

		_goStepUpSummon = NGUITools.AddChild( _parentStepUpSummon, _prefabStepUpSummon );
		NGUITools.SetLayer(_goStepUpSummon, _parentStepUpSummon.layer);
		_plateStepUpSummon = _goStepUpSummon.GetComponent<StepUpSummonPlate>();
		
		// The plate must be initialized before the buttons ask it for gachas.
		_plateStepUpSummon.Initialize();
		
		
		UIScrollView sc = _parentStepUpSummon.GetComponent<UIScrollView>();
		sc.SetDragAmount(0.0f, 0.0f, true);
		sc.ResetPosition();
		
		base.CreateScreen();
	}
	
	
	public override void OnOpenScreen()
	{
		// Opening this screen during either tutorial step advances the tutorial.
		if(RootController.root.tutorialController.GetPhase() == TutorialController.PHASE.PLAY_TUTORIAL_GACHA_STEP || 
			RootController.root.tutorialController.GetPhase() == TutorialController.PHASE.PLAY_TUTORIAL_GACHA_TUTORIAL_TEXT)
		{
			RootController.root.tutorialController.NextTutorial( string.Empty );
		}

		base.OnOpenScreen();
	}


	public void ButtonClicked( string btnname )
	{
		Debug.Log(btnname);
		switch ( btnname )
		{
		case "Button_Back":
			RootController.root.screenController.SetScreen( SCREEN_ID.GACHA_SCREEN );
			break;

		case "Button_LineUp":
			// Asks for the lineup of the group that the plate's first gacha belongs to.
			RootController.root.networkController.GetGachaLineUp( _plateStepUpSummon.GetGachaListByIndex(0).group, OnGetGachaLineUp );
			break;
			
		case "Button_Detail":
			break;
			
		case "Button_Gacha10":
			// If owned characters already reach the cap, for example 100 of a maximum of 100, a
			// common dialog is shown and the server is not called.
			if ( DATAPOOL.root.pc.chara_num_max <= DATAPOOL.root.chara.Count )
			{
				RootController.root.dialogController.SetDialog( DIALOG_ID.DIALOG_COMMON, null, (object)CDIALOG_ID.BREAKER_OVER );
				return;
			}
			
			// Sends the plate's ten-pull gacha ID, and the reply arrives in OnExecGacha.
			RootController.root.networkController.ExecGacha( _plateStepUpSummon.GetGachaTen().ID, 1, OnExecGacha );
			break;
		
		default:
			break;
		}
	}


	private void OnExecGacha( string result )
	{
		if ( result != "rc_normal" )
		{
			Debug.Log( "OnExecGacha error = " + result);
			return;
		}

		RootController.root.screenController.SetScreen( SCREEN_ID.GACHA_BREAKER_EFFECT_SCREEN );
	}


	private void OnGetGachaLineUp( string result )
	{
		if ( result != "rc_normal" )
		{
			Debug.Log( "OnGetGachaLineUp error = " + result);
			return;
		}

		// The lineup screen is pushed rather than set, so its close button can pop back to this
		// screen.
		RootController.root.screenController.PushScreen( SCREEN_ID.GACHA_LINE_UP_SCREEN );
	}
}
}

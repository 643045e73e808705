/*
 * Plays the weapon evolution animation. The player loads asynchronously, and its ready callback
 * swaps in the weapon and material icons, lifts the network mask and only then finishes screen
 * creation. Playback starts once the screen finishes opening, and skip presses step it through a
 * pause section and an end section. The "finish" event releases the animation and returns to the
 * select screen.
 */
using LWF;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace EVVELIA
{
public class WeaponEvolutionEffectScreen : ScreenBase
{
	public GameObject _panellwf;

	private dd_EventPlayer _playermain;
	// 0:pause 1:next 2:other
	private int _skipstatus;

	public override void CreateScreen()
	{
		_playermain = new dd_EventPlayer();
		// base.CreateScreen waits until OnPlayerMainReady, so the screen is not fully created
		// until the animation has loaded.
		_playermain.Initialize( _panellwf, "weaponmerge", OnPlayerMainReady );
	}

	private void OnPlayerMainReady( string result )
	{
		string[] gids = dd_DataCommon.root.evolutiongraphicids;

		_playermain.ReplaceTexture( "wmerge_weapon_base", gids[0], "icon", false, null );
		_playermain.ReplaceTexture( "wmerge_evolve", gids[1], "icon", false, null );

		// Non-empty ids from index 2 on are packed into tmps, so the confirm screen's layout with
		// two materials gives num 2.
		int num = 0; string[] tmps = new string[5];
		for( int i = 2; i < gids.Length; i++ ) { if( string.IsNullOrEmpty( gids[i] ) == false ) { tmps[num] = gids[i]; num++; } }
		// Slots by material count: one material uses slot 1, two use slots 2 and 4, and three use
		// slots 1, 3 and 5. Unused slots get the "wmerge_clear" texture, and any other count
		// leaves all five slots unchanged.
		if( num == 1 )
		{
			_playermain.ReplaceTexture( "wmerge_material_1", tmps[0], "icon", false, null );
			_playermain.ReplaceTexture( "wmerge_material_3", "wmerge_clear", "LWF", false, null );
			_playermain.ReplaceTexture( "wmerge_material_5", "wmerge_clear", "LWF", false, null );
			_playermain.ReplaceTexture( "wmerge_material_2", "wmerge_clear", "LWF", false, null );
			_playermain.ReplaceTexture( "wmerge_material_4", "wmerge_clear", "LWF", false, null );
		}
		else
		if( num == 2 )
		{
			_playermain.ReplaceTexture( "wmerge_material_1", "wmerge_clear", "LWF", false, null );
			_playermain.ReplaceTexture( "wmerge_material_3", "wmerge_clear", "LWF", false, null );
			_playermain.ReplaceTexture( "wmerge_material_5", "wmerge_clear", "LWF", false, null );
			_playermain.ReplaceTexture( "wmerge_material_2", tmps[0], "icon", false, null );
			_playermain.ReplaceTexture( "wmerge_material_4", tmps[1], "icon", false, null );
		}
		else
		if( num == 3 )
		{
			_playermain.ReplaceTexture( "wmerge_material_1", tmps[0], "icon", false, null );
			_playermain.ReplaceTexture( "wmerge_material_3", tmps[1], "icon", false, null );
			_playermain.ReplaceTexture( "wmerge_material_5", tmps[2], "icon", false, null );
			_playermain.ReplaceTexture( "wmerge_material_2", "wmerge_clear", "LWF", false, null );
			_playermain.ReplaceTexture( "wmerge_material_4", "wmerge_clear", "LWF", false, null );
		}

		RootController.root.networkController.SetNetworkMask( false );

		base.CreateScreen();
	}

	public override void OnFinishScreen()
	{
		_playermain.Play( OnPlayMain, "_play", new string[]{ "stop", "finish" }, new bool[]{ true, true } );
	}

	private void OnPlayMain( string result )
	{
		// A "stop" event counts as the first skip, so the next skip press goes straight to the end
		// section.
		if( result == "stop" ) { _skipstatus = 1; }
		else
		if( result == "finish" ) { StartCoroutine( "ChangeScreen" ); }
	}

	/// <summary>
	/// This coroutine is started by name in OnPlayMain, so its name must match that string. It
	/// releases the animation object, waits one frame, then switches screens.
	/// </summary>
	private IEnumerator ChangeScreen()
	{
		_playermain.ReleaseLWFObject();
		yield return null;
		RootController.root.screenController.SetScreen( SCREEN_ID.WEAPON_EVOLUTION_SELECT_SCREEN );
	}

	public void ButtonClicked( string btnname )
	{
		switch( btnname )
		{
		case "Button_Back": break;
			
		case "Button_Next":
		case "LWF_Button_Skip": 
			// The first press plays "_pause" and waits for stop or finish. The second plays "_end"
			// and waits only for finish. Later presses do nothing.
			if( _skipstatus == 0 ) { _skipstatus = 1; _playermain.Play( OnPlayMain, "_pause", new string[]{"stop", "finish"}, new bool[] { true, true } ); }
			else
			if( _skipstatus == 1 ) { _skipstatus = 2; _playermain.Play( OnPlayMain, "_end", new string[]{"finish"}, new bool[]{ true } ); }
			break;
		}
	}
}
}

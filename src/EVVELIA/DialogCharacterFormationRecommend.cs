using UnityEngine;
using System.Collections.Generic;

namespace EVVELIA
{
	/// <summary>
	/// Puts the player's own characters (no guests) in order of the chosen stat, strongest first,
	/// into DataCharacter._sortCharaList and tells the screen, which packs them into the deck and
	/// sends it. The screen calls OnRecommend once the server has taken the deck.
	/// </summary>
	public class DialogCharacterFormationRecommend : DialogBase
	{
		protected override void ButtonClicked( string buttonname )
		{
			switch( buttonname )
			{
			case "Button_Back":
			case "Button_Close":
			case "Button_No":
				RootController.root.dialogController.ReleaseDialog( this.gameObject );
				return;
			}

			RootController.root.soundController.PlaySE( DefConst.SE.DECIDE_BUTTON, false, 1.0f );

			List<chara_t> list = new List<chara_t>( dd_DataPool.root.GetCharacterList( false ) );
			list.Sort( delegate( chara_t a, chara_t b ) {
				int pa = GetParam( a, buttonname );
				int pb = GetParam( b, buttonname );
				// Equal stats: the newer character (higher id) first, as the acquisition sort does.
				return pa == pb ? b.id - a.id : pb - pa;
			} );

			int[] ids = new int[list.Count];
			for( int i = 0; i < ids.Length; i++ )
			{
				ids[i] = list[i].id;
			}
			DataCharacter.root._sortCharaList = ids;

			if( _listener != null )
			{
				_listener( this.gameObject, "recommend" );
			}
		}

		/// <summary>
		/// In the party tutorial (TUTORIAL_PHASE.DECKEDIT2) the list's opening moves the tutorial on, as
		/// the formation screen's opening does in DECKEDIT1.
		/// </summary>
		protected override void OnOpenScreen()
		{
			base.OnOpenScreen();
			if( RootController.root.tutorialController.GetPhase() == TUTORIAL_PHASE.DECKEDIT2 )
			{
				RootController.root.tutorialController.NextTutorial( string.Empty );
			}
		}

		public void OnRecommend()
		{
			RootController.root.dialogController.ReleaseDialog( this.gameObject );
		}

		/// <summary>
		/// The listener only hears the recommend itself, not the close.
		/// </summary>
		protected override void OnCloseScreen()
		{
			RootController.root.dialogController.OnCloseScreen( this.gameObject );
		}

		/// <summary>
		/// The stat a button stands for; any other button weighs all four.
		/// </summary>
		private static int GetParam( chara_t chara, string buttonname )
		{
			switch( buttonname )
			{
			case "Button_Hp":	return chara.hp;
			case "Button_Atk":	return chara.atk;
			case "Button_Def":	return chara.def;
			case "Button_Spd":	return chara.spd;
			}
			return chara.hp + chara.atk + chara.def + chara.spd;
		}
	}
}

using UnityEngine;

namespace EVVELIA
{
	/// <summary>
	/// Plays the tutorial scenario in DataScenario.root.scenario_data (opened by
	/// TutorialController.PlayScenario). After the last line it calls the listener once; the
	/// listener closes the dialog with CloseScreen, which is turned into a release here so that the
	/// backdrop and the dialog camera go with it. The release closes at once, so the step the
	/// listener runs next finds no dialog lock (the maze moves only without one).
	/// </summary>
	public class DialogScenarioPlayer : DialogBase
	{
		public ScenarioPlayerForDungeon _player;

		private bool _released;

		protected override void OnOpenScreen()
		{
			base.OnOpenScreen();
			_player.SetDoneCallback( OnScenarioDone );
			_player.SetScenario( DataScenario.root.scenario_data );
		}

		/// <summary>
		/// The next-line button, shown once a line is typed out (its inspector-wired onClick).
		/// </summary>
		public void OnNext()
		{
			_player.SendMessage( "OnClick" );
		}

		private void OnScenarioDone( GameObject go )
		{
			_player.ReleaseScenarioPlayer();
			if( _listener != null )
			{
				_listener( gameObject, _listenerResultMessage );
			}
		}

		public override void CloseScreen()
		{
			if( _released )
			{
				OnCloseScreen();
				return;
			}
			_released = true;
			RootController.root.dialogController.ReleaseDialog( gameObject );
		}

		protected override void OnCloseScreen()
		{
			// The listener has already run when the last line ended.
			RootController.root.dialogController.OnCloseScreen( gameObject );
		}
	}
}

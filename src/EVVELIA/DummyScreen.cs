/*
 * A ScreenBase whose open, finish and close hooks are overridden to do nothing.
 */
using UnityEngine;

namespace EVVELIA
{
	public class DummyScreen : ScreenBase
	{
		public override void OnOpenScreen()
		{
		}
		
		public override void OnFinishScreen()
		{
		}
		
		public override void OnCloseScreen()
		{
		}
	}
}

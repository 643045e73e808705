using UnityEngine;

namespace EVVELIA
{
	/// <summary>
	/// Scrolls the credits up the screen, a CreditLabel row for each line of _credits. The same class runs the
	/// ending (dd_DataCommon._endingmode): at the end, or on a tap, the credits go back to the screen that pushed
	/// them and the ending goes on to the map.
	/// </summary>
	public class CreditsScreen : ScreenBase
	{
		public GameObject _goScroll;
		public GameObject _prefabCreditLabel;
		public string[] _credits;
		public float _lineHeight = 60f;
		// Screen units a second.
		public float _scrollSpeed = 240f;

		private bool _ended;

		public override void CreateScreen()
		{
			for (int i = 0; i < _credits.Length; i++)
			{
				GameObject row = NGUITools.AddChild(_goScroll, _prefabCreditLabel);
				row.transform.localPosition = new Vector3(0f, -_lineHeight * i, 0f);
				row.GetComponent<CreditLabel>().SetText(_credits[i]);
			}

			base.CreateScreen();
		}

		public override void OnOpenScreen()
		{
			base.OnOpenScreen();

			// The last row leaves the top of the screen when the list has moved up its own length plus a screen.
			float length = _lineHeight * _credits.Length + Screen.height;
			Vector3 to = _goScroll.transform.localPosition + new Vector3(0f, length, 0f);
			TweenPosition tp = TweenPosition.Begin(_goScroll, length / _scrollSpeed, to);
			EventDelegate.Set(tp.onFinished, EndCredits);
		}

		public void ButtonClicked(string btnname)
		{
			switch (btnname)
			{
			case "Button_Back":
			case "Button_Skip":
				EndCredits();
				break;
			}
		}

		private void EndCredits()
		{
			if (_ended)
			{
				return;
			}
			_ended = true;

			if (dd_DataCommon.root._endingmode)
			{
				RootController.root.screenController.SetScreen(SCREEN_ID.MAP_SCREEN);
			}
			else
			{
				RootController.root.screenController.PopScreen();
			}
		}
	}
}

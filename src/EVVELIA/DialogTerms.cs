/*
 * Shows the terms page in a web view and enables Accept only while the toggle is checked. Accept
 * closes the dialog, and closing releases and destroys the web view before the base close step.
 */
using UnityEngine;

namespace EVVELIA
{
	public class DialogTerms : DialogBase 
	{
		public GameObject _WebViewPrefab = null;
		public UIButton _acceptbutton;
		public UIToggle _togglebutton;
		private GameObject _gowebview;
		private int _MarginLeft = 0;
		private int _MarginTop = 0;
		private int _MarginRight = 0;
		/// <summary>
		/// Passed to SetMarginParams in the order left, top, right, bottom.
		/// </summary>
		private int _MarginBottom = 86;

		public override void CreateScreen( int id, DialogAction listener, System.Object option )
		{
			// Unchecked on every creation, so Accept always starts disabled.
			_togglebutton.value = false;
			CheckAccept();
			_optionValue = option;
			_dialogUniqueId = id;
			_listener = listener;

			RootController.root.dialogController.OnCreateScreen( gameObject );

			_gowebview = (GameObject)GameObject.Instantiate(_WebViewPrefab);

			// Appends Time.time, so the URL changes between opens made at different times.
			_gowebview.GetComponent<WebView>().Url = DefConst.TERMS_URL + "?param=" + Time.time.ToString();
			_gowebview.GetComponent<WebView>().SetMarginParams(_MarginLeft, _MarginTop, _MarginRight, _MarginBottom);
		}
		
		public override void OpenScreen()
		{
			bool hasFirst = false;
			// Only the first non-null target's fade-in calls OnOpenScreen.
			for (int ii=0; ii<_targetgo.Length; ii++) {
				if (_targetgo[ii] == null) {
					break;
				}
				TweenAlpha.Begin(_targetgo[ii], 0.0f, 0.0f);
				var ta = TweenAlpha.Begin(_targetgo[ii], 0.2f, 1.0f);
				ta.method = UITweener.Method.EaseOut;
				if (hasFirst) {
					continue;
				}
				hasFirst = true;
				ta.onFinished.Set(() =>
				{
					OnOpenScreen();
				}, true);
			}
		}

		protected override void ButtonClicked( string buttonname )
		{
			switch( buttonname ) {
			case "Button_Accept":
				CloseScreen();
				break;

			case "Toggle":
				CheckAccept();
				break;
			}
		}
		void CheckAccept()
		{
			_acceptbutton.isEnabled = _togglebutton.value;
		}

		public override void CloseScreen()
		{
			for (int ii=0; ii<_targetgo.Length; ii++) {
				var ta = TweenAlpha.Begin(_targetgo[ii], 0.2f, 0.0f);
				if (ii == 0) {
					ta.onFinished.Set(() =>
					{
						OnCloseScreen();
					}, true);
				}
			}
		}
		
		protected override void OnCloseScreen()
		{
			// Releases the web view before destroying its object, then runs the base close.
			if (_gowebview != null) {
				_gowebview.GetComponent<WebView>().Release();
				GameObject.Destroy(_gowebview);
			}
			base.OnCloseScreen();
		}
	}
}

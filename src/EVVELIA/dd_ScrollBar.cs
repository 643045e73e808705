using UnityEngine;

namespace EVVELIA
{
	/// <summary>
	/// Fits a list's scroll bar to the visible height of the list
	/// (dd_DataCommon._SCROLL_BAR_SIZE_L or _S, or a height worked out by the screen).
	/// </summary>
	public class dd_ScrollBar : MonoBehaviour
	{
		public UIWidget _background;
		public UIWidget _foreground;

		public void SetScrollBar( int height )
		{
			// The thumb keeps its own length (the scroll view sizes it); only the track follows
			// the list.
			if( _background != null )
				_background.height = height;
			if( _foreground != null && _foreground.height > height )
				_foreground.height = height;
		}
	}
}

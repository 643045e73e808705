// Stand-in for the NGUI widget kit: UI2DSprite, a widget showing a Unity 2D sprite.
using UnityEngine;

public class UI2DSprite : UIWidget
{
	[SerializeField] Sprite mSprite;

	public Sprite sprite2D
	{
		get { return mSprite; }
		set
		{
			if (mSprite != value)
			{
				mSprite = value;
				mChanged = true;
			}
		}
	}
}

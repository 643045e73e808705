/*
 * Sets the title sprite name and the message text on a town-top button.
 */
using UnityEngine;

namespace EVVELIA
{
	public class TownTopButton : TownmapButton
	{
		[SerializeField] private UISprite _sprite;
		[SerializeField] private UILabel _label;

		public void SetTitleSpriteName(string name)
		{
			_sprite.spriteName = name;
		}

		public void SetMessageLabelText(string text)
		{
			_label.text = text;
		}
	}
}

/*
 * Copies an InvokeScreenMap entry's icon sprite, text sprite and detail text onto the three
 * widgets of a submenu button.
 */
namespace EVVELIA
{
	using UnityEngine;
	
	public class ButtonSubMenu : MonoBehaviour 
	{
		public UISprite _spriteIcon;
		public UISprite _spriteText;
		public UILabel  _labelDetail;

		public void ButtonUpdate( dd_SubMenuScreen.InvokeScreenMap butttonData )
		{
			_spriteIcon.spriteName 	= butttonData._iconName;
			_spriteText.spriteName 	= butttonData._labelName;
			_labelDetail.text 		= butttonData._labelText;
		}
	}
}

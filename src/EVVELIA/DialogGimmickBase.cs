/*
 * Base dialog for dungeon gimmick messages. Its text, button sprites and button colors come from
 * dd_DataCommon.root._sdDungeonObjectTextData. CreateScreen finds the child widgets by path, fills
 * the text through UpdateText, and styles and names each of the three buttons. It spreads the
 * outer buttons when all three are present and only then hands control to DialogBase.CreateScreen.
 * Subclasses override CreateScreen to prepare their own data or swap the label fields around that
 * call. A click reports the button GameObject's name, set by SetButton from its sprite name.
 */
using UnityEngine;
using System;
using EVVELIA;

namespace EVVELIA
{
	public class DialogGimmickBase : DialogBase 
	{
		/// <summary>
		/// DialogGimmickS indexes this by a map object's type to fill the $state_name$ placeholder;
		/// positions that name no state hold "none".
		/// </summary>
		public static string[] _STATE_NAME = { "none","none","none","none","none","stone","stun","curse","poison","none","none","none","none","none","none","none","none", "poison"};

		/// <summary>
		/// These three indexes select entries in the button arrays, which CreateScreen builds in
		/// the order right, center, left.
		/// </summary>
		protected int _BUTTON_C = 1;
		protected int _BUTTON_L = 2;
		protected int _BUTTON_R = 0;
		protected staticdata.dungeonObjectText _doTextData;

		protected GameObject[] _button;
		protected UISprite[] _buttonSprite;
		protected UISprite[] _buttonSpriteBG;
		protected UILabel _messageLabel;
		protected UILabel _titleLabel;
		protected UIButton[] _uibutton;


		
		public override void CreateScreen( int id, DialogAction listener, System.Object option )
		{
			// The R, C, L order here must match the _BUTTON_ indexes so that each sprite,
			// background and UIButton belongs to the same button.
			_button					= new GameObject[3]{this.transform.Find("Anchor/Panel_Button/Button_R").gameObject ,this.transform.Find("Anchor/Panel_Button/Button_C").gameObject,this.transform.Find("Anchor/Panel_Button/Button_L").gameObject};
			_buttonSprite			= new UISprite[3]{this.transform.Find("Anchor/Panel_Button/Button_R/Label").gameObject.GetComponent<UISprite>() ,this.transform.Find("Anchor/Panel_Button/Button_C/Label").gameObject.GetComponent<UISprite>(),this.transform.Find("Anchor/Panel_Button/Button_L/Label").gameObject.GetComponent<UISprite>()};
			_buttonSpriteBG			= new UISprite[3]{this.transform.Find("Anchor/Panel_Button/Button_R/Background").gameObject.GetComponent<UISprite>() ,this.transform.Find("Anchor/Panel_Button/Button_C/Background").gameObject.GetComponent<UISprite>(),this.transform.Find("Anchor/Panel_Button/Button_L/Background").gameObject.GetComponent<UISprite>()};
			_messageLabel			= this.transform.Find("Anchor/Panel_Window/Label").gameObject.GetComponent<UILabel>();
			_titleLabel 			= this.transform.Find("Anchor/Panel_Window/Title").gameObject.GetComponent<UILabel>();
			_uibutton = new UIButton[3]{_button[0].GetComponent<UIButton>(), _button[1].GetComponent<UIButton>(), _button[2].GetComponent<UIButton>()};

			// Must be read before UpdateText and the button setup below, since all of them read
			// from it.
			_doTextData				= dd_DataCommon.root._sdDungeonObjectTextData;

			UpdateText( option );
			
			SetButtonBG( _BUTTON_L, _doTextData.button_L_color );
			SetButtonBG( _BUTTON_C, _doTextData.button_C_color );
			SetButtonBG( _BUTTON_R, _doTextData.button_R_color );
			
			SetButton( _BUTTON_L, _doTextData.button_L );
			SetButton( _BUTTON_C, _doTextData.button_C );
			SetButton( _BUTTON_R, _doTextData.button_R );

			//レイアウト調整
			if( _doTextData.button_L != null 
			 && _doTextData.button_L != "" 
			 && _doTextData.button_C != null 
			 && _doTextData.button_C != "" 
			 && _doTextData.button_R != null 
			 && _doTextData.button_R != "" )
			{
				//3ボタン時
				_button[_BUTTON_R].transform.localPosition = new Vector3( 175, _button[_BUTTON_R].transform.localPosition.y, _button[_BUTTON_R].transform.localPosition.z );
				// Together with the line above, this moves only the outer buttons, to x = 175 and
				// x = -175, keeping y and z. With fewer than three buttons the prefab positions
				// stay as they are.
				_button[_BUTTON_L].transform.localPosition = new Vector3( -175, _button[_BUTTON_L].transform.localPosition.y, _button[_BUTTON_L].transform.localPosition.z );
			}

			// This runs last, after the text and buttons are set; DialogGimmickL calls it first
			// instead and then writes the text again.
			base.CreateScreen( id, listener, option );

		}

		protected override void OnCloseScreen()
		{
			RootController.root.dialogController.OnCloseScreen( this.gameObject );
		}

		/// <summary>
		/// The text starts from the static data. Replacements apply only when option is exactly a
		/// DialogCommon.IdWithReplacer, because the type test also rejects subclasses, and only
		/// when its replacer is non-null. The title is then replaced only if it is non-null. Any
		/// other option leaves both texts unchanged.
		/// </summary>
		public void UpdateText( System.Object option )
		{
			string tmp_msg = _doTextData.message;
			string tmp_title = _doTextData.title;

			if( option != null && option.GetType() == typeof(DialogCommon.IdWithReplacer) )
			{
				DialogCommon.IdWithReplacer iprcr = (DialogCommon.IdWithReplacer)option;
				if( iprcr.replacer != null )
				{
					tmp_msg = ReplaceTable.Apply( tmp_msg, iprcr.replacer );
					if( tmp_title != null )
					{
						tmp_title = ReplaceTable.Apply( tmp_title, iprcr.replacer );
					}
				}
			}

			SetMessage( tmp_msg );
			SetTitle( tmp_title );
		}

		public void SetMessage( string msg )
		{
			_messageLabel.text = msg;
		}

		public void SetTitle( string msg )
		{
			_titleLabel.text = msg;
		}
		
		/// <summary>
		/// A null or empty sprite name hides the button. The logical button name is still written
		/// to the GameObject, and ButtonClicked reports that name to the listener.
		/// </summary>
		public void SetButton( int idx, string buttonSpriteName )
		{
			bool btnActFlag = true;
			if( buttonSpriteName == string.Empty || buttonSpriteName == null )
			{
				btnActFlag = false;
			}
			_button[idx].SetActive( btnActFlag );
			_button[idx].name = GetButtonName( buttonSpriteName );
			_buttonSprite[idx].spriteName = buttonSpriteName;
            // Resizes the label to the pixel size of its new atlas sprite.
            ResizeUISprite(_buttonSprite[idx]);
			// All four states get the same sprite, so the button looks the same when hovered,
			// pressed or disabled.
			_uibutton[idx].normalSprite = buttonSpriteName;
			_uibutton[idx].hoverSprite = buttonSpriteName;
			_uibutton[idx].pressedSprite = buttonSpriteName;
			_uibutton[idx].disabledSprite = buttonSpriteName;
		}

		/// <summary>
		/// Maps the close, yes, recovery and no sprites to the names the listener expects, with
		/// both yes and recovery becoming Button_Yes. Any other name, including null or empty, is
		/// returned unchanged.
		/// </summary>
		private string GetButtonName( string imagename )
		{
			switch( imagename )
			{
			case "button_moji_03_close":
				return "Button_Close";
			case "button_moji_01_yes":
			case "button_moji_01_recovery":
				return "Button_Yes";
			case "button_moji_01_no":
				return "Button_No";
			default:
				return imagename;
			}
		}

		public void SetButtonBG( int idx, string bgSpriteName )
		{
			_buttonSpriteBG[idx].spriteName = bgSpriteName;
            ResizeUISprite(_buttonSpriteBG[idx]);
		}

        /// <summary>
        /// SetRect also moves the widget, so the local position is saved first and restored
        /// afterwards, and only the size changes.
        /// </summary>
        private void ResizeUISprite(UISprite sprite)
        {
            UISpriteData sprData = sprite.GetAtlasSprite();
            UIRect uirect = sprite.GetComponent<UIRect>();
            Vector3 backupLPos = uirect.transform.localPosition;
            uirect.SetRect(0.0f, 0.0f, sprData.width, sprData.height);
            uirect.transform.localPosition = backupLPos;
        }

        /// <summary>
        /// Passes this dialog's GameObject and the clicked button's name, as set by SetButton, to
        /// _listener.
        /// </summary>
        protected override void ButtonClicked( string buttonname )
        {
            _listener( base.gameObject, buttonname );
        }
	}
}

/*
 * Lays out a tutorial dialog for the spot type reported by the tutorial controller. A switch picks
 * the window, text, title, button and image positions, the window height, the texts and an
 * optional illustration name. These are applied to the child objects. When an illustration is
 * named, it is loaded under a network mask and base.CreateScreen is deferred to the load callback;
 * otherwise the base runs at once. The Close button releases the dialog.
 */
using UnityEngine;

namespace EVVELIA
{
	public class DialogTutorial : DialogBase
	{
		public GameObject	_gowindow;
		public GameObject	_gotitlebg;
		public GameObject	_gotitlel;
		public GameObject	_gomessage1;
		public GameObject	_gomessage2;
		public GameObject	_goimage;
		public GameObject	_gobutton;

		public override void CreateScreen(int id, DialogAction listener, object option )
		{
			int stype = RootController.root.tutorialController.GetSpotDialogType();

			// From how they are applied below: y is the window's y, h its width, h2 its height,
			// c1y and c2y the two messages' y, c1t the title background's y, bty the button's y,
			// and imx, imy the image position.
			string		tex = string.Empty;
			float		y = 0;
			float		h = 0;
			float		h2 = 0;
			float		c1y = 0;
			float		c2y = 0;
			float		c1t = 0;
			float		bty = 0;
			float		imx = 0;
			float		imy = 0;

			string		title = string.Empty;
			string		message1 = string.Empty;
			string		message2 = string.Empty;

			staticdata.clientText sdctdata = null;

			// レイアウトを決める
			switch( stype )
			{
			// These types share one image-less layout; the inner switch picks only the text, and a
			// missing text leaves the title and message empty.
			case 81:
			case 82:
			case 10:
			case 60:
			case 90:
				y = 38;
				h = 598;
				h2 = 546;
				c1y = 180;
				c1t = 240;
				bty = -170;
				tex = string.Empty;
				switch( stype )
				{
				case 10:
					sdctdata = dd_DataPool.root.GetSDClientTextData( 68 );
					break;
				case 60:
					sdctdata = dd_DataPool.root.GetSDClientTextData( 74 );
					break;
				case 81:
					sdctdata = dd_DataPool.root.GetSDClientTextData( 77 );
					break;
				case 82:
					sdctdata = dd_DataPool.root.GetSDClientTextData( 78 );
					break;
				case 90:
					sdctdata = dd_DataPool.root.GetSDClientTextData( 157 );
					break;
				}
				if( sdctdata != null )
				{
					title = sdctdata.title;
					message1 = sdctdata.message;
				}
				break;
			case 20:
				y = 0;
				h = 600;
				h2 = 900;
				c1y = 324;
				c1t = 380;
				bty = -388;
				imy = -86;
				tex = "tutorial_sitaji_illust_03";
				sdctdata = dd_DataPool.root.GetSDClientTextData( 69 );
				title = sdctdata.title;
				message1 = sdctdata.message;
				break;
			case 21:
				y = 34;
				h = 598;
				h2 = 834;
				c1y = 321;
				c1t = 382;
				bty = -318;
				imx = 0;
				imy = -7;
				tex = "tutorial_sitaji_illust_04";
				sdctdata = dd_DataPool.root.GetSDClientTextData( 70 );
				title = sdctdata.title;
				message1 = sdctdata.message;
				break;
			case 30:
				y = 24;
				h = 598;
				h2 = 732;
				c1y = 264;
				// Only this case positions and fills the second message; the others leave it empty
				// at y 0.
				c2y = -156;
				c1t = 324;
				bty = -278;
				imx = 0;
				imy = -20;
				tex = "tutorial_sitaji_illust_02";
				sdctdata = dd_DataPool.root.GetSDClientTextData( 71 );
				title = sdctdata.title;
				message1 = sdctdata.message;
				sdctdata = dd_DataPool.root.GetSDClientTextData( 72 );
				message2 = sdctdata.message;
				break;
			case 40:
				y = 0;
				h = 636;
				h2 = 940;
				c1y = 343;
				c1t = 403;
				bty = -408;
				imx = 0;
				imy = -148;
				tex = "tutorial_sitaji_illust_05";
				sdctdata = dd_DataPool.root.GetSDClientTextData( 73 );
				title = sdctdata.title;
				message1 = sdctdata.message;
				break;
			case 70:
				y = 0;
				h = 636;
				h2 = 940;
				c1y = 344;
				c1t = 402;
				bty = -410;
				imx = 60;
				imy = -50;
				tex = "tutorial_sitaji_illust_06";
				sdctdata = dd_DataPool.root.GetSDClientTextData( 75 );
				title = sdctdata.title;
				message1 = sdctdata.message;
				break;
			case 80:
				y = 38;
				h = 598;
				h2 = 546;
				c1y = 180;
				c1t = 240;
				bty = -170;
				imy = 0;
				tex = "tutorial_sitaji_illust_07";
				sdctdata = dd_DataPool.root.GetSDClientTextData( 76 );
				title = sdctdata.title;
				message1 = sdctdata.message;
				break;
			case 83:
				y = 24;
				h = 598;
				h2 = 732;
				c1y = 264;
				c1t = 324;
				bty = -278;
				imx = 0;
				imy = -20;
				tex = "tutorial_sitaji_illust_09";
				sdctdata = dd_DataPool.root.GetSDClientTextData( 78 );
				title = sdctdata.title;
				message1 = sdctdata.message;
				break;
			// Type 0 sets a layout and illustration but no title or message text.
			case 0:
				y = 0;
				h = 600;
				h2 = 900;
				c1y = 324;
				c1t = 380;
				bty = -388;
				imy = -98;
				tex = "tutorial_sitaji_illust_01";
				break;
			}

			// Overrides every per-case width: type 20 sets 600, but the window still ends up 636
			// wide.
			h = 636;

			_gowindow.transform.localPosition = new Vector3( 0, y, 0 );
			_gomessage1.transform.localPosition = new Vector3( 0, c1y, 0 );
			_gomessage2.transform.localPosition = new Vector3( 0, c2y, 0 );
			_gotitlebg.transform.localPosition = new Vector3( 0, c1t, 0 );
			_gobutton.transform.localPosition = new Vector3( 0, bty, 0 );
			_goimage.transform.localPosition = new Vector3( imx, imy, 0 );

			_gowindow.GetComponent<UISprite>().width = (int)h;
			_gowindow.GetComponent<UISprite>().height = (int)h2;
			_gotitlel.GetComponent<UILabel>().text = title;
			_gomessage1.GetComponent<UILabel>().text = message1;
			_gomessage2.GetComponent<UILabel>().text = message2;

			// On a failed load the image object is hidden, but the base setup still runs in the
			// callback.
			if( tex != string.Empty )
			{
				RootController.root.networkController.SetNetworkMask( true );
				var uitex = _goimage.GetComponent<UITexture>();
				VGAssetBundleOnDemandLoader.GetTextureLoader( tex, 
				                                             ( texture ) =>
				                                             {
					uitex.mainTexture = null;
					if( texture != null )
					{
						uitex.mainTexture = texture();
					}
					if( uitex.mainTexture != null )
					{
						uitex.MakePixelPerfect();
					}
					else
					{
						Debug.Log( "texture = null" );
						_goimage.SetActive( false );
					}
					RootController.root.networkController.SetNetworkMask( false );
					base.CreateScreen( id, listener, option );
				}
				);
			}
			else
			{
				base.CreateScreen(id, listener, option );
			}

		}

		protected override void ButtonClicked(string buttonname)
		{
			switch( buttonname )
			{
			// Close releases this dialog through the controller, which ends in CloseScreen.
			case "Button_Close":
				RootController.root.dialogController.ReleaseDialog( this.gameObject );
				break;
			}
		}

	}
}

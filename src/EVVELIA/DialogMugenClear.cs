/*
 * Builds a clear dialog: a message from client text 158, the name, title and icon of a fixed
 * character, and an illustration loaded on demand. base.CreateScreen runs only inside the texture
 * callback, so the dialog's open flow continues only after the load finishes, with a network mask
 * shown meanwhile. The Ok button releases the dialog through the dialog controller.
 */
using UnityEngine;

namespace EVVELIA
{
	public class DialogMugenClear : DialogBase
	{
		/// <summary>
		/// Character data id whose name, title and icon the dialog shows.
		/// </summary>
		const int		_ICON_ID = 151705;

		public GameObject	_prefabicon;
		public UITexture	_textureclear;
		public UILabel	_labelmessage;
		public GameObject	_goicontitle;
		public GameObject	_goiconname;
		public UILabel		_labelicontitle;
		public UILabel		_labeliconname;
		public GameObject	_goiconpos;

		public override void CreateScreen(int id, DialogAction listener, object option )
		{
			var sdctdata = dd_DataPool.root.GetSDClientTextData( 158 );

			if( sdctdata != null )
			{
				_labelmessage.text = sdctdata.message;
			}
			else
			{
				_labelmessage.text = string.Empty;
			}

			var sdchara = dd_DataPool.root.GetSDCharaData( _ICON_ID );
			if( sdchara != null )
			{
				// Takes the first entry of the character's name and title arrays.
				_labeliconname.text = sdchara.name[0];
				_labelicontitle.text = sdchara.title[0];

				// The icon becomes a child of _goiconpos on the same layer, drawn at 0.8 scale.
				GameObject	iconobj = NGUITools.AddChild( _goiconpos, _prefabicon );
				NGUITools.SetLayer( iconobj, _goiconpos.layer );
				iconobj.transform.localScale = new Vector3( 0.8f, 0.8f, 1 );
				dd_Character	ddchar = iconobj.GetComponent<dd_Character>();
				ddchar.Initialize();
				ddchar.SetCharaData( sdchara );
			}

			// Turned on before the load and off in the callback, whether or not a texture arrived.
			RootController.root.networkController.SetNetworkMask( true );
			VGAssetBundleOnDemandLoader.GetTextureLoader( "tutorial_sitaji_illust_10", 
			                                                         ( texture ) =>
			                                                         {
				// Cleared first so that a null loader leaves no old texture showing.
				_textureclear.mainTexture = null;
				if( texture != null )
				{
					_textureclear.mainTexture = texture();
				}
				if( _textureclear.mainTexture != null )
				{
					_textureclear.MakePixelPerfect();
				}
				else
				{
					Debug.Log( "texture = null" );
				}
				RootController.root.networkController.SetNetworkMask( false );
				// The base setup is deferred to here, so the dialog does not continue until the
				// texture has loaded.
				base.CreateScreen( id, listener, option );
			}
			);


		}

		protected override void ButtonClicked( string buttonname )
		{
			switch( buttonname )
			{
			case "Button_Ok":
				RootController.root.dialogController.ReleaseDialog( this.gameObject );
				break;
			}
		}

	}
}

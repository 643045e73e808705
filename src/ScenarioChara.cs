using UnityEngine;
using EVVELIA;

/// <summary>
/// Portrait of the character who talks (login bonus): the character image with its mask and
/// shadow.
/// </summary>
public class ScenarioChara : MonoBehaviour
{
	public UITextureWithAlpha _textureChara;
	public UITextureWithAlpha _textureCharaShadow;

	public void SetCharaData( staticdata.chara sdChara )
	{
		if( sdChara == null )
		{
			return;
		}
		if( _textureCharaShadow != null )
		{
			ScreenController.SetCharaTexture( _textureChara, _textureCharaShadow, sdChara.gra_id );
		}
		else
		{
			ScreenController.SetCharaTexture( _textureChara, sdChara.gra_id );
		}
	}
}

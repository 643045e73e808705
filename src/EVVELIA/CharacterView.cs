using UnityEngine;

namespace EVVELIA
{
	/// <summary>
	/// One page of the character detail carousel: the character's portrait and its shadow. The
	/// detail screen frees the portraits of pages that are off centre (GetPosition) and loads the
	/// centred one again through UpdateCharacter.
	/// </summary>
	public class CharacterView : MonoBehaviour
	{
		public UITextureWithAlpha _textureChara;
		public UITextureWithAlpha _textureCharaShadow;

		private string _graID = string.Empty;

		public void UpdateCharacter( chara_t chara )
		{
			staticdata.chara sdChara = dd_DataPool.root.GetSDCharaData( chara.chara_id );
			if( sdChara == null )
			{
				return;
			}
			// The portrait already shown is not loaded again.
			if( _graID == sdChara.gra_id && _textureChara.mainTexture != null )
			{
				return;
			}
			_graID = sdChara.gra_id;
			ScreenController.SetCharaTexture( _textureChara, _textureCharaShadow, _graID );
		}

		/// <summary>
		/// gra_id of the portrait this page holds; empty when it holds none.
		/// </summary>
		public string GetGraID()
		{
			return _graID;
		}

		/// <summary>
		/// Horizontal distance of this page from the centre of its clipping panel, in the panel's
		/// units.
		/// </summary>
		public float GetPosition()
		{
			UIPanel panel = NGUITools.FindInParents<UIPanel>( gameObject );
			if( panel == null )
			{
				return Mathf.Abs( transform.localPosition.x );
			}
			Vector3[] corners = panel.worldCorners;
			Vector3 center = ( corners[2] + corners[0] ) * 0.5f;
			Vector3 offset = panel.transform.InverseTransformPoint( transform.position ) - panel.transform.InverseTransformPoint( center );
			return Mathf.Abs( offset.x );
		}

		/// <summary>
		/// Lets go of the portrait; the screen purges the bundle when no page uses it.
		/// </summary>
		public void Release()
		{
			_textureChara.mainTexture = null;
			_textureChara.maskTexture = null;
			_textureCharaShadow.mainTexture = null;
			_textureCharaShadow.maskTexture = null;
			_graID = string.Empty;
		}
	}
}

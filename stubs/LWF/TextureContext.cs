// Stand-in for LWF's UnityRenderer.TextureContext: a loaded texture and the material that draws it.
using UnityEngine;

namespace LWF.UnityRenderer
{
	public class TextureContext
	{
		public readonly Material material;

		public TextureContext(Texture2D texture)
		{
			material = new Material(Shader.Find("Unlit/Transparent"));
			material.mainTexture = texture;
		}
	}
}

// Stand-in for LWF's UnityRenderer.ResourceCache: the shared cache of the textures loaded LWFs use, keyed
// "<lwf path>/<texture name>", so a texture can be swapped on its material.
using System.Collections.Generic;

namespace LWF.UnityRenderer
{
	public class ResourceCache
	{
		static ResourceCache _instance;

		public readonly Dictionary<string, CacheItem<TextureContext>> textureCache = new Dictionary<string, CacheItem<TextureContext>>();

		public static ResourceCache SharedInstance()
		{
			if (_instance == null) {
				_instance = new ResourceCache();
			}
			return _instance;
		}
	}
}

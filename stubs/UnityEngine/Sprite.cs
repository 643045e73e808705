// Stand-in for the Unity engine: Sprite, a whole texture used as a 2D sprite (Resources and AssetBundle make one when a Sprite is asked for an image).
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public sealed class Sprite : Object
	{
		static readonly ConditionalWeakTable<Texture2D, Sprite> _sprites = new ConditionalWeakTable<Texture2D, Sprite>();

		Texture2D _texture;

		public Texture2D texture { get { return _texture; } }

		internal static Sprite Of(Texture2D texture)
		{
			return _sprites.GetValue(texture, t =>
			{
				Sprite s = new Sprite();
				s._texture = t;
				s.name = t.name;
				return s;
			});
		}

		// The asset as the asked type: an image asked for as a Sprite gives the sprite of its texture, a prefab asked for
		// as a component the component of its root (an atlas).
		internal static Object AsType(Object asset, System.Type type)
		{
			if (asset == null) return null;
			if (type == typeof(Sprite) && asset is Texture2D tex) return Of(tex);
			if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			return type.IsInstanceOfType(asset) ? asset : null;
		}
	}
}

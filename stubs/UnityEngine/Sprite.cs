// Stand-in for the Unity engine: Sprite (a texture region; nothing is drawn).
namespace UnityEngine
{
	public sealed class Sprite : Object
	{
		Texture2D _texture;
		Rect _rect;
		Vector2 _pivot;

		public Texture2D texture { get { return _texture; } }
		public Rect rect { get { return _rect; } }
		public Rect textureRect { get { return _rect; } }
		public Vector2 pivot { get { return _pivot; } }
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(_rect.width / 100f, _rect.height / 100f, 0f)); } }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			Sprite s = new Sprite();
			s._texture = texture;
			s._rect = rect;
			s._pivot = pivot;
			return s;
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return Create(texture, rect, pivot); }
	}
}

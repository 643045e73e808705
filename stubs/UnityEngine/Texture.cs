// Stand-in for the Unity engine: Texture and Texture2D (hold size, settings, pixels set by code and the bytes of a loaded image; nothing is drawn).
namespace UnityEngine
{
	public class Texture : Object
	{
		internal int _width;
		internal int _height;

		public virtual int width { get { return _width; } set { _width = value; } }
		public virtual int height { get { return _height; } set { _height = value; } }
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
	}

	public sealed class Texture2D : Texture
	{
		Color32[] _pixels;

		public Texture2D(int width, int height)
		{
			_width = width;
			_height = height;
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		// Reads the size from a PNG or JPEG header.
		internal bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24) return false;
			// Only the size is read; GetPixels32 then gives zeroed pixels, where Unity would
			// decode the image's colours.
			_pixels = null;
			if (data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
			{
				_width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				_height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
				return true;
			}
			if (data[0] == 0xFF && data[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < data.Length)
				{
					if (data[i] != 0xFF) { i++; continue; }
					byte marker = data[i + 1];
					int len = (data[i + 2] << 8) | data[i + 3];
					if (marker >= 0xC0 && marker <= 0xC3)
					{
						_height = (data[i + 5] << 8) | data[i + 6];
						_width = (data[i + 7] << 8) | data[i + 8];
						return true;
					}
					i += 2 + len;
				}
			}
			return false;
		}

		public void Apply() { }

		public Color32[] GetPixels32(int miplevel)
		{
			if (_pixels == null || _pixels.Length != _width * _height) _pixels = new Color32[_width * _height];
			return (Color32[])_pixels.Clone();
		}

		public void SetPixels32(Color32[] colors)
		{
			if (_pixels == null || _pixels.Length != _width * _height) _pixels = new Color32[_width * _height];
			for (int i = 0; i < _pixels.Length && i < colors.Length; i++) _pixels[i] = colors[i];
		}
	}

	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
		Trilinear = 2
	}

	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1
	}

	public enum TextureFormat
	{
		RGBA32 = 4,
		ARGB32 = 5
	}
}

// Stand-in for the Unity engine: Texture and Texture2D (hold size, settings and raw image bytes; nothing is drawn).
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
		public int anisoLevel = 1;
		public float mipMapBias;
	}

	public sealed class Texture2D : Texture
	{
		byte[] _data;
		Color[] _pixels;

		public TextureFormat format = TextureFormat.RGBA32;
		public int mipmapCount = 1;

		public Texture2D(int width, int height)
		{
			_width = width;
			_height = height;
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
		{
			this.format = format;
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height, format, mipmap) { }

		// Reads the size from a PNG or JPEG header; the bytes are kept as they are.
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24) return false;
			_data = data;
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

		public byte[] EncodeToPNG() { return _data; }

		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

		public bool Resize(int width, int height)
		{
			_width = width;
			_height = height;
			_pixels = null;
			return true;
		}

		Color[] Pixels
		{
			get
			{
				if (_pixels == null || _pixels.Length != _width * _height) _pixels = new Color[_width * _height];
				return _pixels;
			}
		}

		public Color GetPixel(int x, int y)
		{
			if (_width == 0 || _height == 0) return Color.clear;
			x = Mathf.Clamp(x, 0, _width - 1);
			y = Mathf.Clamp(y, 0, _height - 1);
			return Pixels[y * _width + x];
		}

		public Color GetPixelBilinear(float u, float v) { return GetPixel((int)(u * _width), (int)(v * _height)); }

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= _width || y >= _height) return;
			Pixels[y * _width + x] = color;
		}

		public Color[] GetPixels() { return (Color[])Pixels.Clone(); }

		public void SetPixels(Color[] colors)
		{
			Color[] p = Pixels;
			for (int i = 0; i < p.Length && i < colors.Length; i++) p[i] = colors[i];
		}

		public Color32[] GetPixels32(int miplevel) { return GetPixels32(); }

		public Color32[] GetPixels32()
		{
			Color[] p = Pixels;
			Color32[] result = new Color32[p.Length];
			for (int i = 0; i < p.Length; i++) result[i] = p[i];
			return result;
		}

		public void SetPixels32(Color32[] colors)
		{
			Color[] p = Pixels;
			for (int i = 0; i < p.Length && i < colors.Length; i++) p[i] = colors[i];
		}

		public static Texture2D whiteTexture { get { return new Texture2D(4, 4); } }
		public static Texture2D blackTexture { get { return new Texture2D(4, 4); } }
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
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
		RGB565 = 7,
		DXT1 = 10,
		DXT5 = 12,
		RGBA4444 = 13,
		BGRA32 = 14,
		PVRTC_RGB2 = 30,
		PVRTC_RGBA2 = 31,
		PVRTC_RGB4 = 32,
		PVRTC_RGBA4 = 33,
		ETC_RGB4 = 34
	}
}

// Stand-in for the Unity engine: AssetBundle, a plain container made from bytes. A zip archive holds one asset per
// entry (named by its path without extension; the first entry is mainAsset); any other bytes are one asset
// (an image becomes a Texture2D, anything else a TextAsset). Entries become assets as Resources makes them.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		readonly List<string> _names = new List<string>();
		readonly List<string> _extensions = new List<string>();
		readonly List<byte[]> _contents = new List<byte[]>();
		readonly Dictionary<int, Object> _loaded = new Dictionary<int, Object>();

		AssetBundle() { }

		internal static AssetBundle CreateFromMemoryImmediate(byte[] binary)
		{
			if (binary == null || binary.Length == 0) return null;
			AssetBundle bundle = new AssetBundle();
			if (binary.Length >= 4 && binary[0] == (byte)'P' && binary[1] == (byte)'K' && binary[2] == 3 && binary[3] == 4)
			{
				using (ZipArchive zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
				{
					foreach (ZipArchiveEntry e in zip.Entries)
					{
						if (e.FullName.EndsWith("/")) continue;
						MemoryStream ms = new MemoryStream();
						using (Stream s = e.Open()) s.CopyTo(ms);
						string ext = Path.GetExtension(e.FullName);
						bundle._names.Add(e.FullName.Substring(0, e.FullName.Length - ext.Length));
						bundle._extensions.Add(ext);
						bundle._contents.Add(ms.ToArray());
					}
				}
			}
			else
			{
				bool png = binary.Length > 4 && binary[0] == 0x89 && binary[1] == (byte)'P';
				bool jpg = binary.Length > 2 && binary[0] == 0xFF && binary[1] == 0xD8;
				bundle._names.Add("main");
				bundle._extensions.Add(png ? ".png" : (jpg ? ".jpg" : ".bytes"));
				bundle._contents.Add(binary);
			}
			return bundle;
		}

		int IndexOf(string name)
		{
			if (name == null) return -1;
			string key = name.Replace('\\', '/');
			for (int pass = 0; pass < 3; pass++)
				for (int i = 0; i < _names.Count; i++)
				{
					string n = _names[i];
					string candidate = pass == 0 ? n : (pass == 1 ? n + _extensions[i] : Path.GetFileName(n));
					if (string.Equals(candidate, key, StringComparison.OrdinalIgnoreCase)) return i;
				}
			return -1;
		}

		Object Get(int index)
		{
			if (index < 0 || _destroyed) return null;
			Object asset;
			if (!_loaded.TryGetValue(index, out asset) || asset == null)
			{
				asset = Resources.FromFile(Path.GetFileName(_names[index]), _extensions[index], _contents[index]);
				_loaded[index] = asset;
			}
			return asset;
		}

		public Object mainAsset { get { return _names.Count == 0 ? null : Get(0); } }

		public bool Contains(string name) { return !_destroyed && IndexOf(name) >= 0; }

		public Object Load(string name) { return Load(name, typeof(Object)); }

		public Object Load(string name, Type type)
		{
			return Sprite.AsType(Get(IndexOf(name)), type);
		}

		public AssetBundleRequest LoadAsync(string name, Type type)
		{
			AssetBundleRequest request = new AssetBundleRequest();
			request._onComplete = () => request._asset = Load(name, type);
			return AsyncOperation.Start(request);
		}

		// unloadAllLoadedObjects destroys the assets made from the bundle; the bundle itself is gone either way.
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				foreach (Object asset in _loaded.Values)
					if (asset != null) asset._destroyed = true;
			_loaded.Clear();
			_destroyed = true;
		}
	}
}

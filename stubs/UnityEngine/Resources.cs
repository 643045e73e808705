// Stand-in for the Unity engine: Resources, reading plain files under EngineLoop.ResourcesPath.
// "a/b" finds a/b.<any extension> (names matched without case); text and binary files become TextAsset,
// .png/.jpg Texture2D (or Sprite when one is asked for), .wav/.ogg/.mp3 AudioClip, .prefab a GameObject template (PrefabLoader.cs). A missing asset, or one of another type, gives null.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		internal static void ClearCache() { lock (_cache) _cache.Clear(); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			return Sprite.AsType(LoadAsset(path), systemTypeInstance);
		}

		// The asset is found at the end of the frame.
		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			ResourceRequest request = new ResourceRequest();
			request._onComplete = () => request._asset = Load(path, typeof(T));
			return AsyncOperation.Start(request);
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			if ((object)assetToUnload == null) return;
			lock (_cache)
			{
				foreach (KeyValuePair<string, Object> pair in _cache)
					if (ReferenceEquals(pair.Value, assetToUnload))
					{
						_cache.Remove(pair.Key);
						break;
					}
			}
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return AsyncOperation.Start(new AsyncOperation());
		}

		static Object LoadAsset(string path)
		{
			if (string.IsNullOrEmpty(path)) return null;
			path = path.Replace('\\', '/').Trim('/');
			lock (_cache)
			{
				Object cached;
				if (_cache.TryGetValue(path, out cached) && cached != null) return cached;
			}
			string file = FindEntry(EngineLoop.ResourcesPath, path);
			if (file == null) return null;
			Object asset = FromFile(Path.GetFileNameWithoutExtension(file), Path.GetExtension(file), File.ReadAllBytes(file));
			lock (_cache) _cache[path] = asset;
			return asset;
		}

		// Makes an asset of the kind a file's extension names (also used for AssetBundle entries).
		internal static Object FromFile(string name, string extension, byte[] bytes)
		{
			switch (extension.ToLowerInvariant())
			{
				case ".png":
				case ".jpg":
				case ".jpeg":
					Texture2D tex = new Texture2D(2, 2);
					tex.name = name;
					tex.LoadImage(bytes);
					return tex;
				case ".prefab":
					return PrefabLoader.Load(name, bytes);
				case ".wav":
				case ".ogg":
				case ".mp3":
					AudioClip clip = new AudioClip();
					clip.name = name;
					return clip;
				default:
					return new TextAsset(name, bytes);
			}
		}

		// The file (any extension) at a path, names compared without case.
		static string FindEntry(string root, string path)
		{
			if (!Directory.Exists(root)) return null;
			string dir = root;
			string[] parts = path.Replace('\\', '/').Trim('/').Split('/');
			for (int i = 0; i < parts.Length; i++)
			{
				string found = null;
				if (i == parts.Length - 1)
				{
					foreach (string f in Directory.GetFiles(dir))
						if (string.Equals(Path.GetFileNameWithoutExtension(f), parts[i], StringComparison.OrdinalIgnoreCase) && !f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
						{
							found = f;
							break;
						}
					return found;
				}
				if (parts[i].Length == 0) continue;
				foreach (string d in Directory.GetDirectories(dir))
					if (string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase))
					{
						found = d;
						break;
					}
				if (found == null) return null;
				dir = found;
			}
			return null;
		}
	}
}

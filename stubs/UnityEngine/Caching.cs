// Stand-in for the Unity engine: Caching, the asset-bundle cache of WWW.LoadFromCacheOrDownload (files under EngineLoop.DataPath/bundlecache).
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class Caching
	{
		public static long maximumAvailableDiskSpace = 4L * 1024 * 1024 * 1024;

		public static bool ready { get { return true; } }

		static string Folder { get { return Path.Combine(EngineLoop.DataPath, "bundlecache"); } }

		internal static string CacheFile(string url, int version)
		{
			byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(url));
			return Path.Combine(Folder, Convert.ToHexString(hash).ToLowerInvariant() + "_" + version);
		}

		public static long spaceUsed
		{
			get
			{
				if (!Directory.Exists(Folder)) return 0;
				long total = 0;
				foreach (string f in Directory.GetFiles(Folder)) total += new FileInfo(f).Length;
				return total;
			}
		}

		/// <summary>
		/// Here it always deletes the folder and returns true; Unity's CleanCache returns false and
		/// clears nothing while the cache is in use.
		/// </summary>
		public static bool CleanCache()
		{
			if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
			return true;
		}
	}
}

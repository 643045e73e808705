// Stand-in for the Unity engine: WWW, a GET over HttpClient or a file:// read. The request starts at once and is
// finished at the end of the frame it started in (the loop waits for the answer), so a run repeats frame for frame.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable, IPendingOperation
	{
		static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

		struct Result
		{
			public byte[] bytes;
			public string error;
		}

		readonly Task<Result> _task;
		readonly string _cacheFile;
		Result _result;
		bool _isDone;
		AssetBundle _assetBundle;
		Texture2D _texture;

		public WWW(string url)
		{
			_task = Task.Run(() => Fetch(url));
			EngineLoop.AddPending(this);
		}

		// LoadFromCacheOrDownload: the cached file when there is one; a download is stored there.
		WWW(string url, string cacheFile)
		{
			_cacheFile = cacheFile;
			if (File.Exists(cacheFile)) _task = Task.FromResult(new Result { bytes = File.ReadAllBytes(cacheFile) });
			else _task = Task.Run(() => Fetch(url));
			EngineLoop.AddPending(this);
		}

		static async Task<Result> Fetch(string url)
		{
			Result r = new Result();
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					string path = Uri.UnescapeDataString(url.Substring(7));
					if (File.Exists(path)) r.bytes = File.ReadAllBytes(path);
					else r.error = "Couldn't open file " + path;
					return r;
				}
				using (HttpResponseMessage resp = await _client.GetAsync(url).ConfigureAwait(false))
				{
					r.bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!resp.IsSuccessStatusCode) r.error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				r.error = e is TaskCanceledException ? "Request timeout" : "Couldn't connect to host: " + e.Message;
			}
			return r;
		}

		bool IPendingOperation.Complete()
		{
			if (!_task.Wait(TimeSpan.FromSeconds(90))) return false;
			_result = _task.Result;
			if (_cacheFile != null && _result.error == null && _result.bytes != null && !File.Exists(_cacheFile))
			{
				Directory.CreateDirectory(Path.GetDirectoryName(_cacheFile));
				File.WriteAllBytes(_cacheFile, _result.bytes);
			}
			_isDone = true;
			return true;
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url, Caching.CacheFile(url, version)); }

		public bool isDone { get { return _isDone; } }
		/// <summary>
		/// This only ever reports 0 or 1, whereas Unity's progress gives fractions while a download
		/// runs.
		/// </summary>
		public float progress { get { return _isDone ? 1f : 0f; } }
		public string error { get { return _isDone ? _result.error : null; } }
		public byte[] bytes { get { return _isDone && _result.bytes != null ? _result.bytes : new byte[0]; } }
		public string text { get { return TextAsset.DecodeText(bytes); } }

		public AssetBundle assetBundle
		{
			get
			{
				if (_assetBundle == null && _isDone && _result.error == null && _result.bytes != null)
					_assetBundle = AssetBundle.CreateFromMemoryImmediate(_result.bytes);
				return _assetBundle;
			}
		}

		public Texture2D texture
		{
			get
			{
				if (_texture == null)
				{
					_texture = new Texture2D(2, 2);
					if (_isDone && _result.bytes != null) _texture.LoadImage(_result.bytes);
				}
				return _texture;
			}
		}

		/// <summary>
		/// The body is empty, whereas Unity's Dispose aborts the request and frees it.
		/// </summary>
		public void Dispose() { }

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }
		/// <summary>
		/// The encoding is ignored and the text is always escaped as UTF-8, whereas Unity encodes
		/// with the one given.
		/// </summary>
		public static string EscapeURL(string s, Encoding e) { return EscapeURL(s); }
	}
}

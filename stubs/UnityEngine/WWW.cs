// Stand-in for the Unity engine: WWW, a web request over HttpClient (GET, or POST with bytes or a WWWForm) or a file:// read.
// The request runs at once; it is finished at the end of the frame it started in (the loop waits for the answer),
// so a run repeats frame for frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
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
			public Dictionary<string, string> headers;
		}

		readonly string _url;
		readonly Task<Result> _task;
		Result _result;
		bool _isDone;
		AssetBundle _assetBundle;
		Texture2D _texture;
		readonly string _cacheFile;

		public WWW(string url) : this(url, (byte[])null, (Dictionary<string, string>)null) { }

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

		public WWW(string url, byte[] postData) : this(url, postData, (Dictionary<string, string>)null) { }

		public WWW(string url, byte[] postData, Hashtable headers) : this(url, postData, ToDictionary(headers)) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			_url = url;
			_task = Task.Run(() => Fetch(url, postData, headers));
			EngineLoop.AddPending(this);
		}

		WWW(string url, string cacheFile)
		{
			_url = url;
			_cacheFile = cacheFile;
			if (File.Exists(cacheFile)) _task = Task.FromResult(new Result { bytes = File.ReadAllBytes(cacheFile), headers = new Dictionary<string, string>() });
			else _task = Task.Run(() => Fetch(url, null, null));
			EngineLoop.AddPending(this);
		}

		static Dictionary<string, string> ToDictionary(Hashtable headers)
		{
			if (headers == null) return null;
			Dictionary<string, string> d = new Dictionary<string, string>();
			foreach (DictionaryEntry e in headers) d[e.Key.ToString()] = e.Value == null ? "" : e.Value.ToString();
			return d;
		}

		static async Task<Result> Fetch(string url, byte[] postData, Dictionary<string, string> headers)
		{
			Result r = new Result { headers = new Dictionary<string, string>() };
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					string path = Uri.UnescapeDataString(url.Substring(7));
					if (File.Exists(path)) r.bytes = File.ReadAllBytes(path);
					else r.error = "Couldn't open file " + path;
					return r;
				}
				using (HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url))
				{
					string contentType = "application/x-www-form-urlencoded";
					if (headers != null)
						foreach (KeyValuePair<string, string> h in headers)
						{
							if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
							else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					if (postData != null)
					{
						req.Content = new ByteArrayContent(postData);
						req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
					}
					using (HttpResponseMessage resp = await _client.SendAsync(req).ConfigureAwait(false))
					{
						r.bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
						r.headers["STATUS"] = "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
						foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Headers) r.headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Content.Headers) r.headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						if (!resp.IsSuccessStatusCode) r.error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
					}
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
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return LoadFromCacheOrDownload(url, version); }

		public string url { get { return _url; } }
		public bool isDone { get { return _isDone; } }
		public float progress { get { return _isDone ? 1f : 0f; } }
		public float uploadProgress { get { return _isDone ? 1f : 0f; } }
		public string error { get { return _isDone ? _result.error : null; } }
		public byte[] bytes { get { return _isDone && _result.bytes != null ? _result.bytes : new byte[0]; } }
		public int size { get { return bytes.Length; } }
		public string text { get { return TextAsset.DecodeText(bytes); } }
		public Dictionary<string, string> responseHeaders { get { return _isDone ? _result.headers : new Dictionary<string, string>(); } }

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
					LoadImageIntoTexture(_texture);
				}
				return _texture;
			}
		}

		public Texture2D textureNonReadable { get { return texture; } }

		public void LoadImageIntoTexture(Texture2D tex)
		{
			if (_isDone && _result.bytes != null) tex.LoadImage(_result.bytes);
		}

		public void Dispose() { }

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }
		public static string EscapeURL(string s, System.Text.Encoding e) { return EscapeURL(s); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s.Replace("+", " ")); }
	}
}

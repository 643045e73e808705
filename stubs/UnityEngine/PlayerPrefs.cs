// Stand-in for the Unity engine: PlayerPrefs, kept in EngineLoop.DataPath/PlayerPrefs.json, a flat JSON object
// (strings as JSON strings, ints as whole numbers, floats as numbers with a point). The file is read on first use,
// so a setting such as JSON_RPC_URL can be written before the start; every change is written back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly object _lock = new object();
		static Dictionary<string, object> _values;

		internal static string FilePath { get { return Path.Combine(EngineLoop.DataPath, "PlayerPrefs.json"); } }

		internal static void Unload() { lock (_lock) _values = null; }

		static Dictionary<string, object> Values
		{
			get
			{
				if (_values == null) _values = Read();
				return _values;
			}
		}

		static Dictionary<string, object> Read()
		{
			Dictionary<string, object> values = new Dictionary<string, object>();
			string path = FilePath;
			if (!File.Exists(path)) return values;
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
			{
				foreach (JsonProperty p in doc.RootElement.EnumerateObject())
				{
					JsonElement v = p.Value;
					if (v.ValueKind == JsonValueKind.String) values[p.Name] = v.GetString();
					else if (v.ValueKind == JsonValueKind.Number)
					{
						string raw = v.GetRawText();
						int i;
						if (raw.IndexOfAny(new char[] { '.', 'e', 'E' }) < 0 && int.TryParse(raw, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) values[p.Name] = i;
						else values[p.Name] = (float)v.GetDouble();
					}
				}
			}
			return values;
		}

		static void Write()
		{
			string path = FilePath;
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			using (MemoryStream ms = new MemoryStream())
			{
				using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = true }))
				{
					w.WriteStartObject();
					foreach (KeyValuePair<string, object> pair in _values)
					{
						if (pair.Value is int i) w.WriteNumber(pair.Key, i);
						else if (pair.Value is float f)
						{
							w.WritePropertyName(pair.Key);
							string s = f.ToString("R", CultureInfo.InvariantCulture);
							if (s.IndexOfAny(new char[] { '.', 'E', 'N', 'I' }) < 0) s += ".0";
							if (float.IsNaN(f) || float.IsInfinity(f)) s = "0.0";
							w.WriteRawValue(s);
						}
						else w.WriteString(pair.Key, (string)pair.Value);
					}
					w.WriteEndObject();
				}
				File.WriteAllBytes(path, ms.ToArray());
			}
		}

		static void Set(string key, object value)
		{
			lock (_lock)
			{
				Values[key] = value;
				Write();
			}
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue)
		{
			lock (_lock)
			{
				object v;
				if (Values.TryGetValue(key, out v))
				{
					if (v is int i) return i;
					if (v is float f) return (int)f;
				}
				return defaultValue;
			}
		}

		public static string GetString(string key) { return GetString(key, ""); }

		public static string GetString(string key, string defaultValue)
		{
			lock (_lock)
			{
				object v;
				if (Values.TryGetValue(key, out v) && v is string s) return s;
				return defaultValue;
			}
		}

		public static bool HasKey(string key)
		{
			lock (_lock) return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			lock (_lock)
			{
				if (Values.Remove(key)) Write();
			}
		}

		public static void DeleteAll()
		{
			lock (_lock)
			{
				Values.Clear();
				Write();
			}
		}

		public static void Save()
		{
			lock (_lock)
			{
				if (_values != null) Write();
			}
		}
	}
}

// Stand-in for LWF's LWF class: one loaded LWF animation (a tree of movies under "_root") and the event handlers set on it.
// Real LWF binaries cannot be played here; the stand-in reads its own timeline description from the data, a UTF-8 JSON
// object (any other data gives an LWF with an empty "_root" only):
//   { "textures": ["name.png", ...],
//     "movies": { "<instance name>": { "parent": "<instance name, default _root>", "x": 0, "y": 0, "frames": 60,
//                 "labels": { "<label>": <frame>, ... }, "events": { "<frame>": ["<event>", ...], ... },
//                 "stops": [<frame>, ...] }, ... } }
// "_root" may be listed to give the root its own timeline. Frames count from 0; each movie plays from frame 0 once
// loaded, one frame per engine frame, raising a frame's events as it enters it and stopping at a stop frame or its last
// frame.
using System.Collections.Generic;
using System.Text;
using System.Text.Json;

namespace LWF
{
	public class LWF
	{
		public readonly string name;
		public readonly Movie rootMovie;
		public readonly List<string> textures = new List<string>();

		readonly Dictionary<string, EventHandler> _eventHandlers = new Dictionary<string, EventHandler>();
		readonly Dictionary<string, string> _eventInstances = new Dictionary<string, string>();

		public LWF(string name, byte[] data)
		{
			this.name = name;
			rootMovie = new Movie(this, "_root", null);
			try {
				Parse(data);
			} catch (System.Exception e) when (e is JsonException || e is System.InvalidOperationException || e is System.FormatException || e is KeyNotFoundException) {
				UnityEngine.Debug.LogWarning("LWF " + name + ": data is not a stand-in timeline (" + e.Message + ")");
			}
		}

		void Parse(byte[] data)
		{
			string text = Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
			using (JsonDocument document = JsonDocument.Parse(text)) {
				JsonElement top = document.RootElement;
				JsonElement list;
				if (top.TryGetProperty("textures", out list)) {
					foreach (JsonElement texture in list.EnumerateArray()) {
						textures.Add(texture.GetString());
					}
				}
				if (!top.TryGetProperty("movies", out list)) {
					return;
				}
				Dictionary<string, Movie> made = new Dictionary<string, Movie>();
				made["_root"] = rootMovie;
				List<JsonProperty> pending = new List<JsonProperty>(list.EnumerateObject());
				// Parents are made before their children, whatever the order in the data.
				while (pending.Count > 0) {
					int before = pending.Count;
					foreach (JsonProperty entry in pending.ToArray()) {
						JsonElement parentName;
						string parentKey = entry.Value.TryGetProperty("parent", out parentName) ? parentName.GetString() : "_root";
						if (entry.Name != "_root" && !made.ContainsKey(parentKey)) {
							continue;
						}
						Movie movie = entry.Name == "_root" ? rootMovie : new Movie(this, entry.Name, made[parentKey]);
						made[entry.Name] = movie;
						ReadTimeline(movie, entry.Value);
						pending.Remove(entry);
					}
					if (pending.Count == before) {
						throw new System.FormatException("movie with unknown parent: " + pending[0].Name);
					}
				}
			}
		}

		static void ReadTimeline(Movie movie, JsonElement description)
		{
			JsonElement value;
			if (description.TryGetProperty("x", out value)) {
				movie.x = value.GetSingle();
			}
			if (description.TryGetProperty("y", out value)) {
				movie.y = value.GetSingle();
			}
			if (description.TryGetProperty("frames", out value)) {
				movie.frames = System.Math.Max(1, value.GetInt32());
			}
			if (description.TryGetProperty("labels", out value)) {
				foreach (JsonProperty label in value.EnumerateObject()) {
					movie.labels[label.Name] = label.Value.GetInt32();
				}
			}
			if (description.TryGetProperty("events", out value)) {
				foreach (JsonProperty frame in value.EnumerateObject()) {
					List<string> names = new List<string>();
					foreach (JsonElement eventName in frame.Value.EnumerateArray()) {
						names.Add(eventName.GetString());
					}
					movie.events[int.Parse(frame.Name)] = names;
				}
			}
			if (description.TryGetProperty("stops", out value)) {
				foreach (JsonElement frame in value.EnumerateArray()) {
					movie.stops.Add(frame.GetInt32());
				}
			}
		}

		public Movie SearchMovieInstance(string instanceName)
		{
			if (instanceName == "_root") {
				return rootMovie;
			}
			return rootMovie.SearchMovieInstance(instanceName, true);
		}

		// Sets the one handler for an event name, replacing the one before; with instanceName, only events raised by that
		// movie reach it.
		public void SetEventHandler(string eventName, EventHandler eventHandler, string instanceName = null)
		{
			_eventHandlers[eventName] = eventHandler;
			_eventInstances[eventName] = instanceName;
		}

		internal void DispatchEvent(string eventName, Movie movie)
		{
			EventHandler handler;
			if (!_eventHandlers.TryGetValue(eventName, out handler) || handler == null) {
				return;
			}
			string instanceName = _eventInstances[eventName];
			if (instanceName != null && instanceName != movie.name) {
				return;
			}
			handler(movie, null);
		}

		// One LWF frame for every movie.
		public void Exec()
		{
			rootMovie.Exec();
		}
	}
}

// Stand-in for LWF's Movie: one movie clip of a loaded LWF, playing its timeline one frame per engine frame. The timeline
// (length, labels, events, stop frames, position) comes from the stand-in's LWF data; see LWF.cs.
using System.Collections.Generic;

namespace LWF
{
	public class Movie
	{
		public readonly LWF lwf;
		public readonly string name;
		public readonly Movie parent;
		public readonly List<Movie> children = new List<Movie>();
		public float x;
		public float y;
		public bool visible = true;
		public int currentFrame;
		public bool playing = true;

		internal int frames = 1;
		internal readonly Dictionary<string, int> labels = new Dictionary<string, int>();
		internal readonly Dictionary<int, List<string>> events = new Dictionary<int, List<string>>();
		internal readonly HashSet<int> stops = new HashSet<int>();
		// Set by GotoAndPlay and at load: the next step runs the current frame instead of moving past it.
		bool _enterPending = true;

		internal Movie(LWF lwf, string name, Movie parent)
		{
			this.lwf = lwf;
			this.name = name;
			this.parent = parent;
			if (parent != null) {
				parent.children.Add(this);
			}
		}

		public Movie SearchMovieInstance(string instanceName, bool recursive = true)
		{
			foreach (Movie child in children) {
				if (child.name == instanceName) {
					return child;
				}
			}
			if (recursive) {
				foreach (Movie child in children) {
					Movie found = child.SearchMovieInstance(instanceName, true);
					if (found != null) {
						return found;
					}
				}
			}
			return null;
		}

		public void GotoAndPlay(string label)
		{
			int frame;
			if (!labels.TryGetValue(label, out frame)) {
				UnityEngine.Debug.Log("LWF " + name + ": no label " + label);
				return;
			}
			currentFrame = frame;
			_enterPending = true;
			playing = true;
		}

		public void GotoAndStop(string label)
		{
			int frame;
			if (!labels.TryGetValue(label, out frame)) {
				UnityEngine.Debug.Log("LWF " + name + ": no label " + label);
				return;
			}
			currentFrame = frame;
			_enterPending = false;
			playing = false;
		}

		public void Play()
		{
			playing = true;
		}

		public void Stop()
		{
			playing = false;
		}

		public void SetVisible(bool visible)
		{
			this.visible = visible;
		}

		// One frame of this clip, then of its children: move on a frame (or run the frame just jumped to), raise the
		// frame's events, and stop at a stop frame or at the last frame.
		internal void Exec()
		{
			if (playing) {
				if (_enterPending) {
					_enterPending = false;
				} else if (currentFrame + 1 < frames) {
					currentFrame++;
				} else {
					playing = false;
				}
				if (playing) {
					List<string> names;
					if (events.TryGetValue(currentFrame, out names)) {
						foreach (string eventName in names.ToArray()) {
							lwf.DispatchEvent(eventName, this);
						}
					}
					if (stops.Contains(currentFrame) || currentFrame + 1 >= frames) {
						playing = false;
					}
				}
			}
			foreach (Movie child in children.ToArray()) {
				child.Exec();
			}
		}
	}
}

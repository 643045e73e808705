// Stand-in for the Unity engine: AudioSource and AudioClip (nothing is played; a sound counts as playing for its clip's length, or until stopped when looped).
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length;
	}

	public sealed class AudioSource : Behaviour
	{
		bool _played;
		double _endTime;

		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public int timeSamples;

		public bool isPlaying { get { return _played && (loop || EngineLoop._time < _endTime); } }

		public void Play()
		{
			_played = clip != null;
			_endTime = EngineLoop._time + (clip == null ? 0f : clip.length / (pitch == 0f ? 1f : Mathf.Abs(pitch)));
		}

		public void PlayScheduled(double time) { Play(); }

		public void Stop() { _played = false; }
	}
}

// Stand-in for the Unity engine: AnimationCurve and Keyframe (Hermite evaluation between keys, clamped at the ends).
using System;

namespace UnityEngine
{
	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	[Serializable]
	public sealed class AnimationCurve
	{
		/// <summary>
		/// The keys are fixed at construction; unlike Unity's AnimationCurve, this stub has no keys
		/// setter, AddKey or wrap modes, so both ends always clamp.
		/// </summary>
		readonly Keyframe[] _keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			_keys = keys == null ? new Keyframe[0] : (Keyframe[])keys.Clone();
			Array.Sort(_keys, (a, b) => a.time.CompareTo(b.time));
		}

		public float Evaluate(float time)
		{
			if (_keys.Length == 0) return 0f;
			if (time <= _keys[0].time) return _keys[0].value;
			for (int i = 0; i < _keys.Length - 1; i++)
			{
				Keyframe a = _keys[i], b = _keys[i + 1];
				if (time > b.time) continue;
				float dt = b.time - a.time;
				if (dt <= 0f) return b.value;
				float t = (time - a.time) / dt;
				float t2 = t * t, t3 = t2 * t;
				float m0 = a.outTangent * dt, m1 = b.inTangent * dt;
				if (float.IsInfinity(m0) || float.IsInfinity(m1)) return a.value;
				return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * m0 + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * m1;
			}
			return _keys[_keys.Length - 1].value;
		}
	}
}

// Stand-in for the Unity engine (UnityEngine): AnimationCurve and Keyframe, evaluated linearly between keys.
using System;

namespace UnityEngine
{
	public struct Keyframe
	{
		public float time;
		public float value;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
		}
	}

	public class AnimationCurve
	{
		Keyframe[] _keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		// Kept sorted by time.
		public Keyframe[] keys
		{
			get { return (Keyframe[])_keys.Clone(); }
			set
			{
				_keys = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
				Array.Sort(_keys, (a, b) => a.time.CompareTo(b.time));
			}
		}

		// 0 with no keys; the first or last value outside the keys; straight lines between them.
		public float Evaluate(float time)
		{
			if (_keys.Length == 0)
			{
				return 0f;
			}
			if (time <= _keys[0].time)
			{
				return _keys[0].value;
			}
			for (int i = 1; i < _keys.Length; i++)
			{
				if (time <= _keys[i].time)
				{
					Keyframe from = _keys[i - 1];
					Keyframe to = _keys[i];
					float span = to.time - from.time;
					float t = span > 0f ? (time - from.time) / span : 1f;
					return from.value + (to.value - from.value) * t;
				}
			}
			return _keys[_keys.Length - 1].value;
		}
	}
}

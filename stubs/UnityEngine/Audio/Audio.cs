// Stand-in for the Unity engine (UnityEngine): AudioClip and AudioSource; nothing is heard, only the playing state is kept.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		private int samples;
		private int frequency;

		/// <summary>Length in seconds: samples per channel over the frequency.</summary>
		public float length
		{
			get { return frequency > 0 ? (float)samples / frequency : 0f; }
		}

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;

		[NonSerialized] private bool playing;
		[NonSerialized] private float startTime;

		/// <summary>True after Play until Stop, or until a non-looping clip with a length has played through (unscaled time).</summary>
		public bool isPlaying
		{
			get
			{
				if (playing && !loop && clip != null && clip.length > 0f && Time.unscaledTime >= startTime + clip.length)
				{
					playing = false;
				}
				return playing;
			}
		}

		public void Play()
		{
			PlayDelayed(0f);
		}

		/// <summary>Starts the clip after the delay; a source with no clip stays silent.</summary>
		public void PlayDelayed(float delay)
		{
			playing = clip != null;
			startTime = Time.unscaledTime + delay;
		}

		public void Stop()
		{
			playing = false;
		}

		/// <summary>A disabled source stops, as in the engine.</summary>
		private void OnDisable()
		{
			playing = false;
		}
	}
}

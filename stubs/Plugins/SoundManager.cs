// Stand-in for the sound plugin's SoundManager: named clips, random clips of groups and the music of connections, played on AudioSources of its own GameObject.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SFXGroup
{
	public string name;
	public List<AudioClip> clips;
}

[Serializable]
public class SoundConnection
{
	public string name;
	public List<AudioClip> clips;
}

/// <summary>
/// Sits on the Singleton prefab; its lists are filled like an inspector would. The static methods
/// reach that instance. A volume or pitch of float.MaxValue means the default of 1, and the location
/// is ignored, as the stand-in has no 3D sound. Muting holds for the playing and the later sources.
/// </summary>
public class SoundManager : MonoBehaviour
{
	// Beyond this many sources, a new effect takes over the oldest source that does not loop.
	private const int MAX_SFX_SOURCES = 16;

	public List<AudioClip> clips = new List<AudioClip>();
	public List<SFXGroup> groups = new List<SFXGroup>();
	public List<SoundConnection> connections = new List<SoundConnection>();

	private static SoundManager _instance;

	private List<AudioSource> _sfxSources = new List<AudioSource>();
	private AudioSource _musicSource;
	private string _connectionPlaying;
	private bool _isSFXMuted;
	private bool _isMusicMuted;

	private static SoundManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<SoundManager>();
				if (_instance == null)
				{
					Debug.LogWarning("SoundManager: no SoundManager in the loaded scenes");
				}
			}
			return _instance;
		}
	}

	private void Awake()
	{
		_instance = this;
	}

	public static AudioSource PlaySFX(string clipName)
	{
		return PlaySFX(clipName, false, 0.0f, 1.0f, 1.0f, Vector3.zero);
	}

	public static AudioSource PlaySFX(string clipName, bool loop, float delay, float volume, float pitch, Vector3 location)
	{
		if (Instance == null)
		{
			return null;
		}

		AudioClip clip = Instance.clips.Find(x => x != null && x.name == clipName);
		if (clip == null)
		{
			Debug.LogWarning("SoundManager: no clip named " + clipName);
			return null;
		}
		return Instance.Play(clip, loop, delay, volume, pitch);
	}

	public static AudioSource PlaySFX(AudioClip clip)
	{
		return PlaySFX(clip, false);
	}

	public static AudioSource PlaySFX(AudioClip clip, bool loop)
	{
		if (Instance == null)
		{
			return null;
		}

		if (clip == null)
		{
			Debug.LogWarning("SoundManager: no clip to play");
			return null;
		}
		return Instance.Play(clip, loop, 0.0f, 1.0f, 1.0f);
	}

	public static void StopSFXObject(AudioSource source)
	{
		if (source != null)
		{
			source.Stop();
		}
	}

	public static AudioClip LoadFromGroup(string groupName)
	{
		if (Instance == null)
		{
			return null;
		}

		SFXGroup group = Instance.groups.Find(x => x.name == groupName);
		if (group == null || group.clips == null || group.clips.Count == 0)
		{
			Debug.LogWarning("SoundManager: no group named " + groupName);
			return null;
		}
		return group.clips[UnityEngine.Random.Range(0, group.clips.Count)];
	}

	/// <summary>
	/// Loops the first clip of the connection on the music source. The connection already playing
	/// goes on without a restart.
	/// </summary>
	public static void PlayConnection(string connectionName)
	{
		SoundManager instance = Instance;
		if (instance == null)
		{
			return;
		}

		SoundConnection connection = instance.connections.Find(x => x.name == connectionName);
		if (connection == null || connection.clips == null || connection.clips.Count == 0)
		{
			Debug.LogWarning("SoundManager: no connection named " + connectionName);
			return;
		}

		if (instance._musicSource == null)
		{
			instance._musicSource = instance.gameObject.AddComponent<AudioSource>();
		}
		else if (instance._connectionPlaying == connectionName && instance._musicSource.isPlaying)
		{
			return;
		}

		instance._connectionPlaying = connectionName;
		instance._musicSource.Stop();
		instance._musicSource.clip = connection.clips[0];
		instance._musicSource.loop = true;
		instance._musicSource.mute = instance._isMusicMuted;
		instance._musicSource.Play();
	}

	public static void MuteSFX(bool mute)
	{
		if (Instance == null)
		{
			return;
		}

		Instance._isSFXMuted = mute;
		foreach (AudioSource source in Instance._sfxSources)
		{
			source.mute = mute;
		}
	}

	public static void MuteMusic(bool mute)
	{
		if (Instance == null)
		{
			return;
		}

		Instance._isMusicMuted = mute;
		if (Instance._musicSource != null)
		{
			Instance._musicSource.mute = mute;
		}
	}

	private AudioSource Play(AudioClip clip, bool loop, float delay, float volume, float pitch)
	{
		AudioSource source = GetFreeSource();
		source.clip = clip;
		source.loop = loop;
		source.volume = volume == float.MaxValue ? 1.0f : Mathf.Clamp01(volume);
		source.pitch = pitch == float.MaxValue ? 1.0f : pitch;
		source.mute = _isSFXMuted;

		if (delay > 0.0f)
		{
			StartCoroutine(PlayDelayed(source, delay));
		}
		else
		{
			source.Play();
		}
		return source;
	}

	private IEnumerator PlayDelayed(AudioSource source, float delay)
	{
		yield return new WaitForSeconds(delay);
		source.Play();
	}

	private AudioSource GetFreeSource()
	{
		AudioSource source = _sfxSources.Find(x => !x.isPlaying);
		if (source == null && _sfxSources.Count >= MAX_SFX_SOURCES)
		{
			source = _sfxSources.Find(x => !x.loop);
		}

		if (source == null)
		{
			source = gameObject.AddComponent<AudioSource>();
			_sfxSources.Add(source);
		}
		else
		{
			// Moved to the end, so the oldest sources are taken over first.
			source.Stop();
			_sfxSources.Remove(source);
			_sfxSources.Add(source);
		}
		return source;
	}
}

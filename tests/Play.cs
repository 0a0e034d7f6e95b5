using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Starts the game as a player would. The game reads its data folder once a run, so the tests share one.</summary>
public static class Play
{
	public static readonly string Data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

	public static string ProfileFile
	{
		get { return Path.Combine(Data, "Profile", "profileData"); }
	}

	/// <summary>Starts the game (with the first-start profile unless keepProfile) and waits for the main menu.</summary>
	public static GameHost ToMenu(bool keepProfile = false)
	{
		if (!keepProfile && File.Exists(ProfileFile))
		{
			File.Delete(ProfileFile);
		}
		GameHost host = new GameHost(Data);
		host.Start();
		Until(host, () => GameObject.Find("PlayButton") != null && GameObject.Find("Courtain") == null, "main menu", 20f);
		return host;
	}

	/// <summary>The playing audio source of that clip, or null.</summary>
	public static AudioSource Sound(string clip)
	{
		foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
		{
			if (source.clip != null && source.clip.name == clip && source.isPlaying)
			{
				return source;
			}
		}
		return null;
	}

	public static void Until(GameHost host, Func<bool> condition, string what, float seconds = 15f)
	{
		Assert.True(host.WaitUntil(condition, seconds), what);
	}
}

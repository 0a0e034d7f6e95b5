/*
 * Connects game events to the sound library. After init it listens for scene loads, to start the
 * music connection for the new scene, and for profile refreshes, to apply the music and effect
 * mute settings. It also offers calls for animal and button sounds, and deinit removes both
 * listeners.
 */
using UnityEngine;

public class SoundManagerValvatix : BaseSingletonObject
{
	private GameObject SoundManagerProIstance;

	protected override void InitInternal()
	{
		base.InitInternal();

		Singleton.ScenesManager.OnSceneLoad += ScenesManager_OnSceneLoad;

		// Requires a SoundManager in the scene when init runs; otherwise the lookup yields null
		// and reading gameObject throws.
		SoundManagerProIstance = Object.FindObjectOfType<SoundManager>().gameObject;
		Singleton.DataManager.ProfileManager.OnProfileDataRefresh += OnProfileDataRefresh;
	}

	void ScenesManager_OnSceneLoad(ScenesManager.ESceneType scene, ScenesManager.LevelStatePhase phase)
	{
		// Acts only once loading has finished; other phases leave the music unchanged.
		if (phase == ScenesManager.LevelStatePhase.END)
		{
			PlaySoundConnectionBaseOnScene(scene);
		}
	}

	protected override void DeinitInternal()
	{
		Singleton.DataManager.ProfileManager.OnProfileDataRefresh -= OnProfileDataRefresh;
		Singleton.ScenesManager.OnSceneLoad -= ScenesManager_OnSceneLoad;

		base.DeinitInternal();
	}

	// pro data listener
	void OnProfileDataRefresh(DataManager.ProfileDataManager.ProfileData profileData)
	{
		// Reads the settings from the profile viewer, not from the passed profileData.
		SoundManager.MuteMusic(Singleton.DataManager.ProfileManager.Viewer.GetMusicSetting());
		SoundManager.MuteSFX(Singleton.DataManager.ProfileManager.Viewer.GetSoundSetting());
	}

	void PlaySoundConnectionBaseOnScene(ScenesManager.ESceneType scene)
	{
		// Scene types not listed keep whatever connection is already playing.
		switch (scene)
		{
			case ScenesManager.ESceneType.SCENE_MAIN_MENU:
				SoundManager.PlayConnection("mainMenuScene");
				break;
			
			case ScenesManager.ESceneType.PLAY_LEVEL:
				SoundManager.PlayConnection("playLevels");
				break;
			
			case ScenesManager.ESceneType.SCENE_LEVEL_LIST:
				SoundManager.PlayConnection("levelListScene");
				break;
		}
	}

	public void PlayAnimalSelectedSound(Animal.AnimalType animal)
	{
		// Each animal plays a clip loaded from its own sound group; other types play nothing.
		switch (animal)
		{
			case Animal.AnimalType.COW:
				SoundManager.PlaySFX(SoundManager.LoadFromGroup("cowSounds"));
				break;
			case Animal.AnimalType.PIG:
				SoundManager.PlaySFX(SoundManager.LoadFromGroup("pigSounds"));
				break;
			case Animal.AnimalType.CHICKEN:
				SoundManager.PlaySFX(SoundManager.LoadFromGroup("chickenSounds"));
				break;
			case Animal.AnimalType.DUCK:
				SoundManager.PlaySFX(SoundManager.LoadFromGroup("duckSounds"));
				break;

		}
	}

	public void PressButtonSound()
	{
		SoundManager.PlaySFX("fxGuiButton");
	}
}

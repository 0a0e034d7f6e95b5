/*
 * Handles input on the main menu. It plays the menu animation sound when the main menu finishes
 * loading and opens the level list on Play. It also binds the options, sound and music toggles to
 * the stored profile settings. OnDestroy removes the scene subscription only while the singleton
 * is valid, but always removes the toggle listeners.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuInputController : MonoBehaviour
{
	public Animator OptionsSlide;
	public Toggle optionsToggle;
	public Toggle soundToggle;
	public Toggle musicToggle;

	void Awake ()
	{
		Singleton.ScenesManager.OnSceneLoad += ScenesManager_OnSceneLoad;
	}
    
    private void ScenesManager_OnSceneLoad(ScenesManager.ESceneType scene, ScenesManager.LevelStatePhase phase)
    {
        if (scene == ScenesManager.ESceneType.SCENE_MAIN_MENU && phase == ScenesManager.LevelStatePhase.END)
        {
			SoundManager.PlaySFX("Menu_animation");
        }
    }
	// Use this for initialization
	void Start ()
	{
		// The toggles take the saved values before any listener is attached, so this initial
		// assignment does not trigger saving, logging or the click sound.
		soundToggle.isOn = Singleton.DataManager.ProfileManager.Viewer.GetSoundSetting();
		musicToggle.isOn = Singleton.DataManager.ProfileManager.Viewer.GetMusicSetting();
		soundToggle.onValueChanged.AddListener(SoundToggleValueChanged);
		musicToggle.onValueChanged.AddListener(MusicToggleValueChanged);
		optionsToggle.onValueChanged.AddListener(OptionsToggleValueChanged);
	}
	
	private void OnDestroy()
	{
		if(Singleton.IsValid)
		{
			Singleton.ScenesManager.OnSceneLoad -= ScenesManager_OnSceneLoad;
		}
		optionsToggle.onValueChanged.RemoveListener (OptionsToggleValueChanged);
		soundToggle.onValueChanged.RemoveListener (SoundToggleValueChanged);
		musicToggle.onValueChanged.RemoveListener (MusicToggleValueChanged);
	}

	/// <summary>
	/// Loads the level list scene, logs the play event and plays the click sound.
	/// </summary>
	public void PlayButtonClick()
	{
		Singleton.ScenesManager.LoadScene(ScenesManager.ESceneType.SCENE_LEVEL_LIST);
		Singleton.BIManager.LogEvent(BIManager.MENU_MAIN.MENU_PLAY);
		Singleton.SoundManagerValvatix.PressButtonSound();
	}

	/// <summary>
	/// true slides the options panel in and false slides it out; the state is logged as text.
	/// </summary>
	private void OptionsToggleValueChanged(bool change)
	{
		OptionsSlide.SetBool("isDisplayed", change);
		Singleton.BIManager.LogEvent(BIManager.MENU_MAIN.MENU_SETTINGS, "Show", change.ToString());
		Singleton.SoundManagerValvatix.PressButtonSound();
	}
	
	/// <summary>
	/// Mutes effects and stores the setting, saving the profile at once, then logs and plays the
	/// click sound.
	/// </summary>
	private void SoundToggleValueChanged(bool mute)
	{
		SoundManager.MuteSFX(mute);
		Singleton.DataManager.ProfileManager.Writer.SetIsSoundMute(mute);
		Singleton.DataManager.ProfileManager.SaveImmediatelyProfileData();
		Singleton.BIManager.LogEvent(BIManager.MENU_MAIN.MENU_SETTINGS_SFX, "Mute", mute.ToString());
		Singleton.SoundManagerValvatix.PressButtonSound();
	}
	
	private void MusicToggleValueChanged(bool mute)
	{
		SoundManager.MuteMusic( mute );
		Singleton.DataManager.ProfileManager.Writer.SetIsMusicMute(mute);
		Singleton.DataManager.ProfileManager.SaveImmediatelyProfileData();
		Singleton.BIManager.LogEvent(BIManager.MENU_MAIN.MENU_SETTINGS_MUSIC, "Mute", mute.ToString());
		Singleton.SoundManagerValvatix.PressButtonSound();
	}
}

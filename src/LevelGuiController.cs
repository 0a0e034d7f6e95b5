/*
 * Runs the in-level HUD and pause menu. It shows the score, the best score once the next level is
 * unlocked, and otherwise the unlock requirement. It handles the options, sound and music toggles
 * and fades the HUD panel on game over. Score events are subscribed only after a play level
 * finishes loading and removed when it closes; OnDestroy drops the other subscriptions only while
 * the singleton is valid.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelGuiController : MonoBehaviour
{
	public Animator OptionsSlide;
	public GameObject GUIPanel;
	public GameObject bestScoreGO;
	public Text score;
	public Text bestScore;
	public Toggle optionsToggle;
	public Toggle soundToggle;
	public Toggle musicToggle;

	public GaussianBlurWithShader blur;

	private bool bestScoreBeaten;

	// Use this for initialization
	void Start ()
	{
		// Best score stays hidden unless the level after this one is already unlocked; then it
		// shows the stored highscore for the current level.
		bestScoreGO.SetActive(false);
		if(Singleton.DataManager.ProfileManager.Viewer.IsLevelUnlocked(Singleton.ScenesManager.GetCurrentPlayLevelIndex()+1))
		{
			bestScoreGO.SetActive(true);
		    bestScore.text = Singleton.DataManager.ProfileManager.Viewer.
				GetHighscore ( Singleton.ScenesManager.GetCurrentPlayLevelIndex() ).ToString();
		}
		// Calling the handler with 0 fills the score text, and any requirement suffix, before the
		// first real score event.
		GameManager_OnScoreChange(0);
		// The toggles take their saved values before the listeners are attached, so this
		// assignment does not save or log anything.
		soundToggle.isOn = Singleton.DataManager.ProfileManager.Viewer.GetSoundSetting();
		musicToggle.isOn = Singleton.DataManager.ProfileManager.Viewer.GetMusicSetting();
		soundToggle.onValueChanged.AddListener(SoundToggleValueChanged);
		musicToggle.onValueChanged.AddListener(MusicToggleValueChanged);
		optionsToggle.onValueChanged.AddListener(OptionsToggleValueChanged);

		Singleton.ScenesManager.OnSceneClose += ScenesManager_OnSceneClose;
		Singleton.ScenesManager.OnSceneLoad += ScenesManager_OnSceneLoad;
		Singleton.GameManager.OnGameOver += GameManager_OnGameOver;
	}

	private void OnDestroy()
	{
		if(Singleton.IsValid)
		{
			Singleton.ScenesManager.OnSceneClose -= ScenesManager_OnSceneClose;
			Singleton.ScenesManager.OnSceneLoad -= ScenesManager_OnSceneLoad;
			Singleton.GameManager.OnGameOver -= GameManager_OnGameOver;
		}
	}

	/// <summary>
	/// false shows the HUD panel and true hides it, both through the panel's CanvasFader.
	/// </summary>
	private void GameManager_OnGameOver( bool gameOver )
	{
		if( !gameOver )
		{
			GUIPanel.GetComponent<CanvasFader>().Show();
		}
		else if( gameOver )
		{
			GUIPanel.GetComponent<CanvasFader>().Hide();
		}
	}
	
	private void ScenesManager_OnSceneLoad(ScenesManager.ESceneType scene, ScenesManager.LevelStatePhase phase)
	{
		if(scene == ScenesManager.ESceneType.PLAY_LEVEL && phase == ScenesManager.LevelStatePhase.END)
		{
			Singleton.GameManager.OnScoreChange += GameManager_OnScoreChange;
		}
	}

	private void ScenesManager_OnSceneClose(ScenesManager.ESceneType scene, ScenesManager.LevelStatePhase phase)
	{
		if(scene == ScenesManager.ESceneType.PLAY_LEVEL)
		{
			Singleton.GameManager.OnScoreChange -= GameManager_OnScoreChange;
		}
	}

	/// <summary>
	/// Once the score passes the stored highscore, the best-score text follows it; the highscore
	/// sound plays only on the first such event for this instance, guarded by bestScoreBeaten.
	/// </summary>
	private void GameManager_OnScoreChange(int iScore)
	{
		int currentLevel = Singleton.ScenesManager.GetCurrentPlayLevelIndex();
		if( iScore > Singleton.DataManager.ProfileManager.Viewer.GetHighscore( currentLevel) )
		{
			if( !bestScoreBeaten )
			{
				bestScoreBeaten = true;
				SoundManager.PlaySFX("New_highscore");
			}
			bestScore.text = iScore.ToString();
		}
		score.text = iScore.ToString();
		// The "/requirement" suffix appears only when a next level exists and is still locked; for
		// example, score 120 with a requirement of 300 reads "120/300".
		if( currentLevel < (Singleton.DataManager.ConfigManager.Viewer.GetLevelsCount()-1) )
		{
			if( !Singleton.DataManager.ProfileManager.Viewer.
			   	IsLevelUnlocked(Singleton.ScenesManager.GetCurrentPlayLevelIndex()+1))
			{
				score.text += "/"+ Singleton.DataManager.ConfigManager.Viewer.GetLevelRequirement (
					   Singleton.ScenesManager.GetCurrentPlayLevelIndex()+1);
			}
		}
	}

	public void OpenLevel(int level)
	{
		Singleton.ScenesManager.LoadLevel(level);
	}

	/// <summary>
	/// Opening pauses the game, renders a blurred background through the blur component and sets
	/// the blur flag; closing unpauses and clears it. Both paths then drive the slide and log the
	/// new state.
	/// </summary>
	private void OptionsToggleValueChanged(bool pause)
	{
		Singleton.SoundManagerValvatix.PressButtonSound();
		if( pause )
		{
			Singleton.GameManager.PauseGame( pause );
			blur.PerformBlur();
			OptionsSlide.SetBool("isBlurred", true);
		}
		else
		{
			Singleton.GameManager.PauseGame( pause );
			OptionsSlide.SetBool("isBlurred", false);
		}
		OptionsSlide.SetBool("isDisplayed", pause);
		Singleton.BIManager.LogEvent(BIManager.MENU_PLAY.PLAY_SETTINGS, "Show", pause.ToString());
	}
	
	/// <summary>
	/// Writes the profile immediately rather than waiting for a later save, then logs the change
	/// and plays the click sound.
	/// </summary>
	private void SoundToggleValueChanged(bool mute)
	{
		SoundManager.MuteSFX(mute);
		Singleton.DataManager.ProfileManager.Writer.SetIsSoundMute(mute);
		Singleton.DataManager.ProfileManager.SaveImmediatelyProfileData();
		Singleton.BIManager.LogEvent(BIManager.MENU_PLAY.PLAY_SETTINGS_SFX, "Mute", mute.ToString());
		Singleton.SoundManagerValvatix.PressButtonSound();
	}
	
	private void MusicToggleValueChanged(bool mute)
	{
		SoundManager.MuteMusic( mute );
		Singleton.DataManager.ProfileManager.Writer.SetIsMusicMute(mute);
		Singleton.DataManager.ProfileManager.SaveImmediatelyProfileData();
		Singleton.BIManager.LogEvent(BIManager.MENU_PLAY.PLAY_SETTINGS_MUSIC, "Mute", mute.ToString());
		Singleton.SoundManagerValvatix.PressButtonSound();
	}

	/// <summary>
	/// Unpauses before leaving, since the options toggle may have paused the game.
	/// </summary>
	public void BackToMenuClick()
	{
		Singleton.TimeMachine.UnpauseGame();
		Singleton.ScenesManager.LoadScene(ScenesManager.ESceneType.SCENE_LEVEL_LIST);
		Singleton.BIManager.LogEvent(BIManager.MENU_PLAY.PLAY_SETTINGS_QUIT);
		Singleton.SoundManagerValvatix.PressButtonSound();
	}
}

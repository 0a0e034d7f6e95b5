/*
 * End-of-level summary that shows the score, records a new highscore and unlocks the next level
 * when its requirement is met. ShowPopup sets up the panels and two flags and hides the button
 * panel. ShowPopupAnimationEnded may show an interstitial ad, after which AfterAd plays the unlock
 * or record animation. The buttons fade in once those animations are handled, and the navigation
 * methods reload or switch scenes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class SummaryPopup : BasePopup 
{
    public Text score;
	public Text highscore;
	public GameObject scorePanel;
	public GameObject bestScorePanel;

    public Animator PopupAnimation = null;
    public CanvasFader ButtonPanel = null;
    public UnlockedLevelButtonControll UnlockedLevelAvatar = null;

    public GameObject nextLevelButton;

    private bool _bShouldShowNewUnlockedLevel;
    private bool _bShouldShowRecordAnimation;

    void Start () 
	{
       
	}
    
	public override void ShowPopup(float fadeTime = CanvasFader.STANDARD_FADE_TIME)
    {
		// Panels and the next-level button start hidden each time; the branches below enable only
		// the ones that apply.
		scorePanel.SetActive(false);
		bestScorePanel.SetActive(false);
        nextLevelButton.SetActive(false);

        base.ShowPopup(fadeTime);

        SoundManager.PlayConnection("summaryPopup");

        score.text = Singleton.GameManager.GetCurrentScore().ToString();

		// A record needs a strictly greater score, so a score equal to the stored highscore shows
		// the normal score panel.
		if (Singleton.DataManager.ProfileManager.Viewer.GetHighscore(Singleton.ScenesManager.GetCurrentPlayLevelIndex()) < Singleton.GameManager.GetCurrentScore())
		{
            _bShouldShowRecordAnimation = true;

            bestScorePanel.SetActive(true);
            highscore.text = Singleton.GameManager.GetCurrentScore().ToString();

			Singleton.DataManager.ProfileManager.Writer.SetHighScore(Singleton.ScenesManager.GetCurrentPlayLevelIndex(), Singleton.GameManager.GetCurrentScore());
			Singleton.DataManager.ProfileManager.SaveImmediatelyProfileData();
		}
		else
		{ 
			scorePanel.SetActive(true);
			score.text = Singleton.GameManager.GetCurrentScore().ToString();
		}

        PopupAnimation.SetBool("isDisplayed", true);

        // Buttons vanish at once and fade back in from AfterAd or HideUnlockedLevelAvatar.
        ButtonPanel.Hide(0.0f);

        int nextLevelIndex = Singleton.ScenesManager.GetCurrentPlayLevelIndex() + 1;
        // Example: with 5 levels, finishing level 3 checks level 4; finishing level 4 gives index
        // 5, which fails the check, so no next-level button appears.
        if(Singleton.DataManager.ConfigManager.Viewer.GetLevelsCount()-1 >= nextLevelIndex)
        { 
			if(!Singleton.DataManager.ProfileManager.Viewer.IsLevelUnlocked(nextLevelIndex))
			{ 
                int requirement = Singleton.DataManager.ConfigManager.Viewer.GetLevelRequirement(nextLevelIndex);
				// Reaching the requirement exactly is enough to unlock.
				if(Singleton.GameManager.GetCurrentScore() >= requirement)
				{ 
					UnlockedLevelAvatar.SetLevelData(Singleton.DataManager.ConfigManager.Viewer.GetLevelDescription(nextLevelIndex));

                    Singleton.DataManager.ProfileManager.Writer.UnlockLevel(nextLevelIndex);

                    _bShouldShowNewUnlockedLevel = true;

					nextLevelButton.SetActive(true);
				}
			}
			else
			{ 
				nextLevelButton.SetActive(true);
			}
		}
    }

	public override void HidePopup(float fadeTime = CanvasFader.STANDARD_FADE_TIME)
    {
        base.HidePopup(fadeTime);
    }

    public void ShowPopupAnimationEnded()
    {
		// An interstitial is requested only when the time since the last advert exceeds the
		// configured minimum; NoAds and the else path both continue as a skipped ad.
		if(Singleton.DataManager.ProfileManager.Viewer.GetTimeSinceLastAdvert() > Singleton.DataManager.ConfigManager.Viewer.GetMinTimeBetweenAds())
		{
			Singleton.AdsManager.ShowInterstitial(AfterAd, NoAds);
		}
		else
		{ 
			AfterAd(ShowResult.Skipped);
		}
    }

	private void NoAds()
	{ 
		AfterAd(ShowResult.Skipped);
	}

	private void AfterAd(ShowResult result)
    {
        // The unlock animation takes priority; the buttons then wait for HideUnlockedLevelAvatar,
        // which also plays any pending record animation. The ad result is not consulted.
        if (_bShouldShowNewUnlockedLevel)
        {
            _bShouldShowNewUnlockedLevel = false;

            PopupAnimation.SetTrigger("LevelUnlocked");

			SoundManager.PlaySFX("Level_unlocked");
        }
        else if (_bShouldShowRecordAnimation)
        {
            _bShouldShowRecordAnimation = false;

            PopupAnimation.SetTrigger("LevelRecord");

			SoundManager.PlaySFX("Summary_best_score");

            ButtonPanel.Show(CanvasFader.STANDARD_FADE_TIME);
        }
        else
        {
            ButtonPanel.Show(CanvasFader.STANDARD_FADE_TIME);
        }
    }

    public void HideUnlockedLevelAvatar()
    {
        Singleton.SoundManagerValvatix.PressButtonSound();

        PopupAnimation.SetTrigger("HideUnlocked");
        ButtonPanel.Show(CanvasFader.STANDARD_FADE_TIME);

        if (_bShouldShowRecordAnimation)
        {
            _bShouldShowRecordAnimation = false;

            PopupAnimation.SetTrigger("LevelRecord");

			SoundManager.PlaySFX("Summary_best_score");
        }
    }

    public void BackToMenu()    
    {
        Singleton.BIManager.LogEvent<BIManager.SUMMARY>(BIManager.SUMMARY.SUMMARY_BACK);

		Singleton.ScenesManager.LoadScene(ScenesManager.ESceneType.SCENE_LEVEL_LIST);
    }
	
	public void ReplayThisLevel()    
	{
        // Reports RecordBeaten only while the record flag is still set.
        Singleton.BIManager.LogEvent<BIManager.SUMMARY>(BIManager.SUMMARY.SUMMARY_REPEAT, "State", _bShouldShowRecordAnimation ? "RecordBeaten" : "NormalScore");

        Singleton.ScenesManager.LoadLevel(Singleton.ScenesManager.GetCurrentPlayLevelIndex());
	}
	
	public void PlayNextLevel()    
	{
        Singleton.BIManager.LogEvent<BIManager.SUMMARY>(BIManager.SUMMARY.SUMMARY_NEXT);
        
		Singleton.ScenesManager.LoadLevel(Singleton.ScenesManager.GetCurrentPlayLevelIndex()+1);
	}

	public void ExitClick()
	{
		HidePopup();
	}
}

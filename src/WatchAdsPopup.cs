/*
 * Offers the player a rewarded ad to keep playing, with a countdown bar that falls back to the
 * summary popup when it runs out. ShowPopup resets the countdown from the configured decision
 * time. It writes a question based on the next level's requirement or the current highscore, and
 * holds the countdown until OnPopupShowed fires. Accepting the offer stops the countdown and hands
 * control to AdsManager, whose result comes back through RewardedAdFinished.
 */
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UnityEngine;

public class WatchAdsPopup : BasePopup
{
    public RectTransform progresBar;

    /// <summary>
    /// Full countdown length from config; timer counts down from it.
    /// </summary>
    private float lerpTime;

    private float timer;

    public GaussianBlurWithShader blur;

    public Button adButton;

    public Text adQuestion;

    /// <summary>
    /// Set once OnPopupShowed has fired; the countdown runs only while this is true.
    /// </summary>
    private bool _bShowed;

    private bool _bAdAccepted;

    public override void ShowPopup(float fadeTime = CanvasFader.STANDARD_FADE_TIME)
    {
        progresBar.localScale = Vector3.one;
        _bShowed = false;
        _bAdAccepted = false;
        blur.PerformBlur();
        blur.GetComponent<CanvasFader>().Show();
        lerpTime = Singleton.DataManager.ConfigManager.Viewer.GetWaitingForAdDecisionTime();
        timer = lerpTime;
        adButton.interactable = true;
        // The handler removes itself after the first event, so each ShowPopup gets one start
        // signal.
        Singleton.GuiManager.WatchAdsPopup.OnPopupShowed += WatchAdsPopup_OnPopupShowed;
       

        // The level index comes from ScenesManager, which returns 0 and logs an error when no
        // level is current.
        int currentLevelIndex = Singleton.ScenesManager.GetCurrentPlayLevelIndex();
        // For every level except the last, the text depends on whether the next level is still
        // locked; for example, with 10 levels this covers indices 0 to 8.
        if (currentLevelIndex < Singleton.DataManager.ConfigManager.Viewer.GetLevelsCount() - 1)
        {          
            if (!Singleton.DataManager.ProfileManager.Viewer.IsLevelUnlocked(Singleton.ScenesManager.GetCurrentPlayLevelIndex() + 1))
            {
                // For example, a requirement of 50 and a score of 42 give Only 8 more animals.
                int nNextNeededScore = Singleton.DataManager.ConfigManager.Viewer.GetLevelRequirement(Singleton.ScenesManager.GetCurrentPlayLevelIndex() + 1);
                if(nNextNeededScore > Singleton.GameManager.GetCurrentScore())
                {
                    adQuestion.text = "Only " + (nNextNeededScore - Singleton.GameManager.GetCurrentScore()) + " more animals to unlock next level. Continue playing?";
                }
                else
                {
                    adQuestion.text = "Continue playing?";
                }

            }else{
                // With the next level open, the goal becomes this level's highscore; for example,
                // 120 against a score of 100 gives 20 more points.
                if (Singleton.GameManager.GetCurrentScore() < Singleton.DataManager.ProfileManager.Viewer.GetHighscore(Singleton.ScenesManager.GetCurrentPlayLevelIndex()))
                {
                    adQuestion.text = "Only " + (Singleton.DataManager.ProfileManager.Viewer.GetHighscore(Singleton.ScenesManager.GetCurrentPlayLevelIndex()) - Singleton.GameManager.GetCurrentScore()) + " more points to beat Your record. Continue playing?";
                }
                else
                {
                    adQuestion.text = "Continue playing?";
                }
            }

        }else{
   
                    // The last level has no next level, so only the highscore is compared.
                    if (Singleton.GameManager.GetCurrentScore() < Singleton.DataManager.ProfileManager.Viewer.GetHighscore(Singleton.ScenesManager.GetCurrentPlayLevelIndex()))
                    {
                        adQuestion.text = "Only " + (Singleton.DataManager.ProfileManager.Viewer.GetHighscore(Singleton.ScenesManager.GetCurrentPlayLevelIndex()) - Singleton.GameManager.GetCurrentScore()) + " more points to beat Your record. Continue playing?";
                    }
                    else
                    {
                        adQuestion.text = "Continue playing?";
                    }


        }

  

        base.ShowPopup(fadeTime);
    }

    private void WatchAdsPopup_OnPopupShowed()
    {
        Singleton.BIManager.LogEvent(BIManager.WATCH_AD_POPUP.AD_POPUP_SHOWED);
        Singleton.GuiManager.WatchAdsPopup.OnPopupShowed -= WatchAdsPopup_OnPopupShowed;
        _bShowed = true;
    }

    public override void HidePopup(float fadeTime = CanvasFader.STANDARD_FADE_TIME)
    {
        _bShowed = false;
        base.HidePopup(fadeTime);
    }

    /// <summary>
    /// Setting _bAdAccepted stops the countdown while an ad plays, so the timeout cannot hide the
    /// popup then.
    /// </summary>
    public void ButtonWatchAdClick()
    {
        Singleton.BIManager.LogEvent(BIManager.WATCH_AD_POPUP.AD_POPUP_CONTINUE);
        _bAdAccepted = true;
        if(Singleton.AdsManager.HasRewardedVideo)
        {
            Singleton.AdsManager.ShowRewardedAd(RewardedAdFinished);
            Singleton.GameManager.AdWatchedAfterGameOver();
            // The ad's outcome arrives later through RewardedAdFinished.
            Singleton.GuiManager.WatchAdsPopup.HidePopup();
        }else
        {
            // No ad available: goes down the failure path directly and the countdown goes on to
            // the summary.
            _bAdAccepted = false;
            // This case logs AD_POPUP_FAILED twice: first with reason UnityAdsFail from
            // RewardedAdFinished, then with NoAds.
            RewardedAdFinished(ShowResult.Failed);
            Singleton.BIManager.LogEvent(BIManager.WATCH_AD_POPUP.AD_POPUP_FAILED, "Reason", "NoAds");
        }
    }

    protected override void Update()
    {
        base.Update();
        if (_bShowed && !_bAdAccepted)
        {
            timer -= Time.deltaTime;
            // The bar width is the remaining share; for example, a decision time of 5 with 2
            // elapsed leaves timer 3 and scale 0.6.
            progresBar.localScale = new Vector3(Mathf.Clamp01(timer / lerpTime), 1, 1);
            // On timeout the offer is withdrawn and the summary popup is shown in its place.
            if (timer <= 0)
            {
                adButton.interactable = false;
                Singleton.GuiManager.WatchAdsPopup.HidePopup();
                Singleton.GuiManager.SummaryPopup.ShowPopup();
                Singleton.BIManager.LogEvent(BIManager.WATCH_AD_POPUP.AD_POPUP_BACK);
            }
        }
    }

    public void RewardedAdFinished(ShowResult adShowResult)
    {
        switch (adShowResult)
        {
            case ShowResult.Failed:
                Debug.Log("REWARDED AD FAILED");
                Singleton.BIManager.LogEvent(BIManager.WATCH_AD_POPUP.AD_POPUP_FAILED, "Reason", "UnityAdsFail");
                break;
            case ShowResult.Skipped:
                Debug.Log("REWARDED AD SKIPPED");
                break;
            case ShowResult.Finished:
                Debug.Log("REWARDED AD FINISHED SUCCESSFULL");
                // Only a finished ad resumes play; a skipped or failed ad leads to nothing further
                // here.
                Singleton.GameManager.WaitForTapToContinueGameForAdWatch();
                break;
            default:
                Debug.LogWarning("Unknown state for finished rewarded ad.");
                break;
        }
    }
}

/*
 * Routes ad requests for two placements through one ShowAd method. ShowAd checks availability,
 * shows the ad through Unity Ads with a result callback, and saves a watch timestamp in the
 * profile. When no ad is available, it calls the caller's fallback or logs a warning.
 */
using UnityEngine;
using System;
using UnityEngine.Advertisements;

public class AdsManager : BaseSingletonObject
{

    /// <summary>
    /// Returns a constant false, so ShowAd always takes the no-ad branch.
    /// </summary>
    public bool HasRewardedVideo
    {
        get
        {
            return false;
        }
    }

    public void ShowInterstitial(Action<ShowResult> ShowResultHandler = null, Action NoAdHandler = null)
    {
        ShowAd("video", ShowResultHandler, NoAdHandler);
    }

    public void ShowRewardedAd(Action<ShowResult> ShowResultHandler = null, Action NoAdHandler = null)
    {
        ShowAd("rewardedVideo", ShowResultHandler, NoAdHandler);
    }

    #region PRIVATE

    public void ShowAd(string placement, Action<ShowResult> ShowResultHandler = null, Action NoAdHandler = null)
    {
        if (HasRewardedVideo)
        {
            // A caller's handler replaces the built-in HandleShowResult rather than running
            // alongside it.
            var options = new ShowOptions { resultCallback = ShowResultHandler ?? HandleShowResult };
            Advertisement.Show(placement, options);

            // The timestamp is written and saved straight after Show returns, whatever result the
            // callback later reports.
            Singleton.DataManager.ProfileManager.Writer.SetAdvertWatchTimestamp();
            Singleton.DataManager.ProfileManager.SaveImmediatelyProfileData();
        }
        else
        {
            if (NoAdHandler != null)
            {
                NoAdHandler();
            }
            else
            {
                Debug.LogWarning("Rewarded video is not available. Please check it before using by calling HasRewardedVideo method.");
            }
        }
    }

    /// <summary>
    /// Default callback that only logs each result, so no outcome has any game effect.
    /// </summary>
    private void HandleShowResult(ShowResult result)
    {
        Debug.LogWarning("PLEASE PROVIDE HANDLER FOR ADS. THIS IS ONLY INTERNAL TEST HANDLER");

        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

    #endregion
}

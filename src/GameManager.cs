using UnityEngine;
using System;
using System.Collections.Generic;

public class GameManager : BaseSingletonObject
{
    public delegate void GameOver(bool gameOver);
    public delegate void ScoreChange(int score);

	public event GameOver OnGameOver = (bool a) => {};
	public event ScoreChange OnScoreChange = (int a) => {};

	public LineCreator lineCreator = null;
	public List<MetaDetector> goalList = null;

    int score = 0;
    bool isCurrentGameOver = false;
    float levelPlayedTime = 0.0f;
    bool isAdWatched = false;
    int requirementsOfNextLevel = 0;
    int nextLevelIndex = 0;
    ScalableTimer watchAdPopupDelay = new ScalableTimer();

    ~GameManager()
    {

    }

    protected override void InitInternal()
    {
        base.InitInternal();

        Singleton.ScenesManager.OnSceneLoad += OnSceneLoad;
        Singleton.ScenesManager.OnSceneClose += OnSceneClose;

        OnGameOver += GameManager_OnGameOver;
    }

	/*************************** Summary popup handlers ***************************/ 

    private void SummaryPopup_OnPopupShowed()
    { 
#if !UNITY_EDITOR
        Singleton.BIManager.EndLevel("level_" + Singleton.ScenesManager.GetCurrentPlayLevelIndex().ToString(), Singleton.GameManager.GetCurrentScore());

        Singleton.BIManager.LogEvent("LEVEL_" + Singleton.ScenesManager.GetCurrentPlayLevelIndex().ToString() + "_COMPLETED", "PointsObtained", score.ToString());

        Singleton.BIManager.LogEvent<BIManager.LEVEL_PLAY>(BIManager.LEVEL_PLAY.PLAY_END, "FarmIndex", Singleton.ScenesManager.GetCurrentPlayLevelIndex().ToString(), "PointsObtained", score.ToString());
        Singleton.BIManager.EndEvent<BIManager.TIME_EVENT>(BIManager.TIME_EVENT.PLAY_DURATION);

        levelPlayedTime = Time.unscaledTime - levelPlayedTime;
        Singleton.DataManager.ProfileManager.Writer.AddTimePlayed(Singleton.ScenesManager.GetCurrentPlayLevelIndex(), levelPlayedTime);
        Singleton.DataManager.ProfileManager.SaveImmediatelyProfileData();
#endif
    }

    private void GameManager_OnGameOver(bool gameOver)
    { 
        isCurrentGameOver = gameOver;
    }

	/*************************** General scene handlers ***************************/ 

    private void OnSceneClose(ScenesManager.ESceneType scene, ScenesManager.LevelStatePhase phase)
    { 
        if(scene == ScenesManager.ESceneType.PLAY_LEVEL && phase == ScenesManager.LevelStatePhase.BEGIN)
        { 
			// Reset meta data
			lineCreator = null;
			goalList = null;
			score = 0;

			// Reset everything
			isCurrentGameOver = false;
			levelPlayedTime = 0.0f;
			isAdWatched = false;

			Singleton.GuiManager.SummaryPopup.OnPopupShowed -= SummaryPopup_OnPopupShowed;
        }
    }

    protected override void DeinitInternal()
    {
        if(Singleton.IsValid)
        { 
            Singleton.ScenesManager.OnSceneLoad -= OnSceneLoad;
			Singleton.ScenesManager.OnSceneClose -= OnSceneClose;
        }

        // Clear meta data
		lineCreator = null;
		goalList = null;
		score = 0;

        base.DeinitInternal();
    }

    private void OnSceneLoad(ScenesManager.ESceneType sceneType, ScenesManager.LevelStatePhase phase)
    {   
        if(sceneType == ScenesManager.ESceneType.PLAY_LEVEL && phase == ScenesManager.LevelStatePhase.END)
        { 
            nextLevelIndex = Singleton.ScenesManager.GetCurrentPlayLevelIndex() + 1;
            requirementsOfNextLevel = nextLevelIndex < Singleton.DataManager.ConfigManager.Viewer.GetLevelsCount() ? Singleton.DataManager.ConfigManager.Viewer.GetLevelRequirement(nextLevelIndex) : 0;

            GameObject go = GameObject.Find("LineCreator");
            lineCreator = go.GetComponent<LineCreator>();
            if(lineCreator == null)
            {
                Debug.LogWarning("Can't find battle inspector on game scene");
                return;
            }

            goalList = new List<MetaDetector>();
            foreach (MetaDetector metagoal in UnityEngine.Object.FindObjectsOfType<MetaDetector>())
            {
                goalList.Add(metagoal);
            }

            if (goalList.Count == 0)
            {
                Debug.LogWarning("Can't find any goal on game scene");
                return;
            }

            OnScoreChange(score);

#if !UNITY_EDITOR
            Singleton.DataManager.ProfileManager.Writer.IncreaseGamesPlayed();

            Singleton.BIManager.StartLevel("level_" + Singleton.ScenesManager.GetCurrentPlayLevelIndex().ToString());

            Singleton.BIManager.LogEvent<BIManager.LEVEL_PLAY>(BIManager.LEVEL_PLAY.PLAY_START, "FarmIndex", Singleton.ScenesManager.GetCurrentPlayLevelIndex().ToString(), "GameAmount", Singleton.DataManager.ProfileManager.Viewer.GetGamePlayedNumber().ToString());
            Singleton.BIManager.StartEvent<BIManager.TIME_EVENT>(BIManager.TIME_EVENT.PLAY_DURATION);
            levelPlayedTime = Time.unscaledTime;
#endif

			if(Singleton.DataManager.ProfileManager.Viewer.IsTutorialFinished() == false)
            { 
				Singleton.GuiManager.TutorialPopup.ShowPopup(CanvasFader.STANDARD_FADE_TIME);
			}
			else
			{ 
				ShowLevelRequirements();
			}

			Singleton.GuiManager.SummaryPopup.OnPopupShowed += SummaryPopup_OnPopupShowed;
		}
    }

    public void PauseGame(bool bPause)
    {
        if (bPause == true)
        {
            Singleton.TimeMachine.PauseGame();
        }
        else
        {
			Singleton.TimeMachine.UnpauseGame();
        }
    }

    public void LateUpdate()
    { 
    }

    public void ShowLevelRequirements()
    { 
        if(Singleton.DataManager.ConfigManager.Viewer.GetLevelsCount()-1 > nextLevelIndex && !Singleton.DataManager.ProfileManager.Viewer.IsLevelUnlocked(nextLevelIndex))
        { 
			Singleton.GuiManager.ShowSimpleMessageText("Guide " + Singleton.DataManager.ConfigManager.Viewer.GetLevelRequirement(nextLevelIndex) + " animals\r\nto complete this level");
		}
		else
		{ 
			Singleton.GuiManager.ShowSimpleMessageText("Guide as many animals\r\nas You can!");
		}
    }

    public bool CheckIfPointInRangeOfMetaType(Vector3 point, Animal.AnimalType metaType, out MetaDetector activeMeta)
    {
        foreach(MetaDetector meta in goalList)
        { 
            if(meta.metaType == metaType && meta.ChceckIfMetaNear(point))
            {
                activeMeta = meta;
                return true;
            }
        }

        activeMeta = null;
        return false;
    }

    public bool CheckIfMetaIsNear(Vector3 point, Animal.AnimalType metaType)
    {
        bool isNear = false;

        foreach (MetaDetector meta in goalList)
        {
            if (meta.metaType == metaType && meta.ChceckIfMetaNear(point))
            {
                isNear = true;
            }
        }

        return isNear;
    }

    public void BlinkMetaHelperOfMetaType(Animal.AnimalType metaType, bool state)
    {
        foreach (MetaDetector meta in goalList)
        {
            if (meta.metaType == metaType)
            {
                meta.BlinkHelper(state);
            }
        }
    }

    public void WaitForTapToContinueGameForAdWatch()
    { 
		Singleton.GuiManager.TapToContinuePopup.ShowPopup();
        SoundManager.PlayConnection("playLevels");
    }

    public void ContinueLostGame()
    { 
        Singleton.GuiManager.TapToContinuePopup.HidePopup();
        OnGameOver(false);
    }

    private void TurnOffBlinkMeta()
    { 
		foreach (MetaDetector meta in goalList)
		{
			meta.BlinkHelper(false);
		}
    }

    public void DeadlyCollisionOccured(Animal animal1, Animal animal2)
    { 
        if(!isCurrentGameOver)
        { 
			SoundManager.PlaySFX("Collision_occured");
            OnGameOver(true);
			Vibration.Vibrate(70L);
			animal1.OnFatalCollision(2.0f);
			animal2.OnFatalCollision(2.0f);
			TurnOffBlinkMeta();

            watchAdPopupDelay.OnScalableTimeElapsed += WatchAdPopupDelay_OnScalableTimeElapsed;
            watchAdPopupDelay.Start(2.0f);
        }
    }

    private void WatchAdPopupDelay_OnScalableTimeElapsed()
    { 
        watchAdPopupDelay.OnScalableTimeElapsed -= WatchAdPopupDelay_OnScalableTimeElapsed;
        watchAdPopupDelay.Terminate();

		if (!isAdWatched && Singleton.AdsManager.HasRewardedVideo)
		{
			Singleton.GuiManager.WatchAdsPopup.ShowPopup();
		}
		else
		{
            Singleton.GuiManager.SummaryPopup.ShowPopup();
		}
    }

    public void AddScore(int addScoreValue)
    { 
        SoundManager.PlaySFX("Score_counter");

        score = score + addScoreValue;
		
		OnScoreChange(score);

        if(score >= requirementsOfNextLevel && Singleton.DataManager.ConfigManager.Viewer.GetLevelsCount()-1 > nextLevelIndex && !Singleton.DataManager.ProfileManager.Viewer.IsLevelUnlocked(nextLevelIndex))
        { 
			OnGameOver(true);
			Singleton.GuiManager.SummaryPopup.ShowPopup();
		}
    }

    public int GetCurrentScore()
    { 
        return score;
    }

    public void AdWatchedAfterGameOver()
    { 
		isAdWatched = true;
    }
}

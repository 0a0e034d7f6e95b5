/*
 * Drives one level card in the level list. Awake puts it in its locked look, and SetLevelData
 * fills it from a level description and the player's profile. A locked card shows what unlocks the
 * level; an unlocked one shows time played, record and an enabled play button. PlayButtonClicked
 * then loads the level whose index SetLevelData stored.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LevelButtonControll : MonoBehaviour
{
    public Text levelName;
    public Text requirement;
    public Text timePlayed;
    public Text currentRecord;
    public Button playButton;
    public GameObject lockIco;
    public GameObject labelNEW;
    public Image LevelMiniature;
    public GameObject summaryPanel;
    public GameObject demandPanel;
    private int levelIndex;

// ----------------------------------------------------------------------------

    private void Awake()
    {
        // These defaults are the locked state. SetLevelData only changes the elements its chosen
        // branch touches.
        playButton.interactable = false;
        summaryPanel.SetActive(false);
        demandPanel.SetActive(false);
        labelNEW.SetActive(false);
    }

    public void SetLevelData(DataManager.ConfigDataManager.LevelDescription levelDescription)
    {
		this.levelName.text = levelDescription.levelName;
		this.levelIndex = levelDescription.levelIndex;
		this.LevelMiniature.sprite = (Sprite)Resources.Load(DataManager.PathData.LevelsMiniaturesGraphic + this.levelIndex, typeof(Sprite));

		if (Singleton.DataManager.ProfileManager.Viewer.IsLevelUnlocked(this.levelIndex) == false)
        {
			// The unlock hint names the level one index below: a card for level index 3 quotes the
			// name of level index 2. A locked card therefore needs a level description at
			// levelIndex - 1.
			this.requirement.text = "Score " + levelDescription.requiredScore + " points in " + Singleton.DataManager.ConfigManager.Viewer.GetLevelDescription(levelDescription.levelIndex - 1).levelName + " to unlock";
			this.demandPanel.SetActive(true);
        }
        else
        {
			if (Singleton.DataManager.ProfileManager.Viewer.IsLevelUnlocked(this.levelIndex) && Singleton.DataManager.ProfileManager.Viewer.GetLevelTimePlayed(this.levelIndex) == 0f)
            {
				this.labelNEW.SetActive(true);
            }
			this.lockIco.SetActive(false);
			// Time played is stored in seconds and turned into a TimeSpan before formatting.
			this.timePlayed.text = Usefull.FormatTimeSpan(TimeSpan.FromSeconds(Singleton.DataManager.ProfileManager.Viewer.GetLevelTimePlayed(this.levelIndex)));
			this.currentRecord.text = Singleton.DataManager.ProfileManager.Viewer.GetHighscore(this.levelIndex).ToString();
			this.playButton.interactable = true;
			this.summaryPanel.SetActive(true);
        }
    }
    public void PlayButtonClicked()
    {
        Singleton.SoundManagerValvatix.PressButtonSound();
        Singleton.ScenesManager.LoadLevel(levelIndex);
    }
}

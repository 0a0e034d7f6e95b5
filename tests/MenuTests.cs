/*
 * Drives the game from its main menu through the GameHost that Play.ToMenu returns. Tests click
 * objects by name and poll with Play.Until, which takes a label and an optional time limit. They
 * then check the host's log lines, sound mutes, scene objects and the saved profile file. A later
 * Play.ToMenu(true) brings up a new menu over the same profile file, so what shows there has been
 * read back from disk. Analytics events are checked as log lines that give the event name and its
 * key and value pairs.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
	[Fact]
	public void MainMenuOptionsMuteAndSaveAndPlayOpensTheLevelList()
	{
		GameHost host = Play.ToMenu();
		host.Click("OptionsToggle");
		Assert.Contains("Flurry LogEvent: MENU_SETTINGS (Key = Show, Value = True; )", host.Log);
		host.Click("SoundToggle");
		Assert.True(SoundManager.PlaySFX("fxGuiButton").mute);
		host.Click("MusicToggle");
		Assert.True(Play.Sound("mainMenuScene_music").mute);
		// Muting both sounds is saved with no extra save step: the profile file now holds true for
		// both sound and music.
		Assert.Contains("\"sound\":true,\"music\":true", File.ReadAllText(Play.ProfileFile));

		host.Click("PlayButton");
		Assert.Contains("Flurry LogEvent: MENU_PLAY", host.Log);
		// Waits for the first card and also for the object named Courtain to be gone, so the list
		// is checked only once that object has left.
		Play.Until(host, () => GameObject.Find("Level_0") != null && GameObject.Find("Courtain") == null, "level list");

		Play.ToMenu(true);
		// After the restart the toggles read back as on, taken from the profile written above.
		Assert.True(GameObject.Find("SoundToggle").GetComponent<Toggle>().isOn);
		Assert.True(GameObject.Find("MusicToggle").GetComponent<Toggle>().isOn);
	}

	[Fact]
	public void LevelListShowsACardPerLevelScrollsAndGoesBack()
	{
		GameHost host = Play.ToMenu();
		host.Click("PlayButton");
		Play.Until(host, () => GameObject.Find("Level_2") != null, "cards");
		Transform locked = GameObject.Find("Level_1").transform;
		// Level 1 starts locked: its card's button takes no clicks, and its requirement text names
		// the score needed in the level before it.
		Assert.False(locked.GetComponent<Button>().interactable);
		Assert.Equal("Score 10 points in Level 1 to unlock", locked.Find("DemandPanel/Requirement").GetComponent<Text>().text);
		Transform open = GameObject.Find("Level_0").transform;
		// The open, unplayed level shows zero time played and an active NEW label.
		Assert.Equal("00:00:00", open.Find("SummaryPanel/TimePlayed").GetComponent<Text>().text);
		Assert.NotNull(open.Find("LabelNEW"));
		Assert.True(open.Find("LabelNEW").gameObject.activeSelf);

		// Before the tutorial the list eases from the middle down to the first level, moving the parallax.
		ScrollRect scroll = Object.FindObjectOfType<ScrollRect>();
		RectTransform parallax = GameObject.Find("Parallax").GetComponent<RectTransform>();
		// The scroll gets up to 5 seconds to reach 0, the bottom, and a further 0.1 s passes
		// before the parallax's y is checked to lie in [-1, 0].
		Play.Until(host, () => scroll.verticalNormalizedPosition < 0.001f, "scrolled to the bottom", 5f);
		host.Wait(0.1f);
		Assert.InRange(parallax.anchoredPosition.y, -1f, 0f);

		host.Click("SoundToggle");
		// The level list's sound toggle reports under its own event name, not the main menu's.
		Assert.Contains("Flurry LogEvent: FARM_SETTINGS_SFX (Key = Mute, Value = True; )", host.Log);
		host.Click("BackButton");
		Play.Until(host, () => GameObject.Find("PlayButton") != null, "back in the main menu");
	}

	[Fact]
	public void ACardsPlayButtonLoadsItsLevel()
	{
		GameHost host = Play.ToMenu();
		host.Click("PlayButton");
		Play.Until(host, () => GameObject.Find("Level_0") != null, "cards");
		host.Click("Level_0");
		// Passes once a scene named level_0 is valid, allowing up to 20 seconds.
		Play.Until(host, () => UnityEngine.SceneManagement.SceneManager.GetSceneByName("level_0").IsValid(), "level 0 loaded", 20f);
	}

	[Fact]
	public void ProfileRulesKeepTheBestScoreUnlockOnceAndAddUpPlayTime()
	{
		Play.ToMenu();
		DataManager.ProfileDataManager profile = Singleton.DataManager.ProfileManager;
		// Scores of 12 and then 5 leave 12: the lower score does not replace the higher one.
		profile.Writer.SetHighScore(1, 12);
		profile.Writer.SetHighScore(1, 5);
		Assert.Equal(12, profile.Viewer.GetHighscore(1));
		// Unlocking level 1 twice adds its id only once, after level_0, which the profile holds
		// from the start.
		profile.Writer.UnlockLevel(1);
		profile.Writer.UnlockLevel(1);
		Assert.Equal(new[] { "level_0", "level_1" }, profile.Data.unlockedLevelsId.ToArray());
		Assert.True(profile.Viewer.IsLevelUnlocked(1));
		// Play time adds up: 30 + 15 gives 45 seconds, and the best score is untouched by it.
		profile.Writer.AddTimePlayed(1, 30f);
		profile.Writer.AddTimePlayed(1, 15f);
		Assert.Equal(45f, profile.Viewer.GetLevelTimePlayed(1));
		Assert.Equal(12, profile.Viewer.GetHighscore(1));
		// A level with no recorded score gives 0.
		Assert.Equal(0, profile.Viewer.GetHighscore(2));
	}

	[Fact]
	public void AProfileFileHoldingNullIsDeletedAndTheDefaultWritten()
	{
		Play.ToMenu();
		// A file holding the JSON literal null makes the next start act as a first start, and the
		// default profile is written back.
		File.WriteAllText(Play.ProfileFile, "null");
		GameHost host = Play.ToMenu(true);
		Assert.Contains("Flurry LogEvent: FIRST_APPLICATION_START", host.Log);
		Assert.Contains("\"unlockedLevelsId\":[\"level_0\"]", File.ReadAllText(Play.ProfileFile));
	}
}

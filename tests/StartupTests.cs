/*
 * Checks what a first start leaves behind and what a second start reads back: the open scenes, the
 * profile file, analytics output and the relay of engine log messages. Play.ToMenu(true) starts
 * again over the same profile file, so an edit made to the file in between reaches the loaded
 * data.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartupTests
{
	[Fact]
	public void FirstStartWritesTheDefaultProfileAndALaterStartLoadsIt()
	{
		GameHost first = Play.ToMenu();
		// Exactly two scenes are open, with sharedScene first.
		Assert.Equal(new[] { "sharedScene", "mainMenuScene" }, new[] { SceneManager.GetSceneAt(0).name, SceneManager.GetSceneAt(1).name });
		Assert.Equal(2, SceneManager.sceneCount);
		Assert.Contains("Flurry LogEvent: FIRST_APPLICATION_START", first.Log);
		string profile = Play.ProfileFile;
		Assert.Contains("\"unlockedLevelsId\":[\"level_0\"]", File.ReadAllText(profile));

		// The profile is plain JSON on disk, so editing gamePlayed from 0 to 7 as text is read
		// back as 7 after the restart.
		File.WriteAllText(profile, File.ReadAllText(profile).Replace("\"gamePlayed\":0", "\"gamePlayed\":7"));
		Play.ToMenu(true);
		Assert.Equal(7, Singleton.DataManager.ProfileManager.Data.gamePlayed);
	}

	[Fact]
	public void AnalyticsEventsReachBothPrinters()
	{
		GameHost host = Play.ToMenu();
		// One LogEvent call gives one line from each printer, Flurry and Fabric, both in the same
		// format.
		Singleton.BIManager.LogEvent(BIManager.MENU_MAIN.MENU_PLAY, "level", "level_1");
		Assert.Contains("Flurry LogEvent: MENU_PLAY (Key = level, Value = level_1; )", host.Log);
		Assert.Contains("Fabric LogEvent: MENU_PLAY (Key = level, Value = level_1; )", host.Log);
	}

	[Fact]
	public void EngineLogMessagesAreRelayedAndMakeTheCrashMail()
	{
		Play.ToMenu();
		string relayed = null;
		LogType relayedType = LogType.Log;
		Singleton.ErrorHandler.OnUnityLog += (logString, stackTrace, type) => { relayed = logString; relayedType = type; };
		Debug.LogError("broken fence");
		Assert.Equal("broken fence", relayed);
		Assert.Equal(LogType.Error, relayedType);

		// The mail body carries the message and the build description, and error files are named
		// under the logs path.
		DataManager.EmailDescription mail = Singleton.DataManager.GetEmailDescriptionForFirstException(relayed, "at Farm.Gate()", relayedType);
		Assert.Contains("broken fence", mail.body);
		Assert.Contains(Singleton.DataManager.GetBuildDescription(), mail.body);
		Assert.StartsWith(DataManager.PathData.LogsPathName, Singleton.ErrorHandler.GetUniqueErrorFilename());
	}
}

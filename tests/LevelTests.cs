using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Playing a level and the rules a round rests on. The level layout is
/// example/Scenes/LevelScenes.cs: a 16 x 9 play area at the origin, the cow's house entry at
/// (-6.5, 2), the pig's at (6.5, -2); the engine's Random starts from the same seed each run.
/// </summary>
public class LevelTests
{
	/// <summary>Notes where and when each animal first appears; the frames run it, as a scene object.</summary>
	public class AnimalWatch : MonoBehaviour
	{
		public readonly Dictionary<string, Vector2> at = new Dictionary<string, Vector2>();
		public readonly Dictionary<string, float> time = new Dictionary<string, float>();

		private void Update()
		{
			foreach (Animal animal in FindObjectsOfType<Animal>())
			{
				if (!at.ContainsKey(animal.name))
				{
					at[animal.name] = animal.transform.position;
					time[animal.name] = Time.time;
				}
			}
		}
	}

	/// <summary>Takes the animation events a walk cycle's direction triggers send.</summary>
	public class TriggerProbe : MonoBehaviour
	{
		public string last;

		private void Up() { last = "Up"; }
		private void Down() { last = "Down"; }
		private void UpLeft() { last = "UpLeft"; }
		private void UpRight() { last = "UpRight"; }
		private void DownLeft() { last = "DownLeft"; }
		private void DownRight() { last = "DownRight"; }
	}

	private static LevelSpawnPattern swappedPattern;

	/// <summary>A saved profile with the tutorial finished and the given levels unlocked.</summary>
	private static string Profile(params int[] unlocked)
	{
		List<string> ids = new List<string>();
		foreach (int level in unlocked)
		{
			ids.Add("\"level_" + level + "\"");
		}
		return "{\"highScore\":[],\"gamePlayed\":0,\"unlockedLevelsId\":[" + string.Join(",", ids) + "],\"lastPlayedTimeStamp\":\"\",\"sound\":false,\"music\":false,\"tutorialFinished\":true,\"lastAdvertTimeStamp\":\"\"}";
	}

	private static GameHost ToLevelList(string profile)
	{
		GameHost host;
		if (profile == null)
		{
			host = Play.ToMenu();
		}
		else
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Play.ProfileFile));
			File.WriteAllText(Play.ProfileFile, profile);
			host = Play.ToMenu(true);
		}
		host.Click("PlayButton");
		Play.Until(host, () => GameObject.Find("Level_0") != null && GameObject.Find("Courtain") == null, "level list");
		return host;
	}

	/// <summary>Clicks the button and waits for the level behind the curtain; gives the last loading text seen.</summary>
	private static string Open(GameHost host, string button, int level)
	{
		Assert.True(host.Click(button), button);
		Play.Until(host, () => GameObject.Find("Courtain") != null, "curtain", 5f);
		string loading = null;
		Play.Until(host, () =>
		{
			GameObject percentage = GameObject.Find("PercentageText");
			if (percentage != null)
			{
				loading = percentage.GetComponent<Text>().text;
			}
			return SceneManager.GetSceneByName("level_" + level).isLoaded && GameObject.Find("Courtain") == null;
		}, "level " + level, 20f);
		return loading;
	}

	private static Transform Find(string name)
	{
		GameObject found = GameObject.Find(name);
		return found == null ? null : found.transform;
	}

	private static string Text(string name)
	{
		return GameObject.Find(name).GetComponent<Text>().text;
	}

	private static List<string> Messages()
	{
		List<string> texts = new List<string>();
		foreach (Text text in GameObject.Find("Messages").GetComponentsInChildren<Text>())
		{
			texts.Add(text.text);
		}
		return texts;
	}

	[Fact]
	public void FirstPlayLoadsTheLevelRunsTheTutorialSpawnsAnimalsAndTheHudPausesAndLeaves()
	{
		GameHost host = ToLevelList(null);

		// The curtain's bar fills, the GUI scene is merged into the level, the camera fits
		// the 16 x 9 play area on the 16:9 screen, clouds drift and the level music plays.
		Assert.Equal("100 %", Open(host, "Level_0", 0));
		Assert.Equal("level_0", GameObject.Find("LevelGuiCanvas").scene.name);
		Assert.False(SceneManager.GetSceneByName("levelGuiScene").IsValid());
		Assert.Equal(4.5f, Camera.main.orthographicSize);
		Assert.Equal(new Vector3(0f, 0f, -1f), Camera.main.transform.position);
		Assert.Equal(3, GameObject.Find("CloudManager").transform.childCount);
		Assert.NotNull(Play.Sound("playLevels_music"));

		// The tutorial pauses the game; each part locks the button until its animation ends.
		TutorialPopup tutorial = UnityEngine.Object.FindObjectOfType<TutorialPopup>();
		string[] parts = { "Draw a line from the animal to its house", "Beware of red lines! Animals can’t choose some paths!", "Don’t let animals bump into each other!" };
		foreach (string part in parts)
		{
			Play.Until(host, () => tutorial.ProgressButton.interactable, "tutorial part shown", 5f);
			Assert.Equal(part, Text("TutorialHintText"));
			Assert.Equal(0f, Time.timeScale);
			host.Click("TutorialProgressButton");
			Assert.True(part == parts[2] || !tutorial.ProgressButton.interactable, "locked while the next part plays");
		}
		Play.Until(host, () => GameObject.Find("TutorialPopup") == null, "tutorial hidden", 3f);
		Assert.Equal(1f, Time.timeScale);
		Assert.Contains("\"tutorialFinished\":true", File.ReadAllText(Play.ProfileFile));
		Assert.Contains("Guide 10 animals\r\nto complete this level", Messages());

		// The first cow is announced by a marker kept inside the screen, appears 3 s later
		// off the screen where it was announced, and heads for the centre.
		Transform warnings = GameObject.Find("AnimalSpawnWarnings").transform;
		Play.Until(host, () => warnings.childCount > 0, "a spawn warning", 5f);
		float warnedAt = Time.time;
		RectTransform marker = (RectTransform)warnings.GetChild(0);
		Play.Until(host, () => GameObject.Find("COW_1") != null, "the first cow", 5f);
		Assert.InRange(Time.time - warnedAt, 2.9f, 3.5f);
		Transform cow = Find("COW_1");
		Vector2 spawn = cow.position;
		Vector3 screen = Camera.main.WorldToScreenPoint(spawn);
		Assert.True(screen.x < 0f || screen.y < 0f || screen.x > Screen.width || screen.y > Screen.height, "spawned off the screen");
		float halfWidth = marker.rect.width / 2f * marker.lossyScale.x;
		float halfHeight = marker.rect.height / 2f * marker.lossyScale.y;
		Assert.InRange(marker.position.x, Mathf.Clamp(screen.x, halfWidth, Screen.width - halfWidth) - 8f, Mathf.Clamp(screen.x, halfWidth, Screen.width - halfWidth) + 8f);
		Assert.InRange(marker.position.y, Mathf.Clamp(screen.y, halfHeight, Screen.height - halfHeight) - 8f, Mathf.Clamp(screen.y, halfHeight, Screen.height - halfHeight) + 8f);
		host.Wait(1f);
		Vector2 walked = (Vector2)cow.position - spawn;
		Assert.True(Vector2.Dot(walked.normalized, (Vector2.zero - spawn).normalized) > 0.99f, "heads for the centre");

		// Sent on a short path towards the nearer side border, the cow walks on and bounces off it.
		Play.Until(host, () => Mathf.Abs(cow.position.y) < 3.9f && Mathf.Abs(cow.position.x) < 6f, "the cow inside", 8f);
		float side = cow.position.x < 0f ? -1f : 1f;
		Vector2 end = new Vector2(cow.position.x + side * 1.2f, cow.position.y < 0f ? cow.position.y + 1f : cow.position.y - 1f);
		host.Down(cow.position.x, cow.position.y);
		host.Move(end.x, end.y);
		host.Up(end.x, end.y);
		float furthest = 0f;
		Play.Until(host, () =>
		{
			furthest = Mathf.Max(furthest, side * cow.position.x);
			return side * cow.position.x < furthest - 0.2f;
		}, "bounced off the side border", 15f);
		Assert.InRange(furthest, 7.4f, 7.6f);

		// The HUD's score shows the unlock target; the options pause the game behind a
		// blur, the toggles mute and save, and the back button leaves for the level list.
		Assert.Equal("0/10", Text("LevelScoreText"));
		Assert.Null(GameObject.Find("LevelBestScore"));
		host.Click("LevelOptionsToggle");
		Assert.Equal(0f, Time.timeScale);
		Assert.NotNull(GameObject.Find("LevelBlur").GetComponent<Image>().sprite);
		Vector3 paused = cow.position;
		host.Wait(0.5f);
		Assert.Equal(paused, cow.position);
		host.Click("LevelSoundToggle");
		Assert.True(SoundManager.PlaySFX("fxGuiButton").mute);
		host.Click("LevelMusicToggle");
		Assert.True(Play.Sound("playLevels_music").mute);
		Assert.Contains("\"sound\":true,\"music\":true", File.ReadAllText(Play.ProfileFile));
		host.Click("BackToMenuButton");
		Assert.Equal(1f, Time.timeScale);
		Play.Until(host, () => GameObject.Find("Level_0") != null && GameObject.Find("Courtain") == null, "back in the level list");
	}

	[Fact]
	public void ARoundScoresAGuidedPigTurnsAPathFromTheBorderWrongAndEndsInACrashWithTheSummary()
	{
		// Level 1 is already open, so the HUD shows the best score and the summary the next level.
		GameHost host = ToLevelList(Profile(0, 1));
		Open(host, "Level_0", 0);
		Assert.Equal("0", Text("LevelScoreText"));
		Assert.Equal("0", Text("LevelBestScoreText"));

		// A path from the cow still standing in its spawn strip (its top showing on the
		// screen) crosses the border: it turns wrong.
		Transform cow = null;
		Vector2 edge = Vector2.zero;
		Play.Until(host, () =>
		{
			cow = Find("COW_1");
			if (cow == null)
			{
				return false;
			}
			Vector2 centre = cow.position;
			edge = new Vector2(Mathf.Clamp(centre.x, -7.95f, 7.95f), Mathf.Clamp(centre.y, -4.45f, 4.45f));
			return edge != centre && Mathf.Abs(edge.x - centre.x) < 0.45f && Mathf.Abs(edge.y - centre.y) < 0.45f;
		}, "the cow at the edge", 8f);
		host.Down(edge.x, edge.y);
		Assert.True(cow.Find("Selection").gameObject.activeSelf);
		Assert.True(Find("CowGoal").Find("Arrow").gameObject.activeSelf);
		Vector2 inward = edge - edge.normalized * 2f;
		host.Move(inward.x, inward.y);
		Line wrong = cow.GetComponent<Animal>().activeLine;
		Assert.False(wrong.IsLineCorrect());
		Assert.NotNull(wrong.transform.Find("BadDot(Clone)"));
		Assert.NotNull(Play.Sound("Error_line"));
		Assert.Contains("Vibrator: vibrate 30 ms", host.Log);
		host.Up(inward.x, inward.y);

		// The pig's path, ending with a stroke along its house's direction into the entry's range,
		// snaps to the house; the pig walks it and scores.
		Transform pig = null;
		Play.Until(host, () => (pig = Find("PIG_2")) != null && Mathf.Abs(pig.position.x) < 7.5f && Mathf.Abs(pig.position.y) < 4f, "the pig inside", 15f);
		host.Down(pig.position.x, pig.position.y);
		host.Move(4f, -2f);
		Assert.NotNull(pig.GetComponent<Animal>().activeLine.transform.Find("GoodDot(Clone)"));
		host.Move(5.7f, -2f);
		host.Up(5.7f, -2f);
		CatmullRomSpline spline = pig.GetComponent<Animal>().activeSpline;
		Assert.True(spline.IsSplineEndWithMeta());
		Assert.Equal("PathWithGoalMaterial", spline.lineRenderer.material.name.Replace(" (Instance)", ""));
		Assert.NotNull(spline.transform.Find("GoodPathEnd(Clone)"));
		List<Vector3> points = spline.GetSplinePoints();
		Assert.True(Vector2.Distance(points[points.Count - 1], new Vector2(7.5f, -2f)) < 0.01f, "the path ends in the house");
		Play.Until(host, () => Text("LevelScoreText") == "1", "the pig scores", 15f);
		Assert.Equal("1", Text("LevelBestScoreText"));
		Assert.NotNull(GameObject.Find("MetaReach(Clone)"));

		// The cow is led into the nearest animal (redrawn as both move): the alarm, then
		// the crash ends the round, the two pulse and go, and the summary opens 2 s later.
		Func<bool> crashed = () => host.Log.Contains("Vibrator: vibrate 70 ms");
		for (int i = 0; i < 50 && !crashed(); i++)
		{
			Transform nearest = null;
			foreach (Animal other in UnityEngine.Object.FindObjectsOfType<Animal>())
			{
				if (other.transform != cow && (nearest == null || Vector2.Distance(other.transform.position, cow.position) < Vector2.Distance(nearest.position, cow.position)))
				{
					nearest = other.transform;
				}
			}
			if (nearest != null)
			{
				Vector2 target = new Vector2(Mathf.Clamp(nearest.position.x, -7.9f, 7.9f), Mathf.Clamp(nearest.position.y, -4.4f, 4.4f));
				host.Down(cow.position.x, cow.position.y);
				host.Move(target.x, target.y);
				host.Up(target.x, target.y);
			}
			host.WaitUntil(crashed, 0.3f);
		}
		Assert.True(crashed(), "crashed");
		float crashedAt = Time.time;
		List<Transform> pair = new List<Transform>();
		foreach (Animal animal in UnityEngine.Object.FindObjectsOfType<Animal>())
		{
			if (animal.animalRepresentation.GetComponent<PulseBehaviour>().GetPulseState() != PulseBehaviour.PulseState.IDLE)
			{
				pair.Add(animal.transform);
				Assert.True(animal.alarm.activeSelf, animal.name + " alarm");
			}
		}
		Assert.Equal(2, pair.Count);
		Play.Until(host, () => GameObject.Find("SummaryPopup") != null, "summary", 4f);
		Assert.InRange(Time.time - crashedAt, 1.9f, 2.6f);
		Assert.Null(GameObject.Find("WatchAdsPopup"));
		Play.Until(host, () => pair[0] == null && pair[1] == null, "both removed", 1f);

		// The record is shown and saved with the play time; level 1 was open, so next is offered.
		Assert.Equal("1", Text("BestScoreText"));
		Assert.Null(GameObject.Find("ScorePanel"));
		Play.Until(host, () => GameObject.Find("ReplayButton") != null && GameObject.Find("NextLevelButton") != null, "summary buttons", 3f);
		Assert.NotNull(Play.Sound("Summary_best_score"));
		Assert.Contains("Flurry LogEvent: LEVEL_0_COMPLETED (Key = PointsObtained, Value = 1; )", host.Log);
		Assert.Contains("Flurry LogEvent: PLAY_END (Key = FarmIndex, Value = 0; Key = PointsObtained, Value = 1; )", host.Log);
		string saved = File.ReadAllText(Play.ProfileFile);
		Assert.Contains("{\"levelId\":\"level_0\",\"highscore\":1,", saved);
		Assert.Contains("\"gamePlayed\":1,", saved);
		Assert.True(Singleton.DataManager.ProfileManager.Viewer.GetLevelTimePlayed(0) > 10f);

		Open(host, "ReplayButton", 0);
		Assert.Equal("0", Text("LevelScoreText"));
		Assert.Contains("Flurry LogEvent: PLAY_START (Key = FarmIndex, Value = 0; Key = GameAmount, Value = 2; )", host.Log);

		// An additive scene asked for in a level loads once on top of it, reported as itself from
		// start to end, with nothing merged again; the level stays current.
		List<string> loads = new List<string>();
		Singleton.ScenesManager.OnSceneLoad += (scene, phase) => loads.Add(scene + " " + phase);
		Singleton.ScenesManager.LoadScene(ScenesManager.ESceneType.LEVEL_GUI);
		host.Wait(2.5f);
		Assert.Equal(new[] { "LEVEL_GUI BEGIN", "LEVEL_GUI END" }, loads);
		Assert.DoesNotContain(host.Log, line => line.StartsWith("Exception"));
		Assert.Equal("level_0", SceneManager.GetActiveScene().name);
		int logged = host.Log.Count;
		Assert.Equal(0, Singleton.ScenesManager.GetCurrentPlayLevelIndex());
		Assert.Equal(logged, host.Log.Count);
	}

	[Fact]
	public void ReachingTheRequirementUnlocksTheNextLevelAndTheLastLevelsPlayToo()
	{
		GameHost host = ToLevelList(Profile(0));
		Open(host, "Level_0", 0);
		Assert.Contains("Guide 10 animals\r\nto complete this level", Messages());
		Assert.Equal("0/10", Text("LevelScoreText"));

		// Points come as an animal reaching its house brings them; 10 unlock level 1 and end the round.
		Singleton.GameManager.AddScore(9);
		host.Wait(0.2f);
		Assert.Null(GameObject.Find("SummaryPopup"));
		Singleton.GameManager.AddScore(1);
		Assert.NotNull(GameObject.Find("SummaryPopup"));
		Assert.Equal("Level 2", Text("UnlockedLevelName"));
		Assert.NotNull(GameObject.Find("NextLevelButton"));
		Play.Until(host, () => Play.Sound("Level_unlocked") != null, "unlock shown", 3f);
		Assert.Null(GameObject.Find("SummaryButtonPanel"));
		Assert.Contains("\"unlockedLevelsId\":[\"level_0\",\"level_1\"]", File.ReadAllText(Play.ProfileFile));
		host.Click("UnlockedLevelOkButton");
		Play.Until(host, () => GameObject.Find("NextLevelButton") != null, "summary buttons", 3f);

		// Level 1 is the last but one: GameManager asks for no target and 20 points end nothing,
		// but the summary (which counts the last level) unlocks level 2.
		Open(host, "NextLevelButton", 1);
		Assert.Contains("Guide as many animals\r\nas You can!", Messages());
		Assert.Equal("0/20", Text("LevelScoreText"));
		Singleton.GameManager.AddScore(20);
		host.Wait(0.2f);
		Assert.Equal("20/20", Text("LevelScoreText"));
		Assert.Null(GameObject.Find("SummaryPopup"));
		Singleton.GuiManager.SummaryPopup.ShowPopup();
		Assert.Equal("Level 3", Text("UnlockedLevelName"));
		Play.Until(host, () => Play.Sound("Level_unlocked") != null, "unlock shown", 3f);
		host.Click("UnlockedLevelOkButton");
		Play.Until(host, () => GameObject.Find("NextLevelButton") != null, "summary buttons", 3f);

		// The last level plays; a tie with the best score is no record, and nothing comes next.
		Open(host, "NextLevelButton", 2);
		Assert.DoesNotContain(host.Log, line => line.StartsWith("Exception"));
		Assert.Contains("Guide as many animals\r\nas You can!", Messages());
		Assert.Equal("0", Text("LevelScoreText"));
		Singleton.GuiManager.SummaryPopup.ShowPopup();
		Assert.NotNull(GameObject.Find("ScorePanel"));
		Assert.Null(GameObject.Find("BestScorePanel"));
		Assert.Null(GameObject.Find("NextLevelButton"));
		Play.Until(host, () => GameObject.Find("SummaryBackButton") != null, "summary buttons", 3f);
		host.Click("SummaryBackButton");
		Play.Until(host, () => GameObject.Find("Level_2") != null && GameObject.Find("Courtain") == null, "level list");
		Assert.True(GameObject.Find("Level_2").GetComponent<Button>().interactable);
	}

	private static LevelSpawnPattern.Stage Stage(float delay, bool repeatForever, params Animal.AnimalType[][] slots)
	{
		LevelSpawnPattern.Stage stage = new LevelSpawnPattern.Stage();
		stage.minSpawnDelay = delay;
		stage.maxSpawnDelay = delay;
		stage.repeatForever = repeatForever;
		foreach (Animal.AnimalType[] types in slots)
		{
			LevelSpawnPattern.SpawnSlot slot = new LevelSpawnPattern.SpawnSlot();
			slot.animalType = new List<Animal.AnimalType>(types);
			stage.stageSlots.Add(slot);
		}
		return stage;
	}

	/// <summary>Gives the level's SpawnController another pattern as it is built, as the inspector would.</summary>
	private static void SwapSpawnPattern(Scene scene, LoadSceneMode mode)
	{
		if (scene.name.StartsWith("level_"))
		{
			UnityEngine.Object.FindObjectOfType<SpawnController>().levelDifficultyData = swappedPattern;
		}
	}

	[Fact]
	public void RulesOfSpawningPathsGoalsAndDirections()
	{
		Animal.AnimalType cowType = Animal.AnimalType.COW, pig = Animal.AnimalType.PIG, chicken = Animal.AnimalType.CHICKEN, duck = Animal.AnimalType.DUCK;
		swappedPattern = ScriptableObject.CreateInstance<LevelSpawnPattern>();
		swappedPattern.stages.Add(Stage(0.2f, false, new[] { cowType }));
		swappedPattern.stages.Add(Stage(0.5f, false, new[] { pig }, new[] { chicken, duck }));
		swappedPattern.stages.Add(Stage(0.5f, true, new[] { duck }, new[] { pig }));
		GameHost host = ToLevelList(Profile(0));
		SceneManager.sceneLoaded += SwapSpawnPattern;
		Open(host, "Level_0", 0);
		AnimalWatch watch = new GameObject("AnimalWatch").AddComponent<AnimalWatch>();

		// A finger held on the first animal, as Line's collision check asks the line creator.
		Play.Until(host, () => GameObject.Find("COW_1") != null, "the first cow", 6f);
		Transform cow = Find("COW_1");
		host.Down(cow.position.x, cow.position.y);
		LineCreator creator = UnityEngine.Object.FindObjectOfType<LineCreator>();

		// Line: a dot every 0.4 from the last dot, a control point every third dot; the step into
		// the right border (x = 8) ends the control points, doubled, at the furthest clear third.
		Line toBorder = UnityEngine.Object.Instantiate(creator.linePrefab).GetComponent<Line>();
		toBorder.UpdateLine(new Vector3(7f, 0f, 0f));
		toBorder.UpdateLine(new Vector3(9.1f, 0f, 0f));
		toBorder.UpdateLine(new Vector3(9.3f, 0f, 0f));
		Assert.False(toBorder.IsLineCorrect());
		List<string> dots = new List<string>();
		for (int i = 0; i < toBorder.transform.childCount; i++)
		{
			dots.Add(toBorder.transform.GetChild(i).name);
			Assert.Equal(7f + 0.4f * i, toBorder.transform.GetChild(i).position.x, 3);
		}
		Assert.Equal(new[] { "GoodDot(Clone)", "GoodDot(Clone)", "GoodDot(Clone)", "BadDot(Clone)", "BadDot(Clone)", "BadDot(Clone)" }, dots.ToArray());
		Assert.Equal(new[] { 7f, 7f, 7.8f, 7.933f, 7.933f }, toBorder.GetControlPointsList().ConvertAll(point => (float)Math.Round(point.x, 3)).ToArray());

		// The spline: five points for each segment between the doubled ends; a wrong line never
		// ends at a goal; continuity finds the spline point nearest a control point.
		CatmullRomSpline wrongSpline = UnityEngine.Object.Instantiate(creator.splinePrefab).GetComponent<CatmullRomSpline>();
		wrongSpline.SetAllPoints(toBorder, true);
		wrongSpline.DrawSpline();
		Assert.Equal(10, wrongSpline.GetSplinePoints().Count);
		Assert.False(wrongSpline.IsSplineEndWithMeta());
		Assert.NotNull(wrongSpline.transform.Find("WrongPathEnd(Clone)"));
		Assert.Equal(7.933f, wrongSpline.GetSplinePoints()[9].x, 3);
		Assert.Equal(4, wrongSpline.CalculateContinuity(2));

		Line good = UnityEngine.Object.Instantiate(creator.linePrefab).GetComponent<Line>();
		good.UpdateLine(new Vector3(0f, 0f, 0f));
		good.UpdateLine(new Vector3(2.1f, 0f, 0f));
		good.EndLineEdit(new Vector3(2.1f, 0f, 0f));
		CatmullRomSpline goalSpline = UnityEngine.Object.Instantiate(creator.splinePrefab).GetComponent<CatmullRomSpline>();
		goalSpline.SetAllPoints(good, true);
		goalSpline.DrawSpline();
		Assert.Equal(15, goalSpline.GetSplinePoints().Count);
		Assert.True(goalSpline.IsSplineEndWithMeta());
		Assert.Equal("PathWithGoalMaterial", goalSpline.lineRenderer.material.name.Replace(" (Instance)", ""));
		Assert.Equal(9, goalSpline.CalculateContinuity(3));

		Line tap = UnityEngine.Object.Instantiate(creator.linePrefab).GetComponent<Line>();
		tap.UpdateLine(new Vector3(0f, 1f, 0f));
		tap.EndLineEdit(new Vector3(0.2f, 1f, 0f));
		CatmullRomSpline none = UnityEngine.Object.Instantiate(creator.splinePrefab).GetComponent<CatmullRomSpline>();
		none.SetAllPoints(tap);
		none.DrawSpline();
		Assert.Empty(none.GetSplinePoints());
		Assert.Equal(0, none.transform.childCount);
		host.Up(0f, 0f);

		// A release off the ground keeps the line, and the frames with no finger go on without an error.
		host.Down(cow.position.x, cow.position.y);
		host.Up(8.5f, 0f);
		host.Wait(0.1f);
		Assert.DoesNotContain(host.Log, line => line.StartsWith("Exception"));
		host.Down(0f, 0f);
		host.Up(0f, 0f);

		// Goals: within 1.5 of the entry (not on it), and heading within about 53 degrees of the
		// goal's direction (the cow's points left).
		MetaDetector cowGoal = Find("CowGoal").GetComponent<MetaDetector>();
		Assert.True(cowGoal.ChceckIfMetaNear(new Vector3(-5.1f, 2f, 0f)));
		Assert.False(cowGoal.ChceckIfMetaNear(new Vector3(-5f, 2f, 0f)));
		Assert.True(cowGoal.CheckIfMetaInDirection(new Vector3(0f, 2f, 0f), new Vector3(-1f, 2f, 0f)));
		Assert.True(cowGoal.CheckIfMetaInDirection(Vector3.zero, new Vector3(-1f, 1f, 0f)));
		Assert.False(cowGoal.CheckIfMetaInDirection(Vector3.zero, new Vector3(-0.5f, 0.866f, 0f)));
		Assert.False(cowGoal.CheckIfMetaInDirection(Vector3.zero, new Vector3(1f, 0f, 0f)));
		Assert.False(cowGoal.CheckIfMetaInDirection(Vector3.one, Vector3.one));
		MetaDetector found;
		Assert.True(Singleton.GameManager.CheckIfPointInRangeOfMetaType(new Vector3(-6f, 2.5f, 0f), cowType, out found));
		Assert.Same(cowGoal, found);
		Assert.False(Singleton.GameManager.CheckIfPointInRangeOfMetaType(new Vector3(-6f, 2.5f, 0f), pig, out found));
		Assert.Null(found);

		// Spawning: stages in order, the slot of two at once, the last stage repeating; animals
		// announced together stay twice the newer one's alarm radius apart.
		Play.Until(host, () => watch.at.Count >= 8, "eight animals", 12f);
		string[] expected = { "COW_1", "PIG_2", "CHICKEN_3", "DUCK_4", "DUCK_5", "PIG_6", "DUCK_7", "PIG_8" };
		foreach (string name in expected)
		{
			Assert.True(watch.at.ContainsKey(name), name);
		}
		Assert.InRange(watch.time["DUCK_4"] - watch.time["CHICKEN_3"], -0.05f, 0.05f);
		for (int i = 0; i < expected.Length; i++)
		{
			for (int j = i + 1; j < expected.Length; j++)
			{
				if (Mathf.Abs(watch.time[expected[j]] - watch.time[expected[i]]) < 2.9f)
				{
					Animal.AnimalType newer = (Animal.AnimalType)Enum.Parse(typeof(Animal.AnimalType), expected[j].Split('_')[0]);
					float apart = 2f * Singleton.DataManager.ConfigManager.Viewer.GetAnimalAlarmRadius(newer);
					Assert.True(Vector2.Distance(watch.at[expected[i]], watch.at[expected[j]]) > apart - 0.1f, expected[i] + " and " + expected[j]);
				}
			}
		}

		// The animal's angle counts counter-clockwise from +x; each 60-degree sector has its walk.
		Animal walker = Find("COW_1").GetComponent<Animal>();
		Assert.Equal(90f, walker.CountAngle(new Vector2(0f, 1f)), 3);
		Assert.Equal(270f, walker.CountAngle(new Vector2(0f, -1f)), 3);
		Assert.Equal(315f, walker.CountAngle(new Vector2(1f, -1f)), 3);
		RuntimeAnimatorController walks = new RuntimeAnimatorController();
		string[] names = { "UpRight", "Up", "UpLeft", "DownLeft", "Down", "DownRight" };
		foreach (string name in names)
		{
			walks.AddEvent(name, 0f, name);
		}
		walker.animalRepresentation.runtimeAnimatorController = walks;
		TriggerProbe probe = walker.animalRepresentation.gameObject.AddComponent<TriggerProbe>();
		for (int sector = 0; sector < 6; sector++)
		{
			float angle = (30f + 60f * sector) * Mathf.PI / 180f;
			walker.SetDirection(new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)));
			host.Wait(0.1f);
			Assert.Equal(names[sector], probe.last);
		}
	}
}

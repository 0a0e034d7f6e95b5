/*
 * Builds the two scenes used across levels in code. sharedScene holds the main camera and one
 * canvas with the debug, summary, tap-to-continue, tutorial and watch-ads popups plus the message
 * area. levelGuiScene holds the in-level HUD, the blurred pause options and the spawn-warning
 * layer. Each Build method creates UI objects through MakeUi and its shapes, adds the game's popup
 * or controller script, assigns that script's public fields and wires button clicks straight to
 * its methods. Full-screen sizes come from FullScreen, which expresses the screen in the canvas's
 * reference units, so every canvas, popup and blur follows the current aspect ratio. The
 * SharedScene object is added last, after every popup and the MessageManager exist.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builders of the shared scene (main camera, popups, messages) and of the level GUI scene (HUD,
/// pause options with blur, spawn warnings).
/// </summary>
public static class SharedScenes
{
	public static void Register()
	{
		// The lambdas drop the scene that EngineHost passes in and call the parameterless
		// builders.
		EngineHost.RegisterScene("sharedScene", scene => BuildSharedScene());
		EngineHost.RegisterScene("levelGuiScene", scene => BuildLevelGuiScene());
	}

	// ------------------------------------------------------------------------
	// sharedScene
	// ------------------------------------------------------------------------

	private static void BuildSharedScene()
	{
		GameObject cameraObject = new GameObject("Main Camera");
		// Camera.main looks the camera up by the MainCamera tag, and z = −10 places the camera in
		// front of objects at z = 0.
		cameraObject.tag = "MainCamera";
		cameraObject.transform.position = new Vector3(0.0f, 0.0f, -10.0f);
		// The stand-in camera is always orthographic; CameraTrackBounds fits its size to the level.
		cameraObject.AddComponent<Camera>().orthographicSize = 5.0f;
		cameraObject.AddComponent<CameraTrackBounds>();

		Transform canvas = MakeCanvas("SharedCanvas");

		BuildDebugPopup(canvas);
		BuildSummaryPopup(canvas);
		BuildTapToContinuePopup(canvas);
		BuildTutorialPopup(canvas);
		BuildWatchAdsPopup(canvas);

		// Messages is a 900 by 600 area of the shared canvas; each message line made from the
		// prefab is 120 high, so five lines fill the area.
		MessageManager messages = MakeUi("Messages", canvas, 900.0f, 600.0f, typeof(MessageManager)).GetComponent<MessageManager>();
		messages.MessagePrefab = MakeMessagePrefab();

		new GameObject("SharedScene").AddComponent<SharedScene>();
	}

	private static void BuildDebugPopup(Transform canvas)
	{
		GameObject popupObject = MakePopup("DebugPopup", canvas);
		DebugPopup popup = popupObject.AddComponent<DebugPopup>();
		// Only the debug popup sets canUserClose to true; the summary, tap-to-continue, tutorial
		// and watch-ads popups all set it to false.
		popup.canUserClose = true;
		popup.levelSelectorText = MakeText("DebugLevelIndexText", popupObject.transform);

		// The up and down buttons step the selected level index by +1 and −1 through the same
		// method; the remaining buttons call popup methods directly.
		MakeButton("DebugLevelUpButton", popupObject.transform, () => popup.ChangeSelectedLevelIndex(1));
		MakeButton("DebugLevelDownButton", popupObject.transform, () => popup.ChangeSelectedLevelIndex(-1));
		MakeButton("DebugPlayLevelButton", popupObject.transform, popup.PlaySelectedLevel);
		MakeButton("DebugExitButton", popupObject.transform, popup.ExitClick);
		MakeButton("DebugL1Button", popupObject.transform, popup.L1Click);
		MakeButton("DebugL2Button", popupObject.transform, popup.L2Click);
		MakeButton("DebugL3Button", popupObject.transform, popup.L3Click);
		MakeButton("DebugR1Button", popupObject.transform, popup.R1Click);
		MakeButton("DebugR2Button", popupObject.transform, popup.R2Click);
		MakeButton("DebugR3Button", popupObject.transform, popup.R3Click);
	}

	private static void BuildSummaryPopup(Transform canvas)
	{
		GameObject popupObject = MakePopup("SummaryPopup", canvas);
		SummaryPopup popup = popupObject.AddComponent<SummaryPopup>();
		popup.canUserClose = false;

		// The show animation ends by calling ShowPopupAnimationEnded, as its animation event does.
		RuntimeAnimatorController controller = new RuntimeAnimatorController();
		controller.AddEvent("isDisplayed", 0.5f, "ShowPopupAnimationEnded");
		// MakeAnimator adds the Animator to the popup object itself and puts this controller on it
		// before the popup stores the Animator.
		popup.PopupAnimation = MakeAnimator(popupObject, controller);

		popup.scorePanel = MakeUi("ScorePanel", popupObject.transform, 600.0f, 200.0f);
		popup.score = MakeText("ScoreText", popup.scorePanel.transform);
		popup.bestScorePanel = MakeUi("BestScorePanel", popupObject.transform, 600.0f, 200.0f);
		popup.highscore = MakeText("BestScoreText", popup.bestScorePanel.transform);

		// All three summary buttons live in this panel, so its single CanvasFader fades them
		// together.
		GameObject buttonPanel = MakeUi("SummaryButtonPanel", popupObject.transform, 900.0f, 200.0f, typeof(CanvasFader));
		popup.ButtonPanel = buttonPanel.GetComponent<CanvasFader>();
		MakeButton("SummaryBackButton", buttonPanel.transform, popup.BackToMenu);
		MakeButton("ReplayButton", buttonPanel.transform, popup.ReplayThisLevel);
		// nextLevelButton keeps the button's GameObject rather than the Button; the other two
		// summary buttons are not stored at all.
		popup.nextLevelButton = MakeButton("NextLevelButton", buttonPanel.transform, popup.PlayNextLevel).gameObject;

		GameObject avatarObject = MakeUi("UnlockedLevelAvatar", popupObject.transform, 500.0f, 500.0f, typeof(UnlockedLevelButtonControll));
		UnlockedLevelButtonControll avatar = avatarObject.GetComponent<UnlockedLevelButtonControll>();
		avatar.levelName = MakeText("UnlockedLevelName", avatarObject.transform);
		avatar.miniature = MakeUi("UnlockedLevelMiniature", avatarObject.transform, 400.0f, 300.0f, typeof(Image)).GetComponent<Image>();
		MakeButton("UnlockedLevelOkButton", avatarObject.transform, popup.HideUnlockedLevelAvatar);
		// The avatar's OK button calls the popup's HideUnlockedLevelAvatar, so closing the avatar
		// goes through the popup.
		popup.UnlockedLevelAvatar = avatar;
	}

	private static void BuildTapToContinuePopup(Transform canvas)
	{
		GameObject popupObject = MakePopup("TapToContinuePopup", canvas);
		TapToContinuePopup popup = popupObject.AddComponent<TapToContinuePopup>();
		popup.canUserClose = false;
		MakeText("TapToContinueText", popupObject.transform).text = "Tap to continue";
		MakeButton("TapToContinueButton", popupObject.transform, popup.TapToContinuePopupButtonClick);
	}

	private static void BuildTutorialPopup(Transform canvas)
	{
		GameObject popupObject = MakePopup("TutorialPopup", canvas);
		TutorialPopup popup = popupObject.AddComponent<TutorialPopup>();
		popup.canUserClose = false;

		// Each part's animation unlocks the progress button when it ends.
		RuntimeAnimatorController controller = new RuntimeAnimatorController();
		controller.AddEvent("Part1", 1.0f, "ActivateProgressButton");
		controller.AddEvent("Part2", 1.0f, "ActivateProgressButton");
		controller.AddEvent("Part3", 1.0f, "ActivateProgressButton");
		popup.TutorialsAnimations = MakeAnimator(popupObject, controller);

		popup.Part1 = MakeUi("TutorialPart1", popupObject.transform, 800.0f, 600.0f, typeof(Image));
		popup.Part2 = MakeUi("TutorialPart2", popupObject.transform, 800.0f, 600.0f, typeof(Image));
		popup.Part3 = MakeUi("TutorialPart3", popupObject.transform, 800.0f, 600.0f, typeof(Image));
		// The three parts start inactive; the animation states Part1 to Part3 above match these
		// objects by name.
		popup.Part1.SetActive(false);
		popup.Part2.SetActive(false);
		popup.Part3.SetActive(false);

		popup.hintText = MakeText("TutorialHintText", popupObject.transform);
		popup.ProgressButton = MakeButton("TutorialProgressButton", popupObject.transform, popup.DetermineTutorialProgress);
	}

	private static void BuildWatchAdsPopup(Transform canvas)
	{
		GameObject popupObject = MakePopup("WatchAdsPopup", canvas);
		WatchAdsPopup popup = popupObject.AddComponent<WatchAdsPopup>();
		popup.canUserClose = false;

		GameObject blurObject = MakeUi("WatchAdsBlur", popupObject.transform, FullScreen.x, FullScreen.y, typeof(Image), typeof(CanvasFader));
		// The blur sits on its own full-screen child of the popup, with an Image and a CanvasFader
		// next to the GaussianBlurWithShader.
		popup.blur = MakeBlur(blurObject);

		popup.adQuestion = MakeText("AdQuestionText", popupObject.transform);
		// The ad progress bar is kept as its 800 by 40 RectTransform.
		popup.progresBar = MakeUi("AdProgressBar", popupObject.transform, 800.0f, 40.0f, typeof(Image)).GetComponent<RectTransform>();
		popup.adButton = MakeButton("WatchAdButton", popupObject.transform, popup.ButtonWatchAdClick);
	}

	/// <summary>The asset MessageManager copies for each message: a faded text line.</summary>
	private static GameObject MakeMessagePrefab()
	{
		GameObject prefab = EngineHost.CreatePrefab("MessageText");
		RectTransform rect = prefab.AddComponent<RectTransform>();
		// The height is the step by which older messages move up.
		rect.sizeDelta = new Vector2(900.0f, 120.0f);
		prefab.AddComponent<Text>();
		prefab.AddComponent<CanvasFader>();
		prefab.AddComponent<MessageTextControl>();
		return prefab;
	}

	// ------------------------------------------------------------------------
	// levelGuiScene
	// ------------------------------------------------------------------------

	private static void BuildLevelGuiScene()
	{
		Transform canvas = MakeCanvas("LevelGuiCanvas");

		// The blurred backdrop of the pause options; the options animation shows it.
		GameObject blurObject = MakeUi("LevelBlur", canvas, FullScreen.x, FullScreen.y, typeof(Image));
		GaussianBlurWithShader blur = MakeBlur(blurObject);

		GameObject warningsObject = MakeUi("AnimalSpawnWarnings", canvas, FullScreen.x, FullScreen.y, typeof(AnimalSpawnWarningController));
		// The 100 by 100 exclamation is a prefab and is not placed in the scene;
		// AnimalSpawnWarningController only gets a reference to it.
		GameObject exclamation = EngineHost.CreatePrefab("SpawnWarning");
		exclamation.AddComponent<RectTransform>().sizeDelta = new Vector2(100.0f, 100.0f);
		exclamation.AddComponent<Image>();
		warningsObject.GetComponent<AnimalSpawnWarningController>().exclamationPrefab = exclamation;

		GameObject panel = MakeUi("LevelGuiPanel", canvas, FullScreen.x, FullScreen.y, typeof(CanvasFader));
		// The controller object is 0 by 0 because it only carries LevelGuiController, whose fields
		// point into the panel built above.
		LevelGuiController controller = MakeUi("LevelGuiController", canvas, 0.0f, 0.0f, typeof(LevelGuiController)).GetComponent<LevelGuiController>();
		controller.GUIPanel = panel;
		controller.blur = blur;
		controller.score = MakeText("LevelScoreText", panel.transform);
		controller.bestScoreGO = MakeUi("LevelBestScore", panel.transform, 300.0f, 100.0f);
		controller.bestScore = MakeText("LevelBestScoreText", controller.bestScoreGO.transform);

		// The toggles' listeners are added by LevelGuiController.Start, as in the game's scene.
		controller.optionsToggle = MakeToggle("LevelOptionsToggle", panel.transform);
		GameObject options = MakeUi("LevelOptionsPanel", panel.transform, 600.0f, 800.0f);
		// The options panel's Animator starts with an empty controller.
		controller.OptionsSlide = MakeAnimator(options, new RuntimeAnimatorController());
		controller.soundToggle = MakeToggle("LevelSoundToggle", options.transform);
		controller.musicToggle = MakeToggle("LevelMusicToggle", options.transform);
		// The back-to-menu button lies inside the options panel, next to the sound and music
		// toggles.
		MakeButton("BackToMenuButton", options.transform, controller.BackToMenuClick);
	}

	// ------------------------------------------------------------------------
	// helpers
	// ------------------------------------------------------------------------

	/// <summary>A UI object: a RectTransform of the given size under parent, then the components.</summary>
	private static GameObject MakeUi(string name, Transform parent, float width, float height, params Type[] components)
	{
		GameObject go = new GameObject(name);
		RectTransform rect = go.AddComponent<RectTransform>();
		if (parent != null)
		{
			// The false argument keeps local position, rotation and scale instead of preserving
			// world-space values; here the size is set after parenting, unlike in MenuScenes' UI.
			go.transform.SetParent(parent, false);
		}
		rect.sizeDelta = new Vector2(width, height);
		foreach (Type type in components)
		{
			go.AddComponent(type);
		}
		return go;
	}

	/// <summary>
	/// The size of a canvas child stretched over the whole canvas: the screen divided by the scale
	/// DeviceScaller gives the canvas (screen height over the reference size).
	/// </summary>
	private static Vector2 FullScreen
	{
		// The height always comes out as REFER_SCREEN_SIZE and the width scales by the aspect
		// ratio: a 1440 by 2560 screen gives (0.5625 × REFER_SCREEN_SIZE, REFER_SCREEN_SIZE). The
		// value is recomputed on every read.
		get { return new Vector2(Screen.width, Screen.height) * (GuiManager.REFER_SCREEN_SIZE / Screen.height); }
	}

	/// <summary>A screen-space overlay canvas; its CanvasScaler fits it to the screen and DeviceScaller scales it.</summary>
	private static Transform MakeCanvas(string name)
	{
		// The canvas has no parent, so it becomes a root of its scene, sized by FullScreen and
		// carrying DeviceScaller.
		return MakeUi(name, null, FullScreen.x, FullScreen.y, typeof(DeviceScaller)).transform;
	}

	/// <summary>A full-screen popup faded by its CanvasFader; it starts active so GuiManager finds it, then hides it.</summary>
	private static GameObject MakePopup(string name, Transform canvas)
	{
		// Popups are full-screen children of the canvas; each Build method adds the popup script
		// afterwards.
		return MakeUi(name, canvas, FullScreen.x, FullScreen.y, typeof(Image), typeof(CanvasFader));
	}

	private static Text MakeText(string name, Transform parent)
	{
		// Texts here are 600 by 100 and start with no content, unlike MenuScenes' 400 by 80
		// labels.
		return MakeUi(name, parent, 600.0f, 100.0f, typeof(Text)).GetComponent<Text>();
	}

	private static Button MakeButton(string name, Transform parent, UnityAction onClick)
	{
		Button button = MakeUi(name, parent, 300.0f, 120.0f, typeof(Image), typeof(Button)).GetComponent<Button>();
		// The listener is attached at creation, so callers keep the returned Button only where a
		// field needs it.
		button.onClick.AddListener(onClick);
		return button;
	}

	private static Toggle MakeToggle(string name, Transform parent)
	{
		return MakeUi(name, parent, 120.0f, 120.0f, typeof(Image), typeof(Toggle)).GetComponent<Toggle>();
	}

	private static Animator MakeAnimator(GameObject go, RuntimeAnimatorController controller)
	{
		Animator animator = go.AddComponent<Animator>();
		animator.runtimeAnimatorController = controller;
		return animator;
	}

	/// <summary>GaussianBlurWithShader on an object with an Image, its two shaders assigned.</summary>
	private static GaussianBlurWithShader MakeBlur(GameObject go)
	{
		GaussianBlurWithShader blur = go.AddComponent<GaussianBlurWithShader>();
		// Shader.Find looks shaders up by name and returns null when the named shader is not
		// available; in that case these fields stay null.
		blur.blurShader = Shader.Find("Hidden/BlurEffectConeTap");
		blur.additiveOverlayShader = Shader.Find("Hidden/BlendModesOverlay");
		return blur;
	}
}

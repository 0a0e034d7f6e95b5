/*
 * Builds five menu-side scenes entirely in code. Register maps each scene name to a builder, and
 * each builder creates that scene's objects and fills the public fields of the game's scripts
 * (ApplicationStart, MenuInputController, LevelListVerticalInputController, LevelButtonControll)
 * with the UI elements they drive. Every UI piece comes from the UI helper, which gives a
 * GameObject a sized RectTransform, parents it when a parent is given and adds the listed
 * components; MakeText, MakeButton and MakeToggle are fixed-size shapes of it. Prefabs such as the
 * Singleton and the two level cards come from EngineHost.CreatePrefab and are handed to scripts
 * instead of being placed in the scene. The main menu and the level list both use
 * MakeOptionsSlide, so they get the same toggle layout.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builders of the scenes around the menus: startScene, initScene (with the Singleton prefab),
/// courtainScene, mainMenuScene and levelListVerticalScene.
/// </summary>
public static class MenuScenes
{
	// Sound names as the game calls them (SoundManager.PlaySFX / LoadFromGroup / PlayConnection).
	static readonly string[] SoundClipNames =
	{
		"fxGuiButton", "Menu_animation", "Nice_sound", "Collision_detected", "Collision_occured",
		"Score_counter", "Level_slide", "New_highscore", "Line_creating", "Error_line",
		"Exclamation_mark", "Level_unlocked", "Summary_best_score"
	};
	/// <summary>
	/// Each group receives two clips named after it, for example "cowSounds_1" and "cowSounds_2".
	/// </summary>
	static readonly string[] SoundGroupNames = { "cowSounds", "pigSounds", "chickenSounds", "duckSounds", "meta_snap" };
	/// <summary>
	/// Each connection receives a single clip named after it plus "_music", for example
	/// "playLevels_music".
	/// </summary>
	static readonly string[] SoundConnectionNames = { "mainMenuScene", "levelListScene", "playLevels", "summaryPopup" };

	// Seconds the curtain's show and hide animations last.
	const float CourtainAnimationTime = 0.5f;

	public static void Register()
	{
		// The names on the left are the keys EngineHost pairs with the builders below.
		EngineHost.RegisterScene("startScene", BuildStartScene);
		EngineHost.RegisterScene("initScene", BuildInitScene);
		EngineHost.RegisterScene("courtainScene", BuildCourtainScene);
		EngineHost.RegisterScene("mainMenuScene", BuildMainMenuScene);
		EngineHost.RegisterScene("levelListVerticalScene", BuildLevelListScene);
	}

	// ------------------------------------------------------------------------

	static void BuildStartScene(UnityEngine.SceneManagement.Scene scene)
	{
		SceneKit.Make("StartScene", null, typeof(StartScene));
	}

	static void BuildInitScene(UnityEngine.SceneManagement.Scene scene)
	{
		// Every canvas in this file is 1080 by 1920, and the child sizes below are measured
		// against that portrait layout.
		GameObject canvas = UI("InitCanvas", null, 1080, 1920);
		// Logos covers the whole canvas. ApplicationStart receives its CanvasFader below as
		// logosGraphics, and the CanvasGroup sits beside it on the same object.
		GameObject logos = UI("Logos", canvas.transform, 1080, 1920, typeof(CanvasGroup), typeof(CanvasFader), typeof(Image));

		ApplicationStart start = SceneKit.Make("ApplicationStart", null, typeof(ApplicationStart)).GetComponent<ApplicationStart>();
		// ApplicationStart receives the prefab itself, not an instance; nothing in this builder
		// places the Singleton in the scene.
		start.SingletonGORef = MakeSingletonPrefab();
		start.logosGraphics = logos.GetComponent<CanvasFader>();
	}

	/// <summary>The Singleton prefab: the managers' holder and the sound plugin with blank clips named as the game calls them.</summary>
	static GameObject MakeSingletonPrefab()
	{
		GameObject prefab = EngineHost.CreatePrefab("Singleton");
		prefab.AddComponent<Singleton>();
		SoundManager sound = prefab.AddComponent<SoundManager>();

		// Each list is created new, so the prefab ends with exactly 13 clips, 5 groups of two
		// clips and 4 connections of one clip.
		sound.clips = new List<AudioClip>();
		foreach (string name in SoundClipNames)
		{
			sound.clips.Add(BlankClip(name));
		}
		sound.groups = new List<SFXGroup>();
		foreach (string name in SoundGroupNames)
		{
			SFXGroup group = new SFXGroup();
			group.name = name;
			group.clips = new List<AudioClip> { BlankClip(name + "_1"), BlankClip(name + "_2") };
			sound.groups.Add(group);
		}
		sound.connections = new List<SoundConnection>();
		foreach (string name in SoundConnectionNames)
		{
			SoundConnection connection = new SoundConnection();
			connection.name = name;
			connection.clips = new List<AudioClip> { BlankClip(name + "_music") };
			sound.connections.Add(connection);
		}
		return prefab;
	}

	static void BuildCourtainScene(UnityEngine.SceneManagement.Scene scene)
	{
		// The curtain has no parent, so it is a root of its scene, and it covers the full 1080 by
		// 1920 area.
		GameObject courtain = UI("Courtain", null, 1080, 1920, typeof(Image), typeof(Animator), typeof(CourtainFader));

		RuntimeAnimatorController controller = new RuntimeAnimatorController();
		// Both events sit at CourtainAnimationTime (0.5 s): "Showed" is added through
		// AddEnableEvent with no state name, and "Hided" is tied to the "Hide" state.
		controller.AddEnableEvent(CourtainAnimationTime, "Showed");
		controller.AddEvent("Hide", CourtainAnimationTime, "Hided");
		courtain.GetComponent<Animator>().runtimeAnimatorController = controller;

		GameObject loading = UI("LoadingBar", courtain.transform, 800, 60, typeof(CourtainLoadingBar));
		CourtainLoadingBar bar = loading.GetComponent<CourtainLoadingBar>();
		// Bar is as large as the 800 by 60 strip, so an x scale of 1 would cover the strip end to
		// end.
		bar.bar = (RectTransform)UI("Bar", loading.transform, 800, 60, typeof(Image)).transform;
		bar.percentageText = UI("PercentageText", loading.transform, 200, 60, typeof(Text)).GetComponent<Text>();
		// An x scale of 0 makes the bar start empty while it keeps its full height.
		bar.bar.localScale = new Vector3(0.0f, 1.0f, 1.0f);
	}

	static void BuildMainMenuScene(UnityEngine.SceneManagement.Scene scene)
	{
		GameObject canvas = UI("MainMenuCanvas", null, 1080, 1920);
		MenuInputController menu = SceneKit.Make("MenuInputController", canvas.transform, typeof(MenuInputController)).GetComponent<MenuInputController>();

		Button play = MakeButton("PlayButton", canvas.transform, "Play");
		// Clicking Play calls PlayButtonClick on the MenuInputController created just above, which
		// is why the controller has to exist first.
		play.onClick.AddListener(menu.PlayButtonClick);

		GameObject slide = MakeOptionsSlide(canvas.transform, out Toggle sound, out Toggle music);
		menu.OptionsSlide = slide.GetComponent<Animator>();
		// The options toggle is a sibling of the slide on the canvas, not a child of it.
		menu.optionsToggle = MakeToggle("OptionsToggle", canvas.transform);
		menu.soundToggle = sound;
		menu.musicToggle = music;
	}

	static void BuildLevelListScene(UnityEngine.SceneManagement.Scene scene)
	{
		GameObject canvas = UI("LevelListCanvas", null, 1080, 1920);
		LevelListVerticalInputController list = SceneKit.Make("LevelListController", canvas.transform, typeof(LevelListVerticalInputController)).GetComponent<LevelListVerticalInputController>();

		// The parallax is taller than its parent, so scrolling moves it by the difference.
		GameObject background = UI("Background", canvas.transform, 1080, 1920);
		// Here that difference is 3000 − 1920 = 1080 units.
		list.parallax = (RectTransform)UI("Parallax", background.transform, 1080, 3000, typeof(Image)).transform;

		GameObject scrollView = UI("ScrollView", canvas.transform, 1080, 1920, typeof(Image), typeof(ScrollRect));
		// The 3600-high content inside the 1920-high viewport gives the ScrollRect 3600 − 1920 =
		// 1680 units of scrolling; 3600 is also six card heights of 600.
		GameObject content = UI("Content", scrollView.transform, 1080, 3600);
		ScrollRect scrollRect = scrollView.GetComponent<ScrollRect>();
		scrollRect.content = (RectTransform)content.transform;
		list.scrollRect = scrollRect;
		list.ScrollContentParent = content;

		// The two card prefabs differ only in name and in the x position of the miniature: −200 on
		// the left card, +200 on the right card.
		list.LevelAvatarPrefabLeft = MakeLevelCardPrefab("LevelAvatarLeft", -200.0f);
		list.LevelAvatarPrefabRight = MakeLevelCardPrefab("LevelAvatarRight", 200.0f);

		GameObject slide = MakeOptionsSlide(canvas.transform, out Toggle sound, out Toggle music);
		list.OptionsSlide = slide.GetComponent<Animator>();
		list.optionsToggle = MakeToggle("OptionsToggle", canvas.transform);
		list.soundToggle = sound;
		list.musicToggle = music;

		Button back = MakeButton("BackButton", canvas.transform, "Back");
		back.onClick.AddListener(list.BackToMenuClick);
	}

	/// <summary>One level card: name, miniature, lock, NEW label, record/time panel and requirement panel; the card is its play button.</summary>
	static GameObject MakeLevelCardPrefab(string name, float miniatureX)
	{
		GameObject card = EngineHost.CreatePrefab(name);
		// The card gets its own RectTransform before its size is set through the transform cast,
		// and its 1080 width spans the list content.
		card.AddComponent<RectTransform>();
		((RectTransform)card.transform).sizeDelta = new Vector2(1080, 600);
		card.AddComponent<Image>();
		LevelButtonControll control = card.AddComponent<LevelButtonControll>();

		// The name and requirement texts start empty, record and time start at "0" and "00:00:00",
		// and the NEW label is stored as its GameObject.
		control.levelName = MakeText("LevelName", card.transform, "");
		control.LevelMiniature = UI("LevelMiniature", card.transform, 400, 400, typeof(Image)).GetComponent<Image>();
		((RectTransform)control.LevelMiniature.transform).anchoredPosition = new Vector2(miniatureX, 0.0f);
		control.lockIco = UI("LockIcon", card.transform, 100, 100, typeof(Image));
		control.labelNEW = MakeText("LabelNEW", card.transform, "NEW").gameObject;

		control.summaryPanel = UI("SummaryPanel", card.transform, 500, 200);
		control.currentRecord = MakeText("CurrentRecord", control.summaryPanel.transform, "0");
		control.timePlayed = MakeText("TimePlayed", control.summaryPanel.transform, "00:00:00");

		control.demandPanel = UI("DemandPanel", card.transform, 500, 200);
		control.requirement = MakeText("Requirement", control.demandPanel.transform, "");

		// The whole card is its play button, so the player clicks it by the name the game gives it (Level_N).
		control.playButton = card.AddComponent<Button>();
		control.playButton.onClick.AddListener(control.PlayButtonClicked);
		return card;
	}

	/// <summary>The sliding options panel (Animator bool isDisplayed) holding the sound and music toggles.</summary>
	static GameObject MakeOptionsSlide(Transform parent, out Toggle sound, out Toggle music)
	{
		// The slide starts with an empty RuntimeAnimatorController; the callers store its Animator
		// and the two toggles placed inside it.
		GameObject slide = UI("OptionsSlide", parent, 300, 600, typeof(Image), typeof(Animator));
		slide.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController();
		sound = MakeToggle("SoundToggle", slide.transform);
		music = MakeToggle("MusicToggle", slide.transform);
		return slide;
	}

	// ------------------------------------------------------------------------

	/// <summary>A UI object: a GameObject whose Transform is a RectTransform of the given size.</summary>
	static GameObject UI(string name, Transform parent, float width, float height, params Type[] components)
	{
		GameObject go = new GameObject(name);
		RectTransform rect = go.AddComponent<RectTransform>();
		// The size is set before parenting, and SetParent with false below keeps the local size
		// and position instead of recomputing them from world space.
		rect.sizeDelta = new Vector2(width, height);
		if (parent != null)
		{
			go.transform.SetParent(parent, false);
		}
		foreach (Type type in components)
		{
			go.AddComponent(type);
		}
		return go;
	}

	static Text MakeText(string name, Transform parent, string text)
	{
		// Every label is 400 by 80 whatever its text; it becomes a root when parent is null.
		Text label = UI(name, parent, 400, 80, typeof(Text)).GetComponent<Text>();
		label.text = text;
		return label;
	}

	static Button MakeButton(string name, Transform parent, string caption)
	{
		GameObject go = UI(name, parent, 300, 120, typeof(Image), typeof(Button));
		// The caption is a child named "Text" inside the 300 by 120 button, with an Image behind
		// it.
		MakeText("Text", go.transform, caption);
		return go.GetComponent<Button>();
	}

	static Toggle MakeToggle(string name, Transform parent)
	{
		return UI(name, parent, 120, 120, typeof(Image), typeof(Toggle)).GetComponent<Toggle>();
	}

	static AudioClip BlankClip(string name)
	{
		// Creates a one-second mono clip (44100 samples at 44100 Hz, not streamed), and no sample
		// data is written into it.
		return AudioClip.Create(name, 44100, 1, 44100, false);
	}
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The watch-ad offer and tap-to-continue, on-screen messages, the debug level chooser
/// and the level carousel. No scene of the game opens the offer (it needs a rewarded video), the
/// debug popup (its toolbar removes itself) or the carousel, so the tests start them as their
/// callers would.
/// </summary>
public class PopupTests
{
	/// <summary>Counts the options slide's opening animation, which ends by calling Opened.</summary>
	public class SlideProbe : MonoBehaviour
	{
		public int opened;

		private void Opened()
		{
			opened++;
		}
	}

	private static string TextOf(string name)
	{
		return GameObject.Find(name).GetComponent<Text>().text;
	}

	/// <summary>Plays a level from the level list with the tutorial done, the levels up to it unlocked.</summary>
	private static GameHost ToLevel(int level)
	{
		GameHost host = Play.ToMenu();
		DataManager.ProfileDataManager profile = Singleton.DataManager.ProfileManager;
		profile.Writer.SetTutorialAsFinished();
		for (int i = 1; i <= level; i++)
		{
			profile.Writer.UnlockLevel(i);
		}
		host.Click("PlayButton");
		Play.Until(host, () => GameObject.Find("Level_" + level) != null, "level list");
		host.Click("Level_" + level);
		// The requirement message shows once the level has started.
		Play.Until(host, () => Singleton.GuiManager.Messages.allMessages.Count == 1 && GameObject.Find("Courtain") == null, "level started", 20f);
		return host;
	}

	// ------------------------------------------------------------------------
	// The watch-ad offer and tap-to-continue
	// ------------------------------------------------------------------------

	[Fact]
	public void TheWatchAdOfferCountsDownToTheSummaryAndAFinishedAdLetsTheRoundGoOn()
	{
		GameHost host = ToLevel(0);
		// A shorter decision time in the config; the bar counts it down.
		Singleton.DataManager.ConfigManager.Data.continueForAdWaitingTime = 1.5f;
		WatchAdsPopup offer = (WatchAdsPopup)Singleton.GuiManager.WatchAdsPopup;
		offer.ShowPopup();
		Assert.Equal("Only 10 more animals to unlock next level. Continue playing?", TextOf("AdQuestionText"));
		Transform bar = GameObject.Find("AdProgressBar").transform;
		Play.Until(host, () => bar.localScale.x < 0.8f, "countdown running", 2f);
		Assert.Contains("Flurry LogEvent: AD_POPUP_SHOWED", host.Log);

		// A finished ad (as the ad service reports it, the offer hidden while it played) offers
		// tap-to-continue, which resumes the round.
		offer.HidePopup();
		Play.Until(host, () => !offer.gameObject.activeSelf, "offer hidden", 2f);
		bool? gameOver = null;
		Singleton.GameManager.OnGameOver += over => gameOver = over;
		offer.RewardedAdFinished(ShowResult.Finished);
		Play.Until(host, () => GameObject.Find("TapToContinueButton") != null, "tap to continue", 2f);
		host.Click("TapToContinueButton");
		Assert.False(gameOver);
		Play.Until(host, () => !Singleton.GuiManager.TapToContinuePopup.gameObject.activeSelf, "tap to continue hidden", 2f);

		// No ad here: the failure is reported, and the countdown runs out and the summary opens instead.
		offer.ShowPopup();
		Play.Until(host, () => bar.localScale.x < 0.8f, "countdown running again", 2f);
		host.Click("WatchAdButton");
		Assert.Contains("Flurry LogEvent: AD_POPUP_FAILED (Key = Reason, Value = NoAds; )", host.Log);
		Play.Until(host, () => GameObject.Find("SummaryPopup") != null && !offer.gameObject.activeSelf, "summary after the countdown", 4f);
		Assert.False(offer.adButton.interactable);
		Assert.Contains("Flurry LogEvent: AD_POPUP_BACK", host.Log);
	}

	[Fact]
	public void OnTheLastLevelTheOfferNamesTheRecordToBeatAndAPlayerTapDoesNotCloseIt()
	{
		GameHost host = ToLevel(2);
		Singleton.DataManager.ProfileManager.Writer.SetHighScore(2, 4);
		BasePopup offer = Singleton.GuiManager.WatchAdsPopup;
		offer.ShowPopup();
		Assert.Equal("Only 4 more points to beat Your record. Continue playing?", TextOf("AdQuestionText"));
		Singleton.GameManager.AddScore(4);
		offer.ShowPopup();
		Assert.Equal("Continue playing?", TextOf("AdQuestionText"));

		host.Click("WatchAdsPopup");
		host.Wait(0.5f);
		Assert.True(offer.gameObject.activeSelf);
	}

	// ------------------------------------------------------------------------
	// Messages
	// ------------------------------------------------------------------------

	[Fact]
	public void MessagesStackUpwardsAndEachHidesAfterThreeSeconds()
	{
		GameHost host = Play.ToMenu();
		Stopwatch shown = Stopwatch.StartNew();
		MessageTextControl first = Singleton.GuiManager.ShowSimpleMessageText("first");
		MessageTextControl second = Singleton.GuiManager.ShowSimpleMessageText("second", Color.red);
		MessageTextControl third = Singleton.GuiManager.ShowSimpleMessageText("third");
		Assert.Equal(new[] { first, second, third }, Singleton.GuiManager.Messages.allMessages.ToArray());
		Assert.Same(Singleton.GuiManager.Messages.transform, second.transform.parent);
		Assert.Equal("second", second.GetComponent<Text>().text);
		Assert.Equal(Color.red, second.GetComponent<Text>().color);

		// Each message is 120 high; the earlier ones move up by one line per newer message.
		Play.Until(host, () => Mathf.Abs(first.transform.localPosition.y - 240f) < 1f && Mathf.Abs(second.transform.localPosition.y - 120f) < 1f, "moved up", 2f);
		Assert.Equal(Vector3.zero, third.transform.localPosition);

		Play.Until(host, () => Singleton.GuiManager.Messages.allMessages.Count == 0 && first == null && second == null && third == null, "messages hidden", 5f);
		Assert.InRange(shown.Elapsed.TotalSeconds, 3.0, 4.0);
	}

	[Fact]
	public void AMessageWithoutTimerStaysUntilHideOtherOrASceneCloseClearsIt()
	{
		GameHost host = Play.ToMenu();
		List<MessageTextControl> messages = Singleton.GuiManager.Messages.allMessages;
		MessageTextControl timed = Singleton.GuiManager.ShowSimpleMessageText("timed");
		MessageTextControl kept = Singleton.GuiManager.ShowSimpleMessageText("kept", false);
		Play.Until(host, () => timed == null, "timed message hidden", 5f);
		Assert.Equal(new[] { kept }, messages.ToArray());

		// hideOther clears the others first, so the new message is not moved up.
		MessageTextControl alone = Singleton.GuiManager.ShowSimpleMessageText("alone", true, true);
		Assert.Equal(new[] { alone }, messages.ToArray());
		Play.Until(host, () => kept == null, "kept message hidden by hideOther", 1f);
		Assert.Equal(Vector3.zero, alone.transform.localPosition);

		MessageTextControl last = Singleton.GuiManager.ShowSimpleMessageText("last", false);
		host.Click("PlayButton");
		Play.Until(host, () => messages.Count == 0 && alone == null && last == null, "cleared by the scene close", 5f);
	}

	// ------------------------------------------------------------------------
	// The debug level chooser
	// ------------------------------------------------------------------------

	[Fact]
	public void TheDebugPopupChangesTheIndexAndPlaysThatLevel()
	{
		GameHost host = Play.ToMenu();
		BasePopup chooser = Singleton.GuiManager.DebugPopup;
		// As the debug toolbar's window button opens it.
		chooser.ShowPopup();
		Play.Until(host, () => GameObject.Find("DebugLevelUpButton") != null, "debug popup", 2f);
		Assert.Equal("0", TextOf("DebugLevelIndexText"));
		host.Click("DebugLevelUpButton");
		host.Click("DebugLevelUpButton");
		host.Click("DebugLevelDownButton");
		Assert.Equal("1", TextOf("DebugLevelIndexText"));

		host.Click("DebugExitButton");
		Play.Until(host, () => !chooser.gameObject.activeSelf, "debug popup hidden", 2f);
		chooser.ShowPopup();
		Play.Until(host, () => GameObject.Find("DebugPlayLevelButton") != null, "debug popup again", 2f);
		Assert.Equal("1", TextOf("DebugLevelIndexText"));
		host.Click("DebugPlayLevelButton");
		Play.Until(host, () => SceneManager.GetSceneByName("level_1").IsValid() && GameObject.Find("Courtain") == null, "level 1 played", 20f);
		Assert.False(chooser.gameObject.activeSelf);
	}

	[Fact]
	public void ATapOnTheDebugPopupClosesItAndToolbarEventsReachTheListenersOfTheirType()
	{
		GameHost host = Play.ToMenu();
		BasePopup chooser = Singleton.GuiManager.DebugPopup;
		chooser.ShowPopup();
		Play.Until(host, () => GameObject.Find("DebugPopup") != null, "debug popup", 2f);
		// A tap on a child that has no handler of its own reaches the popup, which stays open.
		((IPointerClickHandler)chooser).OnPointerClick(new PointerEventData { rawPointerPress = GameObject.Find("DebugLevelIndexText") });
		host.Wait(0.4f);
		Assert.True(chooser.gameObject.activeSelf);
		host.Click("DebugPopup");
		Play.Until(host, () => !chooser.gameObject.activeSelf, "closed by a tap on itself", 2f);

		List<string> heard = new List<string>();
		Action<DebugToolbar.Events.EventPlusMinus> onPlusMinus = e => heard.Add("plusminus " + e);
		Action<DebugToolbar.Events.EventDice> onDice = e => heard.Add("dice " + e);
		Singleton.EventManager.AddListener(onPlusMinus);
		Singleton.EventManager.AddListener(onDice);
		Singleton.EventManager.Raise(DebugToolbar.Events.EventPlusMinus.MINUS);
		Singleton.EventManager.Raise(DebugToolbar.Events.EventDice.D3);
		Singleton.EventManager.RemoveListener(onPlusMinus);
		Singleton.EventManager.Raise(DebugToolbar.Events.EventPlusMinus.PLUS);
		Singleton.EventManager.Raise(DebugToolbar.Events.EventABCD.A);
		Assert.Equal(new[] { "plusminus MINUS", "dice D3" }, heard.ToArray());
	}

	// ------------------------------------------------------------------------
	// The level carousel
	// ------------------------------------------------------------------------

	private static GameObject Child(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	private static Text Label(string name, GameObject parent)
	{
		return Child(name, parent).AddComponent<Text>();
	}

	/// <summary>The card asset the selector copies per level, its fields filled as its inspector would.</summary>
	private static GameObject CardPrefab()
	{
		GameObject card = EngineHost.CreatePrefab("LevelCard");
		card.AddComponent<RectTransform>().sizeDelta = new Vector2(1000f, 600f);
		LevelButtonControll control = card.AddComponent<LevelButtonControll>();
		control.levelName = Label("LevelName", card);
		control.LevelMiniature = Child("LevelMiniature", card).AddComponent<Image>();
		control.lockIco = Child("LockIcon", card);
		control.labelNEW = Label("LabelNEW", card).gameObject;
		control.summaryPanel = Child("SummaryPanel", card);
		control.currentRecord = Label("CurrentRecord", control.summaryPanel);
		control.timePlayed = Label("TimePlayed", control.summaryPanel);
		control.demandPanel = Child("DemandPanel", card);
		control.requirement = Label("Requirement", control.demandPanel);
		control.playButton = card.AddComponent<Button>();
		control.playButton.onClick.AddListener(control.PlayButtonClicked);
		return card;
	}

	/// <summary>
	/// A 1000-wide carousel view with the snap and the selector; its content is 3000 wide, as the
	/// layout would size it for three cards, so item i rests at normalized position i / 2.
	/// </summary>
	private static LevelSelector Carousel()
	{
		GameObject view = new GameObject("Carousel");
		view.AddComponent<RectTransform>().sizeDelta = new Vector2(1000f, 600f);
		RectTransform content = Child("Content", view).AddComponent<RectTransform>();
		content.sizeDelta = new Vector2(3000f, 600f);
		view.AddComponent<ScrollRect>().content = content;
		HorizontalScrollSnap snap = view.AddComponent<HorizontalScrollSnap>();
		snap.ScriptLerpTime = 8f;
		LevelSelector selector = view.AddComponent<LevelSelector>();
		selector.ScrollSnapViewReference = snap;
		selector.LevelAvatarPrefab = CardPrefab();
		return selector;
	}

	/// <summary>A drag as the event system hands it over, the ScrollRect moving the content meanwhile.</summary>
	private static void Drag(HorizontalScrollSnap snap, float toNormalized, Vector2 releaseVelocity)
	{
		ScrollRect scroll = snap.GetComponent<ScrollRect>();
		PointerEventData data = new PointerEventData();
		snap.OnBeginDrag(data);
		scroll.horizontalNormalizedPosition = toNormalized;
		snap.OnDrag(data);
		scroll.velocity = releaseVelocity;
		snap.OnEndDrag(data);
	}

	private static bool At(ScrollRect scroll, float normalized)
	{
		return Mathf.Abs(scroll.horizontalNormalizedPosition - normalized) < 0.001f;
	}

	[Fact]
	public void TheCarouselShowsACardPerLevelSnapsToTheChosenOneAndTheRoadOpensIt()
	{
		GameHost host = Play.ToMenu();
		DataManager.ProfileDataManager profile = Singleton.DataManager.ProfileManager;
		profile.Writer.SetHighScore(0, 12);
		profile.Writer.UnlockLevel(1);
		// No tutorial pause, so the road can leave the level it opens.
		profile.Writer.SetTutorialAsFinished();
		LevelSelector selector = Carousel();
		HorizontalScrollSnap snap = selector.ScrollSnapViewReference;
		ScrollRect scroll = snap.GetComponent<ScrollRect>();

		// Level 2 needs 20 points of level 1: the recommendation is level 1, which the carousel starts on.
		int recommended = selector.PopulateScrollViewWithItemsAndReturnActiveLevelIndex();
		Assert.Equal(1, recommended);
		snap.InitScrollAndSetStartItem(recommended);
		Assert.Equal(3, scroll.content.childCount);
		Assert.Equal("12", scroll.content.GetChild(0).Find("SummaryPanel/CurrentRecord").GetComponent<Text>().text);
		Assert.Equal("Score 20 points in Level 2 to unlock", scroll.content.GetChild(2).Find("DemandPanel/Requirement").GetComponent<Text>().text);
		Assert.Equal(1, selector.GetCurrentlySelectedLevelIndexFromScrollView());
		Assert.Equal("Level_2", snap.GetItemFromIndex(2).name);
		Assert.Null(snap.GetItemFromIndex(3));

		snap.GoToItemUnderIndex(2);
		Play.Until(host, () => At(scroll, 1f), "eased to the last card", 3f);
		Drag(snap, 0.3f, Vector2.zero);
		Play.Until(host, () => At(scroll, 0.5f), "snapped to the nearest card", 3f);
		Assert.Equal(1, selector.GetCurrentlySelectedLevelIndexFromScrollView());

		// The road outlives the menu scene, as its own scene would stay until it goes back.
		GameObject roadObject = new GameObject("LevelRoad");
		UnityEngine.Object.DontDestroyOnLoad(roadObject);
		LevelRoadInputController road = roadObject.AddComponent<LevelRoadInputController>();
		road.OpenLevel(selector.GetCurrentlySelectedLevelIndexFromScrollView());
		Play.Until(host, () => SceneManager.GetSceneByName("level_1").IsValid() && GameObject.Find("Courtain") == null, "level 1 opened", 20f);
		road.BackToMenuClick();
		Play.Until(host, () => GameObject.Find("PlayButton") != null && GameObject.Find("Courtain") == null, "back in the main menu", 20f);
	}

	[Fact]
	public void TheCarouselRefillsItsCardsWaitsForAFlingToSlowAndTheRoadOptionsToggle()
	{
		GameHost host = Play.ToMenu();
		DataManager.ProfileDataManager profile = Singleton.DataManager.ProfileManager;
		LevelSelector selector = Carousel();
		HorizontalScrollSnap snap = selector.ScrollSnapViewReference;
		ScrollRect scroll = snap.GetComponent<ScrollRect>();
		Assert.Equal(0, selector.PopulateScrollViewWithItemsAndReturnActiveLevelIndex());

		// Both later requirements met: the last one is recommended; the same cards are refilled.
		profile.Writer.SetHighScore(0, 12);
		profile.Writer.SetHighScore(1, 25);
		profile.Writer.UnlockLevel(2);
		Assert.Equal(2, selector.PopulateScrollViewWithItemsAndReturnActiveLevelIndex());
		Assert.Equal(3, scroll.content.childCount);
		Assert.True(scroll.content.GetChild(2).GetComponent<Button>().interactable);
		snap.InitScrollAndSetStartItem(2);

		// Still flung fast, the snap waits; once slow it takes the nearest card, two cards away.
		Drag(snap, 0.2f, new Vector2(-300f, 0f));
		host.Wait(0.3f);
		Assert.True(At(scroll, 0.2f));
		Assert.Equal(2, snap.CurrentItem());
		scroll.velocity = Vector2.zero;
		Play.Until(host, () => At(scroll, 0f), "snapped to the first card", 3f);
		Assert.Equal(0, snap.CurrentItem());

		// The options slide opens on every second click.
		GameObject slide = new GameObject("RoadOptions");
		SlideProbe probe = slide.AddComponent<SlideProbe>();
		RuntimeAnimatorController controller = new RuntimeAnimatorController();
		controller.AddEvent("isDisplayed", 0f, "Opened");
		LevelRoadInputController road = new GameObject("LevelRoad").AddComponent<LevelRoadInputController>();
		road.OptionsSlide = slide.AddComponent<Animator>();
		road.OptionsSlide.runtimeAnimatorController = controller;
		road.OptionsButtonClick();
		road.OptionsButtonClick();
		road.OptionsButtonClick();
		host.Wait(0.1f);
		Assert.Equal(2, probe.opened);
	}
}

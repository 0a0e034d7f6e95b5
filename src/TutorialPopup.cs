/*
 * Walks the player through a three-part tutorial popup while the game is paused. ShowPopup hides
 * all parts and calls DetermineTutorialProgress, which shows the part for the stored step,
 * advances the step and logs a BIManager event. Each further call moves to the next part. The call
 * after the third part ends the tutorial: it marks it done in the profile, hides the popup and
 * unpauses the game.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialPopup : BasePopup
{
    private static string textPart1 = "Draw a line from the animal to its house";

    private static string textPart2 = "Beware of red lines! Animals can’t choose some paths!";

    private static string textPart3 = "Don’t let animals bump into each other!";

    public Animator TutorialsAnimations;

    public GameObject Part1;

    public GameObject Part2;

    public GameObject Part3;

    public Button ProgressButton;

    public Text hintText;

    /// <summary>
    /// Starts at INIT, the enum's first value, and is never reset, so a later ShowPopup on this
    /// instance after the end goes straight to EndTutorial.
    /// </summary>
    private TutorialProgress tutorialProgress;

    private enum TutorialProgress
    {
        INIT,
        STEP_1,
        STEP_2,
        STEP_3
    }

    public override void ShowPopup(float fadeTime = CanvasFader.STANDARD_FADE_TIME)
    {
        Singleton.GameManager.PauseGame(true);
        Part1.SetActive(false);
        Part2.SetActive(false);
        Part3.SetActive(false);
        ProgressButton.interactable = false;
        base.ShowPopup(fadeTime);
        DetermineTutorialProgress();
    }

    public override void HidePopup(float fadeTime = CanvasFader.STANDARD_FADE_TIME)
    {
        base.HidePopup(fadeTime);
    }

    public void DetermineTutorialProgress()
    {
        // The logged event names the step just finished; for example, TUTORIAL_1ST_STEP is sent
        // when moving from part 1 to part 2.
        switch (tutorialProgress)
        {
            case TutorialProgress.INIT:
            {
                GoToPart1();
                Singleton.BIManager.LogEvent(BIManager.TUTORIAL.TUTORIAL_START);
                break;
            }
            case TutorialProgress.STEP_1:
            {
                GoToPart2();
                Singleton.BIManager.LogEvent(BIManager.TUTORIAL.TUTORIAL_1ST_STEP);
                break;
            }
            case TutorialProgress.STEP_2:
            {
                GoToPart3();
                Singleton.BIManager.LogEvent(BIManager.TUTORIAL.TUTORIAL_2ND_STEP);
                break;
            }
            case TutorialProgress.STEP_3:
            {
                EndTutorial();
                Singleton.BIManager.LogEvent(BIManager.TUTORIAL.TUTORIAL_3RD_STEP);
                break;
            }
            default:
                break;
        }
    }

    private void GoToPart1()
    {
        hintText.text = textPart1;
        Part1.SetActive(true);
        TutorialsAnimations.SetTrigger("Part1");
        // On every part the button stays disabled until ActivateProgressButton enables it.
        ProgressButton.interactable = false;
        tutorialProgress = TutorialProgress.STEP_1;
    }

    private void GoToPart2()
    {
        hintText.text = textPart2;
        Part1.SetActive(false);
        Part2.SetActive(true);
        ProgressButton.interactable = false;
        TutorialsAnimations.SetTrigger("Part2");
        tutorialProgress = TutorialProgress.STEP_2;
    }

    private void GoToPart3()
    {
        hintText.text = textPart3;
        Part2.SetActive(false);
        Part3.SetActive(true);
        ProgressButton.interactable = false;
        TutorialsAnimations.SetTrigger("Part3");
        tutorialProgress = TutorialProgress.STEP_3;
    }

    private void EndTutorial()
    {
        // HidePopup alone does not unpause; only this method undoes the PauseGame(true) from
        // ShowPopup.
        Singleton.DataManager.ProfileManager.Writer.SetTutorialAsFinished();
        Singleton.GuiManager.TutorialPopup.HidePopup();
        Singleton.GameManager.PauseGame(false);
        Singleton.GameManager.ShowLevelRequirements();
    }

    public void ActivateProgressButton()
    {
        ProgressButton.interactable = true;
    }
}

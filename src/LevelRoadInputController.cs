/*
 * Opens a level by index, returns to the main menu, and flips the options slide on each click
 * using its own flag.
 */
using UnityEngine;

public class LevelRoadInputController : MonoBehaviour
{
	public Animator OptionsSlide;
	private bool isDisplayed;

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	}

	public void OpenLevel(int level)
	{
		Singleton.ScenesManager.LoadLevel(level);
	}

	public void OptionsButtonClick()
	{
		// The flag starts false, so the first click shows the options and the next hides them.
		isDisplayed = !isDisplayed;
		OptionsSlide.SetBool("isDisplayed", isDisplayed);
	}

	public void BackToMenuClick()
	{
		Singleton.ScenesManager.LoadScene(ScenesManager.ESceneType.SCENE_MAIN_MENU);
	}
}

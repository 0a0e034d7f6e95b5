/*
 * Runs the level-select screen. After the level list scene finishes loading, it builds one avatar
 * per configured level, alternating two prefabs. It then scrolls to the last unlocked level, or
 * plays an intro scroll while the tutorial is unfinished. It also moves a parallax background with
 * the scroll position and handles the options, sound and music toggles. The load handler
 * unsubscribes itself, so avatars are generated once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class LevelListVerticalInputController : MonoBehaviour
{
	public Animator OptionsSlide;
    public ScrollRect scrollRect;
	public GameObject LevelAvatarPrefabLeft;
	public GameObject LevelAvatarPrefabRight;
    public GameObject ScrollContentParent;
	public float INIT_SCROLL_TIME = 1.6f;
	public RectTransform parallax;
	public Toggle optionsToggle;
	public Toggle soundToggle;
	public Toggle musicToggle;
            
    /// <summary>
    /// Avatar controllers in level order, so index i holds level i, which SetScrollPosition relies
    /// on.
    /// </summary>
    protected List<LevelButtonControll> _listObjectsRef = new List<LevelButtonControll>();
    // Use this for initialization
    protected void Start()
    {
		Singleton.ScenesManager.OnSceneLoad += OnSceneLoad;
		// The saved values are set before the listeners are added, so this does not save or log.
		soundToggle.isOn = Singleton.DataManager.ProfileManager.Viewer.GetSoundSetting();
		musicToggle.isOn = Singleton.DataManager.ProfileManager.Viewer.GetMusicSetting();
		soundToggle.onValueChanged.AddListener(SoundToggleValueChanged);
		musicToggle.onValueChanged.AddListener(MusicToggleValueChanged);
		optionsToggle.onValueChanged.AddListener(OptionsToggleValueChanged);
		scrollRect.onValueChanged.AddListener(ScrollRectListener);
    }
	/// <summary>
	/// Shifts the parallax by its overflow over the parent times the vertical normalized position:
	/// a 3000-high image in a 1000-high parent at 0.5 sits at y = -1000.
	/// </summary>
	private void ScrollRectListener(Vector2 delta)
	{
		RectTransform parallaxParent = parallax.transform.parent.gameObject.GetComponent<RectTransform>();
		parallax.anchoredPosition = new Vector2(0f,
		                                        -(parallax.sizeDelta.y-parallaxParent.rect.height)*(delta.y));
	}

    private void OnSceneLoad(ScenesManager.ESceneType scene, ScenesManager.LevelStatePhase phase)
    {
        if (scene == ScenesManager.ESceneType.SCENE_LEVEL_LIST && phase == ScenesManager.LevelStatePhase.END)
        {
			Singleton.ScenesManager.OnSceneLoad -= OnSceneLoad;
			GenerateAvatars();
        }
    }

	private void GenerateAvatars()
	{
		List<DataManager.ConfigDataManager.LevelDescription> levelDescriptions = 
						Singleton.DataManager.ConfigManager.Viewer.GetLevels();
		int lastUnlockedLevel = 0;
		for (int i = 0; i < levelDescriptions.Count; i++)
		{
			// Odd indices use the left prefab and even ones the right; SetAsFirstSibling puts each
			// new avatar before the earlier ones, so sibling order runs from the last level down
			// to level 0.
			GameObject GO = Instantiate(IsOdd(i) ? LevelAvatarPrefabLeft : LevelAvatarPrefabRight);
			GO.name = "Level_" + i;
			_listObjectsRef.Add(GO.GetComponent<LevelButtonControll>());
			_listObjectsRef[i].SetLevelData(levelDescriptions[i]);
			GO.transform.SetParent(ScrollContentParent.transform, false);
			GO.transform.localScale = Vector3.one;
			GO.GetComponent<RectTransform>().SetAsFirstSibling();

			// Ends as the highest unlocked index, or 0 if none is unlocked.
			if (Singleton.DataManager.ProfileManager.Viewer.IsLevelUnlocked(i))
			{
				lastUnlockedLevel = i;
			}
		}
		StartCoroutine(SetScrollPosition(lastUnlockedLevel));
	}

    
    /// <summary>
    /// While the tutorial is unfinished, eases the scroll from the middle (0.5) to the bottom (0)
    /// over INIT_SCROLL_TIME with the DoubleSlowdown curve; otherwise jumps straight to the given
    /// level.
    /// </summary>
    private IEnumerator SetScrollPosition(int levelIndex)
    {
		if(!Singleton.DataManager.ProfileManager.Viewer.IsTutorialFinished())
		{
			float progress = 0.0f;
			yield return new WaitForFixedUpdate();
			while(progress < 1.0f)
			{
				// With 1.6 s at 60 fps, each frame adds about 0.0104, so the loop runs roughly 96
				// frames.
				progress += Time.deltaTime/INIT_SCROLL_TIME;
				scrollRect.verticalNormalizedPosition = Mathf.Lerp(0.5f, 0f,
				                                                   MathUtils.Progress.DoubleSlowdown(progress));
				yield return null;
			}
		}
		else
		{
        	yield return new WaitForFixedUpdate();

			// Sets the content's anchored position to the content's position minus the avatar's,
			// both in the scroll rect's local space, which moves the target avatar toward the
			// scroll rect's origin.
			ScrollContentParent.GetComponent<RectTransform>().anchoredPosition =
				(Vector2)scrollRect.transform.InverseTransformPoint(ScrollContentParent.GetComponent<RectTransform>().position) -
				(Vector2)scrollRect.transform.InverseTransformPoint(_listObjectsRef[levelIndex].gameObject.GetComponent<RectTransform>().position);

			// Clamping to 0..1 pulls the content back inside its scroll range when the target
			// level is near either end.
			scrollRect.verticalNormalizedPosition = Mathf.Clamp01(scrollRect.verticalNormalizedPosition);
		}
    }
    
    //Is number odd?
    private bool IsOdd(int value)
    {
        // Also true for negative odd values, since -3 % 2 is -1.
        return !(value % 2 == 0);
    }

	private void OptionsToggleValueChanged(bool pause)
	{
		Singleton.SoundManagerValvatix.PressButtonSound();
		// Only slides the options panel; unlike the in-level handler, it neither pauses nor blurs.
		OptionsSlide.SetBool("isDisplayed", pause);
		Singleton.BIManager.LogEvent(BIManager.MENU_LIST.FARM_SETTINGS, "Show", pause.ToString());
	}
	
	private void SoundToggleValueChanged(bool mute)
	{
		SoundManager.MuteSFX(mute);
		Singleton.DataManager.ProfileManager.Writer.SetIsSoundMute(mute);
		Singleton.DataManager.ProfileManager.SaveImmediatelyProfileData();
		Singleton.SoundManagerValvatix.PressButtonSound();
		Singleton.BIManager.LogEvent(BIManager.MENU_LIST.FARM_SETTINGS_SFX, "Mute", mute.ToString());
	}
	
	private void MusicToggleValueChanged(bool mute)
	{
		SoundManager.MuteMusic( mute );
		Singleton.DataManager.ProfileManager.Writer.SetIsMusicMute(mute);
		Singleton.DataManager.ProfileManager.SaveImmediatelyProfileData();
		Singleton.SoundManagerValvatix.PressButtonSound();
		Singleton.BIManager.LogEvent(BIManager.MENU_LIST.FARM_SETTINGS_MUSIC, "Mute", mute.ToString());
	}

	/// <summary>
	/// Loads the main menu, plays the click sound and logs the quit event.
	/// </summary>
	public void BackToMenuClick()
	{
		Singleton.ScenesManager.LoadScene(ScenesManager.ESceneType.SCENE_MAIN_MENU);
		Singleton.SoundManagerValvatix.PressButtonSound();
		Singleton.BIManager.LogEvent(BIManager.MENU_LIST.FARM_SETTINGS_QUIT);
	}
}
